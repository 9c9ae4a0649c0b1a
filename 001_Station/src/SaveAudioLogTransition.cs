/*
 * Records whether an AudioLogTransition was destroyed. Save appends this snapshot and the item's
 * saveID to matching SaveGameMaster lists, and Load copies the flag back and calls
 * RemoteDestroyThis when it is set.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SaveAudioLogTransition
{

	public bool isDestroyed;

    public void Save(AudioLogTransition item)
    {

        isDestroyed = item.isDestroyed;

        SaveGameMaster.Instance.SavedInfo.savedAudioLogTransition.Add(this);
        SaveGameMaster.Instance.SavedInfo.savedAudioLogTransitionKeys.Add(item.saveID);
    }

    public void Load(AudioLogTransition item, SaveAudioLogTransition saved)
    {
		item.isDestroyed = saved.isDestroyed;

        if (saved.isDestroyed)
		{
			item.RemoteDestroyThis();
		}

    }

}
