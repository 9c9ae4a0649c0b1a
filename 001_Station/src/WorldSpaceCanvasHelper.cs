/*
 * Slides a world-space menu from a start point toward a target. It opens the menu when the canvas
 * arrives, or when it runs into solid geometry on the way. Trigger callbacks track what is
 * overlapping the canvas, and ActivateMove uses that to choose between starting the slide and
 * showing a timed warning. The esc menu opens if one is assigned; otherwise the tab menu opens and
 * its object is detached from its parent.
 */
using System.Collections;
using UnityEngine;

public class WorldSpaceCanvasHelper : MonoBehaviour
{
    //where to move
    public GameObject targetPosition;

    //where to start
    public GameObject startPosition;

    //different menus
    public GameObject tabMenuObject;

    public PlayerMenu tabMenu;

    public MenuHold escMenu;

    //allows for deleting movement within corountines in other scripts
    public Transform currentMove;

    //generic info
    public Vector3 lastMove;

    public float speed;

    public bool isMoving;

    public GameObject warningMessage;

    private bool isRunning = false;

    /// <summary>
    /// Cleared only by ActivateMove for a layer 13 collider. It is set again when a solid collider
    /// that is not the player leaves.
    /// </summary>
    public bool canDeploy = true;
    public bool stopClipping = true;

    public float warningTimer = 3;
    private Collider stayCollider;

    private void Awake()
    {
        ReturnHome();
    }

    public void ActivateMove()
    {
        // stayCollider is the last collider reported by OnTriggerStay. Only a solid one on layer
        // 13 that is not the carried object blocks deploying.
        if ((stayCollider != null) && (stayCollider.isTrigger == false)) {
            if ((Station.Player.CarriedObject == null) || (stayCollider.gameObject != Station.Player.CarriedObject.gameObject) ) {

                if (stayCollider.gameObject.layer == 13) {
                        canDeploy = false;
                }
                

            }
        }
        if (canDeploy == true)
        {
            ReturnHome();
            // Detaches the canvas's parent from its own parent, so the slide happens in world
            // space.
            transform.parent.SetParent(null);
            StartCoroutine("MoveCanvas");
        }
        else if(isRunning == false) {

            // isRunning stops repeated presses from stacking warnings. It is cleared when the
            // warning ends or when a collision stops the slide.
            StartCoroutine(RepositionWarning());
            isRunning = true;
        }
    }
   
    public IEnumerator RepositionWarning()
    {
        WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();

        float timer = 0;

        warningMessage.SetActive(true); 

        // The warning stays up for warningTimer seconds of scaled game time, 3 by default.
        while (timer < warningTimer) {

            timer += Time.deltaTime;

            yield return waitEnd;


        }

        warningMessage.SetActive(false);

        isRunning = false;
        

    }
    public void ReturnHome()
    {
        transform.position = startPosition.transform.position;
    }

    public IEnumerator MoveCanvas()
    {
        WaitForFixedUpdate waitFixed = new WaitForFixedUpdate();

        isMoving = true;

        while (true) {
            // Saved before each step so the collision handler can back off to it.
            lastMove = new Vector3(transform.position.x, transform.position.y, transform.position.z);

          
            // Moves at most speed times Time.deltaTime per fixed step, along a straight line to
            // the target.
            transform.position = Vector3.MoveTowards(transform.position, targetPosition.transform.position, Time.deltaTime * speed);


            // Only z is compared to decide arrival.
            if (Mathf.Approximately(transform.position.z, targetPosition.transform.position.z))
            {
                if (escMenu != null)
                {
                    escMenu.ActivateMenu();
                    warningMessage.SetActive(false);
                }
                else
                {
                    tabMenu.ActivateMenu();

                    tabMenuObject.transform.SetParent(null);

                    warningMessage.SetActive(false);
                }
                isMoving = false;
                break;
            }

            yield return waitFixed;
        }
    }

    private void OnTriggerEnter(Collider collide)
    {
        if (collide.isTrigger == false) {

            if ((Station.Player.CarriedObject == null) || (collide.gameObject != Station.Player.CarriedObject.gameObject)) {


                // The player, layer 2 and the carried object never stop the slide. Any other solid
                // collider hit while moving ends the slide one step back and opens the menu there.
                if (collide.CompareTag("Player") == false && isMoving == true && collide.gameObject.layer != 2)
                {

                    // Also stops a running warning coroutine, which is why isRunning is reset
                    // below.
                    StopAllCoroutines();
                    transform.position = lastMove;




                    isMoving = false;

                    isRunning = false;

                    if (escMenu != null)
                    {
                        escMenu.ActivateMenu();
                        warningMessage.SetActive(false);
                    }
                    else
                    {
                        tabMenu.ActivateMenu();

                        tabMenuObject.transform.SetParent(null);

                        warningMessage.SetActive(false);
                    }
                }

            }
        
        }

    }
    private void OnTriggerStay(Collider collide)
    {

        // Overwritten by whichever collider reports last in each physics step, so with several
        // overlaps only one is kept.
        stayCollider = collide;
    }
    private void OnTriggerExit(Collider collide)
    {
        // Exits by triggers or the player leave canDeploy and stayCollider unchanged.
        if (collide.isTrigger == false)
        {
            if (collide.CompareTag("Player") == false)
            {
                canDeploy = true;
                stayCollider = null;
            }
           
        }
    }


}
