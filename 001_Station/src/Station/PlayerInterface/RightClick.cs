using UnityEngine;

namespace Station.PlayerInterface
{
	/// <summary>
	/// Right mouse button on a ReactiveObject: every frame it is held, the frame it goes down and the
	/// frame it comes up.
	/// </summary>
	public interface RightClick
	{
		void PlayerRightMouseButton(RaycastHit hitPoint);
		void PlayerRightMouseButtonDown(RaycastHit hitPoint);
		void PlayerRightMouseButtonUp(RaycastHit hitPoint);
	}
}
