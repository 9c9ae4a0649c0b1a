using UnityEngine;

namespace Station.AR
{
    /// <summary>
    /// A transform that a CanvasRotator spins, and how fast: an amount of 1 is 100 degrees per
    /// second.
    /// </summary>
    [System.Serializable]
    public struct RotatingObject
    {
        public Transform target;
        public float amount;
    }
}
