/*
 * Adds a red text line under the parent that is named after the message and shows it. Once the
 * parent has more than 20 children, the oldest is destroyed, which keeps the list bounded.
 */
using UnityEngine;
using UnityEngine.UI;

public class WriteToScreenPS4 : MonoBehaviour
{
    [SerializeField]
    private RectTransform parent;

    [SerializeField]
    private Font font;

    public void WriteString(string msg)
    {
        GameObject go = new GameObject(msg);
        Text t = go.AddComponent<Text>();

        t.text = msg;
        t.color = Color.red;
        t.font = font;

        go.transform.SetParent(parent, false);

        if (parent.childCount > 20)
        {
            Object.Destroy (parent.GetChild(0).gameObject);
        }
    }

}
