using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each starts the engine stand-in afresh, with its own persistent-data folder,
/// and plays the engine's part through EngineHost.
/// </summary>
public abstract class SceneTest : IDisposable
{
	protected readonly string dataPath;

	protected SceneTest()
	{
		EngineHost.EchoLog = false;
		EngineHost.Reset();
		dataPath = Path.Combine(Path.GetTempPath(), "station-tests", Guid.NewGuid().ToString("N"));
		EngineHost.PersistentDataPath = dataPath;
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
		if (Directory.Exists(dataPath))
			Directory.Delete(dataPath, true);
	}

	/// <summary>A GameObject with the component, its fields set by setup before it wakes, as a scene would hold it.</summary>
	protected static T Make<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component
	{
		T component = null;
		EngineHost.Build(() =>
		{
			GameObject go = new GameObject(name);
			if (parent != null)
				go.transform.SetParent(parent, false);
			component = go.AddComponent<T>();
			setup?.Invoke(component);
		});
		return component;
	}

	protected static void Frames(int count) { EngineHost.RunFrames(count); }
	protected static void Seconds(float seconds) { EngineHost.RunSeconds(seconds); }

	/// <summary>Holds the button for one frame, then lets it go.</summary>
	protected static void Press(string button)
	{
		EngineHost.SetButton(button, true);
		EngineHost.RunFrame();
		EngineHost.SetButton(button, false);
		EngineHost.RunFrame();
	}

	protected static void AssertNoErrors()
	{
		Assert.Empty(EngineHost.Errors.ToArray());
	}
}
