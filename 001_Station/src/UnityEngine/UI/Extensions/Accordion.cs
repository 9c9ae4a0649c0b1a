/*
 * Stores the accordion group's transition mode, Instant or Tween, and its duration, which defaults
 * to 0.3. The required VerticalLayoutGroup, ContentSizeFitter and ToggleGroup components are added
 * along with it.
 */
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
	[RequireComponent(typeof(VerticalLayoutGroup), typeof(ContentSizeFitter), typeof(ToggleGroup))]
	[AddComponentMenu("UI/Extensions/Accordion/Accordion Group")]
	public class Accordion : MonoBehaviour
	{
		public enum Transition
		{
			Instant,
			Tween,
		}

		[SerializeField]    
		private Accordion.Transition m_Transition = Accordion.Transition.Instant;

		[SerializeField]
		private float m_TransitionDuration = 0.3f;

		public Accordion()
		{    
		}

		public Accordion.Transition transition 
		{
			get { return m_Transition; }
			set { m_Transition = value; }
		}

		public float transitionDuration 
		{
			get { return m_TransitionDuration; }
			set { m_TransitionDuration = value; }
		}   
	}
}
