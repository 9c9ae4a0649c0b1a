/// <summary>
/// One axis of a Vector3.
/// </summary>
public enum Axis
{
    X,
    Y,
    Z
}
