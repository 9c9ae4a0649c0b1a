/*
 * Stores an InteractiveDoor's Locked state. Save appends the snapshot and its saveID to paired
 * lists in SaveGameMaster, and Load writes the saved flag back onto the door.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SaveInteractiveDoor
{
	public bool isLocked;

    public void Save(Station.Interaction.InteractiveDoor item)
    {
        isLocked = item.Locked;

        SaveGameMaster.Instance.SavedInfo.savedInteractiveDoor.Add(this);
        SaveGameMaster.Instance.SavedInfo.savedInteractiveDoorKeys.Add(item.saveID);
    }

    public void Load(Station.Interaction.InteractiveDoor item, SaveInteractiveDoor saved)
    {
        item.Locked = saved.isLocked;
    }

}
