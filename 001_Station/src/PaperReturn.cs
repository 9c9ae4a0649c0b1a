/*
 * Plays pickup and drop sounds for a Pickupable; on pickup it also shows the note for
 * translationIndex and sets layer 16. Setup records the current local pose and the Pickupable's
 * original one, then MoveBack slides the object home, hides the note, freezes its Rigidbody and
 * sets layer 13.
 */
using System.Collections;
using Station.Audio;
using Station.Interaction;
using UnityEngine;

public class PaperReturn : MonoBehaviour, PickupableActionListener
{
	public bool keepLayer;

	public int translationIndex;

	public int paperLayerChange = 13;

	public float paperTimer;

	public Vector3 newPosition;

	public Vector3 newRotation;

	public Vector3 oldPosition;

	public Vector3 oldRotation;

	public float speed;

    [SerializeField]
    private AudioSource as_Source;

    [SerializeField]
    private SoundCue sc_pickup;

    [SerializeField]
    private SoundCue sc_letgo;

	private void Start()
	{
		// Listens only when a Pickupable is present, but Setup still requires one, plus a
		// Rigidbody for MoveBack.
		if (GetComponent<Pickupable>() != null)
		{
			GetComponent<Pickupable>().AddEventListener(this);
		}
	}
    
	public void OnPickup()
	{
        sc_pickup.PlayRandomClip(as_Source, 1f, 1f, 0f);
		SetTranslation();
		paperLayerChange = 16;
		ChangePaperLayer();
	}

	public void OnDrop()
	{
        sc_letgo.PlayRandomClip(as_Source, 1f, 1f, 0f);
	}

	public void Setup()
	{
		newPosition = base.transform.localPosition;
		newRotation = base.transform.localEulerAngles;
		oldPosition = GetComponent<Pickupable>().originalPosition;
		oldRotation = GetComponent<Pickupable>().originalRotation;
		StartCoroutine(MoveBack());
	}

	public IEnumerator MoveBack()
	{
		WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
		StopTranslation();
		while (paperTimer < 2f)
		{
			paperTimer += Time.deltaTime;
			// MoveTowards always starts from newPosition, so the distance covered is elapsed time
			// times speed: with speed 2, after 0.25 s it is 0.5 units along.
			base.gameObject.transform.localPosition = Vector3.MoveTowards(newPosition, oldPosition, paperTimer * speed);
			base.gameObject.transform.localEulerAngles = oldRotation;
			// Arrival is judged on x alone; otherwise the loop ends at 2 seconds, and the final
			// snap puts it exactly home.
			if (Mathf.Approximately(base.gameObject.transform.localPosition.x, oldPosition.x))
			{
				paperTimer = 2f;
			}
			yield return waitEnd;
		}
		base.gameObject.transform.localPosition = oldPosition;
		paperTimer = 0f;
		base.gameObject.GetComponent<Rigidbody>().useGravity = false;
		base.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		paperLayerChange = 13;
		ChangePaperLayer();
	}

	public void ChangePaperLayer()
	{
		// keepLayer leaves the layer untouched in both directions.
		if (!keepLayer)
		{
			base.gameObject.layer = paperLayerChange;
		}
	}

	public void SetTranslation()
	{
		if (translationIndex != -1)
		{
			LocalizedTextBox.instance.LoadNote(translationIndex);
			LocalizedTextBox.instance.inspectPrompt.SetActive(value: true);
			LocalizedTextBox.instance.CheckNoteInput();
		}
	}

	public void StopTranslation()
	{
		if (translationIndex != -1)
		{
			LocalizedTextBox.instance.noteObject.SetActive(value: false);
			LocalizedTextBox.instance.inspectPrompt.SetActive(value: false);
		}
	}
}
