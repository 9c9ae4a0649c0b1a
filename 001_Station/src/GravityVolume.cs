using Station;
using Station.Audio;
using Station.Audio.Waveform;
using Station.Character;
using Station.Interaction;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Trigger volume that makes rigidbodies on the chosen layers float by attaching an
/// AntiGravityObject on entry and removing it on exit, and fades the machine sounds when the field
/// is switched.
/// </summary>
public class GravityVolume : MonoBehaviour
{
    // If this script should active gravity or not when it starts.
    public bool autoSwitch;

   // If the volume should start with the antigravity objects off.
   public bool startAnti;

   // Determines if an object can be taken out of the field or put in the field.
   public bool noEntryOrExit;

   // Objects that are already in the field when the game starts.
   public GameObject[] startInVolume;

   // The objects currently being affected by the antigravity.
   public List<AntiGravityObject> objectsInVolume;

   // Determines if the affected rigidbodies should become kinematic when switched.
   public bool makeKinematic;

   // Makes the rigidbodies return to their original layer.
   public bool makeDefault;

   // Allows use of fixed update for the anit grav switch change.
   public bool useFixedUpdate;

   // Should this volumes barbs be able to make noise?
   public bool disableSound;

   // Second layer of objects that should be affected.
   public float originalLayerNum2;

   // The amount the affected objects move up off the ground.
   public float heightIncrease = 1.5f;

   // Distance of the bobbing.
   public float bobDistance = 0.3f;

   // Rate of the bobbing
   public float bobSpeed = 0.5f;

   // How fast the affected objects rise.
   public float moveSpeed = 0.1f;

   // How fast the affected objects spin.
   public float spinSpeed = 0.05f;

   // The layer of objects that should be affected.
   public float originalLayerNum = 13;

   // Max number of items allowed in the antigraivty.
   public float maxNumFloating = 30;

    // Current number of items in the antigravity.
    private float currentNumFloating = 0;

    // Whether or not the items should wait to float when it starts.
    public bool waitToFloat;

    // Timing of the running sound fades.
    [SerializeField] private float runningFadeInTime = 1f;
    [SerializeField] private float runningFadeOutTime = 1f;
    [SerializeField] private float runningFadeInDelay = 1f;
    /// <summary>
    /// -1 means no running-sound fade-in is pending; any other value is the Time.time at which it
    /// should start.
    /// </summary>
    private float timeToStart = -1f;

    // Audio used when the gravity switches.
    [SerializeField] private AudioSource as_Source;
    [SerializeField] private SoundCue sc_stop;
    [SerializeField] private FadeableAudioSource fas_running;
    [SerializeField] private FadeableAudioSource fas_crossFadeOn;
    private bool fadingEnabled;

    // Makes sure there are gravity objects and starts the gravity off method.
    void Start()
   {
      // Any preplaced object locks the field, so later trigger enters and exits never add or
      // remove objects.
      if (startInVolume.Length > 0)
      {
         for (int i = 0; i < startInVolume.Length; i++)
         {
            startInVolume[i].AddComponent<AntiGravityObject>();
            objectsInVolume.Add(startInVolume[i].GetComponent<AntiGravityObject>());
         }
         noEntryOrExit = true;
      }

        if (startAnti)
        {
            // Switch-off is delayed 4 s when waiting to float, otherwise 0.5 s.
            if (waitToFloat)
            {
                Invoke("StartGravityOff", 4);
            }
            else
            {
                 Invoke("StartGravityOff", 0.5f);
            }
        }


    }

   void StartGravityOff()
   {
      // Rechecked because DontStartAntiGrav may clear startAnti during the Invoke delay.
      if (startAnti)
      {
            RemoteGravityOff();
      }
   }

   // Public can call to switch gravity
   public void GravityChange(Collider collide)
   {
      collide.GetComponent<AntiGravityObject>().ChangeGravity();
   }

   void OnTriggerEnter(Collider collide)
   {
      if (!noEntryOrExit)
      {
         // Layer numbers are floats here; with originalLayerNum2 left at 0, objects on layer 0 are
         // also accepted.
         if (collide.gameObject.layer == originalLayerNum || collide.gameObject.layer == + originalLayerNum2)
         {
            // Large pickupables are never taken into the field.
            if (collide.gameObject.GetComponent<Pickupable>() == null || collide.gameObject.GetComponent<Pickupable>().isLarge == false)
            {
              if (collide.GetComponent<Pickupable>())
              {
                  collide.GetComponent<Pickupable>().keepCollisionDetectionMode = true;
              }
                  
               // Requiring no existing AntiGravityObject keeps an object from being counted or
               // listed twice.
               if (collide.GetComponent<AntiGravityObject>() == null && collide.GetComponent<Rigidbody>())
               {
                  // Prevents the object from trying to go back to the player.
                  if (collide.GetComponent<Pickupable>())
                  {
                     collide.GetComponent<Pickupable>().CancelInvoke();
                  }

                  currentNumFloating++;

                  // Changes the settings for the objects based on the gravity volumes settings.
                  collide.gameObject.AddComponent<AntiGravityObject>();
                  AntiGravityObject anti = collide.GetComponent<AntiGravityObject>();
                  // Each object gets values between half and the full volume setting, so objects
                  // drift out of step, e.g. heightIncrease 1.5 gives 0.75 to 1.5.
                  anti.heightIncrease = Random.Range(heightIncrease / 2, heightIncrease);
                  anti.moveSpeed = Random.Range(moveSpeed / 2, moveSpeed);
                  anti.bobSpeed = Random.Range(bobSpeed / 2, bobSpeed);
                  anti.bobDistance = Random.Range(bobDistance / 2, bobDistance);
                  anti.spinSpeed = Random.Range(spinSpeed / 2, spinSpeed);
                  anti.useFixedUpdate = useFixedUpdate;
                  anti.disableSound = disableSound;
                  objectsInVolume.Add(collide.GetComponent<AntiGravityObject>());

                  // With autoSwitch the new object changes gravity as soon as it enters.
                  if (autoSwitch)
                  {
                     GravityChange(collide);
                  }
               }
            }
         }
      }
   }

   void OnTriggerExit(Collider collide)
   {
      if (!noEntryOrExit)
      {
         if (collide.gameObject.layer == originalLayerNum || collide.gameObject.layer == originalLayerNum2)
         {
            // Need to cover the for loop that is checking each time if it is null due to destroy.
            if (collide.GetComponent<AntiGravityObject>() != null)
            {
               // Subtract object out of antiGrav count.
               currentNumFloating--;

               bool gravityReturned = false;

               // Returns the gravity if the player is holding an object.
               if (autoSwitch)
               {
                  // Gravity is restored only when the leaving object is not the one the player is
                  // carrying; the null check comes first so nothing is carried is also covered.
                  if (Player.CarriedObject == null ||collide.gameObject != Player.CarriedObject.gameObject)
                  {
                     collide.GetComponent<AntiGravityObject>().isGravity = true;
                     gravityReturned = true;
                  }
               }

               // Makes sure the barbs can make noise if they become physical.
               if (!gravityReturned && disableSound)
               {
                  if (collide.GetComponent<PhysicalObject>())
                  {
                     collide.GetComponent<PhysicalObject>().canMakeNoise = true;
                  }
               }
               // Removed from the list before Destroy, which only takes effect at the end of the
               // frame.
               objectsInVolume.Remove(collide.GetComponent<AntiGravityObject>());
                    Destroy(collide.GetComponent<AntiGravityObject>());

               // Undoes the keepCollisionDetectionMode set on entry.
               if (collide.GetComponent<Pickupable>() != null)
               {
                  collide.GetComponent<Pickupable>().keepCollisionDetectionMode = false;
               }
            }
         }
      }
   }

   // Turns the gravity off for the objects.
   public void RemoteGravityOff()
   {
            if (fas_crossFadeOn != null)
            {
                // A silent cross-fade clip restarts from its beginning; an audible one keeps
                // playing.
                if (Mathf.Approximately(fas_crossFadeOn.Source.volume, 0f))
                {
                    fas_crossFadeOn.Source.time = 0f;
                }
                fas_crossFadeOn.Fade(0.01f, 1f);
            }
           // The running loop is started later from Update, after runningFadeInDelay.
           timeToStart = Time.time + runningFadeInDelay;

        fadingEnabled = true;
        // Limiting the number of items to go through for the objects.
        if (maxNumFloating > objectsInVolume.Count)
      {
         for (int i = 0; i < objectsInVolume.Count; i++)
         {
            // Kinematic is cleared so the objects can be moved by the anti-gravity.
            objectsInVolume[i].GetComponent<Rigidbody>().isKinematic = false;
            objectsInVolume[i].isGravity = false;
            objectsInVolume[i].ActivateAntiGrav();
         }
      }
      else
      {
         for (int i = 0; i < maxNumFloating; i++)
         {
            objectsInVolume[i].GetComponent<Rigidbody>().isKinematic = false;
            objectsInVolume[i].isGravity = false;
            objectsInVolume[i].ActivateAntiGrav();
         }
      }
   }

   // Turns the gravity on.
   public void DragGravityOn()
   {
            if (fas_crossFadeOn != null)
            {
                fas_crossFadeOn.Fade(0.05f, 0f);
            }
            // The running loop fades out and the stop cue plays only when the volume started in
            // anti-gravity; the cue plays at the running loop's current volume.
            if (startAnti)
            {
                if (fas_running != null)
                {
                    fas_running.Fade(runningFadeInTime, 0f);
                    sc_stop.PlayRandomClip(as_Source, fas_running.Source.volume, 1f, 0f);
                }
                // Cancels any pending fade-in so Update cannot bring the running sound back after
                // the switch.
                timeToStart = -1f;
                fadingEnabled = false;
            }


            for (int i = 0; i < objectsInVolume.Count; i++)
      {
         objectsInVolume[i].isGravity = true;
      }

      if (makeKinematic)
      {
         // Freezing and the layer reset wait 4 seconds after gravity returns.
         Invoke("Kinematic", 4.0f);
      }

      if (makeDefault)
      {
         Invoke("Default", 4.0f);
      }
   }

   public void RemoteGravityOn()
   {
            if (fas_crossFadeOn != null)
            {
                fas_crossFadeOn.Fade(0.05f, 0f);
            }
            if (startAnti)
            {
                if (fas_running != null)
                {
                    fas_running.Fade(runningFadeInTime, 0f);
                    sc_stop.PlayRandomClip(as_Source, fas_running.Source.volume, 1f, 0f);
                }

                timeToStart = -1f;
                fadingEnabled = false;
            }

      for (int i = 0; i < objectsInVolume.Count; i++)
      {
         objectsInVolume[i].isGravity = true;
      }

      if (makeKinematic)
      {
         Invoke("Kinematic", 4.0f);
      }

      if (makeDefault)
      {
         Invoke("Default", 4.0f);
      }
   }

   void Kinematic()
   {
      for (int i = 0; i < objectsInVolume.Count; i++)
      {
         // Only objects without a Pickupable are frozen, so pickupables stay dynamic.
         if (!objectsInVolume[i].GetComponent<Pickupable>() == true)
         {
            objectsInVolume[i].GetComponent<Rigidbody>().isKinematic = true;
            objectsInVolume[i].GetComponent<Rigidbody>().useGravity = false;
         }
      }
   }

   void Default()
   {
      for (int i = 0; i < objectsInVolume.Count; i++)
      {
         if (!objectsInVolume[i].GetComponent<Pickupable>() == true)
         {
            // Layer 0 is Unity's Default layer.
            objectsInVolume[i].gameObject.layer = 0;
         }
      }
   }

   /// <summary>
   /// startAnti gates both the delayed start switch-off and the running-sound fades.
   /// </summary>
   public void DontStartAntiGrav()
   {
      startAnti = false;
   }
   public void StartAntiGrav()
   {
      startAnti = true;
   }

        private void Update()
        {
            if (fadingEnabled)
            {
                // Once the delay has passed, the running loop fades in while the cross-fade clip
                // fades out, both over runningFadeInTime; switching off at t=10 with a 1 s delay
                // starts this at t=11.
                if (timeToStart != -1f && Time.time >= timeToStart)
                {
                    if (fas_running != null)
                    {
                        fas_running.Fade(runningFadeInTime, 1f);
                    }
                    if (fas_crossFadeOn != null)
                    {
                        fas_crossFadeOn.Fade(runningFadeInTime, 0f);
                    }
                    timeToStart = -1f;
                }

                // Polling stops once no fade-in is pending.
                if (timeToStart == -1)
                {
                    fadingEnabled = false;
                }
            }
        }
    }
