/*
 * Gives this object (if it has a Graphic) and each descendant an AlphaGraphic. Every frame it then
 * copies its masterAlpha and masterColors into all of them, so one pair of values fades and
 * darkens a whole UI hierarchy. Objects added later are picked up only by RescanForChildren.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasAlphaChildren : MonoBehaviour
{
	private AlphaGraphic us;

	private AlphaGraphic[] objects;

	[SerializeField]
	public float masterAlpha = 1f;

	[SerializeField]
	public float masterColors = 1f;

	public void Awake()
	{
		// Checking for an existing AlphaGraphic avoids adding a second one.
		if (base.GetComponent<Graphic>() != null && base.GetComponent<AlphaGraphic>() == null)
		{
			AlphaGraphic obj = base.gameObject.AddComponent<AlphaGraphic>();
			obj.RunEveryFrame = true;
		}
		AddAlphaGraphicToChildren(base.transform, runEveryFrame: true);
		// GetComponentsInChildren also returns this object's own AlphaGraphic.
		objects = base.gameObject.GetComponentsInChildren<AlphaGraphic>();
	}

	public void RescanForChildren()
	{
		objects = GetComponentsInChildren<AlphaGraphic>();
		// Calling Update here applies the current values immediately instead of waiting a frame.
		Update();
	}

	private void AddAlphaGraphicToChildren(Transform transform, bool runEveryFrame)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject gameObject = transform.GetChild(i).gameObject;
			if (gameObject.GetComponent<AlphaGraphic>() == null)
			{
				// Descendants without a Graphic get one too; those remove themselves on their
				// first Update.
				gameObject.AddComponent<AlphaGraphic>().RunEveryFrame = runEveryFrame;
			}
			if (gameObject.transform.childCount > 0)
			{
				AddAlphaGraphicToChildren(gameObject.transform, runEveryFrame);
			}
		}
	}

	public void Update()
	{
		if (us != null)
		{
			us.masterAlpha = masterAlpha;
			us.masterColors = masterColors;
		}
		AlphaGraphic[] array = objects;
		foreach (AlphaGraphic alphaGraphic in array)
		{
			alphaGraphic.masterAlpha = masterAlpha;
			alphaGraphic.masterColors = masterColors;
		}
	}
}
