/*
 * Tints the UI Graphic on this object every frame, scaling its base color's RGB by masterColors
 * and its alpha by masterAlpha, values that CanvasAlphaChildren pushes in. The component removes
 * itself when no CanvasAlphaChildren is on this object or above it, or when there is no Graphic.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaGraphic : MonoBehaviour
{
	/// <summary>
	/// Backed by the component's enabled flag, so setting it false stops Update.
	/// </summary>
	[SerializeField]
	private bool runEveryFrame
	{
		get
		{
			return base.enabled;
		}
		set
		{
			base.enabled = value;
		}
	}

	public bool RunEveryFrame
	{
		set
		{
			runEveryFrame = value;
			if (runEveryFrame)
			{
				StopAllCoroutines();
			}
			else
			{
				StopAllCoroutines();
			}
		}
	}

	[SerializeField]
	private bool overrideOriginalColor;

	private Graphic us;

	[SerializeField]
	private Color original;

	[SerializeField]
	private Color newColor;

	[SerializeField]
	public float masterColors = 1f;

	[SerializeField]
	public float masterAlpha = 1f;

	[SerializeField]
	private Color overrideColor = Color.white;

	private void Awake()
	{
		us = GetComponent<Graphic>();
		if ((bool)us)
		{
			// The base color is captured once, here: either the Graphic's current color or
			// overrideColor.
			original = (overrideOriginalColor ? overrideColor : us.color);
			if (original != overrideColor)
			{
				overrideColor = original;
			}
		}
		if (runEveryFrame)
		{
			StopAllCoroutines();
		}
	}

	public void Update()
	{
		if (GetComponentInParent<CanvasAlphaChildren>() == null || us == null)
		{
			Object.Destroy(this);
			return;
		}
		if (overrideOriginalColor)
		{
			original = overrideColor;
		}
		// Example: original (1, 0.5, 0.2, 0.8) with masterColors 0.5 and masterAlpha 0.5 gives
		// (0.5, 0.25, 0.1, 0.4).
		newColor.a = original.a * masterAlpha;
		newColor.r = original.r * masterColors;
		newColor.g = original.g * masterColors;
		newColor.b = original.b * masterColors;
		us.color = newColor;
	}
}
