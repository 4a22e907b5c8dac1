/*
 * Shows a white-tinted sprite whose alpha, once set by SetAlpha, fades toward zero every physics
 * step.
 */
using UnityEngine;

public class PostImage : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public int speed = 1;

    public void SetAlpha(float someAlpha)
    {
        spriteRenderer.color = new Color(1, 1, 1, someAlpha);
    }

    void FixedUpdate()
    {
        // Each step moves alpha a fraction deltaTime*speed of the way to 0, so it nears zero
        // without reaching it.
        spriteRenderer.color = new Color(1, 1, 1, Mathf.Lerp(spriteRenderer.color.a, 0, Time.deltaTime * speed));
    }
}
