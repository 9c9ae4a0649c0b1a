// Third-party stand-in: the scanner-pulse camera effect. It keeps its origin, material and scan distance, and passes
// the distance on to the material as "_ScanDistance"; nothing is drawn.
using UnityEngine;

public class ScannerCameraEffect : MonoBehaviour
{
	public Vector3 m_Origin;
	public Material m_Material;

	float m_ScanDistance;

	public void SetScanDistance(float distance)
	{
		m_ScanDistance = distance;
		if (m_Material != null)
			m_Material.SetFloat("_ScanDistance", distance);
	}
}
