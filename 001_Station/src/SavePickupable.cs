/*
 * Saves and restores a Pickupable's transform, destroyed state, crate and parent room. A crateNum
 * of 0 means the pose is stored in world space. Any other value means the pose is local to crate
 * otherCrates[crateNum-1], so crateNum 3 uses otherCrates[2].
 */
using System;
using UnityEngine;

[System.Serializable]
public class SavePickupable
{
	public float positionX;
    public float positionY;
    public float positionZ;
    public float rotationX;
    public float rotationY;
    public float rotationZ;

	public bool isDestroyed;
	public bool isInDrawer;

	public int crateNum;
	public int parentID;

	public void Save(Station.Interaction.Pickupable item)
    {
		Transform loc = item.gameObject.transform;

		isDestroyed = item.isDestroyed;
		crateNum = item.crateNum;
		parentID = item.parentID;
		isInDrawer = item.inParentVolume;

			if(crateNum == 0)
			{
				positionX = loc.position.x;
				positionY = loc.position.y;
				positionZ = loc.position.z;

				rotationX = loc.eulerAngles.x;
				rotationY = loc.eulerAngles.y;
				rotationZ = loc.eulerAngles.z;
			}
			else
			{
				positionX = loc.localPosition.x;
				positionY = loc.localPosition.y;
				positionZ = loc.localPosition.z;

				rotationX = loc.localEulerAngles.x;
				rotationY = loc.localEulerAngles.y;
				rotationZ = loc.localEulerAngles.z;

			}

		SaveGameMaster.Instance.SavedInfo.savedPickupable.Add(this);
        SaveGameMaster.Instance.SavedInfo.savedPickupableKeys.Add(item.saveID);
    }

    public void Load(Station.Interaction.Pickupable item, SavePickupable saved)
    {
		Transform loc = item.gameObject.transform;

		item.isDestroyed = saved.isDestroyed;
		item.crateNum = saved.crateNum;
		item.parentID = saved.parentID;
		item.inParentVolume = saved.isInDrawer;


		// Destroyed items are removed, and their stored pose is not applied.
		if(saved.isDestroyed)
		{
			item.RemoteDestroyThis();
		}
		else
		{

			// A parentID of -1 means no parenting room. Otherwise an item that is not inside its
			// parent volume is reparented to parentingRooms[parentID] before its pose is set.
			if(item.parentID != -1 && !item.inParentVolume)
			{
				loc.parent = SinglePuzzleEvent.Instance.parentingRooms[item.parentID].transform;
			}

			if(item.crateNum == 0)
			{
				loc.position = new Vector3(saved.positionX, saved.positionY, saved.positionZ);
				loc.eulerAngles = new Vector3(saved.rotationX, saved.rotationY, saved.rotationZ);
			}
			else
			{
				// For an item in a crate, this replaces any room parent set above. The local pose
				// is applied only after reparenting, so it is relative to the crate.
				loc.parent = SinglePuzzleEvent.Instance.otherCrates[item.crateNum-1].transform;
				loc.localPosition = new Vector3(saved.positionX, saved.positionY, saved.positionZ);
				loc.localEulerAngles = new Vector3(saved.rotationX, saved.rotationY, saved.rotationZ);
			}
		}
    }

}
