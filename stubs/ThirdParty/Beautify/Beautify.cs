// Third-party stand-in: Kronnect Beautify's camera effect component. The settings the game changes are kept; nothing is drawn.
using UnityEngine;

namespace BeautifyEffect
{
	public class Beautify : MonoBehaviour
	{
		public bool bloom;
		public float bloomIntensity;
		public float brightness = 1f;
	}
}
