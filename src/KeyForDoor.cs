/*
 * A collectible key. When a collider on a layer in CollisionMask enters its trigger, the key plays
 * a sound, gives keyColor to the game manager, spawns an optional effect and destroys itself.
 */
using UnityEngine;

public class KeyForDoor : MonoBehaviour
{
    public LayerMask CollisionMask;                     //маска колизий
    public GameObject pickEffect;
    public int keyColor;

    public KeyForDoor()
    {
    }
    public void Awake()
    {
    }
    public void Start()
    {
    }
    void PickUp()
    {
		SoundManager.Instance.PlaySoundByName("snd_ggGetCoin",transform.position);

      GameManager.Instance.AddKey(keyColor);

        if (pickEffect != null)
        {
            Instantiate(pickEffect, transform.position, transform.rotation);
        }

        Destroy(gameObject);
    }

    void OnTriggerEnter(Collider coll)
    {
        // Shifting 1 by the layer gives that layer's mask bit; for example, layer 8 gives 256, and
        // a zero AND means the layer is not selected.
        if ((CollisionMask.value & (1 << coll.gameObject.layer)) == 0)
        {
            return;
        }

		PickUp();
		}
}
