namespace Station.PlayerInterface
{
	/// <summary>
	/// Marks a component that Player hands mouse and action-key input to while the crosshair is on it
	/// within reach. The input arrives through LeftClick, RightClick and ActionKey, which the same
	/// component implements as well.
	/// </summary>
	public interface ReactiveObject
	{
	}
}
