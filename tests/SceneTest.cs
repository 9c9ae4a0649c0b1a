using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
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
		// The game parses its XML numbers with the current culture, as on the machines it shipped for.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		EngineHost.EchoLog = false;
		EngineHost.Reset();
		GameStatics.Restore();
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

/// <summary>
/// The game keeps much of its state in static fields, which a new process starts fresh. Their values are taken the
/// first time and put back before each test (collections as copies), so each test starts as a new game would.
/// </summary>
static class GameStatics
{
	static List<KeyValuePair<FieldInfo, object>> initial;

	public static void Restore()
	{
		if (initial == null)
		{
			initial = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type type in typeof(Station.Player).Assembly.GetTypes())
			{
				if (type.IsGenericTypeDefinition)
					continue;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly)
						initial.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
			}
		}
		foreach (KeyValuePair<FieldInfo, object> field in initial)
			field.Key.SetValue(null, Copy(field.Value));
	}

	static object Copy(object value)
	{
		if (value is Array array)
			return array.Clone();
		if (value is IList list && value.GetType().IsGenericType)
			return Activator.CreateInstance(value.GetType(), list);
		return value;
	}
}
