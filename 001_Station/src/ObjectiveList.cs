/*
 * Runs the objectives UI: a current and a completed list, each a fixed set of slots held as
 * parallel flag, string and Text arrays. Adding or completing an objective translates its text
 * through LocalizedTextBox's objectives XML, fills the lowest free slot, closes the gap in the
 * current list and, for non-nested calls, shows a pop-up notice with a sound. Notices run one at a
 * time: isRunning stays set until NotRunning is invoked 7.5 seconds later, and notices arriving
 * meanwhile wait in HandleMultipleObjectives. NestedObjectives turns static progress flags into
 * grouped crew and bridge entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using Station.Audio;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveList : MonoBehaviour
{
	public static ObjectiveList instance;

	/// <summary>
	/// Current-list slot flags. This array, activeObjectiveText and activeObjectives share slot
	/// indexes, and loops bounded by this array's length index the other two, so they must be at
	/// least as long.
	/// </summary>
	public bool[] isObjectiveActive;

	/// <summary>
	/// Completed-list counterpart of the current-list arrays; a slot is free while its flag is
	/// false, and in both lists the lowest free slot is the one filled.
	/// </summary>
	public bool[] isObjectiveCompleted;

	public string[] activeObjectiveText;

	public string[] completedObjectiveText;

	public Text[] activeObjectives;

	public Text[] completedObjectives;

	public Text NewObjectiveText;

	/// <summary>
	/// Sub-objective strings carry a "   &lt;&gt;" prefix that UpdateCompletedObjectiveList strips
	/// when it copies an entry into the completed list; when translating, they must equal an XML
	/// child's text exactly to be found.
	/// </summary>
	private string aidenString = "   <> Find Aiden Vyse";

	private string milaString = "   <> Find Mila Lexa";

	private string silasString = "   <> Find Silas Haze";

	private string milaBraceletString = "   <> Find Mila's ID Bracelet";

	private string lifeSupportString = "   <> Deploy Maintenance Robot to Repair Life Support";

	private string bridgeDoorString = "Access The Bridge:";

	private string crewString = "Locate The Crew:";

	public Animator newObjectiveAnimation;

	public GameObject newItemText;

	public static bool CompletedPanelLoaded;

	public GameObject CurrentObjectivesPanel;

	public GameObject currentButtonDown;

	public GameObject currentButtonUp;

	public GameObject CompletedObjectivesPanel;

	public GameObject completedButtonDown;

	public GameObject completedButtonUp;

	public Text CurrentPanelText;

	public Text CompletedPanelText;

    [Space(25f)]
    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private float delay_newObjective;

    [SerializeField]
    private SoundCue sc_newObjective;

    [SerializeField]
    private float delay_completeObjective;

    [SerializeField]
    private SoundCue sc_completeObjective;

	public static bool CurrentPanelLoaded = true;

	/// <summary>
	/// Read by NestedObjectives and reset in Awake, since static values outlive the component.
	/// </summary>
	public static bool isCrew;

	public static bool isBridgeDoor;

	public static bool isAiden;

	public static bool isMila;

	public static bool isSilas;

	public static bool isLifeSupport;

	public static bool isMilaBracelet;

	/// <summary>
	/// Per-instance guards that keep each NestedObjectives block from running again while its
	/// static flag stays set.
	/// </summary>
	public bool crewChecked;

	public bool bridgeDoorChecked;

	public bool aidenChecked;

	public bool milaChecked;

	public bool silasChecked;

	public bool lifeSupportChecked;

	public bool milaBraceletChecked;

	public ScrollRect completeObjectiveScroll;

	public ScrollRect activeObjectiveScroll;

	public GameObject gradient;

	public GameObject gradient2;

	private bool isRunning;

	private int coroutineOrderNum;

	public XmlNode data;

	public XmlNodeList allItems;

	public XmlNodeList nodeList;
    
	private void Sound_Complete()
	{
        sc_completeObjective.PlayRandomClip(audioSource, 1f, 1f, delay_completeObjective);
	}

	private void Sound_New()
	{
        sc_newObjective.PlayRandomClip(audioSource, 1f, 1f, delay_newObjective);
	}

	private void Awake()
	{
		ObjectiveList.instance = this;
		bool flag = false;
		ObjectiveList.isMilaBracelet = flag;
		ObjectiveList.isLifeSupport = flag;
		ObjectiveList.isSilas = flag;
		ObjectiveList.isMila = flag;
		ObjectiveList.isAiden = flag;
		ObjectiveList.isBridgeDoor = flag;
		ObjectiveList.isCrew = flag;
		ObjectiveList.CurrentPanelLoaded = true;
		ObjectiveList.CompletedPanelLoaded = false;
	}

	private void Start()
	{
		CurrentObjectivesPanel.SetActive(value: true);
		currentButtonDown.SetActive(value: true);
		currentButtonUp.SetActive(value: true);
		CompletedObjectivesPanel.SetActive(value: false);
		completedButtonDown.SetActive(value: false);
		completedButtonUp.SetActive(value: false);
		// Marks slot 0 of the current list as taken, so the first added objective goes to slot 1;
		// the array must not be empty.
		isObjectiveActive[0] = true;
	}

	public void StartItemTimer()
	{
		StartCoroutine(ItemTimer());
	}

	/// <summary>
	/// Shows the new-item text and its gradient for three seconds; with overlapping calls, the
	/// earliest timer hides both objects while a later one is still running.
	/// </summary>
	public IEnumerator ItemTimer()
	{
		newItemText.SetActive(value: true);
		gradient2.SetActive(value: true);
		yield return new WaitForSeconds(3f);
		newItemText.SetActive(value: false);
		gradient2.SetActive(value: false);
	}

	public void ObjectiveNotice(string objectiveText, bool isNewObjective)
	{
		// Language index 1 skips the lookup. A TextBox's children are read as blocks of
		// numberOfLanguages entries: line spacings, then font sizes, then texts; with 3 languages
		// and index 2 the children used are 2, 5 and 8. The objective matches on any child's text.
		if (LocalizedTextBox.instance.languageIndex != 1)
		{
			allItems = LocalizedTextBox.instance.objectivesXML.GetElementsByTagName("TextBox");
			for (int i = 0; i < allItems.Count; i++)
			{
				nodeList = allItems.Item(i).ChildNodes;
				for (int j = 0; j < nodeList.Count; j++)
				{
					if (objectiveText.Equals(nodeList.Item(j).InnerText))
					{
						// Invariant culture parses a value like 1.2 the same on systems whose
						// locale uses a decimal comma.
						NewObjectiveText.lineSpacing = float.Parse(nodeList.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
						NewObjectiveText.fontSize = int.Parse(nodeList.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
						NewObjectiveText.text = nodeList.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages * 2).InnerText;
					}
				}
			}
		}
		NewObjectiveText.text = objectiveText;
		if (isNewObjective)
		{
			newObjectiveAnimation.SetTrigger("NewObjective");
			Sound_New();
		}
		else
		{
			newObjectiveAnimation.SetTrigger("CompletedObjective");
			Sound_Complete();
		}
	}

	/// <summary>
	/// Group starts add a header and its sub-objectives as nested entries, which get no line-break
	/// prefix and no queued notice, so this method fires its own animator trigger and sound. Each
	/// block runs once per instance, guarded by its Checked field.
	/// </summary>
	public void NestedObjectives()
	{
		if (isCrew && !crewChecked)
		{
			newObjectiveAnimation.SetTrigger("isCrew");
			Sound_New();
			UpdateNewObjectiveList(crewString, isNested: true);
			UpdateNewObjectiveList(aidenString, isNested: true);
			UpdateNewObjectiveList(silasString, isNested: true);
			UpdateNewObjectiveList(milaString, isNested: true);
			crewChecked = true;
		}
		if (isBridgeDoor && !bridgeDoorChecked)
		{
			// The bridge notice is skipped when either sub-objective is already done; the entries
			// are added regardless.
			if (!isLifeSupport && !isMilaBracelet)
			{
				newObjectiveAnimation.SetTrigger("isBridgeDoor");
				Sound_New();
			}
			UpdateNewObjectiveList(bridgeDoorString, isNested: true);
			UpdateNewObjectiveList(milaBraceletString, isNested: true);
			UpdateNewObjectiveList(lifeSupportString, isNested: true);
			bridgeDoorChecked = true;
		}
		if (isAiden && !aidenChecked)
		{
			newObjectiveAnimation.SetTrigger("isAiden");
			Sound_Complete();
			UpdateCompletedObjectiveList(aidenString, nested: true);
			aidenChecked = true;
		}
		if (isMila && !milaChecked)
		{
			newObjectiveAnimation.SetTrigger("isCrewComplete");
			Sound_Complete();
			UpdateCompletedObjectiveList(milaString, nested: true);
			UpdateCompletedObjectiveList(crewString, nested: true);
			milaChecked = true;
		}
		if (isSilas && !silasChecked)
		{
			newObjectiveAnimation.SetTrigger("isSilas");
			Sound_Complete();
			UpdateCompletedObjectiveList(silasString, nested: true);
			silasChecked = true;
		}
		if (isLifeSupport && !lifeSupportChecked)
		{
			// The bridge header is completed together with whichever sub-objective is handled
			// while the other's flag is already set.
			if (!isMilaBracelet)
			{
				newObjectiveAnimation.SetTrigger("isLifeSupport");
				Sound_Complete();
				UpdateCompletedObjectiveList(lifeSupportString, nested: true);
			}
			else
			{
				newObjectiveAnimation.SetTrigger("isBridgeComplete2");
				Sound_Complete();
				UpdateCompletedObjectiveList(bridgeDoorString, nested: true);
				UpdateCompletedObjectiveList(lifeSupportString, nested: true);
			}
			lifeSupportChecked = true;
		}
		if (isMilaBracelet && !milaBraceletChecked)
		{
			if (!isLifeSupport)
			{
				newObjectiveAnimation.SetTrigger("isMilaBracelet");
				Sound_Complete();
				UpdateCompletedObjectiveList(milaBraceletString, nested: true);
			}
			else
			{
				newObjectiveAnimation.SetTrigger("isBridgeComplete1");
				Sound_Complete();
				UpdateCompletedObjectiveList(bridgeDoorString, nested: true);
				UpdateCompletedObjectiveList(milaBraceletString, nested: true);
			}
			milaBraceletChecked = true;
		}
	}

	/// <summary>
	/// Completion runs first, so when idle its notice takes the slot and the new-objective notice
	/// queues behind it; the slot the completed entry frees can also take the new one.
	/// </summary>
	public void UpdateObjectives(bool newObjective, bool completedObjective, string newObjectiveDescription, string removeObjectiveDescription)
	{
		if (completedObjective)
		{
			UpdateCompletedObjectiveList(removeObjectiveDescription, nested: false);
		}
		if (newObjective)
		{
			UpdateNewObjectiveList(newObjectiveDescription, isNested: false);
		}
	}

	/// <summary>
	/// After incrementing coroutineOrderNum the coroutine keeps the value one below as its ticket,
	/// then waits each end of frame until isRunning is false and NotRunning's decrements bring the
	/// counter down to that ticket. Trace: counter 0, two queued notices take tickets 0 and 1 and
	/// leave it at 2; the running notice's NotRunning lowers it to 1, so the ticket-1 notice shows
	/// next, and its own NotRunning lowers it to 0 for the other.
	/// </summary>
	public IEnumerator HandleMultipleObjectives(string objectiveDescription, bool newObjective)
	{
		WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
		coroutineOrderNum++;
		int personalTicket = coroutineOrderNum - 1;
		while (isRunning || personalTicket != coroutineOrderNum)
		{
			yield return waitEnd;
		}
		// Invoke finds the method by its name string, so renaming NotRunning would stop isRunning
		// from clearing without any compile error.
		Invoke("NotRunning", 7.5f);
		isRunning = true;
		if (newObjective)
		{
			ObjectiveNotice(objectiveDescription, isNewObjective: true);
		}
		else
		{
			ObjectiveNotice(objectiveDescription, isNewObjective: false);
		}
	}

	/// <summary>
	/// A case-insensitive exact match shifts every later slot down one and blanks the last with a
	/// single space; nothing goes to the completed list. Line breaks are not stripped, so
	/// non-nested entries match only if the argument includes their two leading ones.
	/// </summary>
	public void RemoveObjective(string objectiveToRemove)
	{
		for (int i = 0; i < activeObjectiveText.Length; i++)
		{
			if (!string.Equals(activeObjectiveText[i], objectiveToRemove, StringComparison.OrdinalIgnoreCase))
			{
				continue;
			}
			for (int j = i; j < isObjectiveActive.Length; j++)
			{
				if (j + 1 != isObjectiveActive.Length)
				{
					isObjectiveActive[j] = isObjectiveActive[j + 1];
					activeObjectives[j].text = activeObjectives[j + 1].text;
					activeObjectiveText[j] = activeObjectiveText[j + 1];
				}
				else
				{
					isObjectiveActive[j] = false;
					activeObjectives[j].text = " ";
					activeObjectiveText[j] = " ";
				}
			}
		}
	}

	public void SetupEndObjectives()
	{
	}

	/// <summary>
	/// The text is translated, announced unless nested, then sought in the current list. A match
	/// fills the lowest free completed slot with its label minus list markers and is removed with
	/// RemoveObjective's shift; with no match, the text itself fills that slot. With no free
	/// completed slot nothing is stored.
	/// </summary>
	public void UpdateCompletedObjectiveList(string removeObjectiveDescription, bool nested)
	{
		bool flag = false;
		int num = -1;
		if (LocalizedTextBox.instance.languageIndex != 1)
		{
			allItems = LocalizedTextBox.instance.objectivesXML.GetElementsByTagName("TextBox");
			for (int i = 0; i < allItems.Count; i++)
			{
				if (num != -1)
				{
					break;
				}
				nodeList = allItems.Item(i).ChildNodes;
				for (int j = 0; j < nodeList.Count; j++)
				{
					if (removeObjectiveDescription.Equals(nodeList.Item(j).InnerText))
					{
						num = j;
						// The current language's text replaces the argument, so the notice and the
						// comparisons below use the translated form.
						removeObjectiveDescription = nodeList.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages * 2).InnerText;
						break;
					}
				}
			}
		}
		if (!nested)
		{
			if (!isRunning)
			{
				Invoke("NotRunning", 7.5f);
				isRunning = true;
				ObjectiveNotice(removeObjectiveDescription, isNewObjective: false);
			}
			else
			{
				StartCoroutine(HandleMultipleObjectives(removeObjectiveDescription, newObjective: false));
			}
		}
		for (int k = 0; k < activeObjectiveText.Length; k++)
		{
			// Line breaks are ignored because non-nested entries are stored with two leading ones.
			if (!string.Equals(activeObjectiveText[k].Replace(Environment.NewLine, string.Empty), removeObjectiveDescription, StringComparison.OrdinalIgnoreCase))
			{
				continue;
			}
			flag = true;
			for (int l = 0; l < isObjectiveCompleted.Length; l++)
			{
				if (!isObjectiveCompleted[l])
				{
					isObjectiveCompleted[l] = true;
					// Example: "   <> Find Aiden Vyse" loses "<", then "> ", then the three-space
					// indent, giving "Find Aiden Vyse"; leading line breaks remain.
					completedObjectives[l].text = (completedObjectiveText[l] = activeObjectives[k].text.Replace("<", string.Empty).Replace("> ", string.Empty).Replace("   ", string.Empty));
					break;
				}
			}
			for (int m = k; m < isObjectiveActive.Length; m++)
			{
				if (m + 1 != isObjectiveActive.Length)
				{
					isObjectiveActive[m] = isObjectiveActive[m + 1];
					activeObjectives[m].text = activeObjectives[m + 1].text;
					activeObjectiveText[m] = activeObjectiveText[m + 1];
				}
				else
				{
					isObjectiveActive[m] = false;
					activeObjectives[m].text = " ";
					activeObjectiveText[m] = " ";
				}
			}
		}
		if (flag)
		{
			return;
		}
		for (int n = 0; n < isObjectiveCompleted.Length; n++)
		{
			if (!isObjectiveCompleted[n])
			{
				isObjectiveCompleted[n] = true;
				completedObjectives[n].text = (completedObjectiveText[n] = removeObjectiveDescription);
				break;
			}
		}
	}

	public void ReplaceText()
	{
	}

	/// <summary>
	/// Skips the text if the completed list already holds it, case-insensitively; otherwise it
	/// takes the lowest free current slot. Non-nested text is compared with completed line breaks
	/// removed, stored with two leading line breaks and announced; nested text is compared and
	/// stored as is, silently. With no free slot nothing is added.
	/// </summary>
	public void UpdateNewObjectiveList(string newObjectiveDescription, bool isNested)
	{
		int num = -1;
		if (LocalizedTextBox.instance.languageIndex != 1)
		{
			allItems = LocalizedTextBox.instance.objectivesXML.GetElementsByTagName("TextBox");
			for (int i = 0; i < allItems.Count; i++)
			{
				if (num != -1)
				{
					break;
				}
				nodeList = allItems.Item(i).ChildNodes;
				for (int j = 0; j < nodeList.Count; j++)
				{
					if (newObjectiveDescription.Equals(nodeList.Item(j).InnerText))
					{
						num = j;
						newObjectiveDescription = nodeList.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages * 2).InnerText;
						break;
					}
				}
			}
		}
		for (int k = 0; k < completedObjectiveText.Length; k++)
		{
			if (!isNested)
			{
				if (string.Equals(newObjectiveDescription, completedObjectiveText[k].Replace(Environment.NewLine, string.Empty), StringComparison.OrdinalIgnoreCase))
				{
					break;
				}
			}
			else if (string.Equals(newObjectiveDescription, completedObjectiveText[k], StringComparison.OrdinalIgnoreCase))
			{
				break;
			}
			// Insertion happens on the loop's last pass, reached only when no completed entry
			// matched; with an empty completedObjectiveText array nothing is ever added.
			if (k + 1 != completedObjectiveText.Length)
			{
				continue;
			}
			for (int l = 0; l < isObjectiveActive.Length; l++)
			{
				if (!isObjectiveActive[l])
				{
					isObjectiveActive[l] = true;
					if (!isNested)
					{
						activeObjectives[l].text = (activeObjectiveText[l] = Environment.NewLine + Environment.NewLine + newObjectiveDescription);
					}
					else
					{
						activeObjectives[l].text = (activeObjectiveText[l] = newObjectiveDescription);
					}
					if (!isNested)
					{
						if (!isRunning)
						{
							Invoke("NotRunning", 7.5f);
							isRunning = true;
							ObjectiveNotice(newObjectiveDescription, isNewObjective: true);
						}
						else
						{
							StartCoroutine(HandleMultipleObjectives(newObjectiveDescription, newObjective: true));
						}
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Scheduled 7.5 seconds after each notice starts; frees the notice slot and lowers the counter
	/// that waiting HandleMultipleObjectives coroutines compare with.
	/// </summary>
	public void NotRunning()
	{
		isRunning = false;
		coroutineOrderNum--;
	}

	/// <summary>
	/// A normalized position of (0, 1) scrolls to the top. Both flags are set just before the
	/// colour checks, so the current tab label always turns light blue and the completed one white;
	/// LoadCompletePanel does the reverse.
	/// </summary>
	public void LoadCurrentPanel()
	{
		activeObjectiveScroll.normalizedPosition = new Vector2(0f, 1f);
		CurrentObjectivesPanel.SetActive(value: true);
		currentButtonDown.SetActive(value: true);
		currentButtonUp.SetActive(value: true);
		completedButtonDown.SetActive(value: false);
		completedButtonUp.SetActive(value: false);
		CompletedObjectivesPanel.SetActive(value: false);
		CurrentPanelLoaded = true;
		CompletedPanelLoaded = false;
		if (CurrentPanelLoaded)
		{
			CurrentPanelText.color = new Color(0f, 0.8f, 1f);
		}
		else
		{
			CurrentPanelText.color = new Color(1f, 1f, 1f);
		}
		if (CompletedPanelLoaded)
		{
			CompletedPanelText.color = new Color(0f, 0.8f, 1f);
		}
		else
		{
			CompletedPanelText.color = new Color(1f, 1f, 1f);
		}
	}

	public void LoadCompletePanel()
	{
		completeObjectiveScroll.normalizedPosition = new Vector2(0f, 1f);
		CurrentObjectivesPanel.SetActive(value: false);
		currentButtonDown.SetActive(value: false);
		currentButtonUp.SetActive(value: false);
		completedButtonDown.SetActive(value: true);
		completedButtonUp.SetActive(value: true);
		CompletedObjectivesPanel.SetActive(value: true);
		CurrentPanelLoaded = false;
		CompletedPanelLoaded = true;
		if (CurrentPanelLoaded)
		{
			CurrentPanelText.color = new Color(0f, 0.8f, 1f);
		}
		else
		{
			CurrentPanelText.color = new Color(1f, 1f, 1f);
		}
		if (CompletedPanelLoaded)
		{
			CompletedPanelText.color = new Color(0f, 0.8f, 1f);
		}
		else
		{
			CompletedPanelText.color = new Color(1f, 1f, 1f);
		}
	}

	/// <summary>
	/// Copies stored strings onto labels for each slot whose flag is set; other labels keep their
	/// text. Flag arrays must be at least as long as the label arrays.
	/// </summary>
	public void OnLoadGame()
	{
		for (int i = 0; i < completedObjectives.Length; i++)
		{
			if (isObjectiveCompleted[i])
			{
				completedObjectives[i].text = completedObjectiveText[i];
			}
		}
		for (int j = 0; j < activeObjectives.Length; j++)
		{
			if (isObjectiveActive[j])
			{
				activeObjectives[j].text = activeObjectiveText[j];
			}
		}
	}

	/// <summary>
	/// Replaces any label containing a known string in any language with its text in the current
	/// language, in the label and in its stored entry. Labels that match no entry keep their text.
	/// </summary>
	public void LocalizeObjectiveList()
	{
		allItems = LocalizedTextBox.instance.objectivesXML.GetElementsByTagName("TextBox");
		for (int i = 0; i < completedObjectives.Length; i++)
		{
			for (int j = 0; j < allItems.Count; j++)
			{
				nodeList = allItems.Item(j).ChildNodes;
				for (int k = 0; k < nodeList.Count; k++)
				{
					// Contains lets labels with markers or line breaks match. Each matching child
					// overwrites the label, so the last match wins and later children are tested
					// against the replaced text.
					if (completedObjectives[i].text.Contains(nodeList.Item(k).InnerText))
					{
						completedObjectives[i].text = completedObjectiveText[i] = nodeList.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages * 2).InnerText;
					}
				}
			}
		}
		for (int l = 0; l < activeObjectives.Length; l++)
		{
			// Only exactly empty labels are skipped; slots blanked by the shift hold one space and
			// are still scanned.
			if (!(activeObjectives[l].text != string.Empty))
			{
				continue;
			}
			for (int m = 0; m < allItems.Count; m++)
			{
				nodeList = allItems.Item(m).ChildNodes;
				for (int n = 0; n < nodeList.Count; n++)
				{
					if (activeObjectives[l].text.ToString().Contains(nodeList.Item(n).InnerText))
					{
						// The stored value is the XML text alone, without the two leading line
						// breaks UpdateNewObjectiveList added.
						activeObjectives[l].text = activeObjectiveText[l] = nodeList.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages * 2).InnerText;
					}
				}
			}
		}
	}
}
