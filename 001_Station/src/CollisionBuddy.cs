/*
 * Keeps one invisible, kinematic trigger capsule on layer 12 pinned to the player's position, and
 * uses its trigger events to halt SwingPull objects it touches. The static isOne flag lets only
 * the first Start build the capsule. That component then adds a fresh CollisionBuddy to the
 * capsule and destroys itself, so the copy on the capsule runs Update and receives the trigger
 * callbacks. MakeBuddy builds the capsule again if it has been destroyed.
 */
using UnityEngine;
using Station.Interaction;

public class CollisionBuddy : MonoBehaviour 
{

	// Creates a trigger capsule that follows the player and stops drawers it bumps into
	public static GameObject  collBuddy;
	public static GameObject player;
	public static bool isOne = true;
	SwingPull drawerReference;


	void Start()
	{
		if(isOne)
		{
			isOne = false;
			player = Station.Player.ThePlayer.gameObject;
			collBuddy = GameObject.CreatePrimitive(PrimitiveType.Capsule);
			collBuddy.GetComponent<CapsuleCollider>().isTrigger = true;
			collBuddy.GetComponent<CapsuleCollider>().radius = .3f;
			collBuddy.GetComponent<CapsuleCollider>().height = 1.59f;
			collBuddy.GetComponent<MeshRenderer>().enabled = false;
			// The Rigidbody lets the trigger collider raise trigger events. Kinematic with no
			// gravity means physics never moves it; only Update does.
			collBuddy.AddComponent<Rigidbody>();
			collBuddy.GetComponent<Rigidbody>().isKinematic = true;
			collBuddy.GetComponent<Rigidbody>().useGravity = false;
			collBuddy.layer = 12;
			collBuddy.transform.position = transform.position;
			// By the time this copy's Start runs, isOne is already false, so it does not build a
			// second capsule.
			collBuddy.AddComponent<CollisionBuddy>();
			Destroy(this);
		}
	}

	public void MakeBuddy()
	{
		// The statics outlive any single instance, so a capsule is rebuilt only when the shared
		// reference has become null.
		if (collBuddy == null)
		{
			isOne = false;
			player = Station.Player.ThePlayer.gameObject;
			collBuddy = GameObject.CreatePrimitive(PrimitiveType.Capsule);
			collBuddy.GetComponent<CapsuleCollider>().isTrigger = true;
			collBuddy.GetComponent<CapsuleCollider>().radius = .3f;
			collBuddy.GetComponent<CapsuleCollider>().height = 1.59f;
			collBuddy.GetComponent<MeshRenderer>().enabled = false;
			collBuddy.AddComponent<Rigidbody>();
			collBuddy.GetComponent<Rigidbody>().isKinematic = true;
			collBuddy.GetComponent<Rigidbody>().useGravity = false;
			collBuddy.layer = 12;
			collBuddy.transform.position = transform.position;
			collBuddy.AddComponent<CollisionBuddy>();
			Destroy(this);
		}
	}

	void Update()
	{
		if(collBuddy != null)
		{
			collBuddy.transform.position = player.transform.position;
		}
	}

	void OnTriggerEnter(Collider collide)
	{
		if((drawerReference = collide.gameObject.GetComponent<SwingPull>()))
		{

			// On contact, the drawer's current mouse delta is stored in collideValue, and the
			// drawer is marked as stopped and bumping.
			drawerReference.collideValue = drawerReference.newMouse - drawerReference.oldMouse;
			drawerReference.isMoving = false;
			drawerReference.bumping = true;
		}
	}

	void OnTriggerExit(Collider collide)
	{
		if((drawerReference = collide.gameObject.GetComponent<SwingPull>()))
		{
			// Leaving the capsule clears the stored delta and the bumping flag.
			drawerReference.collideValue = 0;
			drawerReference.bumping = false;
		}
	}
}
