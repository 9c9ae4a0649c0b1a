/*
 * Copies a ShakeTriggerNew's destroyed, flicker and already-fired flags into a snapshot stored
 * under its saveID, and copies them back on load.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SaveShakeTriggerNew
{
	public bool isDestroyed;
	public bool canFlicker;
	public bool flicker;
	public bool alreadyFired;

    public void Save(ShakeTriggerNew item)
    {
        isDestroyed = item.isDestroyed;
        canFlicker = item.canFlicker;
        flicker = item.flicker;
        alreadyFired = item.alreadyFired;

        SaveGameMaster.Instance.SavedInfo.savedShakeTriggerNew.Add(this);
        SaveGameMaster.Instance.SavedInfo.savedShakeTriggerNewKeys.Add(item.saveID);
    }

    public void Load(ShakeTriggerNew item, SaveShakeTriggerNew saved)
    {
        item.isDestroyed = saved.isDestroyed;
        item.canFlicker = saved.canFlicker;
        item.flicker = saved.flicker;
        item.alreadyFired = saved.alreadyFired;

        // All flags are restored before RemoteDestroyThis runs, so a destroyed trigger is removed
        // with its saved state already applied.
        if (saved.isDestroyed)
		{
			item.RemoteDestroyThis();
		}


    }

}
