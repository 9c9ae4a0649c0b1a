/*
 * Holds a serializable snapshot of saved game state: one saved single-puzzle event plus, for each
 * kind of saved object, a list of saved records declared beside a list of int keys. ClearAll
 * resets the snapshot by replacing the puzzle event and emptying every list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AllSavedInfo {
    public SaveSinglePuzzleEvent savedSinglePuzzleEvent;
    public List<SavePickupable> savedPickupable;
    public List<int> savedPickupableKeys;
    public List<SaveTurbulenceObject> savedTurbulenceObject;
    public List<int> savedTurbulenceObjectKeys;
    public List<SaveSwingPull> savedSwingPull;
    public List<int> savedSwingPullKeys;
    public List<SaveInteractiveDoor> savedInteractiveDoor;
    public List<int> savedInteractiveDoorKeys;
    public List<SaveKeypad> savedKeypad;
    public List<int> savedKeypadKeys;
    public List<SaveShakeTriggerNew> savedShakeTriggerNew;
    public List<int> savedShakeTriggerNewKeys;
    public List<SaveAudioLogTransition> savedAudioLogTransition;
    public List<int> savedAudioLogTransitionKeys;
    public List<SaveTurnOffLights> savedTurnOffLights;
    public List<int> savedTurnOffLightsKeys;
    public List<SaveLightSwitch> savedLightSwitch;
    public List<int> savedLightSwitchKeys;
    /// <summary>
    /// Assigns nothing, so every list stays null until something else sets it.
    /// </summary>
    public AllSavedInfo() {
    }

    /// <summary>
    /// Lists are emptied in place rather than replaced, so any other holder of the same list
    /// instance sees it empty too. Every list must already be non-null here.
    /// </summary>
    public void ClearAll() {
        savedSinglePuzzleEvent = new SaveSinglePuzzleEvent();
        savedKeypad.Clear();
        savedKeypadKeys.Clear();
        savedPickupable.Clear();
        savedPickupableKeys.Clear();
        savedSwingPull.Clear();
        savedSwingPullKeys.Clear();
        savedInteractiveDoor.Clear();
        savedInteractiveDoorKeys.Clear();
        savedShakeTriggerNew.Clear();
        savedShakeTriggerNewKeys.Clear();
        savedAudioLogTransition.Clear();
        savedAudioLogTransitionKeys.Clear();
        savedTurnOffLights.Clear();
        savedTurnOffLightsKeys.Clear();
        savedLightSwitch.Clear();
        savedLightSwitchKeys.Clear();
        savedTurbulenceObject.Clear();
        savedTurbulenceObjectKeys.Clear();
    }
}
