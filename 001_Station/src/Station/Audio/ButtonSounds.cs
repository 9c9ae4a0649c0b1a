/*
 * Plays UI sounds on pointer enter, exit, down and up through optional SoundCueComponents, with
 * one shared cooldown across all four events. MassButtonSounds copies its cues onto every child
 * Button at Awake so a whole menu can be set up from one component.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Station.Audio
{
public class ButtonSounds : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    public SoundCueComponent enter;

    [SerializeField]
    public SoundCueComponent down;

    [SerializeField]
    public SoundCueComponent up;

    [SerializeField]
    public SoundCueComponent exit;
    [SerializeField]
    public float minimumTimeBetweenSounds;

    /// <summary>
    /// Earliest time the next sound may play. Every handler pushes it forward when it passes the
    /// check, even if its cue is unassigned, so a down right after an enter can be silenced.
    /// </summary>
    private float lastTimeTriggered = 0;

    public void OnPointerDown(PointerEventData eventData)
    {
        if(Time.time >= lastTimeTriggered)
        {
            lastTimeTriggered = Time.time + minimumTimeBetweenSounds;
            if (down)
            {
                down.PlayRandomClip();
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(Time.time >= lastTimeTriggered)
        {
            lastTimeTriggered = Time.time + minimumTimeBetweenSounds;
            if (enter)
            {
                enter.PlayRandomClip();
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if(Time.time >= lastTimeTriggered)
        {
            lastTimeTriggered = Time.time + minimumTimeBetweenSounds;
            if (exit)
            {
                exit.PlayRandomClip();
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if(Time.time >= lastTimeTriggered)
        {
            lastTimeTriggered = Time.time + minimumTimeBetweenSounds;
            if (up)
            {
                up.PlayRandomClip();
            }
        }
    }


}

public class MassButtonSounds : ButtonSounds
{
    /// <summary>
    /// Buttons that already have a ButtonSounds keep their own, including a Button on this object,
    /// since this component is one. Added components get the four cues but not
    /// minimumTimeBetweenSounds, so theirs stays 0.
    /// </summary>
    private void Awake()
    {
        Button[] buttons = transform.GetComponentsInChildren<Button>();
        ButtonSounds buttonSounds;
        foreach(Button button in buttons)
        {
            buttonSounds = button.GetComponent<ButtonSounds>();
            if(buttonSounds)
            {
                continue;
            }
            buttonSounds = button.gameObject.AddComponent<ButtonSounds>();
            buttonSounds.enter = enter;
            buttonSounds.exit = exit;
            buttonSounds.down = down;
            buttonSounds.up = up;
        }
    }
}
}
