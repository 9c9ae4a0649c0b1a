// Third-party stand-in: the Detonator explosion component. Explode() only records that it went off; nothing is drawn or heard.
using UnityEngine;

public class Detonator : MonoBehaviour
{
	/// <summary>Stand-in only: how many times Explode() has been called.</summary>
	public int ExplodeCount { get; private set; }

	public void Explode() { ExplodeCount++; }
}
