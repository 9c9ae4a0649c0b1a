/*
 * Fires only once: the first call made while binLid.pulled is exactly 0 sets remoteRelease, calls
 * RemoteO on the lid, plays the steam particles and clears firstTime.
 */
using UnityEngine;
using Station.Interaction;
using UnityStandardAssets.Characters.FirstPerson;

public class BinScare : MonoBehaviour 
{


	public SwingPull binLid;
	public ParticleSystem steamShoot;
	public FirstPersonController playerGuy;
	public bool firstTime = true;

	public void ShootSteam()
	{
		if(firstTime && binLid.pulled == 0f)
		{
			binLid.remoteRelease = true;
			binLid.RemoteO ();
			steamShoot.Play();
			firstTime = false;
		}
	}
}
