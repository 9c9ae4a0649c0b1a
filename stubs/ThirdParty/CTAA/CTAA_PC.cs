// Third-party stand-in: the CTAA temporal anti-aliasing camera component. The switch the game sets is kept; nothing is drawn.
using UnityEngine;

public class CTAA_PC : MonoBehaviour
{
	public bool CTAA_Enabled = true;
}
