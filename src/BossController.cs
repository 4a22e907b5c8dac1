/*
 * Runs a three-phase boss fight of a head and two hands, keeping the current attack as a string
 * status on an AIState component of the same object. SwitchStatus sets the status and a wind-up
 * delay. Update waits that out, launches the attack once and then stays busy until a hand or the
 * head reports back through EndOfLine, EndOneHitAll or EndOfIdle, which choose the next status.
 * GetDamage opens a boss QTE at phase-specific health thresholds. EndQte then either restores
 * health and resumes the phase, or advances fazaNum and kills the struck hand, or the head in the
 * last phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BossController : BossControllerBase
{
    /// <summary>
    /// Starts at 200. GetDamage clamps it at 0 and opens a QTE below 150 in phase 0, below 90 in
    /// phase 1 and at 0 in phase 2.
    /// </summary>
    public int CurrentHealth = 200;
    private AIState State;
    /// <summary>
    /// While true, Update does nothing. It starts true so nothing runs before StartBoss, is set
    /// when an attack is launched so the attack fires once, and is cleared by SwitchStatus.
    /// </summary>
    public bool ifBusy = true;
    /// <summary>
    /// Seconds spent in the current wind-up; reset by SwitchStatus and when the wind-up ends.
    /// </summary>
    private float WaitingToStartTimer;
    private float WaitingToStartTime;
    /// <summary>
    /// Wind-up length in seconds that WaitingToStartTimer must exceed. "laser" does not set it, so
    /// it keeps the last value given.
    /// </summary>
    private float PrepareToAttackTimer;
    /// <summary>
    /// Current phase; EndQte increments it after each passed QTE, and reaching 3 kills the head.
    /// </summary>
    public int fazaNum;

    public GameObject QTE_1;
    public GameObject QTE_2;
    public QteRoomController qteRoomController;

    public Head head;
    public Hand handL;
    public Hand handR;

    public string someState;
    /// <summary>
    /// Stops a second QTE from opening while one is running; StartNextFaza clears it.
    /// </summary>
    bool ifQteStarted;
    // The hand the open QTE was shown for; its slam may end before the QTE does.
    Hand qteHand;
    public GameObject bossQte;
    public GameObject doorToBossEnd;

    public ZoneWithSpawn zoneWithSpawn;

    void Start()
    {
        // Advances the left hand's animator by 0.2 seconds so it runs that far ahead of the right
        // hand's.
        handL.anima.Update(0.2f);

        // Keeps the exit door hidden until the head's death animation calls DoGlichFinal.
        doorToBossEnd.SetActive(false);

        // Requires an AIState component on this same object, since Update and SwitchStatus read
        // and write its status and wind-up flag.
        State = GetComponent<AIState>();
        State.Initialize();
    }

    public override void StartBoss()
    {
        // Clears ifBusy so Update starts acting; the first attack is a horizontal sweep after a
        // one-second wind-up.
        ifBusy = false;
        SwitchStatus("horisontalHands");
        zoneWithSpawn.StartZone();
    }

    void Update()
    {
        if (ifBusy)
            return;

        // Each listed attack status waits until the timer passes PrepareToAttackTimer, then clears
        // the flag and attacks on a later frame. For example, "twoHands" sets 2 seconds, so at 60
        // frames per second the hit starts about 120 frames after SwitchStatus. A status with no
        // branch here falls straight through to the checks below.
        if (State.IsWaitingToStart)
        {
            WaitingToStartTimer += Time.deltaTime;
            if (State.AIStatus == "twoHands")
            {
                if (WaitingToStartTimer > PrepareToAttackTimer)
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                }
                return;
            }
            else if (State.AIStatus == "horisontalHands")
            {
                if (WaitingToStartTimer > PrepareToAttackTimer)
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                }
                return;
            }
            else if (State.AIStatus == "toIdle")
            {
                if (WaitingToStartTimer > PrepareToAttackTimer)
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                }
                return;
            }
            else if (State.AIStatus == "laser")
            {
                if (WaitingToStartTimer > PrepareToAttackTimer)
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                }
                return;
            }
        }

        // Each attack branch sets ifBusy so the attack starts only once; the next SwitchStatus,
        // called back by a hand or the head, releases it.
        if (State.AIStatus == "twoHands")
        {
            ifBusy = true;
            // Picks either hand with equal odds and switches to the other if the pick is dead. If
            // both are dead, the call returns inside DoOneHit and the head still strikes.
            if (Random.value < 0.5f)
            {
                if (handL.isDead)
                    handR.DoOneHit();
                else
                    handL.DoOneHit();
            }
            else
            {
                if (handR.isDead)
                    handL.DoOneHit();
                else
                    handR.DoOneHit();
            }
            head.DoOneHit();
        }
        else if (State.AIStatus == "horisontalHands")
        {
            ifBusy = true;
            if (Random.value < 0.5f)
            {
                if (handL.isDead)
                    handR.DoLineHit();
                else
                    handL.DoLineHit();
            }
            else
            {
                if (handR.isDead)
                    handL.DoLineHit();
                else
                    handR.DoLineHit();
            }
            head.DoLineHit();
        }
        else if (State.AIStatus == "toIdle")
        {
            // "toIdle" has no wind-up because SwitchStatus leaves IsWaitingToStart false. Both
            // hands head home, and each living hand calls EndOfIdle when its return finishes.
            ifBusy = true;
            handL.GoToIdle();
            handR.GoToIdle();
        }
        else if (State.AIStatus == "onGround")
        {
            ifBusy = true;
            handL.GoToOnGround();
            handR.GoToOnGround();
        }
        else if (State.AIStatus == "laser")
        {
            // Starts the head's approach and laser sweep; in phase 2 the head reports back through
            // EndOfIdle once it is home again.
            ifBusy = true;
            head.FireLineHit();
        }
    }

    /// <summary>
    /// Resets the wind-up timer and releases ifBusy before setting the new status, so Update acts
    /// on it next frame. An unlisted name still changes someState and these two fields but leaves
    /// the AIState as it was. "afterTwoHands", "spawn", "electro" and "afterLaser" have no branch
    /// in Update, so the boss stays still until another SwitchStatus.
    /// </summary>
    public void SwitchStatus(string someStat)
    {
        WaitingToStartTimer = 0;
        ifBusy = false;
        someState = someStat;
        switch (someStat)
        {
            case "horisontalHands":
                State.AIStatus = "horisontalHands";
                State.IsWaitingToStart = true;
                PrepareToAttackTimer = 1f;
                break;
            case "twoHands":
                State.IsWaitingToStart = true;
                PrepareToAttackTimer = 2f;
                State.AIStatus = "twoHands";
                break;
            case "afterTwoHands":
                State.IsWaitingToStart = false;
                State.AIStatus = "afterTwoHands";
                break;
            case "toIdle":
                State.IsWaitingToStart = false;
                State.AIStatus = "toIdle";
                PrepareToAttackTimer = 0;
                break;
            case "spawn":
                State.IsWaitingToStart = false;
                State.AIStatus = "spawn";
                break;
            case "electro":
                State.IsWaitingToStart = false;
                State.AIStatus = "electro";
                break;
            case "laser":
                State.IsWaitingToStart = true;
                State.AIStatus = "laser";
                break;
            case "afterLaser":
                State.IsWaitingToStart = false;
                State.AIStatus = "afterLaser";
                break;
            case "onGround":
                State.IsWaitingToStart = false;
                State.AIStatus = "onGround";
                break;
        }
    }

    /// <summary>
    /// Called by a hand's EndSlashLine animation event; returns the boss to "toIdle".
    /// </summary>
    public void EndOfLine(bool ifRightHand)
    {
        SwitchStatus("toIdle");
    }

    /// <summary>
    /// Called by a hand's EndOneHitAll event; ends the player's conversation state before returning
    /// to "toIdle".
    /// </summary>
    public void EndOneHitAll(bool ifRightHand)
    {
        GameManager.Instance.Player.OnConversationEnd(null);
        SwitchStatus("toIdle");
    }

    /// <summary>
    /// Chooses the next attack once a return home has finished. Phase 2 always fires the laser;
    /// otherwise it picks a two-hand slam or a horizontal sweep with equal odds.
    /// </summary>
    public void EndOfIdle()
    {
        if (fazaNum == 2)
        {
            SwitchStatus("laser");
            return;
        }
        if (Random.value < 0.5f)
        {
            SwitchStatus("twoHands");
        }
        else
        {
            SwitchStatus("horisontalHands");
        }
    }

    public override void StartNextFaza(int someFaza, bool someIfNew)
    {
        print("room StartNextFaza"+someFaza);
        // Allows the next health threshold to open a new QTE.
        ifQteStarted = false;
        // someIfNew marks a phase change: close the big QTE animation, tell the room manager to
        // move on and restart from idle. A retry after a failed QTE instead resets the player's
        // states.
        if (someIfNew)
        {
            GUIManager.Instance.CloseQteBigAnima();
            GameManager.Instance.roomManager.SendMessage("NextFaza");
            SwitchStatus("toIdle");
        }
        else
            GameManager.Instance.Player.RebootStates();

        GameManager.Instance.roomManager.UnPauseAllEnemyes();

        GameManager.Instance.Player.OnConversationEnd(null);

        // Restores the animators that QteStartPushing froze at speed 0.
        head.anima.speed = 1;
        handL.anima.speed = 1;
        handR.anima.speed = 1;

        // In phase 2 this overrides the "toIdle" just set and goes straight to the laser.
        if((fazaNum==2)&(someIfNew))
            EndOfIdle();
    }

    /// <summary>
    /// Ignores zero damage. Example: from 200, a hit of 60 leaves 140, which is below 150 in phase
    /// 0, so a QTE opens by the slamming hand.
    /// </summary>
    public override void GetDamage(int someDamage)
    {
        if (someDamage == 0)
            return;

        CurrentHealth -= someDamage;

        if (CurrentHealth < 0)
            CurrentHealth = 0;

        Vector3 pos;

        if ((CurrentHealth < 150) & (fazaNum == 0))
        {
            if (ifQteStarted)
                return;
            ifQteStarted = true;
            // Prefers the left hand when it is mid-slam and alive; otherwise the right hand is
            // used even if it is not slamming. The QTE sits 1.5 units forward of the chosen hand.
            if ((handL.ifOneHit) && (!handL.isDead))
            {
                qteHand = handL;
                pos = handL.transform.position + Vector3.forward * 1.5f;
            }
            else
            {
                qteHand = handR;
                pos = handR.transform.position + Vector3.forward * 1.5f;
            }
            GUIManager.Instance.AddQteScrenBoss(bossQte, pos);
            GUIManager.Instance.QteScr.backScript = gameObject;
        }
        else if ((CurrentHealth < 90) & (fazaNum == 1))
        {
            if (ifQteStarted)
                return;
            ifQteStarted = true;
            if ((handL.ifOneHit) && (!handL.isDead))
            {
                qteHand = handL;
                pos = handL.transform.position + Vector3.forward * 1.5f;
            }
            else
            {
                qteHand = handR;
                pos = handR.transform.position + Vector3.forward * 1.5f;
            }
            GUIManager.Instance.AddQteScrenBoss(bossQte, pos);
            GUIManager.Instance.QteScr.backScript = gameObject;
        }
        else if ((CurrentHealth <= 0) & (fazaNum == 2))
        {
            if (ifQteStarted)
                return;
            ifQteStarted = true;
            GUIManager.Instance.AddQteScrenBoss(bossQte, head.transform.position);
            GUIManager.Instance.QteScr.backScript = gameObject;
        }

        if (CurrentHealth <= 0)
            CurrentHealth = 0;
    }

    /// <summary>
    /// Called with the QTE result. On failure, health rises by 30, for example 145 to 175, so the
    /// threshold must be crossed again. The phase restarts, and the slamming hand's damage collider
    /// is switched off.
    /// </summary>
    public void EndQte(bool ifGood)
    {
        if (ifGood == false)
        {
            CurrentHealth += 30;
            GUIManager.Instance.CloseQte();
            StartNextFaza(fazaNum, false);
            if ((handL.ifOneHit) && (!handL.isDead))
            {
                handL.DisableHpColliders();
            }
            else if ((handR.ifOneHit) && (!handR.isDead))
            {
                handR.DisableHpColliders();
            }
            return;
        }

        // On success the phase advances. At 3 the head dies, and its death event later opens the
        // door. Otherwise the hand recorded by GetDamage dies, unless both hands are already dead.
        fazaNum++;
        GUIManager.Instance.CloseQte();

        if (fazaNum == 3)
        {
            head.anima.speed = 1;
            head.DoDeath();
        }
        else
        if ((handR.isDead & handL.isDead))
            return;
        else
        if (qteHand == handL)
        {
            // Its animator may have been frozen by QteStartPushing, so speed is restored for the
            // death animation to play.
            handL.anima.speed = 1;
            handL.DoDeath();
        }
        else if (qteHand == handR)
        {
            handR.anima.speed = 1;
            handR.DoDeath();
        }
    }

    public void DoGlichFinal()
    {
        doorToBossEnd.SetActive(true);
    }

    /// <summary>
    /// Called by a dying hand's AfterDeath event.
    /// </summary>
    public void DoGlichAfterHandDeath()
    {
        GameManager.Instance.Camera.DoOnlyGlitch();
        StartCoroutine(WaitGlitchAfterHandDeath());
    }

    /// <summary>
    /// After 0.2 seconds, shows QTE_1 if the new phase is 1 and QTE_2 otherwise. It then passes the
    /// finished phase, fazaNum minus 1, to that animation's QteRoomController.
    /// </summary>
    IEnumerator WaitGlitchAfterHandDeath()
    {
        yield return new WaitForSeconds(0.2f);
        if(fazaNum==1)
            GUIManager.Instance.AddQteBigAnima(QTE_1);
        else
            GUIManager.Instance.AddQteBigAnima(QTE_2);
        qteRoomController = GUIManager.Instance.QteBigAnima.GetComponent<QteRoomController>();
        qteRoomController.bossController=this;
        qteRoomController.StartNextFaza(fazaNum-1);
    }

    /// <summary>
    /// Freezes all three animators and the room's enemies and puts the player into conversation
    /// mode; StartNextFaza reverses each of these. Head.Update also stops while its animator speed
    /// is 0.
    /// </summary>
    public void QteStartPushing()
    {
        head.anima.speed = 0;
        handL.anima.speed = 0;
        handR.anima.speed = 0;
        GameManager.Instance.roomManager.PauseAllEnemyes();
        GameManager.Instance.Player.OnConversationStart(transform);
    }
}
