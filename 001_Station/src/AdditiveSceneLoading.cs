/*
 * Loads a scene additively when a Player-tagged collider enters this trigger and unloads it three
 * seconds after the player leaves. Coming back within those three seconds cancels the unload. The
 * static isLoadingScene flag is shared by every instance and stays true from the start of a load
 * until it completes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdditiveSceneLoading : MonoBehaviour
{
	public static bool isLoadingScene;

	public int sceneNumber;

	public bool isLoaded;

	public AsyncOperation isLoading;

	private void OnTriggerEnter(Collider collide)
	{
		if (collide.CompareTag("Player"))
		{
			// CancelInvoke drops the queued UnloadScene, so a player who steps out and back in
			// keeps the scene loaded.
			if (IsInvoking())
			{
				CancelInvoke();
			}
			if (!isLoaded)
			{
				LoadScene();
			}
		}
	}

	private void OnTriggerExit(Collider collide)
	{
		if (collide.CompareTag("Player"))
		{
			Invoke("UnloadScene", 3f);
		}
	}

	private void LoadScene()
	{
		// isLoaded is set before the async load finishes, so entering again during loading does
		// not start a second load.
		isLoaded = true;
		isLoadingScene = true;
		StartCoroutine("LoadAndCheck");
	}

	public IEnumerator LoadAndCheck()
	{
		_ = new WaitForEndOfFrame();
		isLoading = SceneManager.LoadSceneAsync(sceneNumber, LoadSceneMode.Additive);
		yield return new WaitUntil(() => isLoading.isDone);
		isLoadingScene = false;
	}

	private void UnloadScene()
	{
		SceneManager.UnloadSceneAsync(sceneNumber);
		Resources.UnloadUnusedAssets();
		isLoaded = false;
	}
}
