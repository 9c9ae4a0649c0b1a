/*
 * Each GUI pass, including in edit mode, copies the label and the click action onto the hidden
 * Text and ClickEvent references, so inspector changes show up without entering Play mode.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Station;
using Station.Interaction;

[ExecuteInEditMode]
public class BigDebugButton : MonoBehaviour {

    [SerializeField]
    public string buttonText;
        
    [SerializeField, HideInInspector]
    private Text textObject;
    
    [SerializeField]
    private UnityEvent trigger;
    [SerializeField, HideInInspector]
    private ClickEvent eventObject;

    void OnGUI()
    {
        textObject.text = buttonText;
        eventObject.executeOnClick = trigger;
    }
}
