namespace Station.Audio
{
    /// <summary>
    /// What a contact between a physical object and something else is doing, which picks the sound
    /// cue: touching, sliding or rolling along, and parting, with their own touch and part cues
    /// while the object is held.
    /// </summary>
    public enum PhysicalSoundType : byte
    {
        Enter,
        EnterWhileHeld,
        SlidingOrRolling,
        Leave,
        LeaveWhileHeld
    }
}
