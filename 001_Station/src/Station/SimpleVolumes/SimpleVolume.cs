using UnityEngine;
namespace Station.SimpleVolumes
{
    /// <summary>
    /// Represents a volume instance in scene. Aparents as empty game object in inspector
    /// </summary>
    public class SimpleVolume : MonoBehaviour
    {
    }
}
