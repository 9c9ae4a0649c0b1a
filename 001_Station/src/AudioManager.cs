/*
 * Publishes the player's speed and position every frame through static properties that obstruction
 * components read. At start, when obstruction is off, each obstruction under the listed objects
 * gets its volume restored and its filter and itself disabled.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	[SerializeField]
	private CharacterController Playerinfo;
	
	[SerializeField] 
	private GameObject[] AudioObject;

	NicksAudioObstruction[] theObstructions;
	
	public bool EnableAudioObstruction = true;
	
	public static float PlayerSpeed{	get; 	private set;}
	
	public static Vector3 PlayerPosition{	get; 	private set;}
	
	void Start ()
	{	
		if(!EnableAudioObstruction)
		{
			int i = 0;
			int k = 0;

			for(i = 0; i < AudioObject.Length; i++)
			{	
				theObstructions = AudioObject[i].GetComponentsInChildren<NicksAudioObstruction>();
				for(k = 0; k < theObstructions.Length; k++)
				{
					// InitialVol is still zero right after an obstruction's Start, so the current
					// volume is kept in that case.
					theObstructions[k].Source.volume = theObstructions[k].InitialVol > 0? theObstructions[k].InitialVol : theObstructions[k].Source.volume;
					theObstructions[k].EQ.enabled = false;
					theObstructions[k].enabled = false;
				}
			}
		}
	}
	
	void Update () 
	{
		PlayerSpeed = Playerinfo.velocity.magnitude;
		PlayerPosition = Playerinfo.transform.position;
	}
}
