/*
 * Level-up popup that rises along world forward, gets faster each frame by a factor of 1 + 3 ×
 * deltaTime, and destroys itself when upTime runs out. With the default 1.2 seconds, fading starts
 * after 0.4 seconds and lowers alpha by 0.8 per second, so the sprite is about 0.68 alpha when it
 * is removed.
 */
using UnityEngine;
using UnityEngine.UI;

public class LvlUP : MonoBehaviour
{
    public SpriteRenderer art;
    public float upTime = 1.2f;
    public float speed = 1;

    private float someAlpha = 1;

    void Start()
    {

    }

    void Update()
    {
        upTime -= Time.deltaTime;
        if (upTime < 0)
        {
            Destroy(gameObject);
        }

        transform.position += Vector3.forward * speed * Time.deltaTime;
        speed *= 1f + 3f * Time.deltaTime;

        if (upTime < 0.8f)
        {
            someAlpha -= 0.8f * Time.deltaTime;
            art.color = new Color(1, 1, 1, someAlpha);
        }
    }
}
