/*
 * Relays a left mouse click on this object to the executeOnClick event set in the editor; presses
 * down and up do nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using Station.PlayerInterface;

namespace Station.Interaction {
	public class ClickEvent : MonoBehaviour, LeftClick, ReactiveObject {

		[SerializeField]
		public UnityEvent executeOnClick;

		public void PlayerLeftMouseButton(RaycastHit hitPoint) {
			executeOnClick.Invoke ();
		}

		public void PlayerLeftMouseButtonDown(RaycastHit hitPoint) {
		}

		public void PlayerLeftMouseButtonUp(RaycastHit hitPoint) {
		}
	}
}
