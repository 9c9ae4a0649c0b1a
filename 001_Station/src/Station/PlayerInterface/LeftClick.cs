using UnityEngine;

namespace Station.PlayerInterface
{
	/// <summary>
	/// Left mouse button on a ReactiveObject: every frame it is held, the frame it goes down and the
	/// frame it comes up.
	/// </summary>
	public interface LeftClick
	{
		void PlayerLeftMouseButton(RaycastHit hitPoint);
		void PlayerLeftMouseButtonDown(RaycastHit hitPoint);
		void PlayerLeftMouseButtonUp(RaycastHit hitPoint);
	}
}
