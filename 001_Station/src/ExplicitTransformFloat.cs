/*
 * Binds a Transform to an ImplicitTransformFloat, so one float component of that transform's
 * position, rotation or scale can be read and written through Value. The space and Property
 * accessors forward to the wrapped struct.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class ExplicitTransformFloat
{
    [SerializeField]
    public Transform transform;

    [SerializeField]
    public ImplicitTransformFloat transformFloat;

    public ExplicitTransformFloat( Transform transform, Space space, ThreeDimensionalProperties property, Axis axis )
    {
        this.transform = transform;
        this.transformFloat = new ImplicitTransformFloat( space, property, axis );
    }

    public Space          space
    {
        // transformFloat is a struct held in a field, so these setters change the stored value in
        // place rather than a temporary copy.
        get { return transformFloat.space; }
        set { transformFloat.space = value; }
    }

    public ThreeDimensionalProperties Property
    {
        get { return transformFloat.Property; }
        set { transformFloat.Property = value; }
    }

    public float Value
    {
        get { return transformFloat.GetValue( transform ); }
        set { transformFloat.SetValue( transform, value ); }
    }
}
