/*
 * After ShakeLoose, once Player.CarriedObject has stayed non-null for over half a second both
 * colliders are turned off; if the carry ends first they stay on. A first child leaving the
 * trigger is unparented.
 */
using UnityEngine;
using System.Collections;
namespace Station.Interaction
{
	public class BookDrop: MonoBehaviour
	{
		public BoxCollider box1;
		public BoxCollider box2;
		public void ShakeLoose()
		{
			StartCoroutine(HoldBook());
		}

		public IEnumerator HoldBook()
		{
			WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
			float timer = 0;
			while (Player.CarriedObject != null)
			{
				timer += Time.deltaTime;
				if (timer > .5f)
				{
					box1.enabled = false;
					box2.enabled = false;
					break;
				}
				yield return waitEnd;
			}
		}
		void OnTriggerExit(Collider collide)
		{
			if (transform.childCount > 0 && collide.gameObject == transform.GetChild (0).gameObject)
				transform.GetChild (0).parent = null;
		}
	}
}
