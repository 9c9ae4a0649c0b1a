/*
 * Narrows an ImplicitTransformVector3 to one axis, giving a float view of a transform's position,
 * rotation or scale component. It holds only the settings, and the caller passes the Transform on
 * each call. Every access reads the whole vector, and a write sends the whole vector back.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public struct ImplicitTransformFloat
{
    [SerializeField]
    public ImplicitTransformVector3 implicitVector3;

    [SerializeField]
    public Axis                     axis;

    public                         ImplicitTransformFloat( Space space, ThreeDimensionalProperties property, Axis axis )
    {
        this.implicitVector3 = new ImplicitTransformVector3( space, property );
        this.axis = axis;
    }
    public                         ImplicitTransformFloat( ImplicitTransformVector3 implicitVector3, Axis axis )
    {
        this.implicitVector3 = implicitVector3;
        this.axis            = axis;
    }

    public Space          space
    {
        get { return implicitVector3.space; }
        set { implicitVector3.space = value; }
    }

    public ThreeDimensionalProperties Property
    {
        get { return implicitVector3.property; }
        set { implicitVector3.property = value; }
    }

    public void SetValue( Transform transform, float v )
    {
        // Transform properties are set as whole vectors, so one axis is changed on a fetched copy.
        // For example, with Axis.Y on local position (1,2,3), SetValue(t, 5) writes (1,5,3).
        Vector3 v3 = implicitVector3.GetProperty( transform );

        switch( axis )
        {
            case Axis.X: v3.x = v; break;

            case Axis.Y: v3.y = v; break;

            case Axis.Z: v3.z = v; break;
        }

        // For an axis value outside X, Y and Z, the unchanged vector is written back.
        implicitVector3.SetProperty( transform, v3 );
    }

    public float GetValue( Transform transform )
    {
        Vector3 v3 = implicitVector3.GetProperty( transform );

        switch( axis )
        {
            case Axis.X: return v3.x;

            case Axis.Y: return v3.y;

            case Axis.Z: return v3.z;
        }

        // An unrecognised axis reads as x, which matches AxisFunctions.GetAxisFloat.
        return v3.x;
    }
}
