// Engine stand-in: UnityEngine.RectTransform, a Transform with anchors, pivot and size; anchoredPosition is the local x and y.
namespace UnityEngine
{
	public partial class RectTransform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		/// <summary>The pivot's place relative to the anchors; here simply the local x and y (anchors at the parent's pivot).</summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		/// <summary>The rectangle in local space: the size is sizeDelta plus the span of the anchors over the parent's rect.</summary>
		public Rect rect
		{
			get
			{
				float width = sizeDelta.x, height = sizeDelta.y;
				if (parent is RectTransform p)
				{
					Rect pr = p.rect;
					width += pr.width * (anchorMax.x - anchorMin.x);
					height += pr.height * (anchorMax.y - anchorMin.y);
				}
				return new Rect(-pivot.x * width, -pivot.y * height, width, height);
			}
		}
	}
}
