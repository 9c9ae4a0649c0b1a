/*
 * While a pickupable object is inside this trigger, raises the render queue of its renderer's
 * materials, matched by material index to m_queues, and restores them from m_resetQueues when it
 * leaves. An optional material gets a fixed queue once in Awake.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour {
	private bool isRunning;
	public Material targetRender;
	public int targetRenderQueue;
	
	[SerializeField]
	protected int[] m_queues = new int[]{3000};
	
	[SerializeField]
	protected int[] m_resetQueues = new int[]{3000};

	private void Awake(){
		if (targetRender != null) {
			targetRender.renderQueue = targetRenderQueue;
		}
	}

	private void OnTriggerEnter(Collider collide){

		if (collide.GetComponent<Station.Interaction.Pickupable> () != null) {

			Material[] materials = collide.GetComponent<Renderer> ().materials;

			// The loop stops at the shorter of the two arrays, so materials past the end of
			// m_queues keep their current queue.
			for (int i = 0; i < materials.Length && i < this.m_queues.Length; i++) {
				materials [i].renderQueue = m_queues [i];
			}

		}
	}

	private void OnTriggerExit(Collider collide){
		if (collide.GetComponent<Station.Interaction.Pickupable> () != null) {

			Material[] materials = collide.GetComponent<Renderer> ().materials;

			// As on entry, only the first m_resetQueues.Length materials are reset.
			for (int i = 0; i < materials.Length && i < this.m_resetQueues.Length; i++) {
				materials [i].renderQueue = m_resetQueues [i];
			}
	
		}
	}
}
