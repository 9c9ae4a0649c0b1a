/*
 * Returns the x, y or z component of a vector chosen by Axis, and falls back to x for any other
 * axis value.
 */
using UnityEngine;
public class AxisFunctions
{
    public static float GetAxisFloat( Vector3 vector, Axis axis )
    {
        switch( axis )
        {
            case Axis.X: return vector.x;
            case Axis.Y: return vector.y;
            case Axis.Z: return vector.z;
        }

        return vector.x;
    }
}
