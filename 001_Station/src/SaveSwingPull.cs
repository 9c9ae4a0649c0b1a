/*
 * Captures the local pose of a SwingPull's focal object, its pull amount, its pull and push
 * distances and its dontOpen flag. Load reapplies them, then LoadAction refreshes the item.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SaveSwingPull
{
	public float positionX;
    public float positionY;
    public float positionZ;
    public float rotationX;
    public float rotationY;
    public float rotationZ;

	public float pulled;
    public float pullDistance;
    public float pushDistance;

    public bool dontOpen;
    public bool isCrateLid;

    public void Save(Station.Interaction.SwingPull item)
    {
		// Skips any saveID already in the key list, so repeated Save calls for the same SwingPull
		// add only the first snapshot, and the lists keep one entry per key.
		if(!SaveGameMaster.Instance.SavedInfo.savedSwingPullKeys.Contains(item.saveID))
		{
			// The pose is taken from focalObject in local space, not from the SwingPull's own
			// transform.
			Transform loc = item.focalObject.transform;


			positionX = loc.localPosition.x;
			positionY = loc.localPosition.y;
			positionZ = loc.localPosition.z;

			rotationX = loc.localEulerAngles.x;
			rotationY = loc.localEulerAngles.y;
			rotationZ = loc.localEulerAngles.z;

			pulled = item.pulled;
			pullDistance = item.pullDistance;
            pushDistance = item.pushDistance;

            dontOpen = item.dontOpen;
			isCrateLid = item.isCrateLid;


			SaveGameMaster.Instance.SavedInfo.savedSwingPull.Add(this);
			SaveGameMaster.Instance.SavedInfo.savedSwingPullKeys.Add(item.saveID);
		}
    }

    public void Load(Station.Interaction.SwingPull item, SaveSwingPull saved)
    {
		Transform loc = item.focalObject.transform;

		// crate lids are left alone here: they are detached and destroyed
		// by their crate, so they are already in the correct position.
		if(!saved.isCrateLid)
		{

			loc.localPosition = new Vector3(saved.positionX, saved.positionY, saved.positionZ);
			loc.localEulerAngles = new Vector3(saved.rotationX, saved.rotationY, saved.rotationZ);

			item.pulled = saved.pulled;
			item.pullDistance = saved.pullDistance; 
			item.pushDistance = saved.pushDistance; 

			item.dontOpen = saved.dontOpen;
			// Runs after pulled, both distances and dontOpen are restored, so the item acts on the
			// loaded values.
			item.LoadAction();
		}

    }

}
