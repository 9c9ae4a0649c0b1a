/*
 * When isXbox is set, Awake waits three seconds through Invoke and then loads build-index scene 1
 * additively and asynchronously, keeping the current scene loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class SceneAdvance : MonoBehaviour
{
    public bool isXbox = false;
    public bool isPC = false;
    public bool isTrailer = false;

    // Use this for initialization
    void Awake()
    {
        if (isXbox)
            Invoke("LoadScene", 3f);
    }



    public void LoadScene()
    {
        SceneManager.LoadSceneAsync(1, LoadSceneMode.Additive);
    }
}
