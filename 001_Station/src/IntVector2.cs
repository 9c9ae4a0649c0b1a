using System;
using UnityEngine;

[Serializable]
public struct IntVector2
{
    [SerializeField]
    public int x;

    [SerializeField]
    public int y;

    public IntVector2( int x, int y )
    {
        this.x = x;
        this.y = y;
    }

    public static IntVector2 one
    {
        get { return new IntVector2( 1, 1 ); }
    }

    /// <summary>
    /// The whole number t of the way from x to y, with t clamped to 0..1 and the step truncated
    /// toward x, so the result always lies between them: (0, 10) at 0.55 gives 5.
    /// </summary>
    public int LerpBetweenXAndY( float t )
    {
        return x + (int)( ( y - x ) * Mathf.Clamp01( t ) );
    }

    public static IntVector2 operator -( IntVector2 a, IntVector2 b )
    {
        return new IntVector2( a.x - b.x, a.y - b.y );
    }

    /// <summary>
    /// A rect at the origin, x wide and y high.
    /// </summary>
    public static implicit operator Rect( IntVector2 vector )
    {
        return new Rect( 0, 0, vector.x, vector.y );
    }
}
