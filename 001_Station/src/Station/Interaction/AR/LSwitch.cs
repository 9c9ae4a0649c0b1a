/*
 * A draggable switch whose handle runs along an L-shaped path: along x from xMin to xMax at the
 * bottom, then up along y from yMin to yMax at the right end. LeftClickDown starts Dragging, which
 * follows the crosshair each frame. When the mouse is released, the player moves out of reach or
 * the crosshair leaves the switch, Returning eases the handle to an end over one second.
 * DetectTrigger runs every frame of both coroutines, so the on or off event fires again on each
 * frame the handle sits in a trigger zone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Station.Interaction.AR
{
	public class LSwitch : Interactive
	{
		private bool beingDragged;
		private GameObject detector;
		private float xMin, xMax, yMin, yMax;
		private float yTriggerZone, xTriggerZone;

		public UnityEvent OnSwitchOn, OnSwitchOff;

		public override void ActionKeyDown ()
		{
		}

		public override void RightClickDown (RaycastHit hit)
		{
		}

		public override void StartedLookingAt (RaycastHit hit)
		{
		}

		public override void StoppedLookingAt (RaycastHit hit)
		{
		}

		public override void LeftClickUp ()
		{
		}

		public override void LeftClickDown (RaycastHit spot)
		{
			if (!beingDragged) {
				beingDragged = true;
				StartCoroutine ("Dragging");
			}
		}

		public void Start() {
			xMin = transform.localPosition.x;
			// Bounds come from the starting local position, e.g. xMin 0 gives xMax 1.39, and zones
			// sit 10% in from the ends: xTriggerZone 0.139, yTriggerZone 0.603 for yMin 0.
			xMax = xMin + 1.39f;
			yMin = transform.localPosition.y;
			yMax = yMin + 0.67f;

			yTriggerZone = yMax - ((yMax-yMin)*0.1f);
			xTriggerZone = xMin + ((xMax-xMin)*0.1f);
		}

		IEnumerator Dragging()
	    {
			while (beingDragged) {
				// The rest of this frame's update still runs, and the loop ends at the next check.
				if (Input.GetMouseButtonUp (0) || Vector3.Distance(transform.position, Camera.main.transform.position) > Player.maxReachDistance) {
					beingDragged = false;
				}

				RaycastHit hit;
				Player.CrosshairReachableTarget(out hit);
				if (hit.transform != transform) break;

				// Moved into the parent's space so it can be compared with localPosition.
				hit.point = transform.parent.InverseTransformPoint(hit.point);
				// Exact float equality works because clamping writes yMin or xMax exactly; at the
				// corner both moves can happen in one frame.
				if (transform.localPosition.y == yMin) {
					transform.localPosition = new Vector3 (hit.point.x < xMin ? xMin : hit.point.x > xMax ? xMax : hit.point.x, transform.localPosition.y, transform.localPosition.z);
				} 
				if (transform.localPosition.x == xMax) {
					transform.localPosition = new Vector3 (transform.localPosition.x, hit.point.y < yMin ? yMin : hit.point.y > yMax ? yMax : hit.point.y, transform.localPosition.z);
				}
				DetectTrigger ();
				yield return new WaitForEndOfFrame ();
			}
			beingDragged = false;
			StartCoroutine ("Returning");
		}

		IEnumerator Returning() {
			float time = 0.0f;
			float maxTime = 1.0f;
			Vector3 startingPOS = transform.localPosition;
			Vector3 targetPOS;
			// From the bottom row it returns to the start; anywhere up the vertical leg it goes to
			// the top.
			if (transform.localPosition.y == yMin) {
				targetPOS = new Vector3 (xMin, yMin, startingPOS.z);
			} else {
				targetPOS = new Vector3 (xMax, yMax, startingPOS.z);
			}
			// A new drag stops the return.
			while (time < maxTime && !beingDragged) {
				time += Time.deltaTime;
				// Clamping makes the final Lerp land exactly on the target.
				if (time > maxTime) { time = maxTime; }
				transform.localPosition = Vector3.Lerp (startingPOS, targetPOS, time / maxTime);
				DetectTrigger ();
				yield return new WaitForEndOfFrame ();
			}
		}

		private void DetectTrigger (){
			if (transform.localPosition.x < xTriggerZone) {
				OnSwitchOff.Invoke ();
			}
			if (transform.localPosition.y > yTriggerZone) {
				OnSwitchOn.Invoke ();
			}
		}
	}
}
