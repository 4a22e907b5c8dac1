/*
 * Sets the AI status to "intro" after base initialization; Update does nothing.
 */
using UnityEngine;

public class BassBabyState : AIState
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
