using System.IO;
using System.Linq;
using System.Reflection;
using Station.Audio.Filters;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The title screen, loaded as the start program loads it: build index 0 from the host's build list.</summary>
public class TitleTests : SceneTest
{
	/// <summary>Loads the title and runs until the title camera's intro has called CheckButtons.</summary>
	static TitleMenuButtons OpenTitle()
	{
		TitleScene.RegisterBuildList();
		SceneManager.LoadScene(0);
		Seconds(TitleScene.CameraEventTime + 0.5f);
		return Object.FindObjectOfType<TitleMenuButtons>();
	}

	static void Click(string button)
	{
		TitleScene.FindButton(button).OnPointerClick(new PointerEventData(EventSystem.current));
	}

	static void Turn(string button, int times)
	{
		for (int i = 0; i < times; i++)
			Click(button);
	}

	static string[] LoadedScenes()
	{
		return Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name + " " + SceneManager.GetSceneAt(i).buildIndex).ToArray();
	}

	[Fact]
	public void TitleOpensSettingsQuitsAndStartsANewGame()
	{
		TitleMenuButtons title = OpenTitle();
		Assert.False(title.continueButton.interactable);
		Assert.Equal(title.disabledColor, title.continueText.color);
		Assert.Contains("Beta Build " + Application.version, TitleScene.VisibleTexts());

		Click("Settings");
		Assert.True(title.pcSettings.activeInHierarchy);
		Assert.Contains("Graphics", TitleScene.VisibleTexts());

		// The start program chooses a showing dropdown's option and drags a showing row's slider.
		int option;
		TitleScene.FindDropdown("Deutsch", out option).value = option;
		Assert.Contains("Grafik", TitleScene.VisibleTexts());
		Assert.Null(TitleScene.FindSlider("master volume"));
		Click("Audio");
		Assert.Contains("Zurück", TitleScene.VisibleTexts());
		TitleScene.FindSlider("Gesamtlautstärke").value = 0.5f;
		Frames(1);
		Assert.Equal("50", Object.FindObjectOfType<MenuControl>().MasterAudioText.text);
		Turn("Zurück", 2);

		// Application.Quit asks the host's loop to end; the scene itself runs on.
		Click("Quit");
		Assert.True(EngineHost.QuitRequested);

		// The music fades out on the audio thread as the loading screen fades in.
		FadeFilter musicFade = Object.FindObjectOfType<FadeFilter>();
		FieldInfo gain = typeof(FadeFilter).GetField("percent", BindingFlags.Instance | BindingFlags.NonPublic);
		Click("New Game");
		Seconds(0.25f);
		Assert.InRange((float)gain.GetValue(musicFade), 0.4f, 0.6f);
		Seconds(0.2f);
		Assert.InRange((float)gain.GetValue(musicFade), 0f, 0.15f);
		Seconds(1f);
		Assert.Equal(new[] { "Station 2", "IntroImages 4", "StationPart2 3" }, LoadedScenes());
		Assert.True(title == null);
		AssertNoErrors();
	}

	[Fact]
	public void WithASaveNewGameAsksFirst()
	{
		File.WriteAllText(Path.Combine(Application.persistentDataPath, TitleScene.SaveFileName), "");
		TitleMenuButtons title = OpenTitle();
		Assert.True(title.continueButton.interactable);

		Click("New Game");
		Frames(2);
		Assert.True(title.areYouSure.activeSelf);
		Assert.All(title.disableButtons, b => Assert.False(b.activeSelf));
		Assert.Equal(new[] { "Title 0" }, LoadedScenes());

		Click("No");
		Assert.False(title.areYouSure.activeSelf);
		Assert.All(title.disableButtons, b => Assert.True(b.activeSelf));

		Click("New Game");
		Click("Yes");
		Seconds(1.5f);
		Assert.Equal("Station 2", LoadedScenes()[0]);
		AssertNoErrors();
	}

	[Fact]
	public void CreditsOpenOnTheCardTurnWithinThreePagesAndCloseWithExamine()
	{
		TitleMenuButtons title = OpenTitle();
		Assert.Null(TitleScene.FindButton("Next"));
		Click("Credits");
		Animator card = title.creditsCard.animatedObject.GetComponent<Animator>();
		Assert.True(card.GetBool("Open"));
		Assert.True(title.mainMenu.activeSelf);
		Seconds(0.6f);
		Assert.False(title.mainMenu.activeSelf);
		Assert.True(title.exitImage.activeSelf);

		// Pages run 0 to 2: a turn past either end is ignored, so one turn back from there shows the next page in.
		GameObject[] pages = { title.creditsPage1, title.creditsPage2, title.creditsPage3 };
		Turn("Next", 3);
		Assert.Equal(new[] { false, false, true }, pages.Select(p => p.activeSelf));
		Turn("Previous", 1);
		Assert.Equal(new[] { false, true, false }, pages.Select(p => p.activeSelf));
		Turn("Previous", 3);
		Assert.Equal(new[] { true, false, false }, pages.Select(p => p.activeSelf));
		Turn("Next", 1);
		Assert.Equal(new[] { false, true, false }, pages.Select(p => p.activeSelf));

		Press(MenuControl.examineInput);
		Assert.False(card.GetBool("Open"));
		Seconds(1.3f);
		Assert.True(title.mainMenu.activeSelf);
		Assert.False(title.exitImage.activeSelf);
		AssertNoErrors();
	}

	[Fact]
	public void LeftAloneTheTitleStartsANewGameAfterThirtySeconds()
	{
		OpenTitle();
		EngineHost.RunSeconds(27f - TitleScene.CameraEventTime, 0.1f);
		Assert.Equal(new[] { "Title 0" }, LoadedScenes());
		Seconds(3.5f);
		Assert.Equal("Station 2", LoadedScenes()[0]);
		AssertNoErrors();
	}
}
