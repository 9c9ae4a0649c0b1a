/*
 * Resolves a boolean property from many influences: the result flips to the opposite of
 * defaultState as soon as one influence differs from it, otherwise it stays defaultState.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoolInfluencer : Influencer<bool>
{
    public bool defaultState;

    //Non-serialized constructor
    public BoolInfluencer(Reciever reciever, bool defaultState) : base(reciever, 0)
    {
        this.defaultState = defaultState;
    }

    //Serialized constructor
    public BoolInfluencer(Behaviour propertyHolder, string propertyName, bool defaultState, int initialInfluenceCapacity = 0) : base(propertyHolder, propertyName, initialInfluenceCapacity)
    {
        this.defaultState = defaultState;
    }

    protected override bool CalculateValue(List<Influence<bool>> influences)
    {
        foreach (Influence<bool> influence in influences)
        {
            // Example: defaultState false with influences {false, true} returns true at the second
            // entry; an empty list returns defaultState.
            if (influence.value != defaultState)
            {
                return !defaultState;
            }
        }

        return defaultState;
    }
}
