using UnityEngine;

namespace Station.PlayerInterface
{
	/// <summary>
	/// The action key (E) on a ReactiveObject: every frame it is held, the frame it goes down and the
	/// frame it comes up.
	/// </summary>
	public interface ActionKey
	{
		void PlayerActionKey(RaycastHit hitPoint);
		void PlayerActionKeyDown(RaycastHit hitPoint);
		void PlayerActionKeyUp(RaycastHit hitPoint);
	}
}
