/*
 * Tool rack puzzle: when a tool tagged Rivet, Saw, Welding or Laser enters the trigger, it is
 * dropped if carried, placed at its start pose, retagged Ignore and slid to its stop pose. Each
 * finished slide sets its have flag and swaps its icon pair. Once all four flags are set, the
 * shield shrinks away and its icons swap too. UpdateTools restores the same end state straight
 * from the flags without sliding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Station;
using Station.Interaction;

using Station.Audio;

namespace Station.Interaction
{
  public class ToolRack : MonoBehaviour {

    public GameObject rivetSlot;
    public GameObject sawSlot;
    public GameObject laserSlot;
    public GameObject weldingSlot;
    public GameObject shield;

    public Transform rivetStart;
    public Transform rivetStop;

    public Transform sawStart;
    public Transform sawStop;

    public Transform laserStart;
    public Transform laserStop;

    public Transform weldingStart;
    public Transform weldingStop;

    public float moveSpeed;

    /// <summary>
    /// Icon pairs go inactive then active: 0/1 rivet, 2/3 saw, 4/5 welding, 6/7 laser, 8/9 shield,
    /// so at least ten entries are needed.
    /// </summary>
    public GameObject[] icons;

    /// <summary>
    /// Never assigned, so it is a default RaycastHit passed to LeftClickDown when a carried tool is
    /// dropped.
    /// </summary>
    RaycastHit empty;

    public bool haveRivet;
    public bool haveSaw;
    public bool haveLaser;
    public bool haveWelding;

    [SerializeField]
    AudioSource audioSource;
    [SerializeField]
    SoundCue lowerShieldSound;
    [SerializeField]
    SoundCue returnToolSound;

    /// <summary>
    /// Plays the lowering sound once, then runs every frame until the shield's x scale reaches
    /// zero, when it hides the shield and disables this component.
    /// </summary>
    public IEnumerator LowerShield()
    {
      lowerShieldSound.PlayRandomClip(audioSource);
      while(true)
      {
        // The x scale shrinks by a fixed 0.0005 per frame, so a shield of width 1 takes 2000
        // frames and the duration depends on frame rate.
        shield.transform.localScale += new Vector3(-0.0005f, 0, 0);

        if(shield.transform.localScale.x <= 0)
        {
          shield.SetActive(false);
          icons[8].SetActive(false);
          icons[9].SetActive(true);
          enabled = false;
          yield break;
        }
        yield return new WaitForEndOfFrame();
      }
    }

    public IEnumerator SlideTool(GameObject tool, Transform destination)
    {
      // The return sound plays at the start of every slide, including several running at once.
      returnToolSound.PlayRandomClip(audioSource);
      var waitEnd= new WaitForEndOfFrame();

      while (true)
      {
        // MoveTowards moves at most deltaTime*moveSpeed per frame, so the tool travels at
        // moveSpeed units per second.
        tool.transform.position = Vector3.MoveTowards(tool.transform.position, destination.position, Time.deltaTime * moveSpeed);
        // Only z is tested: the slide ends once the tool's z is within 0.01 below the stop's z or
        // past it, then snaps to the exact stop position.
        if(tool.transform.position.z + 0.01f >= destination.position.z)
        {
          tool.transform.position = destination.position;
          break;
        }
        yield return waitEnd;
      }

      if(tool == rivetSlot)
      {
        icons[0].SetActive(false);
        icons[1].SetActive(true);
        haveRivet = true;
      }
      if(tool == laserSlot)
      {
        icons[6].SetActive(false);
        icons[7].SetActive(true);
        haveLaser = true;
      }
      if(tool == sawSlot)
      {
        icons[2].SetActive(false);
        icons[3].SetActive(true);
        haveSaw = true;
      }
      if (tool == weldingSlot)
      {
        icons[4].SetActive(false);
        icons[5].SetActive(true);
        haveWelding = true;
      }

      // Whichever slide finishes last starts the shield, since all four flags must be set.
      if (haveRivet == true && haveSaw == true && haveLaser == true && haveWelding == true)
      {
        StartCoroutine(LowerShield());
      }
    }
    private void OnTriggerEnter(Collider collide) {
      if (collide.gameObject.CompareTag("Rivet")) {
        //drop rivet
        if (Player.CarriedObject == collide.gameObject.GetComponent<Pickupable>())
          collide.gameObject.GetComponent<Pickupable>().LeftClickDown(empty);
        collide.transform.position = rivetStart.position;
        collide.transform.rotation = rivetStart.rotation;
        // The slot's Rigidbody is made kinematic and gravity-free so physics does not pull against
        // the scripted slide.
        rivetSlot.GetComponent<Rigidbody>().isKinematic = true;
        rivetSlot.GetComponent<Rigidbody>().useGravity = false;
        // Retagging to Ignore means the tool no longer matches any of the four tags, so
        // re-entering the trigger does not restart the slide.
        collide.gameObject.tag = "Ignore";

        StartCoroutine(SlideTool(rivetSlot, rivetStop));
      }
      if (collide.gameObject.CompareTag("Saw")) {
        //drop saw
        if (Player.CarriedObject == collide.gameObject.GetComponent<Pickupable>())
          collide.gameObject.GetComponent<Pickupable>().LeftClickDown(empty);
        collide.transform.position = sawStart.position;
        collide.transform.rotation = sawStart.rotation;
        sawSlot.GetComponent<Rigidbody>().isKinematic = true;
        sawSlot.GetComponent<Rigidbody>().useGravity = false;
        collide.gameObject.tag = "Ignore";
        StartCoroutine(SlideTool(sawSlot, sawStop));
      }
      if (collide.gameObject.CompareTag("Welding")) {
        //drop welding
        if (Player.CarriedObject == collide.gameObject.GetComponent<Pickupable>())
          collide.gameObject.GetComponent<Pickupable>().LeftClickDown(empty);
        collide.transform.position = weldingStart.position;
        collide.transform.rotation = weldingStart.rotation;
        weldingSlot.GetComponent<Rigidbody>().isKinematic = true;
        weldingSlot.GetComponent<Rigidbody>().useGravity = false;
        collide.gameObject.tag = "Ignore";
        
        StartCoroutine(SlideTool(weldingSlot, weldingStop));
      }
      if (collide.gameObject.CompareTag("Laser")) {
        //drop laser
        if (Player.CarriedObject == collide.gameObject.GetComponent<Pickupable>())
          collide.gameObject.GetComponent<Pickupable>().LeftClickDown(empty);
        collide.transform.position = laserStart.position;
        collide.transform.rotation = laserStart.rotation;
        laserSlot.GetComponent<Rigidbody>().isKinematic = true;
        laserSlot.GetComponent<Rigidbody>().useGravity = false;
        collide.gameObject.tag = "Ignore";

        StartCoroutine(SlideTool(laserSlot, laserStop));
      }
    }

    /// <summary>
    /// Snaps each flagged tool to its stop pose with icons swapped, without the slide or its sound,
    /// and lowers the shield if all four are flagged.
    /// </summary>
    public void UpdateTools()
    {
      if(haveRivet == true)
      {
        rivetSlot.transform.position = rivetStop.position;
        rivetSlot.transform.rotation = rivetStop.rotation;
        rivetSlot.GetComponent<Rigidbody>().isKinematic = true;
        rivetSlot.GetComponent<Rigidbody>().useGravity = false;
        rivetSlot.tag = "Ignore";
        icons[0].SetActive(false);
        icons[1].SetActive(true);
      }
      
      if (haveSaw == true)
      {
        sawSlot.transform.position = sawStop.position;
        sawSlot.transform.rotation = sawStop.rotation;
        sawSlot.GetComponent<Rigidbody>().isKinematic = true;
        sawSlot.GetComponent<Rigidbody>().useGravity = false;
        sawSlot.tag = "Ignore";
        icons[2].SetActive(false);
        icons[3].SetActive(true);
      }

      if(haveWelding == true)
      {
        weldingSlot.transform.position = weldingStop.position;
        weldingSlot.transform.rotation = weldingStop.rotation;
        weldingSlot.GetComponent<Rigidbody>().isKinematic = true;
        weldingSlot.GetComponent<Rigidbody>().useGravity = false;
        weldingSlot.tag = "Ignore";
        icons[4].SetActive(false);
        icons[5].SetActive(true);
      }

      if(haveLaser == true)
      {
        laserSlot.transform.position = laserStop.position;
        laserSlot.transform.rotation = laserStop.rotation;
        laserSlot.GetComponent<Rigidbody>().isKinematic = true;
        laserSlot.GetComponent<Rigidbody>().useGravity = false;
        laserSlot.tag = "Ignore";
        icons[6].SetActive(false);
        icons[7].SetActive(true);
      }

      if (haveRivet == true && haveSaw == true && haveLaser == true && haveWelding == true)
      {
        StartCoroutine(LowerShield());
      }

    }
   
  }
}
