/*
 * Saves a Keypad's unlocked flag in the field named isLocked, keyed by saveID. Load restores it
 * and calls ShowCompleted when the keypad was unlocked.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SaveKeypad
{
	public bool isLocked;

    public void Save(Keypad item)
    {
        isLocked = item.unlocked;

        SaveGameMaster.Instance.SavedInfo.savedKeypad.Add(this);
        SaveGameMaster.Instance.SavedInfo.savedKeypadKeys.Add(item.saveID);
    }

    public void Load(Keypad item, SaveKeypad saved)
    {
        item.unlocked = saved.isLocked;
		if(item.unlocked)
		{
			item.ShowCompleted();
		}
    }

}
