/*
 * Once at Start and then every frame, sets the y of this RectTransform's sizeDelta to
 * widthOffsetMultiplier times the target Text's rect height, keeping x; a multiplier of 1.2 with
 * height 100 gives 120.
 */
using UnityEngine;
using Station;
using UnityEngine.UI;

public class UIWidthMatcher : MonoBehaviour
{
    [Tooltip("Target height to manifest.")]
    public Text targetHeight;

    [Tooltip("Widht offset multiplier.")]
    public float widthOffsetMultiplier;
    void Start()
    {
        SetWidth();
    }
    void Update()
    {
        SetWidth();
    }


    void SetWidth()
    {

        GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, widthOffsetMultiplier* targetHeight.rectTransform.rect.height);


}
}
