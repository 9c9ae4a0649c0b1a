/*
 * Tests a line segment against box volumes held in arrays and returns a world-space hit for each
 * box the segment reaches. Per query, each volume is filtered by layer mask, the segment is moved
 * into the box's local frame, and its start is clipped onto the box faces along z, then y, then x.
 * Hits come out in array order, and the result is empty when nothing is hit.
 */
using System;
using System.Collections.Generic;
using Station.SimpleVolumes.Colliders;
using UnityEngine;

namespace Station.SimpleVolumes
{
    public struct SimpleRaycastHit
    {
        public Volume hitVolume;
        /// <summary>
        /// World-space point where the segment enters the box, or the segment start if that start
        /// already lies inside.
        /// </summary>
        public Vector3 hitPosition;

        public SimpleRaycastHit(Volume hitVolume, Vector3 hitPosition)
        {
            this.hitVolume = hitVolume;
            this.hitPosition = hitPosition;
        }
    }

    public class SimpleRaycast
    {
        //Check if a given segment intersects volumes by using AABB test. The AABB check is done in local space of volume.
        //Steps:
        //1.Convert a givent segment to local space of volume. i.e. Translate, Rotate(Inverse) the start and end points of the line segment
        //2.Use Orthographic reduction method to check for intersection with Box.

        Volume[][] colliderArrays;

        public SimpleRaycast(Volume[][] colliderArrays)
        {
            this.colliderArrays = colliderArrays;
        }

        /// <summary>
        /// A mask value of int.MaxValue disables filtering. Otherwise a volume is tested only if
        /// its layer bits overlap the mask. Only Box volumes, including subclasses, are tested.
        /// </summary>
        public SimpleRaycastHit[] RaycastAllColliders(Vector3 start, Vector3 end, Audio.OcclusionLayer layer)
        {
            List<SimpleRaycastHit> raycastHits = new List<SimpleRaycastHit>(32);
            for (int iSet = 0; iSet < colliderArrays.Length; iSet++)
            {
                for (int iHit = 0; iHit < colliderArrays[iSet].Length; iHit++)
                {
                    
                    Volume collider = colliderArrays[iSet][iHit];

                    if ((collider.layer & layer.value) == 0 && layer.value != int.MaxValue)
                        continue;

                    if (collider.GetType().IsSubclassOf(typeof(Box)) || collider is Box)
                    {
                        var box = (Box)collider;
                        var worldBoxPosition = box.worldPosition;
                        var worldBoxRotation = box.worldRotation;

                        var localStart = start;
                        var localEnd = end;

                        //Convert the positions to local space of volume
                        var quatBoxRotation = Quaternion.Euler(worldBoxRotation);

                        var quatInvBoxRotation = Quaternion.Inverse(quatBoxRotation);

                        // Translating and then applying the inverse rotation places the box
                        // axis-aligned at the origin, with half extents equal to size/2. No scale
                        // is applied beyond size.
                        localStart = quatInvBoxRotation * (localStart - worldBoxPosition);
                        localEnd = quatInvBoxRotation * (localEnd - worldBoxPosition);

                        //Start Orthographic reduction method 

                        bool xChanged = false, yChanged = false, zChanged = false;
                        bool xPassedTest = false, yPassedTest = false, zPassedTest = false;

                        // If the start is outside the z slab and moving toward it, it is slid
                        // along the segment onto the nearer face. For example, with size.z=2,
                        // start.z=5 and end.z=-3, factor=(5-1)/8=0.5 and the new start.z is 1. A
                        // start moving away leaves zChanged false, and the box is missed.
                        if (Mathf.Abs(localStart.z) > box.size.z / 2.0f)
                        {
                            if ((localEnd.z - localStart.z > 0.0f && localStart.z < 0.0f)
                                || (localEnd.z - localStart.z <= 0.0f && localStart.z >= 0.0f))
                            {
                                var factor = (Mathf.Abs(localStart.z) - box.size.z / 2.0f) / Mathf.Abs(localStart.z - localEnd.z);
                                // Vector3.Lerp clamps factor to 1, so a segment that ends before
                                // the face moves the start to the end. The final containment check
                                // then rejects it.
                                localStart = Vector3.Lerp(localStart, localEnd, factor);

                                zChanged = true;
                            }
                        }
                        else
                            zChanged = true;
                        // Each axis clips the start point already moved by the previous axis, and
                        // runs only if the previous axis passed.
                        if (zChanged)
                        {
                            if (Mathf.Abs(localStart.y) > box.size.y / 2.0f)
                            {
                                if ((localEnd.y - localStart.y > 0.0f && localStart.y < 0.0f)
                                    || (localEnd.y - localStart.y <= 0.0f && localStart.y >= 0.0f))
                                {
                                    var factor = (Mathf.Abs(localStart.y) - box.size.y / 2.0f) / Mathf.Abs(localStart.y - localEnd.y);
                                    localStart = Vector3.Lerp(localStart, localEnd, factor);

                                    yChanged = true;

                                }
                            }
                            else
                                yChanged = true;

                            if (yChanged)
                            {
                                if (Mathf.Abs(localStart.x) > box.size.x / 2.0f)
                                {
                                    if ((localEnd.x - localStart.x > 0.0f && localStart.x < 0.0f)
                                        || (localEnd.x - localStart.x <= 0.0f && localStart.x >= 0.0f))
                                    {
                                        var factor = (Mathf.Abs(localStart.x) - box.size.x / 2.0f) / Mathf.Abs(localStart.x - localEnd.x);
                                        localStart = Vector3.Lerp(localStart, localEnd, factor);
                                        xChanged = true;
                                    }
                                }
                                else
                                    xChanged = true;
                            }
                        }

                        // The clipped point must lie inside all three half extents. This rejects
                        // segments that cross a face plane outside the face rectangle. The hit is
                        // rotated back and offset into world space.
                        if (zChanged && yChanged && xChanged
                            && Mathf.Abs(localStart.x) <= box.size.x / 2.0f
                            && Mathf.Abs(localStart.y) <= box.size.y / 2.0f
                            && Mathf.Abs(localStart.z) <= box.size.z / 2.0f)
                        {
                            raycastHits.Add(new SimpleRaycastHit(box, box.worldPosition + quatBoxRotation * localStart));
                        }
                        
                    }
                }
            }
            return raycastHits.ToArray();
        }
    }
}
