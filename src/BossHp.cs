/*
 * Shows boss health by scaling a sprite's x to nowHp / maxHp. For example, 50 of 200 gives 0.25.
 */
using UnityEngine;

public class BossHp : MonoBehaviour
{
    public Transform ForegroundSprite;
    void Start()
    {
    }

    public void UpdateHP(float nowHp, float maxHp)
    {
        ForegroundSprite.localScale = new Vector3(nowHp / (maxHp), 1, 1);
    }
}
