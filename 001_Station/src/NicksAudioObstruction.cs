/*
 * Estimates how much geometry blocks the path from an audio source to the player's head and uses
 * that to drive the shelf gain and output volume of the attached filter. When a check is due and
 * the player is in range, Update runs four steps in order. It builds three rays, adds one hit
 * sample to a rolling window whose average is the occlusion target, eases the filter toward that
 * target, and runs a warm-up that fades InitialVol up to 1. Out of range, the filter is disabled
 * and the next check is delayed.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(VariousFilters))]
public class NicksAudioObstruction : MonoBehaviour
{
    [HideInInspector]
    public AudioSource Source;
    
    private Vector3 Dir_CenterRay, Dir_RandomToRandom, Dir_RandomToPlayer, head = new Vector3(0.0f, 0.6f, 0.0f),
    RandomPoint_AroundPlayer, RandomPoint_AroundSource, PlayerPosition;

    [SerializeField]
    private int DetecSize = 50;

	[SerializeField]
    private LayerMask TheLayer;
    
    private float LerpModifier_Occ, LerpModifier_Vol, VolModifier, DetecRange, Tick_PlayerSpeed, RayDistance, AvgNumber, AvgTotal,
    OccPercentage = 0.0f;
    
    [SerializeField] 
	private float SourceSphereSize = 1.0f;
    
    [SerializeField] 
	[Range(0.1f, 0.7f)] 
	private float OcclusionThreshold = 0.4f;

    [SerializeField] 
	[Range(0.0f, 25.0f)] 
	private int FilterLevel = 25;
    
	[SerializeField]
	private bool ModifyVolume = true;
	
	public float InitialVol {get; private set;}
          
    private int [] DetecList;

    private int DetecCount, DetecCount2;

    private Ray Ray_Main, Ray_Random, Ray_RandomToPlayer;

    [HideInInspector]
    public VariousFilters EQ;

    private RaycastHit Hit_Main;
    private bool Wake, VolumeInitialized, OutOfRange;
    
	float NextExeTime = 0.0f;
		
	public bool DebugMode = false;


	#region Basic Unity Methods
	
    void Awake ()
    {
        Source = this.GetComponent<AudioSource>();
        EQ = GetComponent<VariousFilters>();
    }


    void Start()
	{
        LerpModifier_Occ = 10.0f;
		LerpModifier_Vol = 10.0f;
		Wake = false;
		DetecList = new int [DetecSize+1];
		DetecCount = 0;
		DetecCount2 = 0;
		AvgNumber = 0.0f;
		AvgTotal = 0.0f;
		DetecRange = Source.maxDistance;
		NextExeTime = Time.time;
		InitialVol = 0.0f;
	}
	
	
    void Update()
    {
        if (Time.time >= NextExeTime)
        {
            PlayerPosition = AudioManager.PlayerPosition + head;
            Dir_CenterRay = PlayerPosition - this.transform.position;
            RayDistance = Dir_CenterRay.magnitude;
            OutOfRange = (RayDistance > DetecRange + 3.0f);


            if (OutOfRange)
            {
				EQ.enabled = false;

				// For example, with maxDistance 20 the cutoff is 23. At 35 units away the gap of
				// 15 exceeds 10, so the next check waits 2 seconds; a smaller gap waits 0.5.
				NextExeTime = ((RayDistance - DetecRange) > 10.0f)? Time.time + 2.0f : Time.time + 0.5f;
			}
            else
            {
				// NextExeTime is not advanced in range, so these steps run every frame. Detection
				// reads the rays built just before it, and Occlusion reads the AvgNumber and
				// VolModifier that Detection sets.
				EQ.enabled = true;
				
				RayGenerator();
				
				Detection();
				
				Occlusion();
				
				Initialization(ref Wake, ref VolumeInitialized);
			}
		}
    }// Update

    #endregion
	
	private float EQGain(float percentage)
	{
		return -1.0f * percentage;
	}

    /// <summary>
    /// This is a two-part linear curve. At or below the threshold it scales by 0.4. Above it, a
    /// line runs from (threshold, 0.4·threshold) to (1, 1). With threshold 0.4, an input of 0.2
    /// gives 0.08, and 0.7 gives a slope of 1.4, so 1.4·(−0.3)+1 = 0.58.
    /// </summary>
    private float OcclusionPercentageModified(float percentage, float threshold)
    {
        percentage = Mathf.Clamp01(percentage);

        if (percentage <= threshold)
            return ((0.4f * percentage));
        else
        {
            float slope = ((0.4f * threshold) - 1) / (threshold - 1);
            return (slope * (percentage - 1) + 1);
        }
    }
	
	/// <summary>
	/// Zero hits give 0.7, one gives 0.8, and two or more give 0.9. Each value drops by 0.1 when
	/// occlusion is at or below the threshold, so two hits at low occlusion give 0.8.
	/// </summary>
	private float CalcVolumeModifer(int hitsCount, float occlusion, float threshold)
	{
		float volModifier = hitsCount >= 3? 0.9f : 0.7f + (0.1f * hitsCount);
		
		volModifier = (occlusion <= threshold)? volModifier - 0.1f : volModifier;
		
		return volModifier;
	}
	

	#region Methods

	private void RayGenerator()
	{
		RandomPoint_AroundPlayer = PlayerPosition + UnityEngine.Random.insideUnitSphere * (RayDistance / (5.5f - OcclusionThreshold));
		
		Dir_RandomToRandom = RandomPoint_AroundPlayer - RandomPoint_AroundSource;
		
		RandomPoint_AroundSource = this.transform.position + UnityEngine.Random.insideUnitSphere * SourceSphereSize;
		
		Dir_RandomToPlayer = PlayerPosition - RandomPoint_AroundPlayer;
		
		Ray_Main = new Ray(this.transform.position, Dir_CenterRay);
		
		Ray_Random = new Ray(RandomPoint_AroundSource, Dir_RandomToRandom);
		
		Ray_RandomToPlayer = new Ray(RandomPoint_AroundPlayer, Dir_RandomToPlayer);
	}
	
	private void Detection()
	{
		// DetecCount cycles from 0 to DetecSize. DetecCount2 is the next slot, wrapping to 0, and
		// once Wake is set its stored value is subtracted, so AvgTotal tracks a sliding window.
		DetecCount++;
		if (DetecCount > DetecSize)
			DetecCount = 0;

		if (DetecCount > (DetecSize - 1))
			DetecCount2 = 0;
		else
			DetecCount2 = DetecCount + 1;
				
		// A hit on the random source-side ray, or else on the ray from the random point to the
		// head, counts as 1. Only the first case counts the hits along the centre ray to set
		// VolModifier.
		if(Physics.Raycast(Ray_Random, Dir_RandomToRandom.magnitude, TheLayer.value, QueryTriggerInteraction.Collide))
		{
			DetecList[DetecCount] = 1;
			AvgTotal += DetecList[DetecCount];
			
			int numHits = 0;
			foreach(var hit in Physics.RaycastAll(Ray_Main, Dir_CenterRay.magnitude, TheLayer.value, QueryTriggerInteraction.Collide))
			{
				numHits++;
			}
			VolModifier = CalcVolumeModifer(numHits, OccPercentage, OcclusionThreshold);
		}
        else if(Physics.Raycast(Ray_RandomToPlayer, Dir_RandomToPlayer.magnitude, TheLayer.value, QueryTriggerInteraction.Collide))
		{
			DetecList[DetecCount] = 1;
			AvgTotal += DetecList[DetecCount];
		}
		else
		{
			DetecList[DetecCount] = 0;
			AvgTotal += DetecList[DetecCount];
		}
		
		if (Wake)
			AvgTotal -= DetecList[DetecCount2];
		
		AvgNumber = Mathf.Clamp01(AvgTotal / DetecSize);
		
		// The centre ray clamps AvgNumber to the curve's value at 0.7 (0.58 with threshold 0.4).
		// When the ray is blocked, that value is a floor; when it is clear, it is a ceiling.
		if(Physics.Raycast(Ray_Main, Dir_CenterRay.magnitude, TheLayer.value, QueryTriggerInteraction.Collide) && (AvgNumber < OcclusionPercentageModified(0.7f, OcclusionThreshold)))
			AvgNumber = OcclusionPercentageModified(0.7f, OcclusionThreshold);

		if(!Physics.Raycast(Ray_Main, Dir_CenterRay.magnitude, TheLayer.value, QueryTriggerInteraction.Collide) && (AvgNumber > OcclusionPercentageModified(0.7f, OcclusionThreshold)))
			AvgNumber = OcclusionPercentageModified(0.7f, OcclusionThreshold);

		if(Wake)
		{
			// Once awake, standing nearly still for DetecSize/50 seconds (1 s by default) slows
			// both lerps. Moving restores the fast lerps and restarts the timer.
			if(AudioManager.PlayerSpeed < 1.0f)
			{	
				if(Tick_PlayerSpeed < DetecSize/50.0f)
					Tick_PlayerSpeed += Time.deltaTime;
				else
				{
					LerpModifier_Occ = 0.3f;
					LerpModifier_Vol = 0.5f;
				}
			}
			else
			{
				LerpModifier_Occ = 10.0f;
				LerpModifier_Vol = 10.0f;
				Tick_PlayerSpeed = 0.0f;
			}
		}	
	}
	
	private void Occlusion()
	{
		OccPercentage = Mathf.Lerp(OccPercentage, AvgNumber, LerpModifier_Occ*Time.smoothDeltaTime);            
        
		EQ.Gain = FilterLevel * EQGain(OcclusionPercentageModified(OccPercentage, OcclusionThreshold));

        if(ModifyVolume)
		{
			if(!VolumeInitialized)
				EQ.vol = Mathf.Lerp(EQ.vol, 1.0f - VolModifier * AvgNumber, LerpModifier_Vol*Time.smoothDeltaTime) * InitialVol;
			else
				EQ.vol = Mathf.Lerp(EQ.vol, 1.0f - VolModifier * AvgNumber, LerpModifier_Vol*Time.smoothDeltaTime);
		}
	}
	
	
	/// <summary>
	/// Does nothing once both flags are set. Awake becomes true when DetecCount first reaches
	/// DetecSize. From then on, InitialVol eases toward 1 and snaps to 1 once it is within 0.05,
	/// which marks the volume as initialized.
	/// </summary>
	private void Initialization(ref bool awake, ref bool volumeInitialized)
	{
		if (volumeInitialized && awake)
			return;
		
		if (DetecCount == DetecSize && !awake)
		{
			LerpModifier_Occ = 0.3f;
			awake = true;
		} 
		
		if(!Wake)
			InitialVol = 0;
		else
			InitialVol = Mathf.Lerp(InitialVol, 1.0f, 3.0f*Time.smoothDeltaTime);
		
		
		if((1.0f - InitialVol) <= 0.05f)
		{	
			InitialVol = 1.0f;
			volumeInitialized = true;
		}	
	}
    #endregion
}// class
