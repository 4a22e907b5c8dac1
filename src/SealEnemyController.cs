/*
 * Enemy variant that holds still between attacks: after a cut it stops, DestBackFromPlayer clears
 * its path every frame until GoAroundTimer passes, and then it switches to GoToAttack with a
 * pause.
 */
using UnityEngine;

public class SealEnemyController : EnemyController
{
    public override void AfterAttack()
    {
        agent.ResetPath();
        WaitingToStartTimer = 0;
        SwitchStatus("BackFromPlayer");
        State.isAfterAttack = false;
        State.IsWaitingToStart = true;
    }

    public override void DestBackFromPlayer()
    {
        if (BackFromPlayerTimer < Parameters.GoAroundTimer)
        {
            agent.ResetPath();
        }
        else
        {
            SwitchStatus("GoToAttack");
            State.IsWaitingToStart = true;
            agent.ResetPath();
            return;
        }
    }
}
