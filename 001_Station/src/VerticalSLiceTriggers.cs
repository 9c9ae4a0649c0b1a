/*
 * Fires one-shot scene events from public flags. Each frame Update checks every flag, and the
 * first time one is true it runs that flag's action, such as opening a door, playing the audio
 * log, shaking objects, showing smoke or opening the card. A private Once flag for each event is
 * cleared on firing, so the action does not repeat even if its flag is set again later. Start
 * opens the cockpit pose, and CloseDoor closes whichever doors have their flag set.
 */
using UnityEngine;

public class VerticalSLiceTriggers : MonoBehaviour {
    public Animator mug;
    public Animator cockpitPose;

    public Station.Interaction.AudioLogSphere audioLog;

    public Station.Interaction.InteractiveDoor door1;
    public Station.Interaction.InteractiveDoor door2;
    public Station.Interaction.InteractiveDoor door3;

    public ShakeTriggerNew bottles;
    public ShakeTriggerNew turbulence;
   
    public GameObject smoke;

   
    public TextTyperDoor arCard;
   
    public ArTrigger cardGame;

    public ShakeTriggerNew flicker;

    public bool mugBool;
    public bool audioBool;
    public bool door1Bool;
    public bool door2Bool;
    public bool door3Bool;
    public bool shakeBool;
    public bool smokeBool;
    public bool arBool;
    public bool turbulenceBool;
    public bool cardGameBool;
    public bool flickerBool;

    private bool mugOnce = true;
    private bool audioOnce = true;
    private bool door1Once = true;
    private bool door2Once = true;
    private bool door3Once = true;
    private bool smokeOnce = true;
    private bool shakeOnce = true;
    private bool turbulenceOnce = true;
    private bool arOnce = true;
    private bool cardGameOnce = true;
    private bool flickerOnce = true;


    /// <summary>
    /// Never assigned, so the audio log's click handler receives a default RaycastHit.
    /// </summary>
    RaycastHit empty;

    void Start()
    {
        cockpitPose.SetBool("Open", true);
    }

    void Update () {
	
        if(mugBool && mugOnce)
        {
            mugOnce = false;
            mug.enabled = true;
        }

        if(door1Bool && door1Once)
        {
            door1Once = false;
            door1.OpenDoor();
        }
                
        if(audioBool && audioOnce)
        {
            audioOnce = false;
            audioLog.LeftClickDown(empty);
        }

        if(door2Bool && door2Once)
        {
            door2Once = false;
            door2.OpenDoor();
        }

        if(door3Bool && door3Once)
        {
            door3Once = false;
            door3.OpenDoor();
        }


        if(shakeBool && shakeOnce)
        {
            shakeOnce = false;
            bottles.MoveObjects();
            // The flicker coroutines run on this component, so they stop if this object is
            // deactivated or destroyed.
            StartCoroutine(bottles.Flicker());
        }


        if (turbulenceBool && turbulenceOnce)
        {
            turbulenceOnce = false;
            StartCoroutine(turbulence.Flicker());
        }

        if (flickerBool && flickerOnce)
        {
            flickerOnce = false;
            StartCoroutine(flicker.Flicker());
        }

        if(smokeBool && smokeOnce)
        {
            smokeOnce = false;
            smoke.SetActive(true);
        }

        if(arBool && arOnce)
        {
            
            arOnce = false;
            arCard.typeMessage = true;
        }
           
        if(cardGameBool && cardGameOnce)
        {
            cardGameOnce = false;
            cardGame.OpenCard();
            // MonoBehaviour.Invoke calls the method named CloseCard on cardGame itself after 8
            // seconds, not the CloseCard below.
            cardGame.Invoke("CloseCard", 8);
            
        }

    }

    public void CloseCard()
    {
        arCard.GetComponent<Animator>().SetBool("Open", false);
    }

    /// <summary>
    /// Unlike Update, this ignores the Once flags, so it can close the doors any number of times.
    /// </summary>
    public void CloseDoor()
    {
        if (door1Bool)
            door1.CloseDoor();
        if (door2Bool)
            door2.CloseDoor();
        if (door3Bool)
            door3.CloseDoor();
    }

}
