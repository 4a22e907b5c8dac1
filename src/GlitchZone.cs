/*
 * Starts a long camera glitch lasting glitchTime seconds, but only for the first collider on a
 * CollisionMask layer.
 */
using UnityEngine;

public class GlitchZone : MonoBehaviour 
{
	public LayerMask CollisionMask;
	public bool ifUsed;
	public float glitchTime = 2;

	public virtual void OnTriggerEnter(Collider collider)
	{
		if (ifUsed) return;
		int layer = collider.gameObject.layer;

		// Bit test: a collider on layer 8 checks mask bit 1<<8, which is 256.
		if ((CollisionMask.value & 1 << layer) == 0) {
			return;
		}

		ifUsed = true;
		GameManager.Instance.Camera.StartLongGlitch(glitchTime);
	}
}
