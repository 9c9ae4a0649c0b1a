/*
 * In play mode only, Awake clears the shared codeEnabled flag, and a coroutine reactivates the
 * listed objects one per frame, skipping null entries. Only a component marked
 * isCodeObjectDisabler sets codeEnabled back to true once its list is done. SceneCulling's master
 * waits for that before its first cull.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class SceneDisabler : MonoBehaviour
{
    public bool isCodeObjectDisabler = false;
    public GameObject[] itemsToDisable;
    public bool disableItems = false;
    public bool enableItems = false;

    public static bool codeEnabled = true;

    // Use this for initialization
    void Awake()
    {
        if (Application.isPlaying == true)
        {
            codeEnabled = false;
            StartCoroutine(ActivateItems());
        }
    }

    public IEnumerator ActivateItems()
    {
        WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
        int counter = 0;
        float beginTime = Time.realtimeSinceStartup;
        // Each item costs one frame, so n items take n frames. An empty list finishes at once.
        while (counter < itemsToDisable.Length)
        {
            yield return waitEnd;
            if (itemsToDisable[counter] != null)
            {
                itemsToDisable[counter].SetActive(true);
            }
            counter++;
        }

        if (isCodeObjectDisabler)
        {
            codeEnabled = true;
        }
    }
}
