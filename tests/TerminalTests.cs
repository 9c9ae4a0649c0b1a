/*
 * Builds Mila's terminal scene in code, then drives it with button presses, page switches and
 * elapsed time, checking the GUI, the player's controls, the mixer's active snapshot and each
 * page's unread count. Terminal assembles the whole rig in one EngineHost.Build and runs a frame,
 * after which the pages hold the threads of the terminal XML for the language. Node, Bubble, Page
 * and SideTab make the UI parts and fill their private fields through Rigs.Set. Rig keeps the
 * references the assertions need, and its opened and closed counters go up with the GUI's open and
 * close events. The last test builds only a player and a tilted panel.
 */
using System;
using System.IO;
using System.Linq;
using Station;
using Station.Audio;
using Station.Audio.Mixer;
using Station.Character;
using Station.Terminal;
using Station.UI;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

/// <summary>The computer terminals: Mila's terminal, its orb, its stand and its pages, as the station scene holds them.</summary>
public class TerminalTests : SceneTest
{
	/// <summary>
	/// References kept from the build for the assertions; opened and closed count calls of the
	/// GUI's open and close events.
	/// </summary>
	sealed class Rig
	{
		public Player player;
		public TerminalCircle circle;
		public TerminalGUI gui;
		public Animator orb;
		public AudioMixer mixer;
		public AudioMixerSnapshot normal, terminal;
		public GameObject sideBar, prompt;
		public Button homeEmail;
		public TerminalButton tabA;
		public Sprite aiden, mila, silas, elias;
		public int opened, closed;
	}

	/// <summary>
	/// Translations and Codes pair by index, so the field spanishTranslation gets
	/// MilaTerminal_es.xml; both hold seven entries, and the loop over Translations.Length needs
	/// them to keep the same length and order.
	/// </summary>
	static readonly string[] Translations = { "english", "spanish", "french", "italian", "german", "russian", "portuguese" };
	static readonly string[] Codes = { "en", "es", "fr", "it", "de", "ru", "pt" };

	static GameObject UI(string name, Transform parent, bool active = true)
	{
		// The object is created with a RectTransform, as UI objects need; the inactive prefabs
		// holder is made with active false.
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Each call makes a new sprite, so the icon assertions can tell the four characters apart by
	/// reference.
	/// </summary>
	static Sprite Icon() { return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero, 100f); }

	/// <summary>A TerminalNode with a Text and an Image for each part.</summary>
	static TerminalNode Node(string name, Transform parent, params NodeParts[] parts)
	{
		GameObject go = UI(name, parent);
		TerminalNode node = go.AddComponent<TerminalNode>();
		// Each part's Text child is named after its NodeParts value and its Image child after the
		// value plus "Icon", which is how Text and Bubble find them.
		Rigs.Set(node, "texts", parts.Select(p => new NodeText(p, UI(p.ToString(), go.transform).AddComponent<Text>())).ToArray());
		Rigs.Set(node, "sprites", parts.Select(p => new NodeSprite(p, UI(p + "Icon", go.transform).AddComponent<Image>())).ToArray());
		return node;
	}

	static TerminalNode Bubble(string name, Transform parent, Rig rig)
	{
		TerminalNode node = Node(name, parent, NodeParts.author, NodeParts.innerText);
		// authorIcon is the Image child that Node made for the author part; the assertions read
		// its sprite.
		CharacterIcon icon = node.transform.Find("authorIcon").gameObject.AddComponent<CharacterIcon>();
		icon.aiden = rig.aiden;
		icon.mila = rig.mila;
		icon.silas = rig.silas;
		icon.elias = rig.elias;
		return node;
	}

	/// <summary>A page of conversations: its link and message prefabs (kept under an inactive holder, as assets), containers and bubble.</summary>
	static T Page<T>(string name, Transform gui, Transform prefabs, Rig rig) where T : ConversationsPage, new()
	{
		// The page is a plain object made through the new() constraint, and its private fields are
		// all set by reflection.
		T page = new T();
		TerminalNode link = Node(name + "Link", prefabs, NodeParts.header, NodeParts.author, NodeParts.unreadCounter);
		link.gameObject.AddComponent<TerminalButton>();
		Rigs.Set(page, "linkPrefab", link.gameObject);
		// IM pages get separate left and right bubbles; the first test expects Aiden's messages as
		// ImLeft clones and Mila's as ImRight clones.
		if (page is DualMessageConversationPage)
		{
			Rigs.Set(page, "leftMessagePrefab", Bubble(name + "Left", prefabs, rig).gameObject);
			Rigs.Set(page, "rightMessagePrefab", Bubble(name + "Right", prefabs, rig).gameObject);
		}
		else
		{
			// A message's box keeps to its text's height.
			TerminalNode message = Node(name + "Message", prefabs, NodeParts.header, NodeParts.author, NodeParts.innerText);
			// The text is made 200 high; the first test expects the instantiated email message box
			// to be 220 high, which is 200 × 1.1.
			UIWidthMatcher matcher = message.gameObject.AddComponent<UIWidthMatcher>();
			matcher.targetHeight = message.transform.Find("innerText").GetComponent<Text>();
			matcher.targetHeight.rectTransform.sizeDelta = new Vector2(300f, 200f);
			matcher.widthOffsetMultiplier = 1.1f;
			Rigs.Set(page, "messagePrefab", message.gameObject);
		}
		// All four container names contain "Container", which is how the orb's killChildren picks
		// them up later.
		foreach (string container in new[] { "linkContainerA", "linkContainerB", "messagesContainerA", "messagesContainerB" })
			Rigs.Set(page, container, UI(name + container, gui).transform);
		GameObject bubble = UI(name + "Unread", gui);
		Rigs.Set(page, "unreadCountObject", bubble);
		Rigs.Set(page, "unreadCountText", bubble.AddComponent<Text>());
		return page;
	}

	/// <summary>A side tab of the sliding bar: the tab, the copy that slides out, and its button.</summary>
	static TerminalButton SideTab(TerminalGUI gui, string field, NodeParts part)
	{
		TerminalNode actual = Node(field, gui.transform, part);
		// The tab's type is read from TerminalGUI's private field, so the nested type need not be
		// named; it is made through its parameterless constructor.
		object tab = Activator.CreateInstance(typeof(TerminalGUI).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).FieldType);
		Rigs.Set(tab, "actual", actual);
		Rigs.Set(tab, "dummy", Node(field + "Dummy", gui.transform, part));
		Rigs.Set(tab, "button", actual.gameObject.AddComponent<TerminalButton>());
		Rigs.Set(gui, field, tab);
		// The button on the visible tab is the one the first test clicks to follow the side bar.
		return actual.GetComponent<TerminalButton>();
	}

	/// <summary>
	/// The player before Mila's terminal: the orb (TerminalCircle, 1 m ahead at eye height) on the terminal (TerminalAlign)
	/// with its stand, the terminal's GUI on the player's HUD, the audio controller's mixer, the localization, the
	/// controller UI handler and the event system. The GUI's pages are filled from the terminal XML of the language.
	/// </summary>
	static Rig Terminal(int language)
	{
		// Four separate icons let the message assertions check which character each bubble shows.
		Rig rig = new Rig { aiden = Icon(), mila = Icon(), silas = Icon(), elias = Icon() };
		// The player is built first, since the terminal's TerminalAlign takes its
		// FirstPersonController.
		rig.player = Rigs.Player(Vector3.zero);
		EngineHost.Build(() =>
		{
			LocalizedTextBox localization = Rigs.Localization(language);

			AudioController audio = new GameObject("AudioController").AddComponent<AudioController>();
			// The default configuration weights the Normal snapshot fully, and the terminal's
			// configuration weights Terminal; the tests expect ActiveSnapshots[0] to be Terminal
			// while open and Normal after closing.
			rig.mixer = new AudioMixer("Master");
			rig.normal = new AudioMixerSnapshot(rig.mixer, "Normal");
			rig.terminal = new AudioMixerSnapshot(rig.mixer, "Terminal");
			Rigs.Set(audio.TheMixer, "mixer", rig.mixer);
			Rigs.Set(audio.TheMixer, "defaultMixerConfig", new MixerConfiguration { snapshots = new[] { rig.normal }, weights = new[] { 1f } });
			new GameObject("ControllerUI").AddComponent<ControllerUIHandler>();
			GameObject events = new GameObject("EventSystem");
			events.AddComponent<EventSystem>();
			events.AddComponent<StandaloneInputModule>();
			new GameObject("GameCanvas").AddComponent<GameCanvas>();
			AudioSource speaker = new GameObject("Speaker").AddComponent<AudioSource>();
			Rigs.OneShotPool(1);
			SoundCue beep = new SoundCue(new[] { AudioClip.Create("Beep", 4410, 1, 44100, false) });

			// The terminal GUI, on the player's HUD (active as the scene starts, so the orb's Start fills its pages).
			GameObject hud = new GameObject("PlayerHUD", typeof(RectTransform));
			hud.AddComponent<Animator>();
			hud.AddComponent<PlayerHUD>();
			TerminalGUI gui = rig.gui = hud.AddComponent<TerminalGUI>();
			// Prefab nodes sit under an inactive holder so they never show in the GUI themselves.
			Transform prefabs = UI("Prefabs", hud.transform, false).transform;
			Rigs.Set(gui, "messageContent", (RectTransform)UI("Content", hud.transform).transform);
			Rigs.Set(gui, "source", speaker);
			foreach (string cue in new[] { "goingToPageSound", "pageToPageSound", "goingToHomeScreenSound", "changingMessageThreadSound", "unreadMessageOpenSound" })
				Rigs.Set(gui, "cue_" + cue, beep);
			gui.emails = Page<ConversationsPage>("Email", hud.transform, prefabs, rig);
			gui.ims = Page<DualMessageConversationPage>("Im", hud.transform, prefabs, rig);
			gui.notes = Page<ConversationsPage>("Note", hud.transform, prefabs, rig);
			// The indexers' lengths match the thread counts the tests expect from the XML: two
			// emails, two IMs and one note.
			gui.emailsIndexer = new[] { 0, 1 };
			gui.imsIndexer = new[] { 0, 1 };
			gui.notesIndexer = new[] { 0 };
			gui.openEvent = new UnityEngine.Events.UnityEvent();
			gui.closeEvent = new UnityEngine.Events.UnityEvent();
			gui.openEvent.AddListener(() => rig.opened++);
			gui.closeEvent.AddListener(() => rig.closed++);
			GameObject homeScreen = UI("HomeScreen", hud.transform);
			// The side bar starts inactive; the first test expects it active once the GUI has left
			// the home screen.
			rig.sideBar = UI("SideBar", hud.transform, false);
			Rigs.Set(gui, "homeScreen", homeScreen);
			Rigs.Set(gui, "notHomeScreenObjects", new[] { rig.sideBar });
			Rigs.Set(gui, "icons", new[]
			{
				new IconSprite { page = TerminalPage.home, pageTitle = "Home", icon = Icon() },
				new IconSprite { page = TerminalPage.email, pageTitle = "Email", icon = Icon() },
				new IconSprite { page = TerminalPage.im, pageTitle = "Messages", icon = Icon() },
				new IconSprite { page = TerminalPage.note, pageTitle = "Notes", icon = Icon() },
			});
			rig.tabA = SideTab(gui, "sideBarDummyA", NodeParts.pagebar1);
			SideTab(gui, "sideBarDummyB", NodeParts.pagebar2);
			// The parts are the header and the two side tabs' visible nodes; the B tab is found by
			// name because SideTab returned only A's button.
			Rigs.Set(gui, "parts", new[] { Node("Header", hud.transform, NodeParts.header, NodeParts.headerDummy), rig.tabA.GetComponent<TerminalNode>(), gui.transform.Find("sideBarDummyB").GetComponent<TerminalNode>() });
			rig.homeEmail = UI("EmailApp", homeScreen.transform).AddComponent<Button>();
			TerminalButton app = rig.homeEmail.gameObject.AddComponent<TerminalButton>();
			// The home screen's email app points at the email page, thread 0, and onClick calls
			// SwitchPage, so invoking onClick acts as a click.
			app.SetPageAndEvent(gui, TerminalPage.email, 0);
			rig.homeEmail.onClick.AddListener(app.SwitchPage);

			// The terminal (its screen faces the player along +z), its stand, and the orb before it.
			GameObject screen = new GameObject("MilaTerminal");
			// The orb sits at (0, 0.8, 2.5) plus local (0, 0, -1.5), which is (0, 0.8, 1.0): 1 m
			// straight ahead of the player's camera, 0.8 m up on a player at the origin.
			screen.transform.position = new Vector3(0f, 0.8f, 2.5f);
			TerminalAlign align = screen.AddComponent<TerminalAlign>();
			align.targetStand = new GameObject("Stand");
			// The first test expects the player to stand exactly at this stand position 3.5
			// seconds after opening.
			align.targetStand.transform.position = new Vector3(0.5f, 0f, 1.2f);
			align.playerGuy = rig.player.GetComponent<FirstPersonController>();
			align.moveSpeed = 1f;
			align.zoomSpeed = 3f;
			// A zoomed value of 40 matches the test's expected field of view of 39 to 45 after
			// opening.
			align.zoomed = 40f;
			rig.prompt = new GameObject("LeavePrompt");
			rig.prompt.SetActive(false);
			// The leave prompt starts inactive; the tests expect it off one second after opening
			// and on after 3.5 seconds.
			align.scrollIcons = new[] { rig.prompt };
			Rigs.Set(align, "mixerWhenSuckedIn", new MixerConfiguration { snapshots = new[] { rig.terminal }, weights = new[] { 1f }, interpolationTime = 0.5f });

			GameObject orb = new GameObject("Orb");
			orb.transform.SetParent(screen.transform, false);
			orb.transform.localPosition = new Vector3(0f, 0f, -1.5f);
			// The orb's collider is what the interact press finds, and the closing check expects
			// it enabled again.
			orb.AddComponent<SphereCollider>().radius = 0.25f;
			rig.orb = orb.AddComponent<Animator>();
			TerminalCircle circle = rig.circle = orb.AddComponent<TerminalCircle>();
			// The GUI's raycaster stays disabled until the terminal opens, so the HUD takes no
			// clicks before then.
			circle.caster = hud.AddComponent<GraphicRaycaster>();
			circle.caster.enabled = false;
			circle.terminalGUI = gui;
			circle.alignPlayer = align;
			// Collects the four containers of each of the three pages, twelve in all, since every
			// page was built before this line.
			circle.killChildren = hud.GetComponentsInChildren<Transform>().Where(t => t.name.Contains("Container")).ToArray();
			Rigs.Set(circle, "circleAnimator", rig.orb);
			Rigs.Set(circle, "xml", Rigs.Data("Terminals/MilaTerminal.xml"));
			// One translation file per language field, next to the base XML.
			for (int i = 0; i < Translations.Length; i++)
				Rigs.Set(circle, Translations[i] + "Translation", Rigs.Data("Terminals/MilaTerminal_" + Codes[i] + ".xml"));
			Rigs.Set(circle, "source", speaker);
			Rigs.Set(circle, "openSound", beep);
			Rigs.Set(circle, "closeSound", beep);
			// Listing the circle lets a language change reach this terminal; the language test
			// calls LocalizeTerminal directly instead.
			localization.terminals = new[] { circle };
		});
		// One frame so the components' start-up runs and the pages fill before the test begins.
		Frames(1);
		return rig;
	}

	/// <summary>
	/// Reads the Text child named after the part, as Node named it.
	/// </summary>
	static string Text(Component node, NodeParts part) { return node.transform.Find(part.ToString()).GetComponent<Text>().text; }

	[Fact]
	public void ClickingTheOrbOpensMilasTerminalWhosePagesReadAndCountDownThenExamineClosesIt()
	{
		Rig rig = Terminal(1);
		// The player is at the origin facing the orb, so the interact press opens the terminal.
		Press(MenuControl.interactInput);

		// Opened: the orb breaks, the GUI shows home, the player is held and the terminal's mixer snapshot takes over.
		Assert.True(rig.gui.gameObject.activeSelf);
		Assert.True(rig.orb.GetBool("Break"));
		Assert.True(rig.circle.caster.enabled);
		Assert.Equal(1, rig.opened);
		Assert.False(Player.canInteract);
		Assert.True(rig.player.GetComponent<FirstPersonController>().disableFunction);
		Assert.Same(rig.terminal, rig.mixer.ActiveSnapshots[0]);
		// 3.5 seconds lets the player move to the stand and the camera zoom.
		Seconds(3.5f);
		Assert.Equal(new Vector3(0.5f, 0f, 1.2f), rig.player.transform.position);
		Assert.InRange(Player.Camera.fieldOfView, 39f, 45f);
		Assert.True(rig.prompt.activeSelf);

		// Two emails, two IMs and a note, from the English XML; each page counts its threads unread.
		Assert.Equal(new[] { 2, 2, 1 }, new[] { rig.gui.emails, rig.gui.ims, rig.gui.notes }.Select(p => p.UnreadCount));
		Assert.Equal("Transport Schedule", Text(rig.gui.emails.conversations[1].tab, NodeParts.header));
		TerminalNode[] chat = rig.gui.ims.conversations[0].messages.ToArray();
		Assert.Equal(new[] { "Aiden Vyse", "Mila Lexa", "Aiden Vyse" }, chat.Select(m => Text(m, NodeParts.author)));
		Assert.Equal(new[] { rig.aiden, rig.mila, rig.aiden }, chat.Select(m => m.GetComponentInChildren<CharacterIcon>().GetComponent<Image>().sprite));
		// Clone names show which prefab each message used: left for Aiden, right for Mila.
		Assert.Equal(new[] { "ImLeft(Clone)", "ImRight(Clone)", "ImLeft(Clone)" }, chat.Select(m => m.name));

		// The email app opens the first email; reading each email once counts the page down, reading again doesn't.
		rig.homeEmail.onClick.Invoke();
		Assert.Equal(TerminalPage.email, rig.gui.currentPage);
		Assert.Equal("\nMila,\nThe oxygen scrubbers", Text(rig.gui.emails.conversations[0].messages[0], NodeParts.innerText).Substring(0, 27));
		Assert.True(rig.gui.emails.conversations[0].messages[1].gameObject.activeSelf);
		Assert.False(rig.gui.emails.conversations[1].messages[0].gameObject.activeSelf);
		Assert.Equal(1, rig.gui.emails.UnreadCount);
		// 220 is the text's 200 times the matcher's 1.1.
		Assert.Equal(220f, ((RectTransform)rig.gui.emails.conversations[0].messages[0].transform).sizeDelta.y, 3);
		// Opening email 1, then 0 again, then 1 again brings the count to zero, so reading a
		// thread twice counts it only once.
		rig.gui.emails.conversations[1].tab.GetComponent<TerminalButton>().SwitchPage();
		rig.gui.emails.conversations[0].tab.GetComponent<TerminalButton>().SwitchPage();
		rig.gui.emails.conversations[1].tab.GetComponent<TerminalButton>().SwitchPage();
		Assert.Equal(0, rig.gui.emails.UnreadCount);
		Assert.False(rig.gui.emails.conversations[0].tab.transform.Find("unreadCounter").gameObject.activeSelf);
		Assert.Equal(2, rig.gui.ims.UnreadCount);

		// The side tab now leads to the IMs; the tabs slide.
		Seconds(1f);
		Assert.True(rig.sideBar.activeSelf);
		// With the email page current, the side tab leads to the IMs, and opening the first IM
		// thread leaves one unread.
		rig.tabA.SwitchPage();
		Assert.Equal(TerminalPage.im, rig.gui.currentPage);
		Assert.Contains("SlideTabs", rig.gui.GetComponent<Animator>().TriggersFired);
		Assert.Equal(1, rig.gui.ims.UnreadCount);

		// Examine away from home goes home; examine at home closes the terminal and frees the player.
		Press(MenuControl.examineInput);
		// Examine away from home only goes home; the terminal stays open for a second examine.
		Assert.Equal(TerminalPage.home, rig.gui.currentPage);
		Assert.True(rig.gui.gameObject.activeSelf);
		Press(MenuControl.examineInput);
		Assert.False(rig.gui.gameObject.activeSelf);
		Assert.False(rig.orb.GetBool("Break"));
		Assert.True(rig.circle.GetComponent<SphereCollider>().enabled);
		Assert.True(Player.canInteract);
		Assert.False(rig.player.GetComponent<FirstPersonController>().disableFunction);
		Assert.Same(rig.normal, rig.mixer.ActiveSnapshots[0]);
		Assert.Equal(1, rig.closed);
		AssertNoErrors();
	}

	[Fact]
	public void CancelClosesTheTerminalOnlyAfterThreeSecondsAndOnlyOnce()
	{
		Rig rig = Terminal(1);
		Press(MenuControl.interactInput);
		rig.homeEmail.onClick.Invoke();

		// Too early: the escape check waits three seconds, so the terminal stays open and the player held.
		Seconds(1f);
		// At one second this Cancel comes before the three-second wait, so nothing closes.
		Press("Cancel");
		Assert.True(rig.gui.gameObject.activeSelf);
		Assert.True(rig.orb.GetBool("Break"));
		Assert.False(Player.canInteract);
		Assert.False(rig.prompt.activeSelf);

		// 1 + 2.5 = 3.5 seconds after opening, past the wait, so this Cancel closes the terminal
		// once.
		Seconds(2.5f);
		int closed = rig.closed;
		Press("Cancel");
		Assert.False(rig.gui.gameObject.activeSelf);
		Assert.True(Player.canInteract);
		Assert.Equal(closed + 1, rig.closed);

		// With the terminal closed, Cancel (the pause menu's button too) closes nothing more.
		Press("Cancel");
		Assert.Equal(closed + 1, rig.closed);

		// Back before the orb, the player opens it again, with a fresh escape check; what was read stays read.
		rig.player.transform.position = Vector3.zero;
		// The player was first moved back to the origin from the stand, so the orb is ahead again.
		Press(MenuControl.interactInput);
		Assert.True(rig.gui.gameObject.activeSelf);
		// The email read in the first session stays read: one unread email instead of two.
		Assert.Equal(new[] { 1, 2, 1 }, new[] { rig.gui.emails, rig.gui.ims, rig.gui.notes }.Select(p => p.UnreadCount));
		Seconds(3.5f);
		Press("Cancel");
		Assert.False(rig.gui.gameObject.activeSelf);
		AssertNoErrors();
	}

	[Theory]
	[InlineData(2, "Informe del soporte vital", "Elías Volante")]
	[InlineData(4, "Bericht Lebenserhaltung", "Elias Volante")]
	[InlineData(5, "Rapporto supporto vitale", "Elias Volante")]
	[InlineData(6, "Отчёт о жизнеобеспечении", "Элиас Воланте")]
	public void ChangingTheLanguageRebuildsTheTerminalInIt(int language, string firstEmail, string elias)
	{
		// Each row gives a language index with the first email's title and the second email's
		// author expected in that language.
		Rig rig = Terminal(1);
		Press(MenuControl.interactInput);
		rig.homeEmail.onClick.Invoke();
		// The second email is read in English first; the counts of 2, 2 and 1 below show that a
		// rebuild starts every thread unread again.
		rig.gui.emails.conversations[1].tab.GetComponent<TerminalButton>().SwitchPage();
		// The language is chosen in the pause menu, so the terminal is closed, its screen inactive.
		Seconds(3.5f);
		// Cancel comes after 3.5 seconds, past the three-second wait, so the terminal closes
		// before the language changes.
		Press("Cancel");

		// As LocalizedTextBox.LoadLanguage does for each terminal.
		LocalizedTextBox.instance.languageIndex = language;
		// Changing languageIndex alone rebuilds nothing; LocalizeTerminal then rebuilds the
		// terminal, and a frame passes before the checks.
		rig.circle.LocalizeTerminal();
		Frames(1);

		Assert.Equal(new[] { 2, 2, 1 }, new[] { rig.gui.emails, rig.gui.ims, rig.gui.notes }.Select(p => p.conversations.Count));
		Assert.Equal(new[] { 2, 2, 1 }, new[] { rig.gui.emails, rig.gui.ims, rig.gui.notes }.Select(p => p.UnreadCount));
		Assert.Equal(firstEmail, Text(rig.gui.emails.conversations[0].tab, NodeParts.header));
		Assert.Equal(elias, Text(rig.gui.emails.conversations[1].messages[0], NodeParts.author));
		// Five link clones in all show that the rebuild leaves no English links behind.
		Assert.Equal(2 + 2 + 1, rig.gui.GetComponentsInChildren<TerminalButton>(true).Count(b => b.name.EndsWith("Link(Clone)")));
		// The second IM thread holds Silas's message and then Mila's.
		Assert.Equal(new[] { rig.silas, rig.mila }, rig.gui.ims.conversations[1].messages.Select(m => m.GetComponentInChildren<CharacterIcon>(true).GetComponent<Image>().sprite));

		// Opened again, the rebuilt tabs count from thread 0.
		rig.player.transform.position = Vector3.zero;
		// The player was moved back to the origin, so this press opens the terminal again.
		Press(MenuControl.interactInput);
		rig.gui.emails.conversations[1].tab.GetComponent<TerminalButton>().SwitchPage();
		Assert.True(rig.gui.emails.conversations[1].messages[0].gameObject.activeSelf);
		Assert.Equal(1, rig.gui.emails.UnreadCount);
		AssertNoErrors();
	}

	[Fact]
	public void ATiltedPanelGetsHoverAndClicksWhereThePointerFallsInsideItsPolygon()
	{
		// Player at the origin with the camera 0.8 m up looking along +z, so the panel sits 2 m
		// straight ahead of it.
		Rigs.Player(Vector3.zero);
		GameObject tooltip = null;
		int clicks = 0;
		EngineHost.Build(() =>
		{
			GameObject screen = new GameObject("Screen");
			screen.AddComponent<ThreeDimensionalColliders>();
			GameObject panel = UI("Tab", screen.transform);
			// The panel is turned 30 degrees about y, so a pointer hit has to follow its tilt.
			panel.transform.position = new Vector3(0f, 0.8f, 2f);
			panel.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
			panel.transform.localScale = Vector3.one * 0.01f;
			// At a scale of 0.01, the ±50 polygon spans ±0.5 m around the panel's centre.
			panel.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-50f, -50f), new Vector2(50f, -50f), new Vector2(50f, 50f), new Vector2(-50f, 50f) };
			panel.AddComponent<Button>().onClick.AddListener(() => clicks++);
			tooltip = UI("Tooltip", panel.transform, false);
			Rigs.Set(panel.AddComponent<TerminalTooltip>(), "tooltip", tooltip);
		});

		// The pointer to the right of the panel, then on it, then clicking, then off it again.
		EngineHost.SetMousePosition(new Vector3(1800f, 540f, 0f));
		Frames(1);
		Assert.False(tooltip.activeSelf);
		// The screen's centre falls on the panel's centre straight ahead, inside the polygon, so
		// the tooltip shows.
		EngineHost.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
		Frames(1);
		Assert.True(tooltip.activeSelf);
		// Holding the button for a frame and releasing it on the next gives exactly one click.
		EngineHost.SetMouseButton(0, true);
		Frames(1);
		EngineHost.SetMouseButton(0, false);
		Frames(1);
		Assert.Equal(1, clicks);
		EngineHost.SetMousePosition(new Vector3(1800f, 540f, 0f));
		Frames(1);
		Assert.False(tooltip.activeSelf);
		AssertNoErrors();
	}
}
