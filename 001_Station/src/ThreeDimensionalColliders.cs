using Station;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Casts mouse rays against tilted world-space UI polygons and forwards enter, exit, down, up and
/// click events to the handlers on the hit object.
/// </summary>
public class ThreeDimensionalColliders : MonoBehaviour {

	/// <summary>
	/// Per-collider state; mouseOver tracks hover between frames so enter and exit fire once per
	/// transition.
	/// </summary>
	struct Poly {
		public RectTransform transform;
		public PolygonCollider2D polygon;
		public bool mouseOver;

		public Poly(RectTransform transform, PolygonCollider2D polygon) {
			this.transform		= transform;
			this.polygon			= polygon;
			this.mouseOver		= false;
		}
	}

	Poly[] polys;

	void Awake() {
		// Passing true also collects colliders on inactive children, so panels enabled later are
		// still tested.
		PolygonCollider2D[] polys = GetComponentsInChildren<PolygonCollider2D>(true);
		this.polys = new Poly[polys.Length];

		for (int i = 0; i < this.polys.Length; ++i)
			this.polys[i] = new Poly(polys[i].transform as RectTransform, polys[i]);
	}

	// The forward vector of each RectTransform dictates how the Poly is oriented in 3D space
	// A Plane is generated for each polygon and a raycast is sent from the player in the direction of the mouse cursor when it is on any UI element.
	// If the raycast hits the plane, we check to see where on the plane the raycast intersected and transform it to be relative to the RectTransform
	// It is then trivial to perform the Point in Polygon test to determine whether the raycast hit the button or not, and to call the appropriate UI events.
	void Update() {
		Ray ray = Player.Camera.ScreenPointToRay(Input.mousePosition);

		// -- The normal dictates how the polygon is orientated in 3D space.
		for (int i = 0; i < polys.Length; i++) {
			RectTransform rect			= polys[i].transform;
			PolygonCollider2D poly		= polys[i].polygon;

			// Inactive panels are skipped but keep their mouseOver flag, so no exit event fires
			// while they are hidden.
			if (!rect.gameObject.activeInHierarchy)
				continue;

			var normal	= rect.forward;
			var up		= rect.up;
			var right	= rect.right;

			// Plane through the origin with the panel's normal, then shifted so it passes through
			// the panel's pivot.
			Plane plane = new Plane(normal, 0);
			plane.distance = -plane.GetDistanceToPoint(rect.position);

			float distance;
			if (plane.Raycast(ray, out distance)) {
				// Hit point in the panel's local space, where the collider's points are defined;
				// local z is ignored.
				Vector3 point = rect.InverseTransformPoint(ray.GetPoint(distance));

				// -- Result of raycasting the polygon
				int hits = 0;

				// -- Point in Polygon to determine if the inverse point (local pos) is within the bounds of the polygon
				// -- for each point in our collider lines
				Vector2 a, b;
				for (int v = 0; v < poly.points.Length; v++) {
					a	= poly.points[v];
					b	= v + 1 >= poly.points.Length ? poly.points[0] : poly.points[v + 1];

					// Remap the x value of the point inside the line's x bounds
					float 	x	= a.x;
					float 	x1	= b.x;
					float 	x3	= point.x;
					// InverseLerp clamps, so a point outside the edge's x range gives 0 or 1 and
					// is excluded by the strict test below; vertical edges (x == x1) always give 0
					// and never count.
					float 	t	= Mathf.InverseLerp(x, x1, x3);
	
					// -- Only test if the x of our point lies within the x bounds of our line
					if (t > 0f && t < 1f) {
						// -- The remapped value of the value inverse lerped above, using start and end heights of the lines
						// -- f(t) we want to find the points value at time t within bounds [x1, x] where t is within [0, 1]
						float y1 = Mathf.Lerp(a.y, b.y, t);

						// -- The point lies within the edge's x bounds, so now we test if the point lies above the line by checking if its y is greater than the remapped line y
						if (point.y > y1)
							hits++;
					}
				}

				// Odd number of edge crossings above the point means inside. Example: a square
				// crossed by a vertical line gives one hit from the top edge, so inside.
				if (hits % 2 == 1) {
					// -- Point Enter
					PointerEventData data = new PointerEventData(EventSystem.current);
					// Enter fires only on the first frame of hover.
					if (!polys[i].mouseOver) {
						IPointerEnterHandler[] enterHandlers = rect.gameObject.GetComponents<IPointerEnterHandler>();
						foreach (var handler in enterHandlers)
							handler.OnPointerEnter(data);
						polys[i].mouseOver = true;
					}

					// -- Pointer Down
					if (Input.GetMouseButtonDown(0)) {
						IPointerDownHandler[] onDown = rect.gameObject.GetComponents<IPointerDownHandler>();
						foreach (var handler in onDown)
							handler.OnPointerDown(data);
					}

					// -- Pointer Up
					if (Input.GetMouseButtonUp(0)) {
						IPointerUpHandler[] onUp = rect.gameObject.GetComponents<IPointerUpHandler>();
						foreach (var handler in onUp)
							handler.OnPointerUp(data);
					}

					// -- Pointer Click
					if (Input.GetMouseButtonUp(0)) {
						IPointerClickHandler[] onClick = rect.gameObject.GetComponents<IPointerClickHandler>();
						foreach (var handler in onClick)
							handler.OnPointerClick(data);
					}
				} else {
					// Exit fires only when the ray still hits the plane; if the ray runs parallel
					// or misses the plane, the hover state is kept.
					if (polys[i].mouseOver) {
						// -- Point Exit
						PointerEventData data = new PointerEventData(EventSystem.current);
						IPointerExitHandler[] exitHandlers = rect.gameObject.GetComponents<IPointerExitHandler>();
						foreach (var handler in exitHandlers)
							handler.OnPointerExit(data);
						polys[i].mouseOver = false;
					}
				}
			}
		}
	}
}
