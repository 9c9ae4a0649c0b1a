// Engine stand-in only (no such class in the engine): the host's handle on the engine. The start program and the
// tests use it to build scenes, run frames with a given delta time, and set the input; the engine's own frame order
// lives here: scene loads, Start, FixedUpdate, Update, coroutines and Invoke, LateUpdate, the audio filters, OnGUI, end
// of frame, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		sealed class PendingInvoke
		{
			internal MonoBehaviour target;
			internal string methodName;
			internal float time, repeatRate;
		}

		static readonly List<GameObject> gameObjects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static int deferDepth, phaseTick, fixedStepCount;
		static readonly List<Action> resets = new List<Action>();

		/// <summary>Every line written through Debug, with its type: "[Log] ...", "[Warning] ...", "[Error] ...", "[Exception] ...".</summary>
		public static readonly List<string> Log = new List<string>();

		/// <summary>Whether Debug also writes to the console.</summary>
		public static bool EchoLog = true;

		/// <summary>Set by Application.Quit(): the host's loop ends.</summary>
		public static bool QuitRequested { get; internal set; }

		public static IEnumerable<string> Errors { get { return Log.Where(l => l.StartsWith("[Error]") || l.StartsWith("[Exception]")); } }


		/// <summary>Drops every object, scene, timer and input, and starts again at time 0 in an empty "Untitled" scene.</summary>
		public static void Reset()
		{
			foreach (GameObject go in gameObjects)
			{
				foreach (Component c in go.components)
					c.destroyed = true;
				go.destroyed = true;
			}
			gameObjects.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			Log.Clear();
			deferDepth = 0;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Resources.registered.Clear();
			PlayerPrefs.Forget();
			SceneManager.Reset();
			foreach (Action reset in resets)
				reset();
		}

		/// <summary>For the rest of the stand-in: a part with static state registers how to clear it, from its static
		/// constructor (a part never touched has nothing to clear).</summary>
		internal static void OnReset(Action reset) { resets.Add(reset); }

		/// <summary>Hook called before OnGUI runs each frame.</summary>
		static partial void BeginGUIFrame();

		public static string PersistentDataPath
		{
			get { return Application.persistentDataPath; }
			set
			{
				Application.persistentDataPath = value;
				PlayerPrefs.Forget();
			}
		}

		/// <summary>Adds a scene to the build list; build creates its objects when it is loaded (null: an empty scene).</summary>
		public static void RegisterScene(int buildIndex, string name, Action build)
		{
			SceneManager.buildList.Add(new SceneManager.BuildScene { index = buildIndex, name = name, build = build });
		}

		/// <summary>Makes an asset available to Resources.LoadAll(path, ...).</summary>
		public static void RegisterResource(string path, Object asset)
		{
			List<Object> assets;
			if (!Resources.registered.TryGetValue(path, out assets))
				Resources.registered[path] = assets = new List<Object>();
			assets.Add(asset);
		}

		/// <summary>A text asset holding raw bytes, as the engine imports a .bytes file.</summary>
		public static TextAsset BytesAsset(byte[] bytes) { return new TextAsset(bytes); }

		/// <summary>Runs build as a scene load does: the objects it creates wake (Awake, OnEnable) together when it returns,
		/// after their fields are set.</summary>
		public static void Build(Action build)
		{
			deferDepth++;
			try
			{
				build();
			}
			finally
			{
				deferDepth--;
			}
			if (deferDepth == 0)
				foreach (GameObject go in LiveGameObjects().Where(g => g.transform.parent == null).ToArray())
					RefreshActivation(go);
		}

		/// <summary>Makes prefabs, as the project's assets hold them: the objects build creates stay out of every scene
		/// (they never wake, run or get found) and serve only as originals for Instantiate, whose copies wake.</summary>
		public static void MakePrefab(Action build)
		{
			int before = gameObjects.Count;
			deferDepth++;
			try
			{
				build();
			}
			finally
			{
				deferDepth--;
				gameObjects.RemoveRange(before, gameObjects.Count - before);
			}
		}

		// Input, as the player gives it: held from the next frame until released.
		public static void SetKey(KeyCode key, bool held) { Input.SetKey(key, held); }
		public static void SetButton(string buttonName, bool held) { Input.SetButton(buttonName, held); }
		public static void SetAxis(string axisName, float value) { Input.SetAxis(axisName, value); }
		public static void SetMouseButton(int button, bool held) { Input.SetMouseButton(button, held); }
		public static void SetMousePosition(Vector3 position) { Input.SetMousePosition(position); }

		public static void RunFrames(int count, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < count; i++)
				RunFrame(deltaTime);
		}

		/// <summary>Runs frames of deltaTime until seconds of unscaled time have passed.</summary>
		public static void RunSeconds(float seconds, float deltaTime = 1f / 60f)
		{
			RunFrames(Math.Max(1, (int)Math.Round(seconds / deltaTime)), deltaTime);
		}

		/// <summary>One frame of the engine's loop.</summary>
		public static void RunFrame(float deltaTime = 1f / 60f)
		{
			Input.BeginFrame();
			Time.Advance(deltaTime);
			SceneManager.ProcessPending();
			foreach (Component c in LiveComponents())
				if (c.live)
					c.EngineFrame();
			RunStarts();
			while (Time.m_FixedTime + Time.fixedDeltaTime <= Time.time && Time.timeScale > 0f)
			{
				Time.m_FixedTime += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				fixedStepCount++;
				try
				{
					CallOnScripts("FixedUpdate");
					ResumeCoroutines(c => c.waitingOn is WaitForFixedUpdate && c.yieldFixedStep < fixedStepCount);
				}
				finally
				{
					Time.inFixedStep = false;
				}
			}
			RunStarts();
			CallOnScripts("Update");
			ResumeCoroutines(c => ReadyAfterUpdate(c));
			RunInvokes();
			RunAnimatorMoves();
			CallOnScripts("LateUpdate");
			RunAudioFilters(deltaTime);
			BeginGUIFrame();
			CallOnScripts("OnGUI");
			phaseTick++;
			ResumeCoroutines(c => c.waitingOn is WaitForEndOfFrame && c.yieldTick < phaseTick);
			RunDestroys();
		}

		internal static void Register(GameObject go) { gameObjects.Add(go); }

		internal static IEnumerable<GameObject> LiveGameObjects()
		{
			return gameObjects.Where(go => !go.destroyed).ToArray();
		}

		static IEnumerable<Component> LiveComponents()
		{
			return LiveGameObjects().SelectMany(go => go.components.ToArray()).Where(c => !c.destroyed).ToArray();
		}

		// ---- Lifecycle ----

		internal static void ComponentAdded(Component c)
		{
			if (deferDepth == 0)
				RefreshComponentState(c);
		}

		internal static void RefreshComponent(Behaviour b)
		{
			if (deferDepth == 0)
				RefreshComponentState(b);
		}

		/// <summary>Brings every component of the object and its children up to date with whether it is active:
		/// Awake once, then OnEnable / OnDisable as it comes and goes; coroutines stop when the object is deactivated.</summary>
		internal static void RefreshActivation(GameObject go)
		{
			if (deferDepth > 0 || go.destroyed)
				return;
			foreach (Component c in go.components.ToArray())
				RefreshComponentState(c);
			foreach (Transform child in go.transform.children.ToArray())
				RefreshActivation(child.gameObject);
		}

		static void RefreshComponentState(Component c)
		{
			if (c.destroyed)
				return;
			GameObject go = c.gameObject;
			MonoBehaviour script = c as MonoBehaviour;
			if (go.activeInHierarchy && !c.awoken)
			{
				c.awoken = true;
				if (script != null)
					Call(script, "Awake");
				else
					c.EngineAwake();
				if (c.destroyed)
					return;
			}
			bool shouldLive = go.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
			if (shouldLive && !c.live)
			{
				c.live = true;
				if (script != null)
					Call(script, "OnEnable");
				else
					c.EngineEnable();
			}
			else if (!shouldLive && c.live)
			{
				c.live = false;
				if (script != null)
					Call(script, "OnDisable");
				else
					c.EngineDisable();
			}
			if (script != null && !go.activeInHierarchy)
				StopCoroutines(script, co => true);
		}

		static void Call(MonoBehaviour script, string message)
		{
			MethodInfo method = Messages.Find(script.GetType(), message);
			if (method != null)
				Messages.Call(script, method, null);
		}

		static void RunStarts()
		{
			foreach (Component c in LiveComponents())
				if (c is MonoBehaviour script && c.live && !script.started)
				{
					script.started = true;
					Call(script, "Start");
				}
		}

		static void CallOnScripts(string message)
		{
			phaseTick++;
			foreach (Component c in LiveComponents())
				if (c is MonoBehaviour script && !c.destroyed && c.live && script.started)
					Call(script, message);
		}

		// ---- Coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("Coroutine couldn't be started: the routine is null.");
				return null;
			}
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine, methodName);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray())
				Finish(co, false);
		}

		/// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
		static void Advance(Coroutine co)
		{
			while (!co.finished)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co, true);
					return;
				}
				if (co.finished)
					return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0)
					{
						Finish(co, true);
						return;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				co.waitingOn = current;
				co.yieldTick = phaseTick;
				co.yieldFixedStep = fixedStepCount;
				if (current is WaitForSeconds wait)
					co.resumeTime = Time.time + wait.seconds;
				if (current is Coroutine other)
				{
					if (!other.finished)
					{
						other.waiters.Add(co);
						return;
					}
					continue;
				}
				return;
			}
		}

		static void Finish(Coroutine co, bool resumeWaiters)
		{
			co.finished = true;
			coroutines.Remove(co);
			foreach (Coroutine waiter in co.waiters.ToArray())
				if (!waiter.finished && waiter.owner)
				{
					waiter.waitingOn = null;
					Advance(waiter);
				}
			co.waiters.Clear();
		}

		static bool ReadyAfterUpdate(Coroutine co)
		{
			object w = co.waitingOn;
			if (co.yieldTick >= phaseTick)
				return false;
			if (w is WaitForSeconds)
				return Time.time >= co.resumeTime;
			if (w is AsyncOperation op)
				return op.isDone;
			return !(w is WaitForEndOfFrame || w is WaitForFixedUpdate || w is Coroutine);
		}

		static void ResumeCoroutines(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.finished)
					continue;
				if (!co.owner || !co.owner.gameObject.activeInHierarchy)
				{
					Finish(co, false);
					continue;
				}
				if (ready(co))
				{
					co.waitingOn = null;
					Advance(co);
				}
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour target, string methodName, float time, float repeatRate)
		{
			invokes.Add(new PendingInvoke { target = target, methodName = methodName, time = Time.time + time, repeatRate = repeatRate });
		}

		internal static void CancelInvokes(MonoBehaviour target, string methodName)
		{
			invokes.RemoveAll(i => i.target == (object)target && (methodName == null || i.methodName == methodName));
		}

		internal static bool IsInvoking(MonoBehaviour target, string methodName)
		{
			return invokes.Any(i => i.target == (object)target && (methodName == null || i.methodName == methodName));
		}

		static void RunInvokes()
		{
			foreach (PendingInvoke pending in invokes.OrderBy(i => i.time).ToArray())
			{
				if (!invokes.Contains(pending) || pending.time > Time.time)
					continue;
				if (!pending.target)
				{
					invokes.Remove(pending);
					continue;
				}
				if (pending.repeatRate > 0f)
					pending.time += pending.repeatRate;
				else
					invokes.Remove(pending);
				MethodInfo method = Messages.Find(pending.target.GetType(), pending.methodName);
				if (method == null || method.GetParameters().Length > 0)
					Debug.LogError("Trying to Invoke method: " + pending.target.GetType().Name + "." + pending.methodName + " couldn't be called.");
				else
				{
					try
					{
						method.Invoke(pending.target, null);
					}
					catch (TargetInvocationException e)
					{
						Debug.LogException(e.InnerException);
					}
				}
			}
		}

		// ---- Destroy ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
				if (d.Value <= Time.time)
				{
					destroys.Remove(d);
					if (d.Key)
						DestroyNow(d.Key);
				}
		}

		/// <summary>Destroys at once: OnDisable and OnDestroy run, children go too, and the object equals null from now on.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is GameObject go)
			{
				DisableTree(go);
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					TearDown(c);
				go.transform.DetachFromParent();
				go.destroyed = true;
				gameObjects.Remove(go);
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component component)
			{
				TearDown(component);
				component.gameObject.components.Remove(component);
			}
			else
			{
				obj.destroyed = true;
				obj.OnEngineDestroy();
			}
		}

		/// <summary>A hierarchy being destroyed is first disabled whole, parents first, as in the engine: OnDisable still
		/// finds the children.</summary>
		static void DisableTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c.live && !c.destroyed)
				{
					c.live = false;
					if (c is MonoBehaviour script)
						Call(script, "OnDisable");
					else
						c.EngineDisable();
				}
			foreach (Transform child in go.transform.children.ToArray())
				DisableTree(child.gameObject);
		}

		static void TearDown(Component c)
		{
			if (c.destroyed)
				return;
			MonoBehaviour script = c as MonoBehaviour;
			if (c.live)
			{
				c.live = false;
				if (script != null)
					Call(script, "OnDisable");
				else
					c.EngineDisable();
			}
			if (script != null)
			{
				StopCoroutines(script, co => true);
				CancelInvokes(script, null);
				if (c.awoken)
					Call(script, "OnDestroy");
			}
			c.destroyed = true;
			c.OnEngineDestroy();
		}

		// ---- Log ----

		internal static void WriteLog(LogType type, object message)
		{
			string line = "[" + type + "] " + (message == null ? "Null" : message.ToString());
			Log.Add(line);
			if (EchoLog)
				(type == LogType.Log ? Console.Out : Console.Error).WriteLine(line);
		}
	}
}
