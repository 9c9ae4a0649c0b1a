/*
 * A ScrollRect whose drag moves the content only while the vertical axis is held past 0.1 either
 * way; afterwards it clamps the normalized position to between 0 and 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MiddleScrollRect : ScrollRect {

    public override void OnDrag(PointerEventData eventData)
    {

        if(Input.GetAxis("Vertical") > .1f || Input.GetAxis("Vertical") < -.1f)
        {
            content.localPosition += new Vector3(eventData.delta.x, eventData.delta.y);
            normalizedPosition = new Vector2(Mathf.Clamp(normalizedPosition.x, 0, 1), Mathf.Clamp(normalizedPosition.y, 0, 1));
        }

    }

}
