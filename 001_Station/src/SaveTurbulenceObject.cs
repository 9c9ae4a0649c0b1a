/*
 * Stores a TurbulenceObject's local position and rotation under its saveID and writes them back on
 * load. The values are relative to the object's parent.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SaveTurbulenceObject
{
    public float positionX;
    public float positionY;
    public float positionZ;
    public float rotationX;
    public float rotationY;
    public float rotationZ;

    public void Save(TurbulenceObject item)
    {
        Transform loc = item.transform;

        positionX = loc.localPosition.x;
        positionY = loc.localPosition.y;
        positionZ = loc.localPosition.z;

        // Unity reports Euler angles in the 0 to 360 range, so a rotation of -10 degrees is saved
        // as 350, which gives the same orientation on load.
        rotationX = loc.localEulerAngles.x;
        rotationY = loc.localEulerAngles.y;
        rotationZ = loc.localEulerAngles.z;

        SaveGameMaster.Instance.SavedInfo.savedTurbulenceObject.Add(this);
        SaveGameMaster.Instance.SavedInfo.savedTurbulenceObjectKeys.Add(item.saveID);
    }

    public void Load(TurbulenceObject item, SaveTurbulenceObject saved)
    {
        Transform loc = item.transform;

        loc.localPosition = new Vector3(saved.positionX, saved.positionY, saved.positionZ);
        loc.localEulerAngles = new Vector3(saved.rotationX, saved.rotationY, saved.rotationZ);

    }

}
