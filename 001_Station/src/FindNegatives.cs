/*
 * Editor-time scan tool. Ticking one of the flags makes the next Update clear that flag and run
 * one scene-wide search, printing to the console. It lists box colliders with any negative size
 * axis or non-convex mesh colliders by object name, or prints how many audio sources play on
 * awake.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FindNegatives : MonoBehaviour {
	public bool findNegatives = false;
	public bool findMeshColliders = false;
	public bool findAudioSources = false;
	public int counter = 0;


	void Update() {
		if (findNegatives == true) {
			findNegatives = false;
			BoxCollider[] allBoxes = BoxCollider.FindObjectsOfType<BoxCollider>();
			for (int i = 0; i < allBoxes.Length; i++) {
				if (allBoxes[i].size.x < 0 || allBoxes[i].size.y < 0 || allBoxes[i].size.z < 0) {
					print(allBoxes[i].gameObject.name);
				}
			}
		}
		if (findMeshColliders == true) {
			findMeshColliders = false;
			MeshCollider[] allMesh = MeshCollider.FindObjectsOfType<MeshCollider>();
			for (int i = 0; i < allMesh.Length; i++) {
				if (allMesh[i].convex == false) {
					print(allMesh[i].gameObject.name);
				}
			}
		}
		if (findAudioSources == true) {
			findAudioSources = false;
			// The count restarts at zero on each request, so it reflects only the latest scan.
			counter = 0;
			AudioSource[] allSrc = AudioSource.FindObjectsOfType<AudioSource>();
			for (int i = 0; i < allSrc.Length; i++) {
				if (allSrc[i].playOnAwake == true) {
					counter++;
				}
			}
			print(counter);
		}
	}
}
