/*
 * Keeps a single persistent object that cycles through build scenes 0 to 7 in Single mode. It
 * advances every ten seconds or when M is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdvanceScene : MonoBehaviour
{
	public static int sceneNumber;

	public float timer;

	public int[] sceneAdd;

	public AsyncOperation levelStream;

	private void Awake()
	{
		// The copy arriving with a newly loaded scene destroys itself, so only the first instance
		// survives.
		if (Object.FindObjectsOfType<AdvanceScene>().Length > 1)
		{
			Object.Destroy(base.gameObject);
			return;
		}
		Object.DontDestroyOnLoad(base.gameObject);
		sceneNumber = 0;
		timer = 0f;
	}

	private void Update()
	{
		timer += Time.deltaTime;
		if (Input.GetKeyDown("m") || timer > 10f)
		{
			timer = 0f;
			sceneNumber++;
			// After scene 7 the count reaches 8 and wraps back to 0.
			if (sceneNumber == 8)
			{
				sceneNumber = 0;
			}
			SceneManager.LoadSceneAsync(sceneNumber, LoadSceneMode.Single);
		}
	}
}
