using System;
using System.IO;
using Station;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>The objects most scenes of the game hold, built as the game's prefabs would hold them.</summary>
static class Rigs
{
	/// <summary>
	/// The player prefab: a CharacterController with the FirstPersonController and Player scripts, its camera (tagged
	/// MainCamera, with the AudioListener and the UI camera below it), the inspection light, and the HUD reticle.
	/// </summary>
	public static Player Player(Vector3 position)
	{
		Player player = null;
		EngineHost.Build(() =>
		{
			GameObject reticle = new GameObject("Reticle") { tag = "Reticle" };
			new GameObject("Dot").transform.SetParent(reticle.transform, false);
			new GameObject("Ring").transform.SetParent(reticle.transform, false);

			GameObject root = new GameObject("Player") { tag = "Player" };
			root.transform.position = position;
			root.AddComponent<CharacterController>();
			GameObject head = new GameObject("FirstPersonCharacter") { tag = "MainCamera" };
			head.transform.SetParent(root.transform, false);
			head.transform.localPosition = new Vector3(0f, 0.8f, 0f);
			head.AddComponent<Camera>();
			head.AddComponent<AudioListener>();
			GameObject uiCamera = new GameObject("UICamera");
			uiCamera.transform.SetParent(head.transform, false);
			uiCamera.AddComponent<Camera>();
			GameObject light = new GameObject("InspectionLight");
			light.transform.SetParent(head.transform, false);
			light.AddComponent<Light>();

			FirstPersonController controller = root.AddComponent<FirstPersonController>();
			controller.inspectionLight = light;
			Set(controller, "m_WalkSpeed", 300f);
			Set(controller, "m_RunSpeed", 600f);
			Set(controller, "m_StepInterval", 1f);
			Set(controller, "m_BobStepInterval", 1f);
			player = root.AddComponent<Player>();
		});
		return player;
	}

	/// <summary>The one-shot pool prefab that plays the sound cues: the extension with inactive child sources.</summary>
	public static AudioSource[] OneShotPool(int size)
	{
		AudioSource[] sources = new AudioSource[size];
		EngineHost.Build(() =>
		{
			GameObject go = new GameObject("OneShotPool");
			for (int i = 0; i < size; i++)
			{
				GameObject child = new GameObject("Pooled" + i);
				child.transform.SetParent(go.transform, false);
				sources[i] = child.AddComponent<AudioSource>();
				child.SetActive(false);
			}
			go.AddComponent<AudioSourcePlayOneShotImprovedExtension>().audioSources = sources;
		});
		return sources;
	}

	/// <summary>A text asset shipped in the game's data folder (copied beside the tests as data/).</summary>
	public static TextAsset Data(string path)
	{
		return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", path)));
	}

	/// <summary>The scene's LocalizedTextBox with the six shipped XML files, in the given language (1 English,
	/// 2 Spanish, 3 French ...); setup sets its other fields before it wakes.</summary>
	public static LocalizedTextBox Localization(int language = 1, Action<LocalizedTextBox> setup = null)
	{
		LocalizedTextBox text = null;
		EngineHost.Build(() =>
		{
			text = new GameObject("Localization").AddComponent<LocalizedTextBox>();
			text.languageIndex = language;
			foreach (string file in new[] { "MainLevel", "TitleLevel", "Notes", "Subtitles", "Objectives", "Settings" })
				Set(text, char.ToLowerInvariant(file[0]) + file.Substring(1) + "Asset", Data("Localization/" + file + ".xml"));
			setup?.Invoke(text);
		});
		return text;
	}

	/// <summary>Sets a private serialized field, as the inspector does.</summary>
	public static void Set(object target, string field, object value)
	{
		System.Type t = target.GetType();
		System.Reflection.FieldInfo f = null;
		for (; f == null && t != null; t = t.BaseType)
			f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
		f.SetValue(target, value);
	}
}
