/*
 * Serializable type with Save and Load methods that each take a MenuControl.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SavePlayerPreferences
{
    public void Save(MenuControl menuSettings)
    {

    }

    public void Load(MenuControl menuSettings)
    {

    }

}
