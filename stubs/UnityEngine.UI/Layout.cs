// Engine stand-in: UnityEngine.UI layout components (ContentSizeFitter, LayoutElement, VerticalLayoutGroup, ToggleGroup); values kept, no layout done.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ContentSizeFitter : UIBehaviour { }

	public class LayoutElement : UIBehaviour
	{
		public float minHeight { get; set; } = -1f;
	}

	public class VerticalLayoutGroup : UIBehaviour { }

	public class ToggleGroup : UIBehaviour { }
}
