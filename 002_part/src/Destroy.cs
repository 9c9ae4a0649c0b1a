/*
 * Destroys this GameObject on any frame where the L key is held.
 */
using UnityEngine;

[System.Serializable]
public class Destroy : MonoBehaviour
{
	public virtual void Update (){
	if (Input.GetKey(KeyCode.L))
		Destroy(gameObject);
}
	public virtual void Main (){
}
	public Destroy() {}
}
