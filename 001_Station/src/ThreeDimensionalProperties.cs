/// <summary>
/// Which of a transform's position, rotation or scale is read or written.
/// </summary>
public enum ThreeDimensionalProperties
{
    Position,
    Rotation,
    Scale
}
