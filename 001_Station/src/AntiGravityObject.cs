/*
 * Makes a Rigidbody float while isGravity is false. A coroutine turns gravity off and raises the
 * object along a sine curve by heightIncrease, then bobs it by bobDistance at three times
 * moveSpeed around the height it reached. While the object is the carried Pickupable, floating
 * pauses and re-arms, so it restarts from where the object is dropped. isRunning keeps a second
 * coroutine from starting, and the loop restores gravity once isGravity turns true.
 */
using System.Collections;
using System.Collections.Generic;
using Station.Audio;
using Station.Interaction;
using UnityEngine;

public class AntiGravityObject : MonoBehaviour
{
	public bool useFixedUpdate;

	public bool disableSound;

	private float hasChanged;

	private bool activate;

	private bool bobbing;

	private float yPos;

	private bool oneShot;

	private float timer;

	private float bobber;

	private float bobber2;

	private List<Rigidbody> floatingObjects;

	private bool[] objectIsBobbing;

	private bool isRunning;

	private Rigidbody floatingObjectRig;

	public float heightIncrease = 1.5f;

	public float bobDistance = 0.3f;

	public float bobSpeed = 0.5f;

	public float moveSpeed = 0.1f;

	public float spinSpeed = 0.05f;

	public bool isGravity = true;

	private void Start()
	{
		hasChanged = 0f;
		activate = true;
		floatingObjectRig = base.gameObject.GetComponent<Rigidbody>();
	}

	/// <summary>
	/// Coroutines stop when the object is disabled, so re-enabling it with gravity off starts the
	/// float again.
	/// </summary>
	private void OnEnable()
	{
		if (!isGravity)
		{
			StartCoroutine(AntiGravity());
		}
	}

	public void ChangeGravity()
	{
		isGravity = !isGravity;
		// Only a switch to no-gravity with no coroutine running starts floating; every other path
		// restores gravity at once.
		if (!isGravity && !isRunning)
		{
			StartCoroutine(AntiGravity());
			return;
		}
		floatingObjectRig.useGravity = true;
		hasChanged = 1f;
		activate = true;
		isRunning = false;
	}

	public void ActivateAntiGrav()
	{
		if (!isGravity && !isRunning)
		{
			StartCoroutine(AntiGravity());
		}
	}

	public IEnumerator AntiGravity()
	{
		WaitForFixedUpdate waitFixed = new WaitForFixedUpdate();
		WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
		isRunning = true;
		// With disableSound set, PhysicalObject noise stays muted for the whole float and is
		// re-enabled after the loop.
		if (disableSound && (bool)GetComponent<PhysicalObject>())
		{
			GetComponent<PhysicalObject>().canMakeNoise = false;
		}
		while (!isGravity)
		{
			if (Pickupable.CarriedObject == null || Pickupable.CarriedObject.gameObject != base.gameObject)
			{
				if (activate)
				{
					floatingObjectRig.isKinematic = false;
					floatingObjectRig.useGravity = false;
					activate = false;
					yPos = base.transform.position.y;
					hasChanged = 0f;
					oneShot = false;
					bobbing = true;
					timer = 0f;
					bobber = heightIncrease;
					bobber2 = moveSpeed;
				}
				if (bobbing)
				{
					timer += Time.deltaTime;
					floatingObjectRig.useGravity = false;
					// Example: with heightIncrease 1.5 and moveSpeed 0.1, y = yPos +
					// 1.5·sin(0.1·t), which comes within 0.1 of the peak after about 12 seconds.
					base.transform.position = new Vector3(base.transform.position.x, yPos + bobber * Mathf.Sin(bobber2 * timer), base.transform.position.z);
					// At the default spinSpeed of 0.05 the object does not spin; the z axis turns
					// 0.01 degrees per second faster than y.
					if (spinSpeed > 0.05f)
					{
						base.transform.Rotate(0f, spinSpeed * Time.deltaTime, (spinSpeed + 0.01f) * Time.deltaTime);
					}
					// Once near the peak, the motion switches to bobbing around the current
					// height, with amplitude bobDistance and a tripled frequency. The bobber check
					// keeps this switch from repeating.
					if (base.transform.position.y + 0.1f >= yPos + heightIncrease && bobber != bobDistance)
					{
						bobber = bobDistance;
						bobber2 = moveSpeed * 3f;
						yPos = base.transform.position.y;
						timer = 0f;
					}
				}
			}
			else
			{
				// Resetting activate makes floating restart from the release point once the object
				// is no longer carried.
				timer = 0f;
				activate = true;
			}
			if (useFixedUpdate)
			{
				yield return waitFixed;
			}
			else
			{
				yield return waitEnd;
			}
		}
		if (isGravity)
		{
			floatingObjectRig.useGravity = true;
			hasChanged = 1f;
			activate = true;
		}
		isRunning = false;
		if (disableSound && (bool)GetComponent<PhysicalObject>())
		{
			GetComponent<PhysicalObject>().canMakeNoise = true;
		}
	}

	/// <summary>
	/// Any collision ends the bobbing until a pickup re-arms it.
	/// </summary>
	private void OnCollisionEnter(Collision colide)
	{
		if (!isGravity)
		{
			bobbing = false;
		}
	}
}
