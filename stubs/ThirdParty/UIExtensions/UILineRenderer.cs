// Third-party stand-in: Unity UI Extensions' UILineRenderer, a type the game only declares a field of.
namespace UnityEngine.UI.Extensions
{
	public class UILineRenderer : MonoBehaviour { }
}
