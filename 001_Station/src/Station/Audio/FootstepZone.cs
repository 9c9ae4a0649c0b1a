/*
 * Tracks which footstep zones contain the player and hands the player the physics material of the
 * smallest one, so a zone nested inside a larger one overrides it. Entering, leaving and disabling
 * each update the shared list and then recompute the player's material. With no zone left the
 * material becomes null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Station.Audio
{
    [RequireComponent(typeof(Collider))]
    public class FootstepZone : MonoBehaviour
    {
        protected new Collider collider;
        protected BoxCollider boxCollider;
        protected bool boxColliderFound;

        [SerializeField, Tooltip("Overrides the size to be a custom setting.")]
        protected bool customSize = false;
        [SerializeField]
        protected float size = 1;

        /// <summary>
        /// Static list shared by all zones and cleared by exits and by disabling, so it must stay valid across
        /// scenes.
        /// </summary>
        protected static List<FootstepZone> currentZones = new List<FootstepZone>(32);

        public float Size { get { return size; } }

        private void Awake()
        {
            collider = GetComponent<Collider>();
            boxColliderFound = collider is BoxCollider;
            if (boxColliderFound)
                boxCollider = (BoxCollider)collider;
            if (boxColliderFound && !customSize)
            {
                var scale = transform.lossyScale;
                var boxsize = boxCollider.size;

                Vector3 v3Size = new Vector3(scale.x * boxsize.x, scale.y * boxsize.y, scale.z * boxsize.z);

                // Box zones use squared world diagonal, e.g. 2x1x2 gives 9; other colliders and
                // custom sizes keep the inspector size, and the two scales differ.
                size = v3Size.sqrMagnitude;
            }
        }

        private static FootstepZone FindSmallestZone()
        {
            if (currentZones.Count == 0)
                return null;

            FootstepZone smallest = currentZones[0];

            // Uses a strict less-than, so among zones of equal size the one added first wins.
            foreach(FootstepZone zone in currentZones)
            {
                if (zone.size < smallest.size)
                    smallest = zone;
            }

            return smallest;
        }

        public PhysicMaterial MaterialToBeReferenced
        {
            get
            {
                // Returns null while the collider is missing, for example before Awake has cached
                // it.
                if (collider)
                    return collider.sharedMaterial;
                else
                    return null;
            }
            set
            {
                collider.sharedMaterial = value;
            }
        }

        private void SetPlayerMaterial(FootstepZone zone)
        {
            if (zone == null)
                Player.ThePlayer.FootStepZonePMat = null;
            else
                Player.ThePlayer.FootStepZonePMat = zone.MaterialToBeReferenced;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                currentZones.Add(this);
                SetPlayerMaterial(FindSmallestZone());
            }
        }
        private void OnDisable()
        {
            // Remove returns false when this zone had no entry, so disabling a zone the player was
            // not in leaves the material alone.
            if (currentZones.Remove(this))
                SetPlayerMaterial(FindSmallestZone());
        }
        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                // List.Remove drops one entry, so a zone entered twice without an exit still
                // counts once afterwards.
                currentZones.Remove(this);
                SetPlayerMaterial(FindSmallestZone());
            }
        }
    }
}
