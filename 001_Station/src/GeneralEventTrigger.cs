/*
 * Fires serialized UnityEvents by index from three sources: a delayed call on Start, a tagged
 * collider entering the trigger, or one leaving it. When both volumes are enabled, canEnter and
 * canExit alternate, so an enter must be followed by an exit before it fires again. With
 * exitCancel, each qualifying enter or exit first cancels every pending Invoke on this component.
 */
using UnityEngine;

public class GeneralEventTrigger : MonoBehaviour {
	[SerializeField]
	private UnityEngine.Events.UnityEvent[] triggers;
	public bool onStart = false;
	public int startNum = 0;
	public bool canEnter = true;
	public bool canExit = true;
	public bool isEnterVolume = false;
	public int enterNum = 0;
	public bool isExitVolume = false;
	public int exitNum = 0;
	public float enterDelay = 0f;
	public float exitDelay = 0f;
	public float startDelay = 0f;
	public bool exitCancel = false;
	public bool destroyAfterFirst = false;
	public string tagName;
	void Start () {
		if (onStart == true) {
			Invoke ("OnStartEvent", startDelay);
		}
	}


	public void CallEvent (int i) {
		triggers[i].Invoke();
		if (destroyAfterFirst == true) {
			Destroy(this);
		}
	}
	/// <summary>
	/// Unlike CallEvent, this ignores destroyAfterFirst.
	/// </summary>
	public void CallAllEvents () {
		for (int i = 0; i <triggers.Length;i++) {
			triggers[i].Invoke ();
		}
	}
	public void OnTriggerEnter (Collider collide) {
		if (isEnterVolume == true && collide.CompareTag (tagName) == true) {
			if (exitCancel == true) {
				// With no method name, this also cancels a pending delayed start event.
				CancelInvoke();
			}
			if (canEnter == true) {
				Invoke ("Enter", enterDelay);
			}
		}


	}
	public void OnTriggerExit (Collider collide) {
		if (isExitVolume == true && collide.CompareTag (tagName) == true) {
			if (exitCancel == true) {
				CancelInvoke();
			}
			if (canExit == true)
			{
				Invoke ("Exit", exitDelay);
			}
		}
	}
	void Exit () {
		CallEvent (exitNum);
		if (isEnterVolume == true) {
			canEnter = true;
			canExit = false;
		}
	}

	void Enter () {
		CallEvent (enterNum);
		if (isExitVolume == true) {
			canEnter = false;
			canExit = true;
		}
		if (destroyAfterFirst == true) {
			Destroy(this);
		}
	}
	void OnStartEvent () {
		CallEvent (startNum);
	}
}
