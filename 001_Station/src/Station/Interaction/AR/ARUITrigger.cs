/*
 * Opens an AR panel, through the Animator bool UIActive, when the player presses E inside a sphere
 * trigger whose radius is set from proximityAreaRadius. Entering or staying with a Player-tagged
 * collider sets triggerActivated. That step is gated by the InteractiveDoor Condition when
 * ARUIConditionObject has an InteractiveDoor. E also requires PressEActivated, which changes only
 * through its setter.
 */
using UnityEngine;
using Station.Interaction;

namespace Station.Interaction.AR
{
public class ARUITrigger : MonoBehaviour {

		public GameObject ARUIConditionObject;
		public float proximityAreaRadius;

		Animator myAnimator;

		bool triggerActivated;
		bool pressEActivated;
		bool uiActivated;

	void Start()
	{

		myAnimator = GetComponent<Animator> ();
		GetComponent<SphereCollider> ().radius = proximityAreaRadius;
	}
		

	void Update()
	{
		// The UIActive check stops E from setting the bool again while the panel is already open.
		if (Input.GetKeyDown (KeyCode.E) && triggerActivated && pressEActivated && !myAnimator.GetBool ("UIActive"))
			{
			myAnimator.SetBool ("UIActive", true);
			uiActivated = true;
			}
	}

	void OnTriggerEnter(Collider col)
	{
        if (ARUIConditionObject.GetComponent<InteractiveDoor>())
        {
            if (ARUIConditionObject.GetComponent<InteractiveDoor>().Condition == true)
            {
                if (col.gameObject.tag.Equals("Player"))
                {
                    triggerActivated = true;
                }
            }
        }
        else
        {
            if (col.gameObject.tag.Equals("Player"))
            {
                triggerActivated = true;
            }
        }
	}

	void OnTriggerStay(Collider col)
	{
        // The check repeats while the player stays inside, so a door condition that turns true
        // during that time still arms the trigger.
        if (ARUIConditionObject.GetComponent<InteractiveDoor>())
        {
            if (ARUIConditionObject.GetComponent<InteractiveDoor>().Condition == true)
            {
                if (col.gameObject.tag.Equals("Player"))
                {
                    triggerActivated = true;
                }
            }
        }
        else
        {
            if (col.gameObject.tag.Equals("Player"))
            {
                triggerActivated = true;
            }
        }
	}

	void OnTriggerExit(Collider col)
	{
        // Leaving closes the panel and clears triggerActivated, so the player must re-enter before
        // E works again; the door's state matters only for entering.
        if (col.gameObject.tag.Equals("Player"))
        {

            myAnimator.SetBool("UIActive", false);

            triggerActivated = false;
            uiActivated = false;
        }
	}

	public bool TriggerActivated
	{
		get
		{
			return triggerActivated;
		}
	}

	public bool PressEActivated 
	{
		get
		{
			return pressEActivated;
		}

		set
		{
			pressEActivated = value;
		}
	}

	public bool UIActivated
	{
		get
		{
			return uiActivated;
		}
	}
}
}
