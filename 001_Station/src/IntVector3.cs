/*
 * An integer three-component vector with implicit conversions from Vector2, Vector3 and
 * IntVector2, and to Vector2 and Vector3.
 */
using System;
using UnityEngine;

[Serializable]
public struct IntVector3
{
    [SerializeField]
    public int x;

    [SerializeField]
    public int y;

    [SerializeField]
    public int z;

    public IntVector3( int x = 0, int y = 0, int z = 0 )
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static implicit operator IntVector3( Vector2 vector )
    {
        // Float components are cast, which truncates toward zero. For example, (1.9, -1.9) becomes
        // (1, -1, 0).
        return new IntVector3( (int)vector.x, (int)vector.y, 0 );
    }
    public static implicit operator IntVector3( Vector3 vector )
    {
        return new IntVector3( (int)vector.x, (int)vector.y, (int)vector.z );
    }
    /// <summary>
    /// The missing z takes the constructor default of 0.
    /// </summary>
    public static implicit operator IntVector3(IntVector2 vector)
    {
        return new IntVector3( vector.x, vector.y );
    }

    public static implicit operator Vector2( IntVector3 vector )
    {
        // Converting to Vector2 drops z.
        return new Vector2( vector.x, vector.y );
    }
    public static implicit operator Vector3( IntVector3 vector )
    {
        return new Vector3( vector.x, vector.y, vector.z );
    }
}
