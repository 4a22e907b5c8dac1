/*
 * Sets the foreground bar's x scale to the current share of mana, so 30 of 60 mana gives 0.5;
 * nothing updates until the player reference is set.
 */
using UnityEngine;

public class ManaBar : MonoBehaviour
{

    public Transform ForegroundSprite;
    PlayerCotroller _character;

    // Use this for initialization
    void Start()
    {
        _character = GameManager.Instance.Player;
    }

    // Update is called once per frame
    public void Update()
    {
        if(_character == null)
        {
            return;
        }
        var percent = (float)GameManager.Instance.manaNow / (float)GameManager.Instance.manaMax;
        ForegroundSprite.localScale = new Vector3(percent, 1, 1);
    }
}
