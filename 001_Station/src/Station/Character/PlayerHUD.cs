/*
 * Keeps one PlayerHUD as a static singleton, ensures the scene has an EventSystem for UI input,
 * and exposes the TerminalGUI on the same object.
 */
using UnityEngine;
using Station.Terminal;

namespace Station.Character
{
	public class PlayerHUD : MonoBehaviour
	{
		public static PlayerHUD thePlayerHUD;

		private UnityEngine.EventSystems.EventSystem es;
		private void Awake()
		{
			if (!this.es)
			{
				this.es = UnityEngine.Object.FindObjectOfType<UnityEngine.EventSystems.EventSystem>();
				if (!this.es)
				{
					// No EventSystem exists, so one is built on a new GameObject with a
					// StandaloneInputModule.
					this.es = new GameObject().AddComponent<UnityEngine.EventSystems.EventSystem>();
					this.es.gameObject.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
				}
			}
			// A later duplicate destroys its own GameObject and leaves the first HUD registered.
			if (PlayerHUD.thePlayerHUD && PlayerHUD.thePlayerHUD != this)
			{
				UnityEngine.Object.Destroy(this.gameObject);
			}
			else {
				PlayerHUD.thePlayerHUD = this;
			}
			Audio.Waveform.WaveformOptimized.numberOfAudioLogsRunning = 0;
		}

		/// <summary>
		/// Accessor for the player's HUD's Terminal
		/// </summary>
		public TerminalGUI TheTerminalGUI
		{
			// Looked up on every access; null when this object has no TerminalGUI.
			get { return this.GetComponent<TerminalGUI>(); }
		}
	}
}
