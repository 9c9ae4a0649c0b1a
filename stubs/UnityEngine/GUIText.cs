// Engine stand-in: UnityEngine.GUIText (the legacy on-screen text component; its text is kept, nothing drawn).
namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		public string text = "";
	}
}
