// Engine stand-in: UnityEngine.Video.VideoPlayer (a component that is enabled or not; no video plays).
namespace UnityEngine.Video
{
	public sealed class VideoPlayer : Behaviour
	{
	}
}
