/*
 * Every updateTime seconds it counts the lit child candles; if too few are lit it tells the boss
 * to fall, then stops checking until BurnAll relights them all.
 */
using UnityEngine;

public class BossCandles : MonoBehaviour {

    public BossBabyController bossBabyController;
    public float updateTime = 1f;
    float updateTimer = 1;

    Candle[] candles;

    bool ifWaitForFire; //all candles off

	// Use this for initialization
	void Start () {
        candles = GetComponentsInChildren<Candle>();
        print(candles.Length);
        updateTimer = updateTime;
    }
	
	// Update is called once per frame
	void Update () {
        // Set once a fall is triggered, so darkness triggers it only once until the candles are
        // relit.
        if (ifWaitForFire)
            return;

		if(updateTimer < 0)
        {
            int onNum = 0;
            foreach (var c in candles)
            {
                if (c.ifOn)
                    onNum++;
            }
            // This is integer division: with 10 candles the threshold is (10/3)*2 = 6, so five or
            // fewer lit candles trigger the fall.
            if(onNum < (candles.Length / 3) * 2)
            {
                ifWaitForFire = true;
                bossBabyController.TooDarkStartFall();
            }
            updateTimer = updateTime;
        } else
            updateTimer -= Time.deltaTime;
    }

    public void BurnAll()
    {
        ifWaitForFire = false;
        foreach(var c in candles)
        {
            c.TurnOn(true);
        }
    }
}
