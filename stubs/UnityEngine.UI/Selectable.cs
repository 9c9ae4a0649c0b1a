// Engine stand-in: UnityEngine.UI selectables (Button, Slider, Scrollbar, Dropdown). Values are kept and clamped as in the
// engine; onValueChanged runs when a value changes through its property; a click is onClick being invoked.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white };
	}

	/// <summary>A Button clicks (invokes onClick) when the pointer clicks it, if it is active and interactable.</summary>
	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		[EngineState] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && interactable)
				m_OnClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
		[EngineState] SliderEvent m_OnValueChanged = new SliderEvent();

		public float minValue
		{
			get { return m_MinValue; }
			set { m_MinValue = value; Set(m_Value); }
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set { m_MaxValue = value; Set(m_Value); }
		}

		/// <summary>Clamped to minValue..maxValue; a change invokes onValueChanged with the new value.</summary>
		public virtual float value
		{
			get { return m_Value; }
			set { Set(value); }
		}

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		void Set(float input)
		{
			float clamped = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (clamped == m_Value)
				return;
			m_Value = clamped;
			m_OnValueChanged.Invoke(clamped);
		}
	}

	public class Scrollbar : Selectable
	{
		public class ScrollEvent : UnityEvent<float> { }

		[SerializeField] float m_Value;
		[SerializeField] int m_NumberOfSteps;
		[EngineState] ScrollEvent m_OnValueChanged = new ScrollEvent();

		/// <summary>Clamped to 0..1 and, with more than one step, snapped to the nearest step; a change invokes onValueChanged.</summary>
		public float value
		{
			get { return m_Value; }
			set { Set(value); }
		}

		public int numberOfSteps
		{
			get { return m_NumberOfSteps; }
			set { m_NumberOfSteps = value; Set(m_Value); }
		}

		public ScrollEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		void Set(float input)
		{
			float v = Mathf.Clamp01(input);
			if (m_NumberOfSteps > 1)
				v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
			if (v == m_Value)
				return;
			m_Value = v;
			m_OnValueChanged.Invoke(v);
		}
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public OptionData() { }
			public OptionData(string text) { this.text = text; }

			public string text { get; set; }
		}

		public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] int m_Value;
		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[EngineState] DropdownEvent m_OnValueChanged = new DropdownEvent();

		public List<OptionData> options
		{
			get { return m_Options; }
			set { m_Options = value; }
		}

		/// <summary>The chosen option's index, clamped to the options there are; a change invokes onValueChanged.</summary>
		public int value
		{
			get { return m_Value; }
			set
			{
				int v = m_Options.Count > 0 ? Mathf.Clamp(value, 0, m_Options.Count - 1) : value;
				if (v == m_Value)
					return;
				m_Value = v;
				m_OnValueChanged.Invoke(v);
			}
		}

		public DropdownEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}
	}
}
