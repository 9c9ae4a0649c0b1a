// Third-party stand-in: the SSAO Pro camera effect component. The settings the game changes are kept; nothing is drawn.
using UnityEngine;

public class SSAOPro : MonoBehaviour
{
	public enum SampleCount { VeryLow, Low, Medium, High }
	public enum BlurMode { None, Gaussian }

	public SampleCount Samples = SampleCount.Medium;
	public BlurMode Blur = BlurMode.None;
}
