/*
 * Pairs a Transform with an ImplicitTransformVector3, so a whole position, rotation or scale
 * vector can be read and written in world or local space through Value. The second constructor
 * takes an existing struct setting; because it is a struct, the stored value is a copy, and later
 * changes to the caller's variable do not reach it.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class ExplicitTransformVector3
{
    public Transform                transform;
    public ImplicitTransformVector3 implcitVector3;

    public                  ExplicitTransformVector3( Transform transform, Space space, ThreeDimensionalProperties property )
    {
        this.transform = transform;

        this.implcitVector3 = new ImplicitTransformVector3( space, property );
    }
    public                  ExplicitTransformVector3( Transform transform, ImplicitTransformVector3 implcitVector3 )
    {
        this.transform      = transform;
        this.implcitVector3 = implcitVector3;
    }

    public Space          space
    {
        get { return implcitVector3.space; }
        set { implcitVector3.space = value; }
    }

    public ThreeDimensionalProperties Property
    {
        get { return implcitVector3.property; }
        set { implcitVector3.property = value; }
    }

    public Vector3        Value
    {
        get
        {
            // A destroyed or unassigned Transform fails Unity's object bool check, so reads return
            // zero and writes are ignored.
            if( !transform ) return Vector3.zero;
            return implcitVector3.GetProperty( transform );
        }
        set
        {
            if( !transform ) return;
            implcitVector3.SetProperty( transform, value );
        }
    }
}
