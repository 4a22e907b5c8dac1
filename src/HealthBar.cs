/*
 * Drives the player HUD. Each frame it slides the health mask by the missing fraction of health,
 * fades in blood corners below 30% health, and shows the third energy bar only when weaponsToUse
 * is above 1. UpdateAllExpa scales the three energy bars by attack experience against the price of
 * the next level. Start registers this bar with GameManager and takes the player from it.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    public Transform ForegroundSprite;
    public Transform hp_mask;
    public Image BloodCorners;
    public Transform EnergyArt_b;
    public Transform EnergyArt_g;
    public Transform EnergyArt_r;
    public Transform EnergyArtBG_r;

    private PlayerCotroller _character;
    private float basePosX = 104;
    void Start()
    {
        _character = GameManager.Instance.Player;
        GameManager.Instance.hpBar = this;
        UpdateAllExpa();
    }
    public void UpdateAllExpa()
    {
        UpdateEnergyAttNoLerp(GameManager.Instance.levelOf_Attack1, GameManager.Instance.prices_attack1, GameManager.Instance.expa_Attack1, EnergyArt_b);
        UpdateEnergyAttNoLerp(GameManager.Instance.levelOf_Attack2, GameManager.Instance.prices_attack2, GameManager.Instance.expa_Attack2, EnergyArt_g);
        UpdateEnergyAttNoLerp(GameManager.Instance.levelOf_Attack3, GameManager.Instance.prices_attack3, GameManager.Instance.expa_Attack3, EnergyArt_r);
    }
    /// <summary>
    /// When the level is the last index of the price array, the bar is full. Otherwise it shows
    /// experience over the next price. For example, level 1 with prices of length 3 uses prices[2],
    /// and experience 50 against a price of 200 gives a scale of 0.25.
    /// </summary>
    void UpdateEnergyAttNoLerp(int someLev, int[] somePrices, int someExpa, Transform someLine)
    {
        if (somePrices.Length == someLev + 1)
        {
            someLine.localScale = new Vector3(1, 1, 1);
            return;
        }
        int nextPrice = somePrices[someLev + 1];

        someLine.localScale = new Vector3(someExpa * 1f / nextPrice, 1, 1);
    }

    public void Update()
    {
        if (_character == null)
        {
            return;
        }
        // Multiplying by 1f forces float division. The Update returns early until a player has
        // been found.
        float percent = _character._HealthPlayer.CurrentHealth * 1f / _character._HealthPlayer.MaxHealth;

        Color someColor = new Color(1, 1, 1, 0);
        // Alpha stays 0 at or below zero health and above 30%. Between those it is 1 - percent /
        // 0.3, so 0.15 gives 0.5.
        if (percent <= 0)
        {
        }
        else if (percent <= 0.3f)
        {
            someColor = new Color(1, 1, 1, 1 - percent / 0.3f);
        }
        BloodCorners.color = someColor;


        // 754 is the width of the full slide. At 50% health someX is 377: the mask moves 377 left
        // of basePosX, and the foreground moves 377 right, so the two move by opposite amounts.
        float someX = 754f * (1 - percent);
        hp_mask.localPosition = new Vector3(basePosX, hp_mask.localPosition.y, 0) + Vector3.left * someX;
        ForegroundSprite.localPosition = new Vector3(someX, 0, 0);

        EnergyArt_r.gameObject.SetActive(GameManager.Instance.weaponsToUse > 1);
        EnergyArtBG_r.gameObject.SetActive(GameManager.Instance.weaponsToUse > 1);

    }

    /// <summary>
    /// Blood corners are turned off when IfRealWorld is true and on otherwise.
    /// </summary>
    public void HideBloodCorners()
    {
        BloodCorners.enabled = !GameManager.Instance.IfRealWorld;
    }
}
