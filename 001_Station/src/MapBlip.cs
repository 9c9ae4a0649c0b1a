/*
 * Places a UI blip on the parent MiniMap each LateUpdate. The map converts Target's world position
 * to local coordinates, the arrow turns opposite to Target's yaw, and the scale follows
 * map.ZoomLevel unless LockScale is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Station;

public class MapBlip : MonoBehaviour
{
    public Transform Target;
    public bool LockScale;
    public Vector2 newPosition;
    public Image directionArrow;
    private MiniMap map;
    private RectTransform myRectTransform;

    void Start ()
    {
        map = this.GetComponentInParent<MiniMap>();
        myRectTransform = GetComponent<RectTransform>();

	}

    void LateUpdate()
    {
        newPosition = map.TransformPosition(Target.position);
        directionArrow.transform.localEulerAngles = new Vector3(0, 0, -Target.eulerAngles.y);

        if (!LockScale)
            myRectTransform.localScale = new Vector3(map.ZoomLevel, map.ZoomLevel, 1);

        myRectTransform.localPosition = newPosition;
    }
}
