/*
 * Runs an automated graphics benchmark and then quits the application. Routine optionally loads
 * and merges the target scene, strips player control and puts the player under a new animated
 * object, then RunBench writes system details to an XML file and plays every camera run at each of
 * four graphics levels. The coroutine handle is stored so StartBenchmarkSystem never starts a
 * second copy and StopBenchmarkSystem can halt it; halting it also skips the final quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityStandardAssets.Characters.FirstPerson;
using System.Xml;
using System;
using System.Collections.Generic;
using System.Collections;

namespace Station.Benchmark
{
	public class BenchmarkMaster : MonoBehaviour
	{
		public const string BenchmarkVersion = "1.2.0";
		public static CodeStage.AdvancedFPSCounter.AFPSCounter fpscounter;

		[SerializeField] bool startOnAwake=true;
		[SerializeField] string sceneName;
		[SerializeField] bool notMergedScenes;
		[SerializeField] RuntimeAnimatorController animatorControllerOverride;
		[SerializeField] public PerformanceHUD hud;
		[SerializeField] BenchmarkRun[] cameraRuns;

		Coroutine routine;
		Animator animator;
		BenchmarkRun currentRun;
		public AsyncOperation loadingOperation;

		void Awake()
		{
			if(startOnAwake) StartBenchmarkSystem();
		}

		public void StartBenchmarkSystem()
		{
			if(routine == null) routine = StartCoroutine(Routine());
		}

		public void StopBenchmarkSystem()
		{
			if(routine != null)
			{
				StopCoroutine(routine);
				routine = null;
			}
		}

		IEnumerator Routine()
		{
			// Yielding a nested IEnumerator runs it to completion first, so SetupScene sees the
			// loaded scene.
			if(notMergedScenes) yield return LoadScene();
			animator = SetupScene();
			yield return RunBench();

			// Quit is reached only after every run has finished; in the editor Application.Quit
			// has no effect.
			Application.Quit();
		}

		IEnumerator LoadScene()
		{
			bool sceneAlreadyLoaded = false;
			for(int i = 0; i < SceneManager.sceneCount; i++)
			{
				// The |= keeps the flag true once any loaded scene matches the name.
				sceneAlreadyLoaded |= SceneManager.GetSceneAt(i).name == sceneName;
			}
			if(!sceneAlreadyLoaded)
			{
				loadingOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
                loadingOperation.allowSceneActivation = false;
				// Held back from activation, the load stops at 0.9 and is done only once allowed.
				while (loadingOperation.progress < 0.9f)
					yield return new WaitForEndOfFrame();
				loadingOperation.allowSceneActivation = true;
				yield return loadingOperation;
				for(int i = 0; i < SceneManager.sceneCount; i++)
			    {
                    Scene newScene = SceneManager.GetSceneAt(i);
					if(newScene.name == sceneName)
				    {
						// Objects of the scene at index 0 move into the scene at index 1, and the
						// index 0 scene is removed.
						SceneManager.MergeScenes(SceneManager.GetSceneAt(0), SceneManager.GetSceneAt(1));
					}
			    }
				loadingOperation = null;
			}
		}

		Animator SetupScene()
		{
			// Destroy takes effect at the end of the frame, so childCount stays stable while this
			// loop runs.
			for(int i = 0; i < transform.childCount; i++)
			{
				Destroy(transform.GetChild(i).gameObject);
			}
			Player player = Player.ThePlayer;
			player.CanRoateCamera = false;
			player.CanMoveCharacter = false;
			Player.showDot = false;
			Player.showRet = false;
			Station.Interaction.SmoothZoom.canZoom = false;
			// Fetched by type name as a plain MonoBehaviour; when no such component exists the
			// cast yields null and nothing is disabled.
			MonoBehaviour crouch = player.GetComponent("CrouchHeight") as MonoBehaviour;
			if(crouch) crouch.enabled = false;
			player.GetComponent<FirstPersonController>().enabled = false;
			player.GetComponent<FirstPersonController>().gravityMultiplier = 0f;
			player.GetComponent<FirstPersonController>().useHeadBob = false;
			player.GetComponent<Station.Interaction.SmoothZoom>().enabled = false;
			player.GetComponent<Rigidbody>().freezeRotation = true;
			Player.Camera.enabled = true;

			GameObject animatorSystem = new GameObject("BENCHMARK ANIMATOR");
			if(notMergedScenes) SceneManager.MoveGameObjectToScene(animatorSystem, SceneManager.GetSceneByName("Station_1.00A"));
			// With worldPositionStays false, the player keeps its local transform values, now
			// measured from the new parent created at the origin.
			player.transform.SetParent(animatorSystem.transform, false);
			Transform targetPivot = new GameObject("Camera Target").transform;
			if(notMergedScenes) SceneManager.MoveGameObjectToScene(targetPivot.gameObject, SceneManager.GetSceneByName("Station_1.00A"));
			targetPivot.SetParent(animatorSystem.transform, false);

			Camera cam = player.GetComponentInChildren<Camera>();
			cam.enabled = true;
			cam.transform.localPosition = Vector3.zero;
			CameraAim camAim = cam.gameObject.AddComponent<CameraAim>();
			camAim.camera = cam.transform;
			camAim.target = targetPivot;

			Vector3 pos = player.transform.position;
			pos.y += 0.736f;
			player.transform.position = pos;

			Cursor.lockState = CursorLockMode.None;
			Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);

			Animator old = player.GetComponent<Animator>();
			if(old) Destroy(old);

			Animator newAnimator = animatorSystem.AddComponent<Animator>();
			newAnimator.runtimeAnimatorController = animatorControllerOverride;

			fpscounter = FindObjectOfType<CodeStage.AdvancedFPSCounter.AFPSCounter>();
			if(!fpscounter) fpscounter = new GameObject().AddComponent<CodeStage.AdvancedFPSCounter.AFPSCounter>();
			fpscounter.ForceFrameRate = true;
			fpscounter.ForcedFrameRate = -1;

			foreach(ShakeTriggerNew trigger in FindObjectsOfType<ShakeTriggerNew>()) Destroy(trigger);
			return newAnimator;
		}

		IEnumerator RunBench()
		{
			System.DateTime now = System.DateTime.Now;
			// Month, day and year are joined by hyphens while hour and minute run together
			// unpadded, so 14:05 appears as 145 in the name.
			string fileName = string.Format("BenchResult v{0} {1}-{2}-{3} {4}{5}.txt", BenchmarkVersion, now.Month, now.Day, now.Year, now.Hour, now.Minute);
			XmlWriter writer = XmlWriter.Create(fileName);
			writer.WriteStartElement("StationBenchmark");
			writer.WriteAttributeString("os", SystemInfo.operatingSystem);
			writer.WriteAttributeString("cpu", SystemInfo.processorType);
			writer.WriteAttributeString("cores", string.Format("{0}", SystemInfo.processorCount));
			writer.WriteAttributeString("gpu", SystemInfo.graphicsDeviceName);
			writer.WriteAttributeString("renderer", SystemInfo.graphicsDeviceVersion);
			writer.WriteAttributeString("sm", string.Format("{0}", SystemInfo.graphicsShaderLevel));
			writer.WriteAttributeString("vram", string.Format("{0}", SystemInfo.graphicsMemorySize));
			writer.WriteAttributeString("ram", string.Format("{0}", SystemInfo.systemMemorySize));
			writer.WriteAttributeString("displayWidth", string.Format("{0}", Screen.currentResolution.width));
			writer.WriteAttributeString("displayHeight", string.Format("{0}", Screen.currentResolution.height));
			writer.WriteAttributeString("dpi", string.Format("{0}", Screen.dpi));

			// Down to the lowest preset, stepping at least once so its toggles are applied.
			MenuControl menuControl = FindObjectOfType<MenuControl>();
			do menuControl.GraphicsDown(); while(menuControl.GraphicsQuality != 1);

			// Levels 0 to 3 give four passes; each pass plays every camera run and then raises
			// quality one step, so the last step comes after the final pass.
			for(int graphicsLevel = 0; graphicsLevel <= 3; graphicsLevel++) {
				foreach(BenchmarkRun run in cameraRuns)
				{
					currentRun = run;
					// Each run receives the level index and the shared writer, and the next run
					// starts only when this one finishes.
					yield return currentRun.StartRun(animator, this, writer, graphicsLevel);
				}
				menuControl.GraphicsUp();
			}

			writer.WriteEndElement();
			writer.Flush();
			writer.Close();
		}

		/// <summary>
		/// Creates and closes an empty file named from the current date and Time.time, then quits
		/// the application.
		/// </summary>
		void SavingTime()
		{
			System.DateTime now = System.DateTime.Now;
			string fileName = string.Format("StationBench01 {0}-{1}-{2} t{3}.html", now.Month, now.Day, now.Year, Time.time);
			System.IO.StreamWriter benchResults = System.IO.File.CreateText(fileName);
			benchResults.AutoFlush=true;
			benchResults.Flush();
			benchResults.Close();
			Application.Quit();
		}
	}
}
