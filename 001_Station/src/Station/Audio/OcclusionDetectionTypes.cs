namespace Station.Audio
{
    /// <summary>
    /// How the occlusion pass tests a source against the listener: not at all, with one straight
    /// ray, or with jittered rays through an AdvancedOcclusionEffect.
    /// </summary>
    public enum OcclusionDetectionTypes : byte
    {
        Ignore,
        SimpleRaycast,
        AdvancedRaycast
    }
}
