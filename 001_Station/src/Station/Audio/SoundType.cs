namespace Station.Audio
{
    /// <summary>
    /// Which of the AudioController's zone organizers a sound zone belongs to.
    /// </summary>
    public enum SoundType : byte
    {
        Music,
        Ambience
    }
}
