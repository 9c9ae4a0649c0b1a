using UnityEngine;
using Station;
using UnityEngine.SceneManagement;

public class MiniMap : MonoBehaviour {

	public Transform Target;
	private Vector3 offset;
	private Vector2 newPosition;
	public float ZoomLevel = 1;
    
    public Vector2 TransformPosition(Vector3 position)
    {
    
        // Calculate offset only when we need it
        if(Target)
		{
			// Offset is only recalculated with a Target set; otherwise the previous offset is
			// reused.
			offset = position - Target.position;
		}
    
        // Apply offset and take only x and z axis
        newPosition = new Vector2(offset.x, offset.z);
    
        // Apply zoom level
        newPosition *= ZoomLevel;
    
        return newPosition;
    }
}
