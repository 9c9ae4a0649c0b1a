namespace Station.Interaction
{
	/// <summary>
	/// Registered on a Pickupable with AddEventListener, and told when that object is picked up or
	/// dropped.
	/// </summary>
	public interface PickupableActionListener
	{
		void OnPickup();
		void OnDrop();
	}
}
