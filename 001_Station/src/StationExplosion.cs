/*
 * Drives the station's ending sequence. The instance flagged as sender publishes itself
 * statically, and a receiver copies its scene references in Start. BeginSequence moves the camera,
 * player and culling into the exterior view and enables this object's Animator. The remaining
 * public methods each perform one step, such as slowing time, exploding the station, freeing
 * debris, ejecting the pod, rolling credits and returning to the main menu. Two methods slow time
 * to 0.17, and within this class only ResetTimeScale and LoadMainMenu restore it.
 */
using System.Collections;
using System.Collections.Generic;
using BeautifyEffect;
using EZCameraShake;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Characters.FirstPerson;
using Station.Level.Lounge;
using Station.Interaction;
using Station.Audio;

public class StationExplosion : MonoBehaviour 
{
	/// <summary>
	/// Assigned in the sender's Awake so receivers can read it in Start, which Unity runs after the
	/// Awake of objects loaded with it.
	/// </summary>
	public static StationExplosion sender;

	public bool isSender;
	public bool isReceiver;

	public Detonator explodeStation;
	public SceneCulling culler;
	public GameObject sceneCollision;
	public GameObject sceneLights;
	public FirstPersonController player;
	public Camera mainCam;
	public GameObject shipPieces;
	public GameObject earth;
	public GameObject miniExplosions;
	public Animator escapePod;
	public GameObject astronaut;
	public GameObject lightShafts;
	public GameObject lightShaftsPS4;
	public GameObject wallPiece;
	public GameObject dockingSparks;
	public GameObject gameCredits;
	public GameObject corkCollision1;
	public GameObject corkCollision2;
	public ShakeTriggerNew shakeShip1;
	public ShakeTriggerNew shakeShip2;
	public AudioLogSphere finalLog;
	public GlitchEffect endGlitch;
	public PlanetPosition planetPositioner;
	public SaveGameMaster savingScript;
	public GameObject[] disableScene;

	public Vector3 forceVector;
	public float glitchIntensity;
	public float planetScale;
	public float planetPosition;
	public float ejectSpeed;
	public bool versionOne;

	public WarpImageSequence warpImages;

	public GameObject intactWall;
	public GameObject holeWall;
	public GameObject wallCork;
	public Animator stationTilt;
	public GameObject explosionRing;
	public GameObject newArm;
	public GameObject oldArm;

    [SerializeField]
    private FadeableAudioSource creditsScreenMusic;

	private void Awake()
	{
		if(isSender)
		{
			sender = this;
		}
	}

	// Use this for initialization
	void Start ()
	{
		if(isReceiver)
		{
			LoadInfo();
		}
	}

	/// <summary>
	/// Copies element by element into the receiver's own disableScene array, so that array must be
	/// at least as long as the sender's.
	/// </summary>
	private void LoadInfo()
	{
		corkCollision1 = sender.corkCollision1;
		corkCollision2 = sender.corkCollision2;
		sceneCollision = sender.sceneCollision;
		sceneLights = sender.sceneLights;

		for(int i = 0; i < sender.disableScene.Length; i++)
		{
			disableScene[i] = sender.disableScene[i];
		}
	}

    public void BeginSequence() 
    {
    	if (versionOne)
    	{
    		gameObject.GetComponent<Animator>().SetBool("IsOne", true);
    		dockingSparks.GetComponent<Animator>().SetBool("IsOne", true);
    	}

		// Unity reads one cull distance per layer, 32 in all. Layers 1 and 15 stay visible out to
		// 70000 units, matching the new far clip plane, while every other layer is hidden beyond
		// 1000.
		float[] layerDistances = new float[32];

		for (int i = 0; i < layerDistances.Length; i++) 
		{
			if(i != 15 && i != 1)
			{
				layerDistances[i] = 1000;
			}
			else
			{
				layerDistances[i] = 70000;
			}
		}

		mainCam.GetComponent<Camera>().layerCullDistances = layerDistances;

		player.verticalSlice = true;
		player.gravityMultiplier = 0;
		// Moves the player to layer 16, which CameraCulling later keeps visible at long range.
		player.gameObject.layer = 16;
		culler.enabled = true;
		GetComponent<Animator>().enabled = true;
		mainCam.farClipPlane = 70000;
		mainCam.nearClipPlane = .1f;
    }

    /// <summary>
    /// Reapplies glitchIntensity to the effect every frame, so changes to the field show up while
    /// the loop runs. It never exits on its own.
    /// </summary>
    public IEnumerator GlitchRunner()
	{
		WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();

		while(true)
		{
			endGlitch.intensity = glitchIntensity;
			yield return waitEnd;
		}
	}

	public void ActivateAchievement()
    {
    	SteamAchievements.FinishGameAchievemnet();
    	
    	// The Steam call is always attempted, while console achievements are set only when their
    	// manager instance exists.
    	if (XBoxManager.instance != null)
	    {
	    	XBoxManager.instance.SetAchievement("11");
	    	XBoxManager.instance.UpdateTimeStat();
	    }

	    if (PS4Mananger.instance != null)
	    {
	    	PS4Mananger.instance.UnlockTrophy("6");
	    }
	}

    public void PostionPlanet()
    {
    	planetPositioner.FinalPlanetView();
    }

    public void ChangeEjectSpeed()
    {
    	escapePod.speed = ejectSpeed;
    }

    public void SwitchArms()
    {
    	oldArm.SetActive(false);
    	newArm.SetActive(true);
    }

    public void TiltStation()
    {
    	stationTilt.enabled = true;
    }

    public void ExplosionRing()
    {
    	explosionRing.SetActive(true);
    }

	public void ActivateTimeScale()
    {
    	// Switching the Animator to unscaled time keeps this sequence running at full speed while
    	// the rest of the game runs at 0.17 speed.
    	GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
		Time.timeScale = 0.17f;
	}

	public void DisableCameraEffects()
	{
		mainCam.GetComponent<Beautify>().bloom = false;
		mainCam.GetComponent<CTAA_PC>().CTAA_Enabled = false;
	}

	public void ChangeClippingPlane()
    {
    	mainCam.nearClipPlane = .01f;
    }

    public void ActivateMiniExplosions()
    {
    	miniExplosions.SetActive(true);
    }

    public void ActivatePlanetScale()
    {
    	StartCoroutine(ScalePlanet());
    }

    public void DeactivateCorkCollision()
    {
    	corkCollision1.SetActive(false);
    	corkCollision2.SetActive(false);
    	wallCork.SetActive(true);

    	if(intactWall != null)
    	{
    		intactWall.SetActive(false);
    		holeWall.SetActive(true);
    	}
    }

    /// <summary>
    /// Like GlitchRunner, this never ends. Each frame it forces the earth's uniform scale from
    /// planetScale and its height from planetPosition, keeping its x and z.
    /// </summary>
    public IEnumerator ScalePlanet()
    {
    	WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();

    	while(true)
    	{
    		earth.transform.localScale = new Vector3(planetScale, planetScale, planetScale);
    		earth.transform.position = new Vector3(earth.transform.position.x, planetPosition, earth.transform.position.z);
    		yield return waitEnd;
    	}
    }

    public void DisableInterior()
    {
    	sceneCollision.SetActive(false);
    	sceneLights.SetActive(false);
    	culler.DisableRoom();
    }

    public void ParentToPod()
    {
    	player.gameObject.transform.parent = escapePod.gameObject.transform;
    }

    public void Explode()
    {
    	// Both Animators switch to unscaled time before the world slows. The Invoke delay is
    	// scaled, so at 0.17 the 1-second delay to SplitApartEspial lasts about 5.9 real seconds.
    	GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
    	escapePod.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;

		Time.timeScale = 0.17f;
		explodeStation.Explode();
		Invoke("SplitApartEspial", 1);
    }

    private void SplitApartEspial()
	{
		// Turns every child Rigidbody found under shipPieces non-kinematic so physics scatters the
		// pieces.
		Rigidbody[] shipRigids = shipPieces.transform.GetComponentsInChildren<Rigidbody>();

		for(int i = 0; i < shipRigids.Length; i++)
		{
			shipRigids[i].gameObject.SetActive(true);
			shipRigids[i].isKinematic = false;	
		}
	}

	public void ResetTimeScale()
    {
		Time.timeScale = 1f;
	}

	public void ActivateAstronaut()
	{
		astronaut.SetActive(true);
	}

	public void ActivateSparks()
    {
    	dockingSparks.SetActive(true);
    	dockingSparks.GetComponent<Animator>().SetBool("IsOne", true);
    }

    public void ActivateWall()
    {
    	// The PS4 light shafts are chosen whenever that manager exists, even if they are
    	// unassigned, in which case neither set appears.
    	if (PS4Mananger.instance != null)
	    {
	    	if (lightShaftsPS4 != null)
	    		lightShaftsPS4.SetActive(true);
	    }
	    else if (lightShafts != null)
	    {
	    	lightShafts.SetActive(true);
	    }

    	wallPiece.GetComponent<Rigidbody>().isKinematic = false;
    	wallPiece.GetComponent<Rigidbody>().useGravity = true;

    	// Divides the stored field itself. With forceVector (0, 0, 400), one call pushes (0, 0,
    	// 100) and a second call (0, 0, 25). No division happens when the physics step is exactly
    	// 0.005.
    	if(Time.fixedDeltaTime != .005f)
    	{
    		forceVector /= 4f;
    	}

    	wallPiece.GetComponent<Rigidbody>().AddForce(forceVector);

	}

	public void ActivateRetract()
    {
    	dockingSparks.SetActive(false);
    }

    public void ZeroPosition()
    {
    	player.transform.position = new Vector3(0, -200f, 0);
    	mainCam.GetComponent<EZCameraShake.CameraShaker>().enabled = false;
    }

    public void ActivateWarp()
    {
    	warpImages.BeginWarping();
    }

    public void ActivateLaser()
    {
    	dockingSparks.SetActive(true);
    }

    public void CameraCulling()
    {
    	// Reverses BeginSequence's culling: layers 0, 1, 15 and 16 get 200000, while all others
    	// vanish past 70 units. The far clip plane set in BeginSequence still bounds the long
    	// range.
    	float[] layerDistances = new float[32];

    	for (int i = 0; i < layerDistances.Length; i++) 
    	{
    		if(i != 15 && i != 0 && i != 16 && i != 1)
    		{
    			layerDistances[i] = 70;
    		}
    		else
    		{
    			layerDistances[i] = 200000;
    		}
    	}

    	mainCam.layerCullDistances = layerDistances;
    }

    public void ActivateEscapePodEject()
    {
    	escapePod.SetBool("EjectPod", true);
    }

    public void ActivateEscapePodClose()
    {
    	escapePod.SetBool("CloseDoors", true);
    }

    public void ActivateEscapePodGuard()
    {
    	escapePod.SetBool("LowerGuard", true);
    }

    public void Shake1()
    {
    	shakeShip1.Shake();
    }

    public void Shake2()
	{
		shakeShip2.Shake();
	}

	public void ActivateGlitch()
	{
		endGlitch.enabled = true;
		StartCoroutine(GlitchRunner());
	}

	public void ActivateCredits()
    {
    	gameCredits.SetActive(true);
    	// Renders the credits canvas in world space, positioned by its transform.
    	gameCredits.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
    }

    public void TurnOffBayLights()
    {
    	GetComponent<TurnOffLights>().TurnOffPower();
    }

    public void GameComplete()
    {
    	SaveGameMaster.Instance.GameComplete();
    }

    /// <summary>
    /// Blocks player input by setting the controller's flag and static flags shared with the menu,
    /// zoom and crouch scripts.
    /// </summary>
    public void DisableMovement()
    {
    	player.disableFunction = true;
    	MenuHold.isEngaged = true;
    	PlayerMenu.isEngaged = true;
    	SmoothZoom.canZoom = false;
    	NewCrouch.canCrouch = false;
    }

    public void DisableScene()
    {
    	for(int i = 0; i < disableScene.Length; i++)
		{
			disableScene[i].SetActive(false);
		}
    }

    public void StartEscapeCheck()
    {
    	StartCoroutine(ExitCredits());
    }

    public IEnumerator ExitCredits()
	{
		WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
		// once lets the Cancel button trigger the menu load and music fade only a single time,
		// while the loop keeps polling every frame.
		bool once = false;

		while(true)
		{
			if(Input.GetButton("Cancel") && !once)
			{
				LoadMainMenu();
				once = true;
                creditsScreenMusic.Fade(0);
			}
			yield return waitEnd;
		}
	}

	public void LoadMainMenu()
    {
    	// Restores normal time first, since earlier steps may leave it at 0.17. It then looks up
    	// the SaveGameMaster at call time rather than relying on the inspector field.
    	Time.timeScale = 1;
    	savingScript = FindObjectOfType<SaveGameMaster>();
		savingScript.isMainMenu = true;
		savingScript.LoadLevel();
    }
}
