// Engine stand-in only (no such members in the engine): the host's physics handles. Layer names, the controller's
// grounded flag, ignored collider pairs, and the Collision / ControllerColliderHit the host passes with SendMessage.
namespace UnityEngine
{
	public static partial class EngineHost
	{
		/// <summary>Names a layer for LayerMask.NameToLayer (null clears it); cleared by Reset.</summary>
		public static void SetLayerName(int layer, string name) { LayerMask.SetName(layer, name); }

		/// <summary>Sets what controller.isGrounded reports and what Move returns (Below when grounded).</summary>
		public static void SetGrounded(CharacterController controller, bool grounded) { controller.grounded = grounded; }

		/// <summary>Whether Physics.IgnoreCollision was called for the pair (in either order).</summary>
		public static bool CollisionIgnored(Collider collider1, Collider collider2) { return Physics.IsIgnored(collider1, collider2); }

		/// <summary>A collision with other, touching at the given points, for OnCollisionEnter/Stay/Exit.</summary>
		public static Collision MakeCollision(Collider other, params Vector3[] contactPoints)
		{
			contactPoints = contactPoints ?? new Vector3[0];
			ContactPoint[] contacts = new ContactPoint[contactPoints.Length];
			for (int i = 0; i < contacts.Length; i++)
				contacts[i] = new ContactPoint(contactPoints[i]);
			return new Collision(other, contacts);
		}

		/// <summary>A controller hit on collider at point, for OnControllerColliderHit.</summary>
		public static ControllerColliderHit MakeControllerHit(Collider collider, Vector3 point)
		{
			return new ControllerColliderHit(collider, point);
		}
	}
}
