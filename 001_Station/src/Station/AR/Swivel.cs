/*
 * Turns the object about its local Y axis toward the player's head, within [lowerPivotRangeY,
 * upperPivotRangeY], and can bob it vertically. Both coroutines start on enable and act only while
 * the head is within playerDistanceTrigger; otherwise they poll every 2 or 5 seconds. cameraLook
 * is aimed at the head each frame, and its local yaw, clamped to the range, becomes the target yaw
 * that the object steps toward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Station.AR
{

    public class Swivel : MonoBehaviour 
    {
        public Transform playerGuy;
        public Transform cameraLook;
        public float upperPivotRangeY;
        public float lowerPivotRangeY;
        /// <summary>
        /// Holds the last chosen target yaw across frames; SwivelIt and the debug key in Update
        /// both read it.
        /// </summary>
        public float cameraTurnY;
        public bool isBobbing;
        public float heightIncrease;
        public float bobSpeed;
        [SerializeField] float playerDistanceTrigger = 2;
        [SerializeField] float speed = 0.05f;

        void Awake () {
            // Requires an object tagged "Head" to exist at Awake.
            playerGuy = GameObject.FindGameObjectWithTag("Head").transform;
		}

		void OnEnable ()
        {
            StartCoroutine(SwivelIt());
            if (isBobbing)
            {
                StartCoroutine(BobIt());
            }
		}

        public IEnumerator BobIt ()
        {
            WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
            WaitForSeconds waitSeconds = new WaitForSeconds(5.0f);
            float timer = 0.0f;
            // The bob baseline is the height when the coroutine starts, so re-enabling mid-bob
            // moves the baseline to that height.
            float yPos = transform.position.y;
            while (true)
            {
                if (Vector3.Distance(playerGuy.position, transform.position) <= playerDistanceTrigger)
                {
                    timer += Time.deltaTime * bobSpeed;
                    // The offset is heightIncrease × sin(timer) × bobSpeed, so the amplitude is
                    // heightIncrease × bobSpeed; heightIncrease 0.1 with bobSpeed 2 gives ±0.2
                    // units and one cycle every 2π/2 ≈ 3.1 seconds.
                    transform.position = new Vector3(transform.position.x, yPos + (heightIncrease * Mathf.Sin(timer) * bobSpeed), transform.position.z);
                    yield return waitEnd;
                }
                else {
                    // Out of range, the bob freezes at its current height and the distance is
                    // checked again after 5 seconds.
                    yield return waitSeconds;
                }
            }
        }

        void Update ()
        {
            if (Input.GetKeyDown("5"))
            {
                // Pressing the "5" key moves the rotation one bounded step toward cameraTurnY,
                // outside the distance check.
                gameObject.transform.localEulerAngles = Vector3.RotateTowards(transform.localEulerAngles, new Vector3(0, cameraTurnY, 0), speed * Time.deltaTime, speed * Time.deltaTime);
            }
        }

        public IEnumerator SwivelIt()
        {
            WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
            WaitForSeconds waitSeconds = new WaitForSeconds(2.0f);
            while (true)
            {
                if (Vector3.Distance(playerGuy.position, transform.position) <= playerDistanceTrigger)
                {

                    cameraLook.LookAt(playerGuy);
                    // localEulerAngles.y is reported in 0..360, so the bounds must be in that
                    // space; with lower 150 and upper 210, a yaw of 230 becomes 210, 100 becomes
                    // 150 and 180 stays 180.
                    if (cameraLook.transform.localEulerAngles.y > upperPivotRangeY)
                    {
                        cameraTurnY = upperPivotRangeY;
                    }
                    else if (cameraLook.transform.localEulerAngles.y < lowerPivotRangeY)
                    {
                        cameraTurnY = lowerPivotRangeY;
                    }
                    else if (cameraLook.transform.localEulerAngles.y > lowerPivotRangeY)
                    {
                        // A yaw exactly equal to a bound matches no branch and leaves cameraTurnY
                        // unchanged.
                        if (cameraLook.transform.localEulerAngles.y < upperPivotRangeY)
                        {
                            cameraTurnY = cameraLook.transform.localEulerAngles.y;
                        }
                    }
                    // RotateTowards treats the Euler angles as a vector, limiting both turn and
                    // length change to speed × deltaTime; each frame makes one step toward a point
                    // one degree past the target, then one toward the target itself.
                    gameObject.transform.localEulerAngles = Vector3.RotateTowards(gameObject.transform.localEulerAngles, new Vector3(0, cameraTurnY + 1, 0), speed * Time.deltaTime, speed * Time.deltaTime);
                    gameObject.transform.localEulerAngles = Vector3.RotateTowards(gameObject.transform.localEulerAngles, new Vector3(0, cameraTurnY, 0), speed * Time.deltaTime, speed * Time.deltaTime);
                    yield return waitEnd;
                }
                else
                {
                    yield return waitSeconds;
                }
            }

        }
    }
}
