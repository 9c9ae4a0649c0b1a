// Engine stand-in: UnityEngine.SceneManagement. No scene files exist: the host registers a build list whose scenes
// hold whatever its builder creates. Loads finish at the start of a later frame, as the engine's do.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	internal sealed class SceneRecord
	{
		static int nextHandle;
		internal readonly int handle = ++nextHandle;
		internal string name;
		internal int buildIndex = -1;
		internal bool isLoaded;
	}

	public struct Scene
	{
		readonly SceneRecord record;

		internal Scene(SceneRecord record) { this.record = record; }

		public string name { get { return record?.name; } }
		public int buildIndex { get { return record?.buildIndex ?? -1; } }
		public bool isLoaded { get { return record != null && record.isLoaded; } }
		public int handle { get { return record?.handle ?? 0; } }
		public bool IsValid() { return record != null; }

		/// <summary>
		/// This stub returns whatever root objects still point at an invalid or unloaded scene,
		/// usually none; Unity throws ArgumentException for such a scene.
		/// </summary>
		public GameObject[] GetRootGameObjects()
		{
			SceneRecord r = record;
			return EngineHost.LiveGameObjects().Where(go => go.transform.parent == null && go.sceneRecord == r).ToArray();
		}

		public int rootCount { get { return GetRootGameObjects().Length; } }

		public static bool operator ==(Scene a, Scene b) { return a.record == b.record; }
		public static bool operator !=(Scene a, Scene b) { return a.record != b.record; }
		public override bool Equals(object other) { return other is Scene s && s == this; }
		public override int GetHashCode() { return handle; }
	}

	public static class SceneManager
	{
		internal sealed class BuildScene
		{
			internal int index;
			internal string name;
			internal Action build;
		}

		sealed class PendingLoad
		{
			internal AsyncOperation operation;
			internal BuildScene scene;
			internal LoadSceneMode mode;
			internal SceneRecord unload;
		}

		internal static readonly List<BuildScene> buildList = new List<BuildScene>();
		static readonly List<SceneRecord> loaded = new List<SceneRecord>();
		static readonly List<PendingLoad> pending = new List<PendingLoad>();
		static SceneRecord active, dontDestroyOnLoad, loading;

		static SceneManager() { Reset(); }

		/// <summary>The scene a new GameObject belongs to: the one being built, else the active one.</summary>
		internal static SceneRecord CreationScene { get { return loading ?? active; } }

		public static int sceneCount { get { return loaded.Count; } }
		public static int sceneCountInBuildSettings { get { return buildList.Count; } }

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return new Scene(active); }
		public static Scene GetSceneAt(int index) { return new Scene(loaded[index]); }
		public static Scene GetSceneByName(string name) { return new Scene(loaded.FirstOrDefault(s => s.name == name)); }
		public static Scene GetSceneByBuildIndex(int buildIndex) { return new Scene(loaded.FirstOrDefault(s => s.buildIndex == buildIndex)); }

		public static bool SetActiveScene(Scene scene)
		{
			SceneRecord r = loaded.FirstOrDefault(s => s.handle == scene.handle);
			if (r != null)
				active = r;
			return r != null;
		}

		public static void LoadScene(int sceneBuildIndex) { LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadSceneAsync(sceneBuildIndex, mode); }
		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
		{
			return Queue(buildList.FirstOrDefault(b => b.index == sceneBuildIndex), mode, "build index " + sceneBuildIndex);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			// This stub matches only a build scene's name; Unity also accepts the scene's path
			// from the build settings.
			return Queue(buildList.FirstOrDefault(b => b.name == sceneName), mode, "'" + sceneName + "'");
		}

		static AsyncOperation Queue(BuildScene scene, LoadSceneMode mode, string what)
		{
			if (scene == null)
			{
				Debug.LogError("Scene " + what + " couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			PendingLoad load = new PendingLoad { operation = new AsyncOperation(), scene = scene, mode = mode };
			pending.Add(load);
			return load.operation;
		}

		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return Unload(loaded.FirstOrDefault(s => s.buildIndex == sceneBuildIndex)); }
		public static AsyncOperation UnloadSceneAsync(string sceneName) { return Unload(loaded.FirstOrDefault(s => s.name == sceneName)); }
		public static AsyncOperation UnloadSceneAsync(Scene scene) { return Unload(loaded.FirstOrDefault(s => s.handle == scene.handle)); }

		static AsyncOperation Unload(SceneRecord record)
		{
			if (record == null || loaded.Count < 2)
			{
				Debug.LogError("Unloading the last loaded scene or an invalid scene is not supported.");
				return null;
			}
			PendingLoad load = new PendingLoad { operation = new AsyncOperation(), unload = record };
			pending.Add(load);
			return load.operation;
		}

		public static void MergeScenes(Scene sourceScene, Scene destinationScene)
		{
			SceneRecord source = loaded.FirstOrDefault(s => s.handle == sourceScene.handle);
			SceneRecord destination = loaded.FirstOrDefault(s => s.handle == destinationScene.handle);
			if (source == null || destination == null || source == destination)
				return;
			foreach (GameObject go in sourceScene.GetRootGameObjects())
				go.sceneRecord = destination;
			Close(source);
		}

		/// <summary>
		/// This stub silently ignores a child object or a scene that is not loaded; Unity raises an
		/// error for either.
		/// </summary>
		public static void MoveGameObjectToScene(GameObject go, Scene scene)
		{
			SceneRecord record = loaded.FirstOrDefault(s => s.handle == scene.handle);
			if (record != null && go.transform.parent == null)
				SetScene(go, record);
		}

		internal static void MoveToDontDestroyOnLoad(GameObject root) { SetScene(root, dontDestroyOnLoad); }

		static void SetScene(GameObject go, SceneRecord record)
		{
			go.sceneRecord = record;
			foreach (Transform child in go.transform.children)
				SetScene(child.gameObject, record);
		}

		/// <summary>
		/// Unlike Unity, this stub raises no sceneUnloaded or activeSceneChanged event when a scene
		/// closes or the active scene falls back to the first loaded one.
		/// </summary>
		static void Close(SceneRecord record)
		{
			record.isLoaded = false;
			loaded.Remove(record);
			if (active == record)
				active = loaded.FirstOrDefault();
		}

		/// <summary>Finishes the queued loads and unloads in order; a load waiting for activation holds back the rest.</summary>
		internal static void ProcessPending()
		{
			while (pending.Count > 0)
			{
				PendingLoad load = pending[0];
				if (load.unload != null)
				{
					pending.RemoveAt(0);
					foreach (GameObject go in new Scene(load.unload).GetRootGameObjects())
						EngineHost.DestroyNow(go);
					Close(load.unload);
					load.operation.Complete();
					continue;
				}
				if (!load.operation.allowSceneActivation)
				{
					load.operation.progressValue = 0.9f;
					return;
				}
				pending.RemoveAt(0);
				if (load.mode == LoadSceneMode.Single)
					foreach (SceneRecord old in loaded.ToArray())
					{
						foreach (GameObject go in new Scene(old).GetRootGameObjects())
							EngineHost.DestroyNow(go);
						Close(old);
					}
				SceneRecord record = Open(load.scene.name, load.scene.index);
				if (load.mode == LoadSceneMode.Single)
					active = record;
				Build(record, load.scene.build);
				load.operation.Complete();
				sceneLoaded?.Invoke(new Scene(record), load.mode);
			}
		}

		static SceneRecord Open(string name, int buildIndex)
		{
			SceneRecord record = new SceneRecord { name = name, buildIndex = buildIndex, isLoaded = true };
			loaded.Add(record);
			return record;
		}

		/// <summary>Runs a scene's builder with new objects going into that scene; they wake together when it returns.</summary>
		static void Build(SceneRecord record, Action build)
		{
			SceneRecord outer = loading;
			loading = record;
			try
			{
				EngineHost.Build(build ?? (() => { }));
			}
			finally
			{
				loading = outer;
			}
		}

		internal static void Reset()
		{
			buildList.Clear();
			loaded.Clear();
			pending.Clear();
			sceneLoaded = null;
			loading = null;
			dontDestroyOnLoad = new SceneRecord { name = "DontDestroyOnLoad", isLoaded = true };
			active = Open("Untitled", -1);
		}
	}
}
