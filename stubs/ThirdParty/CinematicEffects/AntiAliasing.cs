// Third-party stand-in: the Cinematic Image Effects' anti-aliasing camera component, only switched on and off. Nothing is drawn.
namespace UnityStandardAssets.CinematicEffects
{
	public class AntiAliasing : UnityEngine.MonoBehaviour { }
}
