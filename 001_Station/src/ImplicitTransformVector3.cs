/*
 * Stores which transform property to use (position, Euler rotation or scale) and in which space,
 * then reads or writes that vector on whatever Transform is passed in. In both methods, Position
 * and any unrecognised property value share the default branch.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public struct ImplicitTransformVector3
{
    [SerializeField]
    public Space                  space;

    [SerializeField]
    public ThreeDimensionalProperties property;

    public                      ImplicitTransformVector3( Space space, ThreeDimensionalProperties property )
    {
        this.space    = space;
        this.property = property;
    }

    public Vector3 GetProperty( Transform transform )
    {
        switch( property )
        {
            // Rotation goes through Euler angles, so a value reads back as Unity normalises it.
            // For example, a written -90 may read as 270.
            case ThreeDimensionalProperties.Rotation: return space == Space.World ? transform.eulerAngles : transform.localEulerAngles;

            // World scale is read from lossyScale, which can only approximate a skewed hierarchy.
            case ThreeDimensionalProperties.Scale: return space == Space.World ? transform.lossyScale : transform.localScale;

            case ThreeDimensionalProperties.Position:
            default: return space == Space.World ? transform.position : transform.localPosition;
        }
    }

    public void SetProperty( Transform transform, Vector3 value )
    {
        switch( property )
        {
            case ThreeDimensionalProperties.Rotation:

                if( space == Space.World )
                    transform.eulerAngles = value;
                else
                    transform.localEulerAngles = value;

                return;

            case ThreeDimensionalProperties.Scale:

                if( space == Space.World )
                {
                    // Unity has no world-scale setter. The transform is therefore detached while
                    // keeping its world pose, so that its local scale equals its world scale. The
                    // value is set, and the transform is reattached with worldPositionStays.
                    // Reparenting moves the object to the end of its siblings, so the saved index
                    // is restored afterwards.
                    Transform parent = transform.parent;
                    int siblingIndex = transform.GetSiblingIndex();
                    transform.SetParent( null, true );

                    transform.localScale = value;

                    transform.SetParent( parent, true );
                    transform.SetSiblingIndex( siblingIndex );
                }
                else
                    transform.localScale = value;

                return;

            case ThreeDimensionalProperties.Position:
            default:

                if( space == Space.World )
                    transform.position = value;
                else
                    transform.localPosition = value;
                return;
        }
    }
}
