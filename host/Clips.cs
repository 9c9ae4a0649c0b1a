// Start program: the two animation clips of the title scene that the game's code depends on. No clips exist here, so
// these play their part: a clip's event sent at its time, and the credits card opening and closing with "Open".
using UnityEngine;

/// <summary>An animation event: once the Animator on this object is enabled (its clip starts), sends message to the
/// object's scripts after time seconds, once, as the clip's event would.</summary>
public class ClipEvent : MonoBehaviour
{
	public string message;
	public float time;
	float elapsed;
	bool sent;

	void Update()
	{
		if (sent || !GetComponent<Animator>().enabled)
			return;
		elapsed += Time.deltaTime;
		if (elapsed >= time)
		{
			sent = true;
			SendMessage(message);
		}
	}
}

/// <summary>An AR card's open/close clip: the card is full size while the Animator's "Open" bool is set, else shut
/// (scale zero).</summary>
public class CardClip : MonoBehaviour
{
	void LateUpdate()
	{
		transform.localScale = GetComponent<Animator>().GetBool("Open") ? Vector3.one : Vector3.zero;
	}
}
