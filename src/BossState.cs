/*
 * Starts the AI status at "intro" after base initialization; Update is empty.
 */
using UnityEngine;

public class BossState : AIState
{
    public override void Initialize()
    {
        base.Initialize();
        AIStatus = "intro";
    }

    void Update()
    {
        
    }
}
