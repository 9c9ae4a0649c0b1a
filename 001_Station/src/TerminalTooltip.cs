/*
 * Shows the assigned tooltip while the pointer is over this UI element or it is selected, and
 * hides it when the pointer leaves or a navigation move event arrives.
 */
using Station.UI;
using UnityEngine;
using UnityEngine.EventSystems;
public class TerminalTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IMoveHandler
{
    [SerializeField]
    GameObject tooltip;

    public void OnPointerEnter(PointerEventData eventData)
    {
        tooltip.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        tooltip.SetActive(false);
    }

    public void OnSelect(BaseEventData eventData)
    {
        tooltip.SetActive(true);
    }

    public void OnMove(AxisEventData eventData)
    {
        tooltip.SetActive(false);
    }

}
