// Start program: does the engine's part and no more. It opens the title screen (build index 0) and runs the frame
// loop; each line of standard input is a title-screen button to click, a dropdown option to choose, a slider row and
// its value, or a key or input button to hold for a frame.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
	static int logged;

	static void Main()
	{
		// The game parses its XML numbers with the current culture, as on the machines it shipped for.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		// The save file and PlayerPrefs: STATION_PERSISTENT_DATA if set, else "persistent" under the working folder.
		EngineHost.PersistentDataPath = Environment.GetEnvironmentVariable("STATION_PERSISTENT_DATA")
			?? Path.Combine(Directory.GetCurrentDirectory(), "persistent");
		EngineHost.EchoLog = false;

		TitleScene.RegisterBuildList();
		SceneManager.LoadScene(0);
		// Until the title camera's intro has set the buttons up.
		EngineHost.RunSeconds(TitleScene.CameraEventTime + 1f);
		Report("start (save data in " + Application.persistentDataPath + ")");

		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0)
				continue;
			string done = Give(line);
			EngineHost.RunSeconds(1f);
			Report(line + ": " + done);
		}
		if (EngineHost.QuitRequested)
			Console.WriteLine("The game quit (Application.Quit).");
	}

	/// <summary>Clicks the title-screen button of that name, chooses a dropdown's option of that name or moves the slider
	/// of a row named before a number; otherwise holds the key or input button for a frame.</summary>
	static string Give(string command)
	{
		Button button = TitleScene.FindButton(command);
		if (button != null)
		{
			if (!button.interactable)
				return "clicked " + button.name + ", which is not interactable: nothing happens";
			button.OnPointerClick(new PointerEventData(EventSystem.current));
			return "clicked " + button.name;
		}
		int option;
		Dropdown dropdown = TitleScene.FindDropdown(command, out option);
		if (dropdown != null)
		{
			dropdown.value = option;
			return "chose " + dropdown.options[option].text + " in " + dropdown.name;
		}
		int space = command.LastIndexOf(' ');
		float number;
		Slider slider;
		if (space > 0 && float.TryParse(command.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out number)
			&& (slider = TitleScene.FindSlider(command.Substring(0, space))) != null)
		{
			slider.value = number;
			return "moved the " + slider.transform.parent.name + " slider to " + slider.value.ToString(CultureInfo.InvariantCulture);
		}
		KeyCode key;
		if (char.IsLetter(command[0]) && Enum.TryParse(command, true, out key))
		{
			EngineHost.SetKey(key, true);
			EngineHost.RunFrame();
			EngineHost.SetKey(key, false);
			return "held key " + key + " for a frame";
		}
		EngineHost.SetButton(command, true);
		EngineHost.RunFrame();
		EngineHost.SetButton(command, false);
		return "held input button \"" + command + "\" for a frame";
	}

	/// <summary>Prints the Debug lines written since the last report, the loaded scenes and the texts showing.</summary>
	static void Report(string heading)
	{
		Console.WriteLine("> " + heading);
		foreach (string entry in EngineHost.Log.Skip(logged))
			Console.WriteLine("  " + entry);
		logged = EngineHost.Log.Count;
		Console.WriteLine("  scenes: " + string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount)
			.Select(i => SceneManager.GetSceneAt(i)).Select(s => s.name + " (" + s.buildIndex + ")")));
		Console.WriteLine("  showing: " + string.Join(" | ", TitleScene.VisibleTexts()));
	}
}
