/*
 * AIState whose Initialize resets the base flags, then starts in the intro status.
 */
using UnityEngine;

public class GoldTronState : AIState {
    
    public GoldTronState()
    {
        
    }

    public override void Initialize()
    {
        base.Initialize();
        AIStatus = "intro";
    }

    void Update()
    {

    }
}
