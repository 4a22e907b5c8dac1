/*
 * Picking up adds the coin's cost to player health, then destroys the coin.
 */
using UnityEngine;

public class CoinHP : Coin {
    
    public override void PickUp()
    {
        GameManager.Instance.Player._HealthPlayer.AddHP(cost);
        Destroy(gameObject);

    }
}
