/*
 * Runs a chained boss fight as a loop of timed statuses, stored as strings in the shared AIState.
 * SwitchStatus sets each status and its wind-up time. Each frame, Update first ages the two burner
 * hazards and the laser, then waits out any wind-up, then performs the status's action and usually
 * returns to toIdle. From toIdle, EndOfIdle randomly picks enemy spawning, a burner side or the
 * laser. Breaking every chain through BreakOneChain makes the boss fall and its health usable
 * until it gets up and the chains are restored.
 */
using System;
using UnityEngine;

public class GoldTronController : BossControllerBase {

    AIState State;

    float WaitingToStartTimer;
    float WaitingToStartTime;
    float PrepareToAttackTimer;

    public int CurrentHealth = 200;//__________________________

    public int fazaNum = 0;//     player position  inSome Room
    public Animator anima;
    public float fallingTime = 4;

    float fallingTimer = 0;
    public string someState;
    public bool ifBusy;

    //faza1 brain
    public ZoneWithSpawn zoneWithSpawn;
    public BossHealth bossHeath;
    public ChainHealth[] chains;
    /// <summary>
    /// The count starts at 4 rather than chains.Length and is set to the array length only on
    /// getUp.
    /// </summary>
    int chainsLeft = 4;
    public int maxEnemyes = 5;
    int leftToSpawn;
    public float spawnTime = 0.6f;
    float spawnTimer = 0;

    //faza2 brain
    public GameObject Gorelki_L;
    public GameObject Gorelki_R;
    bool isGorelka_Lactive;
    bool isGorelka_Ractive;
    public float gorelka_L_Time = 3;
    public float gorelka_R_Time = 3;
    float gorelka_L_Timer = 0;
    float gorelka_R_Timer = 0;
    public float laser_Time = 3;
    float laser_Timer = 0;
    public LinearMove linearLaser;
    bool isLaserActive;

    // Use this for initialization
    void Start () {
        // Hazards start hidden and the animator stays frozen until StartBoss sets its speed to 1.
        Gorelki_L.SetActive(false);
        Gorelki_R.SetActive(false);
        linearLaser.gameObject.SetActive(false);
        anima.speed = 0f;
        State = GetComponent<AIState>();
        State.Initialize();
    }
    
    public override void StartBoss()
    {
        anima.speed = 1f;
        ifBusy = false;
        SwitchStatus("intro");
        zoneWithSpawn.StartZone();
    }

    // Update is called once per frame
    void Update () {
        //stay updates
        if (isGorelka_Lactive)
        {
            // Hazard timers run before the ifBusy check, so burners and the laser still expire
            // while the boss is busy; each shuts off once its timer drops below zero.
            gorelka_L_Timer -= Time.deltaTime;
            if (gorelka_L_Timer < 0)
                StartGorelka_L(false);
        }
        if (isGorelka_Ractive)
        {
            gorelka_R_Timer -= Time.deltaTime;
            if (gorelka_R_Timer < 0)
                StartGorelka_R(false);
        }
        if (isLaserActive)
        {
            laser_Timer -= Time.deltaTime;
            if (laser_Timer < 0)
                StartLaser(false);
        }
        
        if (ifBusy)
            return;

        //line
        if (State.IsWaitingToStart)
        {
            // Wind-up: each listed status holds here, returning every frame, until the elapsed
            // time exceeds PrepareToAttackTimer. getUp is not listed, so its wait flag does not
            // delay it.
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
            else
            if (State.AIStatus == "rightMove")
            {
                if (WaitingToStartTimer > PrepareToAttackTimer)
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                }
                return;
            }
            else
            if (State.AIStatus == "leftMove")
            {
                if (WaitingToStartTimer > PrepareToAttackTimer)
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                }
                return;
            }
            else
            if (State.AIStatus == "toIdle")
            {
                if (WaitingToStartTimer > PrepareToAttackTimer)
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                }
                return;
            }
            else
            if (State.AIStatus == "intro")
            {
                if (WaitingToStartTimer > PrepareToAttackTimer)
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                }
                return;
            }
        }
        
        if (State.AIStatus == "twoHands") //____________________________
        {
            // Only phase 0 spawns. After the 1 s wind-up, 3 spawns at spawnTime 0.6 take about 1.8
            // s before the switch to toIdle.
            if (fazaNum == 0)
            {
                
                spawnTimer -= Time.deltaTime;
                if(spawnTimer < 0)
                {
                    spawnTimer = spawnTime;
                    zoneWithSpawn.SpawnEnemy(0);
                    leftToSpawn--;
                    if(leftToSpawn == 0)
                    {
                        SwitchStatus("toIdle");
                    }
                }
            }
        } else
        if (State.AIStatus == "leftMove")
        {
            // Burner and laser statuses act once, on their first frame after any wind-up, then
            // hand over to toIdle.
            StartGorelka_L();
            SwitchStatus("toIdle");
        } else
        if (State.AIStatus == "rightMove")
        {
            StartGorelka_R();
            SwitchStatus("toIdle");
        } else
        if (State.AIStatus == "laser")
        {
            StartLaser(true);
            SwitchStatus("toIdle");
        } else
        if (State.AIStatus == "toIdle") //____________________________go idle
        {
            // toIdle has already waited its 1 s wind-up, so EndOfIdle picks the next move about
            // once a second.
            EndOfIdle();
        } else
        if (State.AIStatus == "falling")
        {
            fallingTimer -= Time.deltaTime;
            if (fallingTimer <= 0)
                SwitchStatus("getUp");
        } else
        if (State.AIStatus == "getUp")
        {
            SwitchStatus("toIdle");
        } else
        if (State.AIStatus == "intro")
        {
            SwitchStatus("toIdle");
        }

    }

    public void SwitchStatus(string someStat)
    {
        // Every switch restarts the wind-up count from zero.
        WaitingToStartTimer = 0f;
        ifBusy = false;
        someState = someStat;

        switch (someStat)
        {
            case "intro":
                State.AIStatus = "intro";
                State.IsWaitingToStart = true;
                // intro waits only 0.1 s before going to toIdle.
                PrepareToAttackTimer = 0.1f;
                break;
            
            case "rightMove":
                State.AIStatus = "rightMove";
                State.IsWaitingToStart = true;
                PrepareToAttackTimer = 1f;
                break;

            case "leftMove":
                State.AIStatus = "leftMove";
                State.IsWaitingToStart = true;
                PrepareToAttackTimer = 1f;
                break;

            case "twoHands":
                State.IsWaitingToStart = true;
                PrepareToAttackTimer = 1f;
                State.AIStatus = "twoHands";
                // Integer Random.Range excludes its upper bound, giving 2, 3 or 4 spawns.
                leftToSpawn = UnityEngine.Random.Range(2, 5);
                spawnTimer = spawnTime;
                break;
            
            case "laser":
                // The laser skips the wind-up and fires on the next frame.
                State.IsWaitingToStart = false;
                State.AIStatus = "laser";
                break;

            case "toIdle":
                State.IsWaitingToStart = true;
                State.AIStatus = "toIdle";
                PrepareToAttackTimer = 1f;
                break;

            case "falling":
                State.IsWaitingToStart = false;
                State.AIStatus = "falling";
                // Health is made usable only for the fall; getUp clears it again.
                bossHeath.ifUsable = true;
                fallingTimer = fallingTime;//even fall animation
                break;

            case "getUp":
                State.IsWaitingToStart = true;
                PrepareToAttackTimer = 1f;
                State.AIStatus = "getUp";
                // All chains are restored and the count resynced, so the next fall needs every
                // chain broken again.
                foreach (var c in chains)
                {
                    c.TurnON();
                }
                chainsLeft = chains.Length;
                bossHeath.ifUsable = false;
                break;

            default:
                break;
        }
    }

    //order_________________________________
    void StartGorelka_L(bool active = true)
    {
        // Both turning on and turning off reset the timer to its full duration.
        Gorelki_L.SetActive(active);
        isGorelka_Lactive = active;
        gorelka_L_Timer = gorelka_L_Time;
    }

    void StartGorelka_R(bool active = true)
    {
        Gorelki_R.SetActive(active);
        isGorelka_Ractive = active;
        gorelka_R_Timer = gorelka_R_Time;
    }

    void StartLaser(bool active)
    {
        isLaserActive = active;
        linearLaser.gameObject.SetActive(active);
        // Reboot puts the LinearMove back at its start point, so every laser sweep begins from the
        // same end.
        if (active)
            linearLaser.Reboot();
        laser_Timer = laser_Time;
    }

    //public functions____________________
    public void BreakOneChain()
    {
        // The fall happens only on the break that brings the count to exactly zero.
        chainsLeft--;
        if(chainsLeft == 0)
        {
            SwitchStatus("falling");
        }
    }

    public void EndOfIdle()
    {  

        // Spawning is chosen with a 60% chance when enemies number fewer than
        // maxEnemyes*(fazaNum+1)-3. With the default 5 in phase 0 that is 5*1-3 = 2, so fewer than
        // 2 must be alive. The non-short-circuit & evaluates both sides.
        if (UnityEngine.Random.value < 0.6f & zoneWithSpawn.EnemyesNum < maxEnemyes * (fazaNum + 1) - 3)
        {
            SwitchStatus("twoHands");
        } else
        {
            // Otherwise, with a further 60% chance a hazard is tried. Half the time, if at least
            // one burner is off, a burner side is chosen: a random side when both are off,
            // otherwise the side that is off.
            if (UnityEngine.Random.value < 0.6f)
            {
                //left right
                if ((!isGorelka_Lactive || !isGorelka_Ractive) & UnityEngine.Random.value < 0.5f)
                {
                    if (!isGorelka_Lactive & !isGorelka_Ractive)
                    {
                        //Random left right
                        if (UnityEngine.Random.value < 0.5f)
                            SwitchStatus("rightMove");
                        else
                            SwitchStatus("leftMove");
                    } else
                    if (!isGorelka_Ractive)
                        SwitchStatus("rightMove");
                    else
                        SwitchStatus("leftMove");
                } else
                //force out
                if (!isLaserActive & UnityEngine.Random.value < 0.5f)
                {
                    // Failing that, the laser fires with a 50% chance if it is not already
                    // sweeping; every other case returns to toIdle, which waits another second and
                    // rolls again.
                    SwitchStatus("laser");
                } else
                {
                    SwitchStatus("toIdle");
                }
            }
            else
            {
                SwitchStatus("toIdle");
            }
        }
    }

    public override void StartNextFaza(int someFaza, bool someIfNew)
    {
        // Only logs the phase number; fazaNum is not changed here.
        print("room StartNextFaza" + someFaza);
    }

    public override void GetDamage(int someDamage)
    {

        if (someDamage == 0)
            return;
        CurrentHealth -= someDamage;
        if (CurrentHealth < 0)
            CurrentHealth = 0;
        

        // Health clamps at zero, but no status change follows here.
        if (CurrentHealth <= 0)
        {
            CurrentHealth = 0;
        }
    }
}
