namespace Station.Audio
{
    /// <summary>
    /// A component that may play its own sound for a contact between two PhysicalObjects in place
    /// of the surface sounds. PhysicalObject asks every one on either object.
    /// </summary>
    public interface ISpecialPhysicalSounds
    {
        /// <summary>
        /// True when it took the contact, so no other sound is played for it.
        /// </summary>
        bool PlayASpecialSound(PhysicalObject specialObject, PhysicalObject other, PhysicalSoundType trigger);
    }
}
