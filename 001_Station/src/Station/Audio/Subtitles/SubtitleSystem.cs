/*
 * Sends subtitle lines to one UI Text. A Subtitle holds text, a category and an optional colour.
 * It checks the global toggles to decide whether it may be shown, and wraps its text in a
 * rich-text colour tag when colours are on. Subtitles is a singleton. Its first instance supplies
 * the static settings and creates a SubtitleStringManager. Callers add or remove one line each,
 * keyed by their MonoBehaviour. The manager, built on the Text and its "text" member, joins up to
 * MAX_PARALLEL_SUB_DISPLAY current lines with newlines.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Station.Audio.Subtitles
{
	public struct Subtitle
	{
		string text;
		SubtitleType type;
		bool colorSet;
		Color color;
		
		public Subtitle(string text, SubtitleType type)
		{
			this.text = text;
			this.type = type;
			colorSet = false;
			color = default(Color);
		}

		public Subtitle(string text, StoryCharacters.StoryCharacter character)
		{
			this.text = text;
			type = SubtitleType.Narrative;
			colorSet = true;
			color = StoryCharacters.GetCharacterColor(character);
		}

		public Subtitle(string text, SubtitleType type, Color color)
		{
			this.text = text;
			this.type = type;
			this.color = color;
			colorSet = true;
		}

		public bool SubtitleApprovedForShow
		{
			get
			{
				// All toggles are read from master, so a Subtitles instance must have run Awake
				// first.
				if (!Subtitles.SubtitlesEnabled) return false;
				if (type == SubtitleType.ClosedCaption && Subtitles.ClosedCaptionEnabled) return true;
				if (type == SubtitleType.Narrative && Subtitles.NarrativeEnabled) return true;
				if (type == SubtitleType.Translation && Subtitles.TranslationEnabled) return true;
				return false;
			}
		}
		public string SubtitleText
		{
			get
			{
				if (colorSet && Subtitles.SubtitleColorsEnabled)
				{
					// For a pure red colour, ToHtmlStringRGB gives FF0000, so the text becomes
					// <color="#FF0000">text</color>.
					return string.Format("<color=\"#{0}\">{1}</color>", ColorUtility.ToHtmlStringRGB(color), text);
				}
				return text;
			}
		}
	};

	[RequireComponent(typeof(Text))]
	public class Subtitles : MonoBehaviour
	{
		protected static List<Subtitle> queuedSubtitles;

		protected static Subtitles master;
		protected static Text text;
		protected static int MAX_PARALLEL_SUB_DISPLAY = 3;

		[SerializeField]
		bool subtitlesEnabled;
		public static bool SubtitlesEnabled { get { return master.subtitlesEnabled; } }

		[SerializeField]
		bool narrativeEnabled = true;
		public static bool NarrativeEnabled { get { return master.narrativeEnabled; } }

		[SerializeField]
		bool closedCaptionEnabled;
		public static bool ClosedCaptionEnabled { get { return master.closedCaptionEnabled; } }

		[SerializeField]
		bool translationEnabled;
		public static bool TranslationEnabled { get { return master.translationEnabled; } }

		[SerializeField]
		bool subtitleColorsEnabled;
		public static bool SubtitleColorsEnabled { get { return master.subtitleColorsEnabled; } }

		static SubtitleStringManager stringManager;

		protected void Awake()
		{
			// Only the first instance to wake sets up the shared statics. Any later instance
			// removes itself.
			if (master == null)
			{
				master = this;

				queuedSubtitles = new List<Subtitle>(10);

				stringManager = new SubtitleStringManager(GetComponent<Text>(), MAX_PARALLEL_SUB_DISPLAY);

				gameObject.SetActive(false);
			}
			else
				Destroy(this);
		}


		public static void EnqueueSubtitle(MonoBehaviour behavior, Subtitle subtitle)
		{
			// If no instance has woken yet, Awake is run directly on one found in the scene. With
			// none found, the line is dropped.
			if (master == null)
			{
				var manager = FindObjectOfType<Subtitles>();
				if (manager != null)
				{
					manager.Awake();
				}
				else
				{
					return;
				}
			}
			
			stringManager.SetInfluence(behavior, subtitle.SubtitleText);
		}

		public static void RemoveSubtitle(MonoBehaviour behavior)
		{
			// Uses stringManager directly, so it needs an instance to have run Awake.
			stringManager.RemoveInfluence(behavior);
		}
	}

	public class SubtitleStringManager : Influencer<string>
	{
		int maxSubsOnScreen;
		public int MaxSubsOnScreen
		{
			get { return maxSubsOnScreen; }
			// The setter rebuilds the format string. For example, a value of 3 gives
			// "{0}\n{1}\n{2}".
			set
			{
				maxSubsOnScreen = value;
				formatterEquation = "{0}";
				for (int i = 1; i < value; i++)
				{
					formatterEquation += "\n{" + i.ToString() + "}";
				}
			}
		}
		string formatterEquation;

		public SubtitleStringManager(Text textObject, int maxSubsOnScreen)
			: base(textObject, "text", maxSubsOnScreen + 3)
		{
			MaxSubsOnScreen = maxSubsOnScreen;
		}

		/// <summary>
		/// Only the first maxSubsOnScreen influences fill slots. Empty slots stay null, which
		/// string.Format prints as empty. So with one line and three slots the result is
		/// "line\n\n".
		/// </summary>
		protected override string CalculateValue(List<Influence<string>> influences)
		{
			string[] inputs = new string[maxSubsOnScreen];
			for (int i = 0; i < maxSubsOnScreen && i < influences.Count; i++)
			{
				inputs[i] = (string)influences[i];
			}
			return string.Format(formatterEquation, inputs);
		}
	}
}
