/*
 * Adds PP to the player's health or removes de_PP from it, clamped to the range 0 to 100; repeated
 * calls are not limited.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class RevardForAction : MonoBehaviour
{
    public int PP;
    public int de_PP;

    public void GetRevard()
    {
        GameManager.Instance.healthNow += PP;
        // Example: health 95 plus PP 10 gives 105, which is clamped to 100.
        if (GameManager.Instance.healthNow > 100)
        {
            GameManager.Instance.healthNow = 100;
        }
    }
    public void GetDeRevard()
    {
        GameManager.Instance.healthNow -= de_PP;
        if (GameManager.Instance.healthNow < 0)
        {
            GameManager.Instance.healthNow = 0;
        }
    }
}
