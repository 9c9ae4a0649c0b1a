/*
 * Keeps a single loading-screen object alive across scene loads, destroys later copies, and turns
 * on its AudioListener when no player exists yet.
 */
using UnityEngine;

public class LoadingScreenSingleton : MonoBehaviour
{
    public static LoadingScreenSingleton Instance;

    void Awake() {
        if (Instance == null) {
            DontDestroyOnLoad(gameObject);
            Instance = this;
            if (Station.Player.ThePlayer == null) {
                GetComponent<AudioListener>().enabled = true;
            }
        }
        else if (Instance != this) {
            Destroy(gameObject);
        }
    }
	
}
