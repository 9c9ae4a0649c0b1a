/*
 * Marked obsolete in favor of AudioOcclusionVolumes; holds only a serialized wall type and
 * occlusion layer, with no behavior of its own.
 */
using UnityEngine;

namespace Station.Audio
{
[System.Obsolete("Replaced with AudioOcclusionVolumes")]
    public class AudioObstruction : MonoBehaviour
    {
        public enum ObstructionWallType
        {
            Normal = 0,
            TotalMute = 1,
            Ignore = -1
        }

        [SerializeField]
        private ObstructionWallType obstructionWallType;

        [SerializeField]
        private OcclusionLayer layer = new OcclusionLayer(1);
    }
}
