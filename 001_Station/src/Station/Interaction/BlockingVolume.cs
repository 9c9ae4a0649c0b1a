using UnityEngine;

namespace Station.Interaction
{
	public class BlockingVolume : MonoBehaviour 
	{

		public Vector3 forceDirection;
		RaycastHit empty;

		/// <summary>
		/// The colliding Pickupable must also have a Rigidbody. A carried one is dropped; forceDirection
		/// is applied once per contact, in world space.
		/// </summary>
		void OnCollisionEnter(Collision collide)
		{
			if(collide.gameObject.GetComponent<Pickupable>())
			{
				if(Player.CarriedObject == collide.gameObject.GetComponent<Pickupable>())
					collide.gameObject.GetComponent<Pickupable>().LeftClickDown(empty);
				collide.gameObject.GetComponent<Rigidbody>().AddForce(forceDirection);
			}
		}
	}
}
