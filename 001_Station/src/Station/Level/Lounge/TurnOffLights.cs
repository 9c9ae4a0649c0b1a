using System.Collections;
using System.Linq;
using UnityEngine;
using Station.Audio;

namespace Station.Level.Lounge
{
    /// <summary>
    /// Switches a lounge's lights, emissive materials, light probes, TV, switches and door between
    /// powered and unpowered states, either all at once or two containers at a time with sounds.
    /// </summary>
    public class TurnOffLights : MonoBehaviour
    {
        //static bool to store data on if the lights should be on or off
        public static bool allLightsOn = false;

        //static array to store data to send
        public static TurnOffLights[] lightArray = new TurnOffLights[22];
        public Interaction.InteractiveDoor loungeDoor;
        public GameObject loungeDoorLight;
        public GameObject loungeAstroTrigger;
        public UniqueARCardFunction arCard;
        public GameObject[] lightAndEmissionContainers;
        public GameObject lightProbes;
        public GameObject tv;
        public GameObject[] switchOff;
        public bool isTriggerVolume = false;
        public bool lightsStartOff = false;
        public bool firstTime = false;
        private bool turnOn;
        public bool eIndexer = true;
        public int lIndexer = 0;
        public bool isIncremental;
        public bool isRunning;
        public int saveID;
        /// <summary>
        /// While false, CheckOffPower keeps waiting and no instance applies its starting off state.
        /// </summary>
        public static bool setLightState = true;
        [HideInInspector] public bool outOfRoom = true;
        private float lightIntensity = 1f;
        public Color[] emissionValues;
        public Animator terminal;
        public bool canLight = true;
        private int lastPlayedPosition = -1;
        public bool isStaticReceiver;
        public bool isStaticSender;
        public int staticIndexer = 0;
        [SerializeField] private AudioSource audioSourceToCopy;
        [SerializeField] private SoundCue sc_lightOnSound;
        [SerializeField] private SoundCue sc_lightOffSound;
        [SerializeField] private SoundAndPosition[] soundPosistions;

        [System.Serializable]
        private struct SoundAndPosition
        {
            [SerializeField]
            private Transform positionTransform;
            [SerializeField]
            public SoundCue turnOnCue;
            [SerializeField]
            public SoundCue turnOffCue;

            public Vector3 position
            {
                get { return positionTransform != null ? positionTransform.position : Vector3.zero; }
            }
        }

        public UnityEngine.Events.UnityEvent turnOffEvent;

        public UnityEngine.Events.UnityEvent turnOnEvent;

        [Space(45)]
        [SerializeField]
        private AudioSource incrementalLightTurnOnSourceToCopy; 
        void CallSoundFX(bool turningOn)
        {
        }

        private void Awake()
        {
            if (isStaticSender)
            {
                // Registered in Awake so that receivers, whose Start waits for this slot, find it
                // filled before their first check.
                lightArray[staticIndexer] = this;
            }
        }

        void Start()
        {
            if (!isStaticSender)
            {
                // Static senders only register; every other instance waits for its sender, then
                // captures emission colours and applies the start state.
                StartCoroutine(WaitToLoad());
            }   
        }

        public IEnumerator WaitToLoad()
        {
            WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
            //wait until the static sender has registered itself in the array
            while (lightArray[staticIndexer] == null)
            {
                yield return waitEnd;
            }

            //if this is the receiver of the data can run
            if (isStaticReceiver)
            {
                ReadStaticArray();
            }

            // Fixed at 900 slots; more than 900 emissive materials across all containers makes
            // GetAllEmissionValues throw.
            emissionValues = new Color[900];

            GetAllEmissionValues();

            StartCoroutine(CheckOffPower());
            // Set last so that the first later TurnOnPower takes the first-time path with half
            // intensity and paced steps.
            firstTime = true;

        }

        //reads in all of the current setting from the static sender
        private void ReadStaticArray()
        {
            //copy the light and emission containers that are not set yet
            for (int i = 0; i < lightAndEmissionContainers.Length; i++)
            {
                // Assumes the sender's container array is at least as long as this one; a shorter
                // one throws.
                if (lightArray[staticIndexer].lightAndEmissionContainers[i] != null)
                {
                    if (lightAndEmissionContainers[i] == null)
                        lightAndEmissionContainers[i] = lightArray[staticIndexer].lightAndEmissionContainers[i];
                }
                
            }
            
            //copy the switches
            for (int i = 0; i < switchOff.Length; i++)
            {

                if (switchOff[i] == null)
                {
                    if (lightArray[staticIndexer].switchOff[i] != null)
                        switchOff[i] = lightArray[staticIndexer].switchOff[i];
                    
                }
            }

            // Unlike the other fields this always overwrites, including with null.
            lightProbes = lightArray[staticIndexer].lightProbes;

            //copy the tv
            if (lightArray[staticIndexer].tv != null)
            {
                tv = lightArray[staticIndexer].tv;
            }
        }

        public IEnumerator CheckOffPower()
        {
            WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
            while (!setLightState)
            {
                yield return waitEnd;
            }

            if (lightsStartOff)
            {
                if (!TurnOffLights.allLightsOn)
                    TurnOffPower();
            }

        }

        public void OnTriggerEnter(Collider collide)
        {
            if (collide.gameObject.CompareTag ("Player") && canLight)
            {
                if (outOfRoom)
                {
                    if (isTriggerVolume)
                    {
                        TurnOnPower();
                        outOfRoom = false;
                    }
                }
            }
        }

        public void TurnOffPowerHelper()
        {
            // Lets the power be cut only while the player is outside the room.
            if (outOfRoom)
            {
                TurnOffPower();
            }
        }

        public void TurnOffPower()
        {
            
            if (loungeDoor != null)
            {
                // The card and door are set to the opposite of the light state: unlocked, lit and
                // calm while the lights are off.
                arCard.loungeIsPowered = true;
                arCard.Lounge();
                //if off, lounge door light is on, the door not flickering, and door is unlocked
                loungeDoorLight.SetActive(true);
                ShakeTriggerNew ShakeNew = loungeDoor.gameObject.GetComponent<ShakeTriggerNew>();
                ShakeNew.canFlicker = false;
                loungeDoor.Locked = false;
                loungeAstroTrigger.SetActive(true);
            }

            turnOn = false;
            lightIntensity = 1f;

            if (lightProbes != null)
            {
                lightProbes.SetActive(false);
            }
            // turnOn must be false before this call, since ChangeAllLightComponents reads it
            // rather than taking a parameter.
            ChangeAllLightComponents();
            DisableAllEmissionMaps(false);
            if (tv != null)
            {
                //if the tv has a scaleup attached to it, reset scale 
                if (tv.GetComponent<ScaleUp>())
                {
                    tv.GetComponent<ScaleUp>().ResetScale();
                }
                tv.SetActive(false);
            }

            //turn switches off
            for (int i = 0; i < switchOff.Length; i++)
            {
                if (switchOff[i])
                {
                    switchOff[i].SetActive(false);
                }
            }

            // Recorded so that a later CheckOffPower run turns the room off again.
            lightsStartOff = true;
            turnOffEvent.Invoke();
        }

        public void TurnOnPower()
        {
            if (loungeDoor != null)
            {
                arCard.loungeIsPowered = false;
                arCard.Lounge();
                //if on, lounge door light is off, the door is flickering, and door is locked
                loungeDoor.Locked = true;
                loungeDoorLight.SetActive(false);
                ShakeTriggerNew ShakeNew = loungeDoor.gameObject.GetComponent<ShakeTriggerNew>();
                // A duration of 10000 seconds keeps the door flickering for as long as the room is
                // lit.
                ShakeNew.flickerDuration = 10000f;
                ShakeNew.canFlicker = true;
                ShakeNew.emissFlick = true;
                ShakeNew.StartFlicker();
                loungeAstroTrigger.SetActive(false);
            }

            turnOn = true;
            if (!isIncremental)
            {
                //start changer components at half intensity
                if (firstTime)
                {
                    // Intensity multiplies each light's current value: 0.5 now, then 2 one second
                    // later, so a light at 3 goes to 1.5 and back to 3.
                    lightIntensity = 0.5f;
                }
                else
                {
                    // After the first time the multiplier is 1, so repeated turn-ons leave
                    // intensities unchanged.
                    lightIntensity = 1f;
                }
                
                ChangeAllLightComponents();

                //after the first changed is finished, reset the intensity to 2 and reactivate
                //objects attached to the lightup so they are on 
                if (firstTime)
                {
                    lightIntensity = 2f;
                    
                    firstTime = false;
                }

                //all active light components in one tick
                Invoke("ChangeAllLightComponents", 1f);
                DisableAllEmissionMaps(true);
                if (lightProbes != null)
                {
                    lightProbes.SetActive(true);
                }
            }
            else if (!isRunning)
            {
                StartCoroutine(IncrementalChangeAllLightComponents());
                StartCoroutine(IncrementalDisableAllEmissionMaps(true));
            }
            
            //if the tv is on and not incremental (the incremental coroutine handles the tv)
            if (tv != null && !isIncremental)
            {
                //if the tv has a scaleup attached to it, scale it up
                if (tv.GetComponent<ScaleUp>())
                {
                    tv.GetComponent<ScaleUp>().ScaleObject();
                }
                tv.SetActive(true);
            }


            //set switches on
            for (int i = 0; i < switchOff.Length; i++)
            {
                if (switchOff[i])
                {
                    switchOff[i].SetActive(true);
                }
            }

            lightsStartOff = false;
            turnOnEvent.Invoke();
        }




        //Turns on or off the lights of all game objects in the
        //light and Emission containers 
        //gets and sets the lights in the light component container
        public void ChangeAllLightComponents()
        {

            GameObject container;
            Light[] ls;

            for ( int i = 0; i < lightAndEmissionContainers.Length; i++)
            {
                container = lightAndEmissionContainers[i];
                ls = container.GetComponentsInChildren<Light>();
                //fetching all lights attached to this object
                foreach (Light a in ls)
                {
                    //if the game object isnt tagged with ignore, do light job
                    if (!a.CompareTag("Ignore"))
                    {
                        if (!turnOn || !a.CompareTag("IgnoreOn"))
                        {
                            a.enabled = turnOn;
                            // Intensity is scaled on every call; turn-off sets the multiplier
                            // to 1 first.
                            a.intensity *= lightIntensity;
                        }
                        //if the lightup component is attached, deactivate its object
                        if (a.GetComponent<LightUp>() && a.GetComponent<LightUp>().deactivateObject != null)
                        {
                            a.GetComponent<LightUp>().deactivateObject.SetActive(false);
                        }
                    }
                }
                
            }
            CallSoundFX(turnOn);
        }

        //enable or disable all materials that have emission maps
        public void DisableAllEmissionMaps(bool enabled)
        {
            int Indexer = 0;
            //go through all containers
            foreach (GameObject container in lightAndEmissionContainers)
            {
                //fetch the mesh renderer and materials 
                MeshRenderer[] renderers = container.GetComponentsInChildren<MeshRenderer>();
                //loop through each renderer

                foreach (MeshRenderer r in renderers)
                {
                    //fetch the materials of the object
                    Material[] mats = r.materials;
                    //loop through each material
                    foreach (Material m in mats)
                    {
                        // The check is inside the material loop, so Ignore renderers are skipped
                        // for each material, and their materials take no slot in emissionValues.
                        if (r.CompareTag("Ignore"))
                        {
                            continue;
                        }
                        //if the shader is Legacy Shader/Self-Illum/Diffuse
                        if (m.shader == Shader.Find("Legacy Shaders/Self-Illumin/Diffuse"))
                        {
                            //set mr.enabled = true
                            r.enabled = enabled;
                        }


                        //if the material has emission values, turn on/off
                        if (m.HasProperty("_EmissionColor"))
                        {
                            //if i am not turning on the objects or the objects that i am are allowed to be on
                            if (!enabled || !r.CompareTag("IgnoreOn"))
                            {
                                if (enabled)
                                {
                                    // The counter advances for IgnoreOn materials too, so slots
                                    // stay aligned with the order in which GetAllEmissionValues
                                    // stored them.
                                    m.SetColor("_EmissionColor", emissionValues[Indexer]);
                                }
                                else
                                {
                                    m.SetColor("_EmissionColor", Color.black);
                                }
                            }
                            // Must count exactly the same materials as GetAllEmissionValues, with
                            // Ignore renderers skipped and only those with _EmissionColor counted,
                            // or colours land on the wrong materials.
                            Indexer += 1;
                        }

                    }
                }
            }
        }

        public void GetAllEmissionValues()
        {
            //store the default values of all emission maps
            int Indexer = 0;
            //if there are some lights that need to be changed
            if (lightAndEmissionContainers.Length > 0)
            {
                //go through all containers
                foreach (GameObject container in lightAndEmissionContainers)
                {
                    //fetch the mesh renderer and materials 
                    if (container.GetComponentsInChildren<MeshRenderer>() != null)
                    {
                        MeshRenderer[] renderers = container.GetComponentsInChildren<MeshRenderer>();
                        //loop through each renderer

                        foreach (MeshRenderer r in renderers)
                        {
                            //fetch the materials of the object
                            Material[] mats = r.materials;
                            //loop through each material
                            foreach (Material m in mats)
                            {
                                if (r.CompareTag("Ignore"))
                                {
                                    continue;
                                }

                                //if the material has emission values, store them
                                if (m.HasProperty("_EmissionColor"))
                                {
                                    emissionValues[Indexer] = m.GetColor("_EmissionColor");
                                    Indexer += 1;
                                }

                            }
                        }
                    }
                }
                
            }
        }

        //changes all light component to on/off with increments in between 
        //stops every 2 light and emission containers, turns on one time.
        public IEnumerator IncrementalChangeAllLightComponents()
        {
            WaitForSeconds waitSeconds = new WaitForSeconds(.5f);

            lastPlayedPosition = -1;

            while (true)
            {
                // Starts at lIndexer, which is 0 after each full pass. A step covers two containers,
                // as the emission loop's does, so the lights of the one after it are switched too.
                GameObject container = lightAndEmissionContainers[lIndexer];
                Light[] ls = container.GetComponentsInChildren<Light>();
                if (lIndexer + 1 < lightAndEmissionContainers.Length)
                    ls = ls.Concat(lightAndEmissionContainers[lIndexer + 1].GetComponentsInChildren<Light>()).ToArray();
                foreach (Light light in ls)
                {
                    //if the game object isnt tagged with ignore, do light job
                    if (!light.CompareTag("Ignore"))
                    {
                        if (!turnOn || !light.CompareTag("IgnoreOn"))
                        {
                            light.enabled = turnOn;
                        }

                        //if the lightup component is attached, deactivate its object
                        if (light.GetComponent<LightUp>() && light.GetComponent<LightUp>().deactivateObject != null)
                        {
                            light.GetComponent<LightUp>().deactivateObject.SetActive(false);
                        }
                    }
                }

                // The step's sound plays at the first light of its containers.
                if (audioSourceToCopy != null && ls != null && ls.Length > 0)
                {
                    ParticleSoundEmitter emitter = null;
                    emitter = SoundCue.SpawnEmitter(ls[0].transform.position, audioSourceToCopy);

                    if (emitter != null)
                    {
                        emitter.PlaySound(turnOn ? sc_lightOnSound : sc_lightOffSound, 1f, null, -1f);
                    }
                }

                if (soundPosistions != null && soundPosistions.Length > 0)
                {
                    ++lastPlayedPosition;

                    // Each position plays once per pass; steps beyond the array length get no
                    // positional sound.
                    if (lastPlayedPosition < soundPosistions.Length)
                    {
                        SoundAndPosition soundPosition = soundPosistions[lastPlayedPosition];

                        ParticleSoundEmitter emitter = SoundCue.SpawnEmitter(soundPosition.position, incrementalLightTurnOnSourceToCopy);
                        // The emitter is used without a null check, unlike the one above.
                        emitter.PlaySound(turnOn ? soundPosition.turnOnCue : soundPosition.turnOffCue, 1f, null, -1f);
                    }
                }

                lIndexer += 2;
                if (lIndexer >= lightAndEmissionContainers.Length)
                {
                    // Reset before leaving so that the next pass starts again at the first
                    // container.
                    lIndexer = 0;
                    break;
                }

                // Steps are paced half a second apart only the first time; afterwards the whole
                // loop runs within one frame.
                if (firstTime)
                {
                    CallSoundFX(turnOn);
                    yield return waitSeconds;
                }
            }

            CallSoundFX(turnOn);
        }

        //eIndexer is a boolean toggled with every loop of the IncrementalDisableAllEmissionMaps coroutine
        public IEnumerator IncrementalDisableAllEmissionMaps(bool enabled)
        {
            int counter = 0;
            WaitForSeconds waitSeconds = new WaitForSeconds(.5f);
            WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();

            GameObject container = null;
            for (int i = 0; i < lightAndEmissionContainers.Length; i++)
            {
                //go through all containers
                container = lightAndEmissionContainers[i];
                //fetch the mesh renderer and materials 
                MeshRenderer[] renderers = container.GetComponentsInChildren<MeshRenderer>();
                //loop through each renderer

                foreach (MeshRenderer r in renderers)
                {
                    //fetch the materials of the object
                    Material[] mats = r.materials;
                    //loop through each material
                    foreach (Material m in mats)
                    {

                        if (r.CompareTag("Ignore"))
                        {
                            continue;
                        }

                        //if the shader is Legacy Shader/Self-Illum/Diffuse
                        if (m.shader == Shader.Find("Legacy Shaders/Self-Illumin/Diffuse"))
                        {
                            //set mr.enabled = true
                            r.enabled = enabled;
                        }


                        //if the material has emission values, turn on/off
                        if (m.HasProperty("_EmissionColor"))
                        {
                            if (!enabled || !r.CompareTag("IgnoreOn"))
                            {
                                if (enabled)
                                {
                                    m.SetColor("_EmissionColor", emissionValues[counter]);
                                }
                                else
                                {
                                    m.SetColor("_EmissionColor", Color.black);
                                }
                            }
                            counter += 1;
                        }

                    }
                    

                }
                // eIndexer flips after each container, so with firstTime set there is a
                // half-second pause after every second container, matching the light loop's
                // two-at-a-time steps.
                eIndexer = !eIndexer;

                // No pause after the last container, so the TV and switches come on right after
                // it.
                if (firstTime && eIndexer && i + 1 != lightAndEmissionContainers.Length)
                {
                    yield return waitSeconds;
                }
                else
                {
                    yield return waitEnd;
                }
            }
            
            eIndexer = true;
            // firstTime is cleared here, not in TurnOnPower, for the stepped path, so both
            // coroutines read it while they run.
            firstTime = false;
            // Clears the guard checked in TurnOnPower, although this file never sets it to true.
            isRunning = false;
            //turn on objects over a longer period of time
            if (lightProbes != null)
            {
                lightProbes.SetActive(true);
            }

            if (tv != null)
            {
                tv.SetActive(true);
                //if the tv has a scaleup attached to it, scale it up
                if (tv.GetComponent<ScaleUp>())
                {
                    tv.GetComponent<ScaleUp>().ScaleObject();
                }
            }

            //turn switches on
            for (int i = 0; i < switchOff.Length; i++)
            {
                if (switchOff[i])
                {
                    switchOff[i].SetActive(true);
                }
            }
            
        }

    }
}
