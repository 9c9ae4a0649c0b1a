/*
 * Saves four flags of the lounge's TurnOffLights component under its saveID. Load only assigns
 * firstTime, lightsStartOff, canLight and outOfRoom back onto the component and calls nothing on
 * it, so any change takes effect through the component's own later checks.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SaveTurnOffLights
{
    public bool firstTime;
    public bool lightsStartOff;
    public bool canLight;
    public bool outOfRoom;

    public void Save(Station.Level.Lounge.TurnOffLights item)
    {

        firstTime = item.firstTime;
        lightsStartOff = item.lightsStartOff;
        canLight = item.canLight;
        outOfRoom = item.outOfRoom;

        SaveGameMaster.Instance.SavedInfo.savedTurnOffLights.Add(this);
        SaveGameMaster.Instance.SavedInfo.savedTurnOffLightsKeys.Add(item.saveID);
    }

    public void Load(Station.Level.Lounge.TurnOffLights item, SaveTurnOffLights saved)
    {
        item.firstTime = saved.firstTime;
        item.lightsStartOff = saved.lightsStartOff;
        item.canLight = saved.canLight;
        item.outOfRoom = saved.outOfRoom;
    }

}
