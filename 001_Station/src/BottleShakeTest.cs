/*
 * The first time the object named Station_FPSController enters this trigger, shoves seven
 * rigidbody bottles along fixed local axes and sends CameraShake to the entering object.
 */
using UnityEngine;

public class BottleShakeTest : MonoBehaviour {

	public GameObject bottle1;
	public GameObject bottle2;
	public GameObject bottle3;
	public GameObject bottle4;
	public GameObject bottle5;
	public GameObject bottle6;
	public GameObject bottle7;
	/// <summary>
	/// Scales every bottle's push, so the direction for each bottle comes only from its own
	/// transform.
	/// </summary>
	public float force;
	private bool alreadyShake;
	void Start () {
	
	}
	
	void Update () {
	
	}

	void OnTriggerEnter(Collider col){
		
		// alreadyShake is set and never cleared here, so the shove runs once for this component's
		// lifetime.
		if(!alreadyShake && col.gameObject.name == "Station_FPSController")
		{
			bottle1.GetComponent<Rigidbody>().AddForce(bottle1.transform.right * force);
			bottle2.GetComponent<Rigidbody>().AddForce(-bottle2.transform.forward * force);
			bottle3.GetComponent<Rigidbody>().AddForce(-bottle3.transform.forward * force);
			bottle4.GetComponent<Rigidbody>().AddForce(bottle4.transform.right * force);
			bottle5.GetComponent<Rigidbody>().AddForce(bottle5.transform.forward * force);
			bottle6.GetComponent<Rigidbody>().AddForce(bottle6.transform.right * force);
			bottle7.GetComponent<Rigidbody>().AddForce(-bottle7.transform.right * force);
			col.gameObject.SendMessage("CameraShake");
			alreadyShake = true;
			col.SendMessage("CameraShake");
		}
	}
}
