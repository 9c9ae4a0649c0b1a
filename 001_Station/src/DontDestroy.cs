/*
 * Detaches its object to the scene root, keeps it across scene loads, then removes only itself.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
    private void Awake()
    {
        transform.SetParent(null);
        DontDestroyOnLoad(gameObject);
        Destroy(this);
    }
}
