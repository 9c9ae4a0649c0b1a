// Third-party stand-in: the Glitch Effect camera image effect. Its intensity is kept; nothing is drawn.
using UnityEngine;

public class GlitchEffect : MonoBehaviour
{
	public float intensity;
}
