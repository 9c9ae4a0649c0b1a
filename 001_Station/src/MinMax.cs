/*
 * A float range with clamp and interpolation helpers and shorthand operators. It converts
 * implicitly to and from Vector2, with x as min and y as max.
 */
using System;
using UnityEngine;

[Serializable]
public struct MinMax
{
    [SerializeField]
    public float min;

    [SerializeField]
    public float max;

    public            MinMax( float min, float max )
    {
        this.min = min;
        this.max = max;
    }

    public float Clamp( float value )
    {
        return Mathf.Clamp( value, min, max );
    }
    public float Lerp( float value )
    {
        return Mathf.Lerp( min, max, value );
    }
    public float InverseLerp( float value )
    {
        // This returns where value falls in the range as 0..1. For example, 5 in (0,10) gives 0.5.
        return Mathf.InverseLerp( min, max, value );
    }

    /// <summary>
    /// range / v clamps v into the range. For example, (0,10) / 12 gives 10.
    /// </summary>
    public static float operator /( MinMax mm, float v )
    {
        return Mathf.Clamp( v, mm.min, mm.max );
    }
    /// <summary>
    /// range * t interpolates, and Mathf.Lerp clamps t to 0..1. For example, (0,10) * 0.25 gives
    /// 2.5.
    /// </summary>
    public static float operator *( MinMax mm, float v )
    {
        return Mathf.Lerp( mm.min, mm.max, v );
    }
    
    public static implicit operator Vector2( MinMax x )
    {
        return new Vector2( x.min, x.max );
    }
    public static implicit operator MinMax( Vector2 x )
    {
        return new MinMax( x.x, x.y );
    }
}
