// Engine stand-in: UnityEngine.UI.ScrollRect. It keeps its content and normalized position; a drag moves the content.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IDragHandler
	{
		[SerializeField] RectTransform m_Content;
		[SerializeField] Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		/// <summary>0..1 on each axis (0 is left and bottom); kept as set, not worked out from the content.</summary>
		public Vector2 normalizedPosition
		{
			get { return m_NormalizedPosition; }
			set { m_NormalizedPosition = value; }
		}

		public float verticalNormalizedPosition
		{
			get { return m_NormalizedPosition.y; }
			set { m_NormalizedPosition.y = value; }
		}

		/// <summary>Moves the content by the pointer's delta.</summary>
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (m_Content != null && isActiveAndEnabled)
				m_Content.anchoredPosition += eventData.delta;
		}
	}
}
