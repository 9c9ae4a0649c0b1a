/*
 * Resolves a float property as defaultValue multiplied by every influence value, so each influence
 * acts as a scale factor on the default.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloatProductInfluencer : Influencer<float>
{
    #region Member Variables
    private float defaultValue;
    #endregion

    #region Constructors
    //Non-serialized constructor
    public FloatProductInfluencer(Reciever reciever, float defaultValue) : base(reciever, 0)
    {
        this.defaultValue = defaultValue;
    }
    //Serialized constructor
    public FloatProductInfluencer(Behaviour propertyHolder, string propertyName, float defaultValue, int initialInfluenceCapacity = 0) : base(propertyHolder, propertyName, initialInfluenceCapacity)
    {
        this.defaultValue = defaultValue;
    }
    #endregion

    public float DefaultValue
    {
        get { return defaultValue; }
        set
        {
            defaultValue = value;
            // Flags the value dirty and asks the base class to update it, because the default is
            // part of every product.
            dirty = true;
            UpdateIfDirty();
        }
    }

    #region Helper Methods
    protected override float CalculateValue(List<Influence<float>> influences)
    {
        // Example: defaultValue 2 with influences 0.5 and 3 gives 2 × 0.5 × 3 = 3; with no
        // influences the default is returned unchanged.
        float returnValue = defaultValue;
        foreach (Influence<float> influence in influences)
        {
            // Multiplies by the influence's value through Influence's implicit conversion to T.
            returnValue *= influence;
        }
        return returnValue;
    }
    #endregion
}
