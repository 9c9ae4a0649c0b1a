using System.Linq;
using UnityEngine;

public class SplineNode
{
    // Constructors  - - - - - - - - - - - - - - - - - -

    internal SplineNode(string n, Vector3 p, Quaternion q, float tArrival, float tBreak, Vector2 io)
    {
        this.Name = n;
        this.Point = p;
        this.Rot = q;
        this.ArrivalTime = tArrival;
        this.BreakTime = tBreak;
        this.EaseIO = io;
    }

    /// <summary>
    /// All fields are value types or strings, so the copy shares nothing mutable with the source.
    /// </summary>
    internal SplineNode(SplineNode o)
    {
        this.Name = o.Name;
        this.Point = o.Point;
        this.Rot = o.Rot;
        this.ArrivalTime = o.ArrivalTime;
        this.BreakTime = o.BreakTime;
        this.EaseIO = o.EaseIO;
    }
    /// <summary>
    /// ArrivalTime and EaseIO stay at zero. Position and rotation are copied once and don't follow
    /// later moves of the Transform.
    /// </summary>
    internal SplineNode(string n, Transform t, float tBreak)
    {
        this.Name = n;
        this.Point = t.position;
        this.Rot = t.rotation;
        this.BreakTime = tBreak;
    }

    // Member variables  - - - - - - - - - - - - - - - - - -

    internal string Name;                 // Alphanumeric xml name
    internal Vector3 Point;               // Node position
    internal Quaternion Rot;              // Node orientation
    internal float ArrivalTime;           // Total elapsed time when piece arrives at node
    internal float BreakTime;             // Time to wait before proceeding to next node
    internal Vector2 EaseIO;              // Ease In / Out to be applied when moving from this node to the next

    /// <summary>
    /// Example: arriving at 4 s with a 1.5 s break leaves at 5.5 s.
    /// </summary>
    public float GetLeaveTime()
    {
        return ArrivalTime + BreakTime;
    }
}
