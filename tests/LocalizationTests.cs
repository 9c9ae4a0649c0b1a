/*
 * Checks that choosing a language rewrites the Esc and Tab menu labels, the graphics and control
 * texts, the audio-log titles and the objective list. Labels are matched to entries by their index
 * in the main-level list. Objectives are still recognised by their English descriptions whatever
 * language is showing. Notes and subtitles load their text in the chosen language, and the XML's
 * decimals parse the same under a culture that writes a comma.
 */
using System.Globalization;
using System.Linq;
using Station;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests : SceneTest
{
	static Text[] Labels(int count)
	{
		// Blank labels for the localized text box to fill by index.
		return Enumerable.Range(0, count).Select(i => new GameObject("Label" + i).AddComponent<Text>()).ToArray();
	}

	[Theory]
	[InlineData(2, "Reprendre", "Sauvegarde...", "Moyenne", "Manette", "Liste d'arrivée", "Entrer dans la station", "Rétablir le courant dans le salon")]
	[InlineData(5, "Продолжить", "Сохранение...", "Среднее", "Геймпад", "Чек-лист прибытия", "Войти на станцию", "Восстановить питание в комнате отдыха")]
	[InlineData(6, "Retomar", "Salvando...", "Média", "Controle", "Lista de chegada", "Entrar na estação", "Restaurar a energia da sala de estar")]
	public void ChoosingALanguageRewritesEveryMenu(int dropdown, string resume, string saving, string medium, string controller, string log,
		string done, string next)
	{
		LocalizedTextBox text = null;
		MenuRig.EscMenu(out MenuControl settings, t =>
		{
			text = t;
			// Main-level items 0-39 and 40-87 (88 and 89 have no label here).
			t.textBoxes1 = Labels(40);
			t.textBoxes2 = Labels(48);
		});
		PlayerMenu menu = MenuRig.TabMenu(Player.ThePlayer, 2);
		// Its audio-log titles are main-level items 60 and 61.
		text.textBoxes2[20] = menu.audioLogTextBox[0];
		text.textBoxes2[21] = menu.audioLogTextBox[1];
		ObjectiveList list = MenuRig.Objectives("Enter the Station");
		Frames(2);
		menu.UpdateAudio(0);
		settings.ControlPics();
		Assert.Equal("Controller", settings.keyboardMouse.text);

		settings.languageDropdown.value = dropdown;
		// Dropdown entry 0 is English, while currentLanguage counts from 1, so entry 2 is language
		// 3.
		Assert.Equal(dropdown + 1, LocalizedTextBox.currentLanguage);
		Assert.Equal((resume, 24, 1f), (text.textBoxes1[0].text, text.textBoxes1[0].fontSize, text.textBoxes1[0].lineSpacing));
		// textBoxes2 begins at item 40, so index 45 is item 85.
		Assert.Equal(saving, text.textBoxes2[45].text);
		Assert.Equal((medium, controller), (settings.GraphicsText.text, settings.keyboardMouse.text));
		// Only the first audio log is known after UpdateAudio(0), so the second title stays blank.
		Assert.Equal(new[] { log, " " }, menu.audioLogTextBox.Select(t => t.text));
		Assert.Equal(done, list.activeObjectives[0].text);

		// The pickups' English descriptions move the objectives along in the language chosen.
		list.UpdateObjectives(true, true, "Restore Power to the Lounge", "Enter the Station");
		// Completing "Enter the Station" shows it both as done and in the new-objective banner,
		// and the next objective is the only active one.
		Assert.Equal((done, done), (list.completedObjectives[0].text, list.NewObjectiveText.text));
		Assert.Equal(new[] { next }, list.activeObjectives.Select(t => t.text.Trim()).Where(t => t.Length > 0));

		menu.UpdateAudio(1);
		settings.languageDropdown.value = 0;
		// UpdateAudio(1) fills in the second title, and going back to entry 0 restores English
		// everywhere.
		Assert.Equal(new[] { "Arrival Checklist", "Life Support Fault" }, menu.audioLogTextBox.Select(t => t.text));
		Assert.Equal(("Resume", "Medium", "Controller"), (text.textBoxes1[0].text, settings.GraphicsText.text, settings.keyboardMouse.text));
		Assert.Equal(("Enter the Station", "Restore Power to the Lounge"), (list.completedObjectives[0].text, list.activeObjectives[0].text.Trim()));
		list.UpdateObjectives(false, true, null, "Restore Power to the Lounge");
		// "Restore Power" goes into the second completed slot.
		Assert.Equal("Restore Power to the Lounge", list.completedObjectives[1].text.Trim());
		// Done in the other language, it is still known as done.
		list.UpdateObjectives(true, false, "Enter the Station", null);
		Assert.DoesNotContain(list.activeObjectives, t => t.text.Trim().Length > 0);
		AssertNoErrors();
	}

	[Fact]
	public void NotesShowWhileExamineIsHeldAndSubtitlesComeAndGo()
	{
		// Language 3, whose note and subtitle text is in French.
		LocalizedTextBox text = Rigs.Localization(3, t =>
		{
			t.isMainGame = true;
			t.noteObject = new GameObject("Note");
			t.noteObject.SetActive(false);
			t.realNoteTextBox = t.noteObject.AddComponent<Text>();
			t.inspectPrompt = new GameObject("InspectPrompt");
			t.inspectPrompt.SetActive(false);
			t.realSubtitlesTextBox = new GameObject("Subtitles").AddComponent<Text>();
		});
		PaperReturn note = Make<PaperReturn>("Note", p => p.translationIndex = 2);
		// Index −1 has no note, so picking it up shows no inspect prompt.
		PaperReturn blank = Make<PaperReturn>("Blank", p => p.translationIndex = -1);
		Text title = Make<Text>("Title", t =>
		{
			XMLTextBox box = t.gameObject.AddComponent<XMLTextBox>();
			box.xml = Rigs.Data("Localization/TitleLevel.xml");
			box.nodeTitle = "Text";
		});
		Frames(1);
		// The XML text box fills the title from the Text node of TitleLevel.xml.
		Assert.Equal("New Game", title.text);

		blank.OnPickup();
		Assert.False(text.inspectPrompt.activeSelf);
		// On a system whose culture writes decimals with a comma, the XML's spacing still reads as written.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// fr-FR writes decimals with a comma; the note's line spacing of 1.1 must still parse as
		// written.
		CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("fr-FR");
		try
		{
			note.OnPickup();
		}
		finally
		{
			// Restored in finally, so a failing pickup can't leave the culture changed for the
			// code that runs after it.
			CultureInfo.CurrentCulture = culture;
		}
		Assert.True(text.inspectPrompt.activeSelf);
		Assert.StartsWith("Aiden,\nLes cadrans du hangar", text.realNoteTextBox.text);
		Assert.Equal((26, 1.1f), (text.realNoteTextBox.fontSize, text.realNoteTextBox.lineSpacing));
		Frames(2);
		Assert.False(text.noteObject.activeSelf);
		EngineHost.SetButton("RightClick", true);
		Frames(2);
		// The note shows only while RightClick is held. After StopTranslation, holding the button
		// shows neither the note nor the prompt.
		Assert.True(text.noteObject.activeSelf);
		EngineHost.SetButton("RightClick", false);
		Frames(2);
		Assert.False(text.noteObject.activeSelf);
		note.StopTranslation();
		EngineHost.SetButton("RightClick", true);
		Frames(2);
		Assert.False(text.noteObject.activeSelf || text.inspectPrompt.activeSelf);

		text.LoadSubtitles(1);
		Assert.Equal(("Attention : alimentation principale coupée.", 40), (text.realSubtitlesTextBox.text, text.realSubtitlesTextBox.fontSize));
		text.ClearSubtitles();
		// ClearSubtitles leaves the box empty.
		Assert.Equal("", text.realSubtitlesTextBox.text);
		AssertNoErrors();
	}
}
