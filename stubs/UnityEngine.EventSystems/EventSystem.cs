// Engine stand-in: UnityEngine.EventSystems.EventSystem and input modules. EventSystem.current is the one enabled last;
// it keeps the selection and tells ISelectHandlers when they are selected. No input is processed.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

		static EventSystem()
		{
			EngineHost.OnReset(() => enabledSystems.Clear());
		}

		[SerializeField] GameObject m_FirstSelected;
		[SerializeField] bool m_sendNavigationEvents = true;
		[EngineState] GameObject m_CurrentSelected;

		/// <summary>The enabled EventSystem that was enabled last, or null.</summary>
		public static EventSystem current { get { return enabledSystems.Count > 0 ? enabledSystems[enabledSystems.Count - 1] : null; } }

		/// <summary>What the EventSystem selects when it starts.</summary>
		public GameObject firstSelectedGameObject
		{
			get { return m_FirstSelected; }
			set { m_FirstSelected = value; }
		}

		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

		public bool sendNavigationEvents
		{
			get { return m_sendNavigationEvents; }
			set { m_sendNavigationEvents = value; }
		}

		/// <summary>The input module on the EventSystem's object (the first one), enabled or not.</summary>
		public BaseInputModule currentInputModule { get { return GetComponent<BaseInputModule>(); } }

		/// <summary>Selects the object (null: nothing) and calls OnSelect on its active ISelectHandlers.</summary>
		public void SetSelectedGameObject(GameObject selected)
		{
			if (selected == m_CurrentSelected)
				return;
			m_CurrentSelected = selected;
			if (selected == null)
				return;
			BaseEventData data = new BaseEventData(this);
			foreach (ISelectHandler handler in selected.GetComponents<ISelectHandler>())
				if (!(handler is Behaviour b) || b.isActiveAndEnabled)
					handler.OnSelect(data);
		}

		void OnEnable()
		{
			enabledSystems.Remove(this);
			enabledSystems.Add(this);
		}

		void OnDisable()
		{
			enabledSystems.Remove(this);
		}

		void Start()
		{
			if (m_FirstSelected != null && m_CurrentSelected == null)
				SetSelectedGameObject(m_FirstSelected);
		}
	}

	public abstract class BaseInputModule : UIBehaviour { }

	public class StandaloneInputModule : BaseInputModule { }
}
