// Third-party stand-in: Unity's Post-processing Stack v1 (UnityEngine.PostProcessing): the camera behaviour, its
// profile and the bloom model, as values the game switches; nothing is drawn.
namespace UnityEngine.PostProcessing
{
	public class PostProcessingBehaviour : MonoBehaviour
	{
		public PostProcessingProfile profile;
	}

	public class PostProcessingProfile : Object
	{
		public BloomModel bloom = new BloomModel();
	}

	public abstract class PostProcessingModel
	{
		public bool enabled;
	}

	public class BloomModel : PostProcessingModel { }
}
