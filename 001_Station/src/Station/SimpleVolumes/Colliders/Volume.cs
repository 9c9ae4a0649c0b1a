using System;
using UnityEngine;

namespace Station.SimpleVolumes.Colliders
{
    /// <summary>
    /// Represents a box volume
    /// </summary>
    [Serializable]
    public class Box : Volume
    {
        /// <summary>
        /// The size of the box in local space (pre transform)
        /// </summary>
        [SerializeField]
        public Vector3 size;

        /// <summary>
        /// Built from a scene box collider, taking its local size without the transform scale or
        /// its center offset.
        /// </summary>
        public Box(BoxCollider original)
            : base(original)
        {
            this.size = original.size;
        }

        public Box(Vector3 position, Vector3 rotation, Vector3 size)
            : base(position, rotation,0)
        {
            this.size = size;
        }
    }
    
    /// <summary>
    /// Base class for all VolumeCollider types
    /// Provides base functionality
    /// </summary>
    [Serializable]
    public abstract class Volume
    {
        [SerializeField]
        public Vector3 worldPosition;
        [SerializeField]
        public Vector3 worldRotation;
        [SerializeField]
        public int layer;

        /// <summary>
        /// Taking the collider's world pose fixes the volume in place; later moves of the collider
        /// are not followed, and layer stays 0.
        /// </summary>
        public Volume(Collider c)
        {
            this.worldPosition = c.transform.position;
            this.worldRotation = c.transform.rotation.eulerAngles;
        }


        /// <summary>
        /// Rotation is stored as Euler angles in degrees and turned into a quaternion when tested.
        /// </summary>
        public Volume(Vector3 position, Vector3 rotation, int layer = 0)
        {
            this.layer = layer;
            this.worldRotation = rotation;
            this.worldPosition = position;
        }
    }
}
