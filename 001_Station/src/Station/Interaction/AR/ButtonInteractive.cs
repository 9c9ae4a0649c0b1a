/*
 * A look-and-click button that shows its state either by tinting an Image or SpriteRenderer or by
 * firing Animator triggers, plays optional sound cues on enter, down, up and exit, and invokes
 * OnClick on left click. The static previousButton remembers the last clicked button. Clicking
 * another button returns the old one to normal, and looking away shows the pressed state only on
 * the last clicked button. Awake fills in missing image, renderer and animator references from the
 * same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Station.Audio;

namespace Station.Interaction.AR
{
	public class ButtonInteractive : Interactive {

		/// <summary>
		/// Shared by all instances; it holds the last button clicked while enabled.
		/// </summary>
		public static ButtonInteractive previousButton;

		[SerializeField]
		public SoundCueComponent enter, down, up, exit;
		public UnityEvent OnClick;

		public bool disableInteraction;
		public bool useAnimations;
		public bool justAnimateHighlight;
		public Animator targetAnimator;

		public Image buttonImage;
		public SpriteRenderer buttonRenderer;
		/// <summary>
		/// Allows alpha and HDR colors with brightness up to 20.
		/// </summary>
		[ColorUsage(true,true,0f,20f,0f,20f)]
		public Color normalColor;
		[ColorUsage(true,true,0f,20f,0f,20f)]
		public Color highlightedColor;
		[ColorUsage(true,true,0f,20f,0f,20f)]
		public Color pressingColor;
		[ColorUsage(true,true,0f,20f,0f,20f)]
		public Color disabledColor;	
		[ColorUsage(true,true,0f,20f,0f,20f)]
		public Color pressedColor;

		/// <summary>
		/// Trigger names passed to Animator.SetTrigger, not state names.
		/// </summary>
		public string normalAnimation, highlightedAnimation, pressingAnimation, disabledAnimation, pressedAnimation;

		public override void RightClickDown (RaycastHit hit)
		{
		}

		public override void ActionKeyDown ()
		{
		}

		private void Awake()
		{
			if (buttonImage == null && GetComponent<Image> ()) {
				buttonImage = GetComponent<Image> ();
			}
			if (buttonRenderer == null && GetComponent<SpriteRenderer> ()) {
				buttonRenderer = GetComponent<SpriteRenderer> ();
			}
			// In animation mode no starting state is applied here.
			if (!useAnimations) {
				if (!disableInteraction)
					ChangeColor (normalColor);
				else
					ChangeColor (disabledColor);
			}
			if (targetAnimator == null && GetComponent<Animator> ()) {
				targetAnimator = GetComponent<Animator> ();
			}
		}


		public override void LeftClickDown(RaycastHit hit)
		{
			if (OnClick != null && !disableInteraction) {
				// Resets the previously clicked button before this one takes over as pressed.
				if (previousButton != this && previousButton != null) {
					previousButton.Normal ();
				}
				previousButton = this;
				if (!useAnimations) {
					ChangeColor (pressingColor);
				} else {
					ChangeAnimation (pressingAnimation);
				}
				if (down) {
					down.PlayRandomClip ();
				}
				OnClick.Invoke ();
			} 

		}




		public override void StartedLookingAt(RaycastHit hit)
		{
			if (!disableInteraction) {
				// With justAnimateHighlight set, the highlight is animated even when useAnimations
				// is false.
				if (!useAnimations && !justAnimateHighlight) {
					ChangeColor (highlightedColor);
				} else {
					ChangeAnimation (highlightedAnimation);
				}
				if (enter) {
					enter.PlayRandomClip ();
				}
			}
		}


		public override void StoppedLookingAt(RaycastHit hit)
		{
			if (!disableInteraction) {
				if (!useAnimations) {
					if (previousButton == this)
						ChangeColor (pressedColor);
					else
						ChangeColor (normalColor);

					// Undoes the animated highlight used by justAnimateHighlight.
					if (justAnimateHighlight) {
						ChangeAnimation (normalAnimation);
					}
				} else {
					if (previousButton == this)
						ChangeAnimation (pressedAnimation);
					else
						ChangeAnimation (normalAnimation);
				}
				if (exit) {
					exit.PlayRandomClip ();
				}
			}
		}


		public override void LeftClickUp()
		{
			if (!disableInteraction) {
				if (!useAnimations) {
					ChangeColor (pressedColor);
				} else {
					ChangeAnimation (pressedAnimation);
				}
				if (up) {
					up.PlayRandomClip ();
				}
			} 
		}	

		/// <summary>
		/// Always tints, even in animation mode, and changes no animator state.
		/// </summary>
		public void EnableButton () {
			disableInteraction = false;
			ChangeColor (normalColor);
		}

		public void DisableButton () {
			disableInteraction = true;
			ChangeColor (disabledColor);
		}

		public void Normal () {
			if (!useAnimations) {
				ChangeColor (normalColor);
			} else {
				ChangeAnimation (normalAnimation);
			}
		}

		public void ChangeAnimation (string trigger) {
			// Needs targetAnimator to be assigned or found in Awake.
			targetAnimator.SetTrigger (trigger);
		}

		public void ChangeColor (Color newColor) {
			if (buttonImage)
				buttonImage.color = newColor;
			if (buttonRenderer)
				buttonRenderer.color = newColor;
		}

	}

}
