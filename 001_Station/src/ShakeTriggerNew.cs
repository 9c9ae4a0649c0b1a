/*
 * Plays a one-shot quake event when the player enters the trigger, or a FallingCrate-tagged
 * collider in crate mode. Inspector flags choose which effects OnTriggerEnter starts: camera
 * shake, randomized light and emission flicker, forces on rigidbodies, a slide with camera roll, a
 * sound and a cupboard animator. Static senders register in the shared shakeArray slot
 * staticIndexer during Awake. Receivers wait in WaitToLoad until that slot is filled, then copy
 * the sender's containers and probes. lightAndEmissionContainers is read in pairs, lights at even
 * indices and emissive meshes at odd ones, and emission colors are recorded first so flicker can
 * restore them.
 */
using UnityEngine;
using System.Collections;

public class ShakeTriggerNew : MonoBehaviour
{
    public bool shake = false;
    public bool flicker = false;
    public float flickerDelay;
    /// <summary>
    /// Paired layout: index 2k holds the lights of group k and index 2k+1 its emissive meshes.
    /// Flicker uses up to three pairs (six entries), and EmmisionFlicker uses only entries 0 and 1.
    /// </summary>
    public GameObject [] lightAndEmissionContainers;
    /// <summary>
    /// Probe k is switched off and on together with light group k during Flicker.
    /// </summary>
    public GameObject[] lightProbes;
    public bool moveObjects = false;
    public Rigidbody[] movingObjects;
    public float quakeRadius;
    public Vector3 quakeVector;
    public float moveDelay;
    public bool makeKinematic;
    Vector3 applyVector;
    public bool slide = false;
    public float slideduration;
    public bool withoutGravity;
    public Vector3 slideVector;
    public float slideRadius;
    public float headTilt;
    public float maxTiltAngle;
    public bool dust = false;
    public bool isNoise = false;
    public AudioClip sound;
    public bool isKitchenCrash = false;
    public Animator cupboards;
        public int saveID;
        public bool isDestroyed = false;


    /// <summary>
    /// timer drives both Flicker and EmmisionFlicker and is never reset in this class, so once it
    /// passes flickerDuration a later flicker coroutine ends right away and only performs the
    /// restore steps. timer3 is Teeter's elapsed time and is also never reset.
    /// </summary>
    private float timer = 0;
    private  float timer2 = 0;
    private float timer3 = 0;
    /// <summary>
    /// Time on timer when group one next toggles. It starts at 0, so the group's first switch-off
    /// happens as soon as flickerDelay has passed.
    /// </summary>
    float randomFlicker;
    Collider[] shakeObjects;
    Collider[] slideObjects;
    /// <summary>
    /// Teeter state: tiltBack latches once the roll target is reached, tiltTracker accumulates the
    /// applied roll, reTiltTimer holds timer3 at the last tilt-up step, and multiplier gives the
    /// roll direction.
    /// </summary>
    bool tiltBack;
    float tiltTracker;
    float reTiltTimer;
    float multiplier;


    public float startingShakeDistanceX = 0.8f;
    public float startingShakeDistanceY = 0.8f;
    public float startingShakeDistanceZ = 0.2f;
    public float decreasePercentage = 0.5f;
    public float shakeSpeed = 50;
    public float numberOfShakes = 10;
    public float maxFlickerWait = 1f;
    public float minFlickerWait = 0.25f;
    public float flickerDuration = 5;
    public float quakeDuration = 5;
    public float destroyTime = 12f;

        public bool emissFlick = false;
        public Renderer[] emissFlickerRender;
        public bool lightFlick;
        public bool canFlicker;
        /// <summary>
        /// Initial thresholds for groups two and three, so on the first pass they switch off at 0.3
        /// s and 0.5 s, or as soon as flickerDelay has passed if that is later.
        /// </summary>
        private float randomFlicker2 = 0.3f;
        private float randomFlicker3 = 0.5f;
        /// <summary>
        /// Current on/off state of light groups one to three. All start on. oneOn is also the phase
        /// flag of EmmisionFlicker.
        /// </summary>
        private bool oneOn = true, twoOn = true, threeOn = true;
        [ColorUsage(true, true, 0f, 20f, 0f, 20f)]
        public Color emisGoodVal;
        [ColorUsage(true, true, 0f, 20f, 0f, 20f)]
        public Color emisBadVal;
        [ColorUsage(true, true, 0f, 20f, 0f, 20f)]
        public Color emisNormalColor;

        /// <summary>
        /// Emission colors recorded by GetAllEmissionValues. Row r (0-based) belongs to container
        /// 2r+1, and columns follow the order in which that container's emissive materials are
        /// found. Each row holds at most 600 colors.
        /// </summary>
        Color[,] emissionValues;


        private EZCameraShake.CameraShaker camShake;

    public bool isShaker;
    public UnityStandardAssets.Characters.FirstPerson.FirstPersonController playerGuy;
    public Vector3 shakePosInfluence = new Vector3(1.0f, 0.5f, 0.3f);
    public Vector3 shakeRotInfluence = new Vector3(10, 10, 13);
    public float shakeRoughness = 1.4f;
    public float shakeMagnitude = 2.4f;
    public float shakeFadeIn = 1.5f;
    public float shakeFadeOut = 4;

    public bool isFallingCrate = false;
    public bool alreadyFired = false;


        public bool isStaticReceiver;
        public bool isStaticSender;
        public int staticIndexer;
        /// <summary>
        /// Static slots shared by every instance. staticIndexer must be 0 to 8 for both senders and
        /// receivers, or Awake and WaitToLoad throw IndexOutOfRangeException.
        /// </summary>
        public static ShakeTriggerNew [] shakeArray = new ShakeTriggerNew[9];

    void Awake()
    {
        // Registering in Awake, before any Start runs, lets receivers that poll from their Start
        // coroutine find the sender.
        if (isStaticSender)
        {
                shakeArray[staticIndexer] = this;
        }

        // The quake force is quartered whenever the physics step differs from 0.005 s. For
        // example, (0, 400, 0) becomes (0, 100, 0). This happens once per Awake, to the instance's
        // own copy.
        if (Time.fixedDeltaTime != 0.005f)
        {
            quakeVector /= 4f;
        }
    }
    void Start()
    {
        // Senders never start WaitToLoad here. Their camShake, emissionValues and playerGuy stay
        // unset unless the coroutine is started from elsewhere.
        if (!isStaticSender)
        {
                StartCoroutine(WaitToLoad());
        }
        
    }

   public IEnumerator WaitToLoad()
    {

        WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();

        // Receivers yield one frame at a time until their sender's Awake has filled the slot. If
        // no sender ever uses this index, the loop never ends and nothing below runs.
        while (shakeArray[staticIndexer] == null && isStaticReceiver)
        {
            yield return waitEnd;
        }

        if (isStaticReceiver)
        {
            ReadStaticArray();
        }
            // The row count is half the container count, one row per odd (emission) container. For
            // example, 6 containers give 3 rows and 5 give 2. A LoungeDoor-tagged object allocates
            // even with no containers and gets 0 rows.
            if (lightAndEmissionContainers.Length > 0 || gameObject.CompareTag("LoungeDoor"))
            {
                emissionValues = new Color[lightAndEmissionContainers.Length /2, 600];
                GetAllEmissionValues();
            }

            // Requires a main camera carrying a CameraShaker. Shake uses camShake, so it must not
            // run before this line.
            camShake = Camera.main.GetComponent<EZCameraShake.CameraShaker>();
            if (playerGuy == null)
            {
                playerGuy = FindObjectOfType<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>();
            }

            // The continuous modes set a very large duration so that EmmisionFlicker effectively
            // runs until canFlicker turns false. Because timer and flickerDuration are shared, any
            // later Flicker call also runs under this duration.
            if (emissFlick || lightFlick)
            {
                flickerDuration = 10000;
                StartCoroutine(EmmisionFlicker());
            }
        
    }


    /// <summary>
    /// Copies the sender's containers slot by slot and keeps the receiver's own entry wherever the
    /// sender's is null. Probes are copied without that check. Both loops run over the receiver's
    /// lengths, so the sender's arrays must be at least as long.
    /// </summary>
    private void ReadStaticArray()
    {
            for (int i = 0; i < lightAndEmissionContainers.Length; i++)
            {
                if (shakeArray[staticIndexer].lightAndEmissionContainers[i] != null)
                {
                    lightAndEmissionContainers[i] = shakeArray[staticIndexer].lightAndEmissionContainers[i];
                }
            }

            for (int i = 0; i < lightProbes.Length; i++)
            {
                lightProbes[i] = shakeArray[staticIndexer].lightProbes[i];
            }
        }

    private void OnTriggerEnter(Collider collide)
    {
        // Ordinary triggers respond only to the player and crate triggers only to FallingCrate
        // colliders. alreadyFired makes the whole effect set fire at most once.
        if ((collide.CompareTag("Player") && !isFallingCrate) || (collide.CompareTag("FallingCrate") && isFallingCrate)) {
           
           if(!alreadyFired)
            {
                if (shake)
                {
                    Shake();
                }
                if (flicker)
                {
                    StartCoroutine(Flicker());
                }
                if (dust)
                {
                    Dust();
                }
                if (moveObjects)
                {
                    // Invoke finds the method by its name string, so renaming MoveObjects stops
                    // the call without a compile error.
                    Invoke("MoveObjects", moveDelay);
                }
                if (slide)
                {

                    // The sign lets Teeter compare tiltTracker against a positive bound while
                    // rolling in either direction. For example, maxTiltAngle -15 gives multiplier
                    // -1, a bound of 15 and a decreasing camera roll.
                    if (maxTiltAngle < 0)
                    {
                        multiplier = -1f;
                    }
                    else
                    {
                        multiplier = 1f;
                    }
                    StartCoroutine(Teeter());
                }
                if (sound)
                {
                        // Needs an AudioSource component on this same GameObject.
                        AudioSourcePlayOneShotImprovedExtension.instance.PlayOneShotImproved (gameObject.GetComponent<AudioSource> (), sound);
                }
                if (isKitchenCrash)
                {
                    cupboards.enabled = true;
                }

                    alreadyFired = true;

                    // LoungeDoor objects are left untouched after firing. Every other trigger
                    // schedules DestroyThis, which disables the collider after destroyTime seconds
                    // but keeps the GameObject.
                    if (!gameObject.CompareTag("LoungeDoor")) {
                        isDestroyed = true;
                            Invoke("DestroyThis", destroyTime);
                    }
                }
        }

    }

    public void Shake()
    {
            // Takes the camera's current local position and Euler angles as the shaker's default
            // influences, then starts it and adds one shake with the inspector's magnitude,
            // roughness, fades and influences.
            camShake.DefaultPosInfluence = Camera.main.transform.localPosition;
            camShake.DefaultRotInfluence = Camera.main.transform.localEulerAngles;


            camShake.StartShake();
            camShake.ShakeOnce(shakeMagnitude, shakeRoughness, shakeFadeIn, shakeFadeOut, shakePosInfluence, shakeRotInfluence);
    }

    public void Dust()
    {

    }


    public void MoveObjects()
    {
        // With no explicit list, each collider within quakeRadius that has a rigidbody, except
        // those on layer 12, receives quakeVector as a force. A body with several colliders in
        // range is pushed once per collider.
        if (movingObjects.Length == 0)
        {
            shakeObjects = Physics.OverlapSphere(transform.position, quakeRadius);
            for (int i = 0; i < shakeObjects.Length; i++)
            {
                if (shakeObjects[i].attachedRigidbody != null && shakeObjects[i].gameObject.layer != 12)
                {
                        applyVector = new Vector3(quakeVector.x * Random.Range(0, 1), quakeVector.y * Random.Range(0, 1), quakeVector.z*Random.Range(0,1));
                        shakeObjects[i].attachedRigidbody.AddForce(quakeVector);
                }
            }
        }
        else
        {
            for (int i = 0; i < movingObjects.Length; i++)
            {
                    // Listed bodies are made non-kinematic first, because AddForce has no effect
                    // on a kinematic rigidbody.
                    movingObjects[i].isKinematic = false;
                    applyVector = new Vector3(quakeVector.x * Random.Range(0, 1), quakeVector.y * Random.Range(0, 1), quakeVector.z * Random.Range(0, 1));
                    movingObjects[i].AddForce(quakeVector);
            }
                if (makeKinematic)
                {
                    // Refreezes the listed bodies 4 seconds later, letting them settle where the
                    // quake left them.
                    Invoke("MakeItKinematic", 4);
                }
        }
            if (Station.Interaction.Pickupable.CarriedObject != null)
            {
                Station.Interaction.Pickupable.CarriedObject = null;
            }
    }

        private void MakeItKinematic()
        {
            for (int i = 0; i < movingObjects.Length; i++)
            {
                movingObjects[i].isKinematic = true;
            }
        }

        /// <summary>
        /// Every fixed step for slideduration seconds, pushes rigidbodies within slideRadius and
        /// rolls the main camera. Without gravity it overwrites each velocity with slideVector.
        /// Otherwise the force is slideVector times mass times timer3, so the push grows linearly
        /// over the slide.
        /// </summary>
        public IEnumerator Teeter()
    {
        while (timer3 < slideduration)
        {
            timer3 += Time.deltaTime;
            slideObjects = Physics.OverlapSphere(transform.position, slideRadius);
            for (int i = 0; i < slideObjects.Length; i++)
            {
                if (slideObjects[i].attachedRigidbody != null)
                {

                    if (withoutGravity)
                    {
                        slideObjects[i].attachedRigidbody.velocity = slideVector;
                    }
                    else
                    {
                        slideObjects[i].attachedRigidbody.AddForce(slideVector * slideObjects[i].attachedRigidbody.mass * timer3);
                    }

                }
            }
            // Tilt-up phase: each step adds timer3 × sin(deltaTime × headTilt) to the roll. For
            // example, with headTilt 10 and deltaTime 0.02, sin(0.2) ≈ 0.199, so at timer3 = 0.5
            // the roll grows about 0.1 per step. Once tiltTracker reaches maxTiltAngle ×
            // multiplier, tiltBack latches.
            if (!tiltBack && tiltTracker < maxTiltAngle * multiplier)
            {
                tiltTracker += (timer3 * Mathf.Sin(Time.deltaTime * headTilt));
                reTiltTimer = timer3;
                Camera.main.transform.eulerAngles = new Vector3(Camera.main.transform.eulerAngles.x, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z + timer3 * multiplier * Mathf.Sin(Time.deltaTime * headTilt));
            }
            else
            {
                tiltBack = true;
            }
            // Unwinding uses time elapsed since the last tilt-up step and half the rate. It stops
            // once tiltTracker falls to 0 or below.
            if (tiltBack && tiltTracker > 0)
            {
                tiltTracker -= (((timer3 - reTiltTimer) * Mathf.Sin(Time.deltaTime * headTilt)) * 0.5f);
                Camera.main.transform.eulerAngles = new Vector3(Camera.main.transform.eulerAngles.x, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z - ((timer3 - reTiltTimer) * multiplier / 2) * Mathf.Sin(Time.deltaTime * headTilt));
            }
            yield return new WaitForFixedUpdate();
        }
        // Clears any remaining roll by forcing the camera's z angle to 0 when the slide ends.
        Camera.main.transform.eulerAngles = new Vector3(Camera.main.transform.eulerAngles.x, Camera.main.transform.eulerAngles.y, 0);
    }


    public void SetFlicker(bool isEnabled)
    {
        flicker = isEnabled;
    }

    public void DoFlicker()
    {
        StartCoroutine(Flicker());
    }

    /// <summary>
    /// Toggles up to three light groups on independent random timers after flickerDelay, until
    /// timer passes flickerDuration. Group k uses light container 2k, emission container 2k+1 and
    /// probe k. Groups two and three run only with more than 3 and more than 5 containers. The loop
    /// yields once per frame and then restores every group.
    /// </summary>
    public IEnumerator Flicker()
    {
        WaitForEndOfFrame waitEndFrame = new WaitForEndOfFrame();
        while (timer < flickerDuration)
        {
            timer += Time.deltaTime;
            if (timer > flickerDelay)
            {
                // Turning a group off moves its threshold into the future, so the matching turn-on
                // check below cannot fire in the same frame. Each group therefore stays off for
                // one random interval and then on for another.
                if (timer > randomFlicker && oneOn)
                {
                    ChangeAllLightComponents(false, lightAndEmissionContainers[0]);
                    DisableAllEmissionMaps(false, lightAndEmissionContainers[1], 1);
                    randomFlicker = timer + Random.Range(minFlickerWait, maxFlickerWait);
                    oneOn = false;

                    if (lightProbes.Length > 0)
                    {
                        lightProbes[0].SetActive(false);

                    }

                }
                if (timer > randomFlicker2 && twoOn && lightAndEmissionContainers.Length >3)
                {
                    ChangeAllLightComponents(false, lightAndEmissionContainers[2]);
                    DisableAllEmissionMaps(false, lightAndEmissionContainers[3], 2);
                    // Group two draws from a widened range. With the default waits this is 0.24 to
                    // 1.2 seconds instead of 0.25 to 1.
                    randomFlicker2 = timer + Random.Range(minFlickerWait - 0.01f, maxFlickerWait + 0.2f);
                    twoOn = false;

                    if (lightProbes.Length > 1)
                    {
                        lightProbes[1].SetActive(false);
                    }
                }
                if (timer > randomFlicker3 && threeOn && lightAndEmissionContainers.Length >5)
                {
                    ChangeAllLightComponents(false, lightAndEmissionContainers[4]);
                    DisableAllEmissionMaps(false, lightAndEmissionContainers[5], 3);
                    randomFlicker3 = timer + Random.Range(minFlickerWait, maxFlickerWait + 0.2f);
                    threeOn = false;

                    if (lightProbes.Length > 2 )
                    {
                        lightProbes[2].SetActive(false);
                    }
                }


                if (timer > randomFlicker && !oneOn)
                {
                    ChangeAllLightComponents(true, lightAndEmissionContainers[0]);
                    DisableAllEmissionMaps(true, lightAndEmissionContainers[1], 1);
                    randomFlicker = timer + Random.Range(minFlickerWait, maxFlickerWait);
                    oneOn = true;

                    if (lightProbes.Length > 0)
                    {
                        lightProbes[0].SetActive(true);

                    }
                }
                if (timer > randomFlicker2 && !twoOn && lightAndEmissionContainers.Length > 3)
                {
                    ChangeAllLightComponents(true, lightAndEmissionContainers[2]);
                    DisableAllEmissionMaps(true, lightAndEmissionContainers[3], 2);
                    randomFlicker2 = timer + Random.Range(minFlickerWait - 0.01f, maxFlickerWait + 0.2f);
                    twoOn = true;

                    if (lightProbes.Length > 1)
                    {
                        lightProbes[1].SetActive(true);
                    }
                }
                if (timer > randomFlicker3 && !threeOn && lightAndEmissionContainers.Length > 5)
                {
                    ChangeAllLightComponents(true, lightAndEmissionContainers[4]);
                    DisableAllEmissionMaps(true, lightAndEmissionContainers[5], 3);
                    randomFlicker3 = timer + Random.Range(minFlickerWait, maxFlickerWait + 0.2f);
                    threeOn = true;

                    if (lightProbes.Length > 2)
                    {
                        lightProbes[2].SetActive(true);
                    }
                }
            }
            yield return waitEndFrame;
        }

        //go back to normal state
        for (int i = 0; i < lightAndEmissionContainers.Length; i+= 2)
        {
            ChangeAllLightComponents(true, lightAndEmissionContainers[i]);
        }
        int numIndex = 1;
        // Row i (1-based) pairs with container 2i-1. For example, i=1 uses container 1 and i=2
        // uses container 3.
        for (int i = 1; i <= emissionValues.GetLength(0); i++)
        {
            DisableAllEmissionMaps(true, lightAndEmissionContainers[numIndex], i);
            numIndex += 2;
        }
        for (int i = 0; i < lightProbes.Length; i++)
        {
            lightProbes[i].SetActive(true);
        }
    }

    public void ChangeAllLightComponents(bool state, GameObject container)
    {
        Light[] lights = container.GetComponentsInChildren<Light>();
        foreach (Light lig in lights)
        {
            // Lights tagged Ignore keep whatever state they have.
            if (!lig.CompareTag("Ignore"))
            {
                lig.enabled = state;
            }
        }
    }

    /// <summary>
    /// Passing true restores and false darkens. Renderers using the legacy self-illuminated diffuse
    /// shader are switched on or off. Materials with _EmissionColor get black when off and their
    /// recorded color when on, read from row indexer-1 in the order GetAllEmissionValues saved
    /// them. Any change to the hierarchy or material order in between therefore misaligns the
    /// colors. In emissFlick mode, every emissFlickerRender gets emisGoodVal or emisBadVal instead,
    /// once per emissive material found.
    /// </summary>
    public void DisableAllEmissionMaps(bool enabled, GameObject container, int indexer)
    {
        int arrayIndex = 0;
        foreach (MeshRenderer render in container.GetComponentsInChildren<MeshRenderer>())
        {
            foreach (Material mat in render.materials)
            {


                // The tag check belongs to the renderer, so every material of an Ignore-tagged
                // renderer is skipped.
                if (render.CompareTag("Ignore"))
                {
                    continue;
                }

                if (mat.shader == Shader.Find("Legacy Shaders/Self-Illumin/Diffuse"))
                {
                    render.enabled = enabled;
                }
                if (mat.HasProperty("_EmissionColor"))
                {
                        Color newColorVal;
                        if (emissFlick)
                        {
                            if (enabled)
                            {
                                newColorVal = emisBadVal;
                                for (int i = 0; i < emissFlickerRender.Length; i++)
                                {
                                    emissFlickerRender[i].material.SetColor("_EmissionColor", newColorVal);
                                }
                                arrayIndex++;
                            }
                            else
                            {
                                newColorVal = emisGoodVal;
                                for (int i = 0; i < emissFlickerRender.Length; i++)
                                {
                                    emissFlickerRender[i].material.SetColor("_EmissionColor", newColorVal);
                                }
                            }
                        }
                        else { 
                    if (enabled) {
                                mat.SetColor("_EmissionColor", emissionValues[indexer-1,arrayIndex]);
                                arrayIndex++;
                                
                    }
                    else
                    {
                                mat.SetColor("_EmissionColor", Color.black); 
                    }
                        }
                }
            }
        }
    }
        /// <summary>
        /// Single-group flicker controlled by canFlicker. It alternates emission container 1 and
        /// light container 0 between a short phase (random wait divided by 4) and a long phase
        /// (wait times 4). With the defaults these are 0.0625 to 0.25 s and 1 to 4 s. If canFlicker
        /// is false at the start, the loop is skipped and only the restore runs.
        /// </summary>
        public IEnumerator EmmisionFlicker()
        {
            WaitForEndOfFrame waitEndFrame = new WaitForEndOfFrame();
            while (timer < flickerDuration && canFlicker)
             {
            timer += Time.deltaTime;
            if (timer > flickerDelay)
            {
                if (timer > randomFlicker && oneOn)
                {
                        if (emissFlick)
                        {
                            DisableAllEmissionMaps(false, lightAndEmissionContainers[1], 1);
                        }
                        if (lightFlick)
                        {
                            ChangeAllLightComponents(true, lightAndEmissionContainers[0]);
                        }
                        randomFlicker = timer + (Random.Range(minFlickerWait, maxFlickerWait)) /4;
                        oneOn = false;
                }
                    

                if (timer > randomFlicker && !oneOn)
                {
                        if (emissFlick)
                        {
                            DisableAllEmissionMaps(true, lightAndEmissionContainers[1], 1);
                        }
                        if (lightFlick)
                        {
                            ChangeAllLightComponents(false, lightAndEmissionContainers[0]);
                        }
                        randomFlicker = timer + (Random.Range(minFlickerWait, maxFlickerWait)) *4;
                        oneOn = true;
                }
                    
            }

            yield return waitEndFrame;
        }

            //go back to normal state

            emissFlick = false;

            for (int i = 0; i < lightAndEmissionContainers.Length; i += 2)
            {
                ChangeAllLightComponents(true, lightAndEmissionContainers[i]);
            }
            int numIndex = 1;
            for (int i = 1; i <= emissionValues.GetLength(0); i++)
            {
                DisableAllEmissionMaps(true, lightAndEmissionContainers[numIndex], i);
                numIndex += 2;
            }

            for (int i = 0; i < emissFlickerRender.Length; i++)
            {
                emissFlickerRender[i].material.SetColor("_EmissionColor", emisNormalColor);
            }
            // Releases the StartFlicker guard. A new run still ends immediately if timer has
            // already passed flickerDuration.
            oneFlicker = false;
        }

        bool oneFlicker = false;

        /// <summary>
        /// The guard prevents overlapping EmmisionFlicker coroutines, which would both advance the
        /// shared timer.
        /// </summary>
        public void StartFlicker()
        {
            if (!oneFlicker)
            {
                StartCoroutine(EmmisionFlicker());
                oneFlicker = true;
            }
        }

        /// <summary>
        /// Walks the containers, alternating a flag that starts false, so even (light) containers
        /// are skipped. Each odd container fills row j with the current emission colors of its
        /// non-Ignore emissive materials, in traversal order, and j advances after each odd
        /// container. More than 600 such materials in one container throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void GetAllEmissionValues()
        {
            int i = 0;
            int j = 0;
            bool lightEmissBool = false;
            foreach (GameObject container in lightAndEmissionContainers)
            {
                foreach (MeshRenderer render in container.GetComponentsInChildren<MeshRenderer>())
                {
                    foreach (Material mat in render.materials)
                    {

                        if (render.CompareTag("Ignore"))
                        {
                            continue;
                        }
                        if (mat.HasProperty("_EmissionColor")) {
                            if (lightEmissBool)
                                {
                                    emissionValues[j, i] = mat.GetColor("_EmissionColor");
                                i++;
                            }
                        }
                    }
                       
                }
                if (lightEmissBool)
                {
                    j++;
                }
                i = 0;
                lightEmissBool = !lightEmissBool;
            }
        }

      
    public void CupboardsOff()
    {
        if (cupboards !=null)
        {
            cupboards.enabled = false;
        }
    }

        /// <summary>
        /// Marks the trigger spent and disables its BoxCollider so OnTriggerEnter stops firing. The
        /// GameObject itself stays. Requires a BoxCollider on this object.
        /// </summary>
        public void DestroyThis()
        {
            isDestroyed = true;
            GetComponent<BoxCollider>().enabled = false;
        }

        public void RemoteDestroyThis()
        {
            StartCoroutine(WaitToDestroy());
        }

        /// <summary>
        /// Polls each frame until SaveGameMaster.finishedRoutines reaches 0, then disables the
        /// trigger.
        /// </summary>
        public IEnumerator WaitToDestroy()
        {
            WaitForEndOfFrame waitEndFrame = new WaitForEndOfFrame();
            while(SaveGameMaster.finishedRoutines !=0)
            {
                yield return waitEndFrame;
            }
            DestroyThis();
        }
}
