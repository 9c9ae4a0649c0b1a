using UnityEngine;
using Station.Audio;

namespace Station.Audio
{
	///<summary>
	///Takes two audio sources and fades them to full and zero volume by the player's position in the collider.
	///</summary>
	public class AudioSourceFadeZone : MonoBehaviour
	{
		[SerializeField]
		AudioSource aSourceA;
		[SerializeField]
		AudioSource aSourceB;

		Coroutine c;

		void OnTriggerStay(Collider other)
		{
			if (other.gameObject.CompareTag("Player"))
			{
				var size = GetComponent<BoxCollider>().size.x;
				// Maps the player's local x across the box to 0..1: at x = -size/2 it is 0, at the
				// centre 0.5, at +size/2 it is 1.
				var posOnBox = (size/2f  + transform.InverseTransformPoint(Player.ThePlayer.transform.position).x ) / size ;
				if (aSourceA)
				{
					// A gets louder toward +x while B fades, so the two always add up to full
					// volume.
					aSourceA.volume = Mathf.Clamp01(posOnBox);
				}
				if (aSourceB)
				{
					aSourceB.volume = 1 - Mathf.Clamp01(posOnBox);
				}
			}
		}
	}
}
