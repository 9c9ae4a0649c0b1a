/*
 * In free-explore sessions, waits frame by frame until the puzzle-event singleton exists and the
 * save master reports fade-in. It then fills only the null slots of that singleton's enable and
 * disable lists with this component's objects at the same indices, and calls its free-roam setup.
 */
using UnityEngine;
using System.Collections;

public class FreeExploreHelper : MonoBehaviour {
	
	public GameObject[] enableObjects;
	public GameObject[] disableObjects;
	// Use this for initialization
	void Start () {
		if (SaveGameMaster.Instance != null && SaveGameMaster.Instance.isFreeExplore == true) {
			StartCoroutine(WaitToLoad ());
		}
	}
	public IEnumerator WaitToLoad () {
		WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
		while (SinglePuzzleEvent.Instance == null || SinglePuzzleEvent.Instance.gameObject == null || SaveGameMaster.Instance.fadeIn == false) {
			yield return waitEnd;
		}
		if (SinglePuzzleEvent.Instance != null) {
			for (int i = 0; i < enableObjects.Length; i++) {
				// The singleton's arrays must be at least as long as these, or indexing throws.
				if (SinglePuzzleEvent.Instance.enableObjects[i] == null) {
					SinglePuzzleEvent.Instance.enableObjects[i] = enableObjects[i];
				}
			}
			for (int i = 0; i < disableObjects.Length; i++) {
				if (SinglePuzzleEvent.Instance.disableObjects[i] == null) {
					SinglePuzzleEvent.Instance.disableObjects[i] = disableObjects[i];
				}
			}
		}
		SinglePuzzleEvent.Instance.FreeRoamSetup ();
	}
}
