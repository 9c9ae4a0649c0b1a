/*
 * Snapshot of a LightSwitch's world position, pull amounts, movement limits and on/off state. It
 * is stored with the switch's saveID in SaveGameMaster's paired lists and restored onto the switch
 * on load.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SaveLightSwitch
{
	public float pulled1;
    public float pulled2;
    public float upDistance;
    public float sideDistance;

    public float positionX;
    public float positionY;
    public float positionZ;

    public bool isOff;
    public bool canMoveUp;
    public bool canMoveSide;

    public void Save(Station.Interaction.LightSwitch item)
    {
        GameObject parent = item.gameObject;
        Transform loc = parent.transform;

        positionX = loc.position.x;
        positionY = loc.position.y;
        positionZ = loc.position.z;

        pulled1 = item.pulled1;
        pulled2 = item.pulled2;
        upDistance = item.upDistance;
        sideDistance = item.sideDistance;
        isOff = item.isOff;
        canMoveUp = item.canMoveUp;
        canMoveSide = item.canMoveSide;

        SaveGameMaster.Instance.SavedInfo.savedLightSwitch.Add(this);
        SaveGameMaster.Instance.SavedInfo.savedLightSwitchKeys.Add(item.saveID);
    }

    public void Load(Station.Interaction.LightSwitch item, SaveLightSwitch saved)
    {
        item.pulled1 = saved.pulled1;
        item.pulled2 = saved.pulled2;
        item.upDistance = saved.upDistance;
        item.sideDistance = saved.sideDistance;
        item.isOff = saved.isOff;
        // canTurnOn and canTurnOff are not saved but derived from isOff, so an off switch can only
        // be turned on and an on switch only turned off.
        item.canTurnOn = item.isOff;
        item.canTurnOff = !item.isOff;
        item.canMoveUp = saved.canMoveUp;
        item.canMoveSide = saved.canMoveSide;
        item.gameObject.transform.position = new Vector3(saved.positionX, saved.positionY, saved.positionZ);
		if(item.isOff)
		{
			// For an off switch, the scrollingUV object's Y scale is set to zero while its X and Z
			// scale are kept.
			item.scrollingUV.transform.localScale = new Vector3(item.scrollingUV.transform.localScale.x, 0, item.scrollingUV.transform.localScale.z);
		}
		// Called last so the gradient reflects the fully restored state.
		item.ChangeGradient();
    }

}
