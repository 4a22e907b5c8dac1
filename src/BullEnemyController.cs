/*
 * Runs the bull as a state machine keyed by the string in State.AIStatus; Update advances it once
 * per frame, and only SwitchStatus changes it. A cycle starts in Waiting. If the bull faces away
 * it turns first (PreRunFlip). Then it either attacks, when close with at least 80 stamina, or
 * winds up (PrepareToRun) and charges (Run), with at most one Stopping and StopFlipAndRun turn
 * mid-run. Turns go through flip, whose coroutine raises ifFlipEnds after 0.6 seconds, and the
 * turning and running states wait on that flag. Move steps the bull each frame and ends the charge
 * at a wall.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BullEnemyController : EnemyControllerBase
{
    /// <summary>
    /// Copy of State.AIStatus, refreshed on each live frame in Update so the current state shows on
    /// the component.
    /// </summary>
    public string NowState;

    [Space(10)]
    public float Stamina;
    [Space(10)]
    public float _distanceX;
    public float _distanceZ;
    public float _distanceEnemy;

    /// <summary>
    /// Seconds spent in WallStanned before Update returns the bull to Waiting.
    /// </summary>
    public float wallStanTime = 3;

    /// <summary>
    /// Current heading on the XZ plane; Move scales it by bullSpeed, and entering Waiting zeroes
    /// it.
    /// </summary>
    Vector3 velocity = Vector3.zero;

    /// <summary>
    /// Counts seconds while State.IsWaitingToStart holds; Update compares it with
    /// Parameters.PrepareToAttackTimer.
    /// </summary>
    private float WaitingToStartTimer;
    private float WaitingToStartTime;

    private float BackFromPlayerTimer;
    private float wallStanTimer;

    /// <summary>
    /// Wind-up length, replaced by a random 2 to 4 seconds each time PrepareToRun is entered.
    /// </summary>
    private float prepareToRunTimer;
    private float prepareToRunTime = 1f;

    /// <summary>
    /// Redirections made in the current charge; GetZigZagVelosityNext only runs while this is below
    /// zigzagsMaxNum, so with a maximum of 1 a charge turns at most once.
    /// </summary>
    private float zigzagsNowNum = 0f;
    private float zigzagsMaxNum = 1f;


    private BoxCollider bodyCollider;
    Vector3 velocityAfterStopping = Vector3.zero;
    /// <summary>
    /// Current charge speed: reset to Parameters.Speed when a run starts, raised 1% per free step
    /// in Move and cut by 10% per frame while Stopping.
    /// </summary>
    float bullSpeed;
    /// <summary>
    /// Active while running or stopping and switched off when a wall ends the charge; each new Run
    /// calls SetRandomNum on its EnemyWeapon.
    /// </summary>
    [SerializeField] public GameObject RunCollider;

    /// <summary>
    /// The bull starts in Waiting and unspawned, so Update does nothing until State.IsSpawned is
    /// set, which the melee child's spawned method does. base.Awake records the spawn point that
    /// Reboot returns to.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        SetBullBaseSpeed();
        bodyCollider = GetComponent<BoxCollider>();
        State = GetComponent<AIState>();
        State.Initialize();
        State.AIStatus = "Waiting";
        State.IsSpawned = false;
        
    }
    /// <summary>
    /// Contacts between the player's capsule and this box are ignored, so only the wall raycasts in
    /// Move stop the bull; facing starts to the left.
    /// </summary>
    public override void Start()
    {
        _direction = Vector2.left;
        Physics.IgnoreCollision(GameManager.Instance.Player.GetComponent<CapsuleCollider>(), GetComponent<BoxCollider>());
        
    }
    private void SetBullBaseSpeed()
    {
        bullSpeed = Parameters.Speed;
    }

    public override void SetCollider(bool someBool)
    {
    }
    public override void LateUpdate()
    {
        UpdateAnimator();
    }
    /// <summary>
    /// The gib part keeps this enemy's parent and is pushed away from the player; melee state is
    /// cleared and the box disabled before the base death handling runs.
    /// </summary>
    public override void DoDeath()
    {
        if (Parameters.PartAfterDeath != null)
        {
            GameObject gibsGo = GameObject.Instantiate(Parameters.PartAfterDeath, transform.position, transform.rotation);
            gibsGo.transform.parent = transform.parent;
            gibsGo.GetComponent<EnemyPart>().addForce((transform.position - GameManager.Instance.Player.transform.position).normalized);
        }
        
        _EnemyMelee.resetAttackState();
        isDead = true;
        State.isDead = true;
        //remove from the roomManager
        GameManager.Instance.roomManager.RemoveEnemy(this);
        GetComponent<BoxCollider>().enabled = false;      
        base.DoDeath();
    }
   

    public override void GetDemage()
    {
    }

    public override void Update()
    {
        // Once dead, each frame only clears melee state, forces the death states and refreshes the
        // animator.
        if (isDead)
        {          
            _EnemyMelee.resetAttackState();
            State.ToDeathStates();
            UpdateAnimator();
            return;
        }

        NowState = State.AIStatus;
        _distanceX = (GameManager.Instance.Player.transform.position - this.transform.position).x;
        _distanceZ = (GameManager.Instance.Player.transform.position - this.transform.position).z;

        // Cleared every frame and set again only on a moving Run frame, so the Running animator
        // flag drops as soon as the bull leaves Run.
        State.ifRun = false;

        if (!State.IsSpawned) return;

        // Regeneration is per frame, not scaled by time, and pauses while dashing, attacking,
        // running or stunned; with StaminaRegenSpeed 1 at 60 frames per second, the 80 an attack
        // needs returns in about 1.3 seconds.
        if (!State.Dashing && !State.MeleeAttacking)
        {
            if (State.AIStatus != "Run" && State.AIStatus != "WallStanned" ) Stamina += Parameters.StaminaRegenSpeed; 
            Stamina = Mathf.Clamp(Stamina, 0, Parameters.MaxStamina);
        }



        // After an attack, the Attack and Waiting states hold here until the timer passes
        // Parameters.PrepareToAttackTimer, then clear the flag; other states fall through.
        if (State.IsWaitingToStart)
        {
            WaitingToStartTimer += Time.deltaTime;

            if (State.AIStatus == "Attack")
            {
                
                if (WaitingToStartTimer > Parameters.PrepareToAttackTimer)
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                }
                return;
            }else
                if (State.AIStatus == "Waiting" )
            {
                
                if (WaitingToStartTimer > Parameters.PrepareToAttackTimer)
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                }
                return;
            }
        }

        // The stun animation flag is reset every active frame; the wall stun is tracked by the
        // WallStanned status instead.
        State.IsStanned = false;

        if( State.AIStatus == "Attack")
        {

            // Melee is called on every Attack frame, but BullEnemyMelee.Melee only starts a swing
            // when its combo count is zero, so one swing runs per entry.
            State.MeleeAttacking = true;
            _EnemyMelee.Melee();


        }else if( State.AIStatus == "Waiting")
        {
            // flip gives a negative scale when facing right, so equal signs mean the bull faces
            // away: a player to the right (+) with scale + (facing left) triggers a turn. When
            // _distanceX is exactly 0, Math.Sign gives 0 and no turn is taken.
            if (Math.Sign(_distanceX) == Mathf.Sign(_EnemyMelee.gameObject.transform.localScale.x))
            {
                SwitchStatus("PreRunFlip");
            }else
            {
                //Check the attack distance: if close enough, attack
                if (Mathf.Abs(_distanceX) < Parameters.DistanceToAttack && Mathf.Abs(_distanceZ) < Parameters.DistanceToAttack / 2f && Stamina >= 80)
                {
                    SwitchStatus("Attack");

                }
                else
                {
                    SwitchStatus("PrepareToRun");
                    

                }

            }


        }else if (State.AIStatus == "PreRunFlip")
        {
            //turning around
            if (((AIStateBull)State).ifFlipEnds)
            {
                SwitchStatus("Waiting");
            }
          


        }
        else if (State.AIStatus == "PrepareToRun")
        {
                State.ifRun = false;
                // The wind-up counts real time to the random prepareToRunTime, then starts a fresh
                // charge with the zigzag count reset so Run picks a new first heading.
                prepareToRunTimer += Time.deltaTime;

                if (prepareToRunTimer > prepareToRunTime)
                {
                    prepareToRunTimer = 0f;
                    zigzagsNowNum = 0f;
                    SwitchStatus("Run");
                }
        }else if(State.AIStatus == "Run")
        {

            // Nothing moves until the turn started by SwitchStatus("Run") has finished.
            if (((AIStateBull)State).ifFlipEnds)
            {
                RunCollider.SetActive(true);
                State.ifRun = true;
                ((AIStateBull)State).ifStopping = false;
                if ( zigzagsNowNum < zigzagsMaxNum )
                {
                    GetZigZagVelosityNext();
                }
                
                Move();
            }
        }
        else if(State.AIStatus == "Stopping")
        {
            State.ifRun = false;
            ((AIStateBull)State).ifStopping = true;
            // Braking shrinks speed 10% per frame while still moving; from a speed of 10 it drops
            // below 0.5 after 29 frames (10 × 0.9^29 ≈ 0.47), and the bull then turns for its next
            // leg.
            bullSpeed *= 0.9f;
            RunCollider.SetActive(true);
            Move();
            if (bullSpeed< 0.5f )
            {
                ((AIStateBull)State).ifStopping = false;
                SwitchStatus("StopFlipAndRun");
            }
            
        }else
        if (State.AIStatus == "StopFlipAndRun")
        {
            // Once any pending turn has ended, a new heading toward the player is chosen before
            // the run resumes. The count is kept, so the charge turns no more.
            if (((AIStateBull)State).ifFlipEnds)
            {
                GetZigZagVelosityFirst();
                SwitchStatus("Run");
            }
           

        } else if(State.AIStatus == "WallStanned")
        {
            // Stun lasts wallStanTime seconds, then isAfterAttack is cleared and the bull returns
            // to Waiting.
            wallStanTimer += Time.deltaTime;
            if (wallStanTimer> wallStanTime)
            {
                wallStanTimer = 0f;
                State.isAfterAttack = false;
                SwitchStatus("Waiting");
            }
        }
    }

    private bool CheckIfCanRun()
    {
        // True only when the player is more than four attack distances away on X and the Z offset
        // is under a third of the X offset, i.e. within about 18.4 degrees of the X axis.
        if (Mathf.Abs(_distanceX) > Parameters.DistanceToAttack * 4 && Mathf.Abs(_distanceZ) < (Mathf.Abs(_distanceX) / 3) )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Facing is the sign of the melee child's X scale: negative for a rightward _direction,
    /// positive for a leftward one, unchanged when _direction.x is 0. A real change plays the turn
    /// sound, clears ifFlipEnds and hands the scale change to WaitForChange. If the scale already
    /// matches, nothing happens and ifFlipEnds keeps its old value.
    /// </summary>
    public override void flip()
    {
        Vector3 theScale = _EnemyMelee.gameObject.transform.localScale;

        if (_direction.x > 0)
        {
            theScale = new Vector3(-Mathf.Abs(theScale.x), theScale.y, theScale.z);
        }
        else if (_direction.x < 0)
        {
            theScale = new Vector3(Mathf.Abs(theScale.x), theScale.y, theScale.z);
        }

        if (_EnemyMelee.gameObject.transform.localScale.x != theScale.x)
        {
            SoundManager.Instance.PlaySoundByName("snd_BullTurn", transform.position);
            ((AIStateBull)State).ifFlipEnds = false;
            m_Animator.SetTrigger("flip");
            StartCoroutine(WaitForChange(theScale));

        }
    }

    IEnumerator WaitForChange(Vector3 someVec)
    {
        // The sprite flips halfway through a 0.6 second turn, and ifFlipEnds becomes true only at
        // the end, which releases the states waiting on it.
        yield return new WaitForSeconds(0.3f);
        _EnemyMelee.gameObject.transform.localScale = someVec;
        yield return new WaitForSeconds(0.3f);
        ((AIStateBull)State).ifFlipEnds = true;
        yield return 0;
    }

    public override void AfterAttack()
    {
        // Order matters: switching to Waiting clears IsWaitingToStart, so setting it afterwards
        // makes Update pause for Parameters.PrepareToAttackTimer before the next decision.
        SwitchStatus("Waiting");
        State.IsWaitingToStart = true;
        WaitingToStartTime = 1f;
    }

    public override void SwitchStatus(string someStat)
    {
        // Each case sets AIStatus and the data that state needs on entry; unknown names change
        // nothing.
        WaitingToStartTime = 0;
        switch (someStat)
        {
            case "Waiting":
                ((AIStateBull)State).ifPrepareToRun = false;
                SoundManager.Instance.PlaySoundByName("snd_BullBrease", transform.position);
                State.AIStatus = "Waiting";
                velocity = Vector3.zero;
                State.isAfterAttack = false;
                State.IsWaitingToStart = false;
                break;
            case "PreRunFlip":
                State.IsWaitingToStart = false;
                State.AIStatus = "PreRunFlip";
                // Flattened direction to the player, stored in _direction so flip turns the bull
                // toward it.
                velocity = (GameManager.Instance.Player.transform.position - transform.position).normalized;

                velocity.y = 0;
                _direction = velocity;
                flip();
                break;
            case "PrepareToRun":
                State.IsWaitingToStart = false;
                State.AIStatus = "PrepareToRun";
                SoundManager.Instance.PlaySoundByName("snd_BullPrepareToRun", transform.position);
                velocity = (GameManager.Instance.Player.transform.position - transform.position).normalized;
                velocity.y = 0;
                _direction = velocity;
                ((AIStateBull)State).ifPrepareToRun = true;
                m_Animator.SetTrigger("repareToRun");
                prepareToRunTime = UnityEngine.Random.Range(2f, 4f);
                break;
            case "Run":
                State.IsWaitingToStart = false;
                State.AIStatus = "Run";
                RunCollider.GetComponent<EnemyWeapon>().SetRandomNum();
                // A new charge arrives with the count at zero, so the first heading is calculated
                // here; StopFlipAndRun has chosen its own.
                if (zigzagsNowNum == 0f )
                {
                    GetZigZagVelosityFirst();
                }
                

                flip();
                // Starting a run drains all stamina and restores base speed.
                Stamina = 0;
                SetBullBaseSpeed();
             
                break;
            case "StopFlipAndRun":
                State.IsWaitingToStart = false;
                State.AIStatus = "StopFlipAndRun";
                // Keeps the heading from before the stop as the facing direction.
                _direction = velocity;
                SetBullBaseSpeed();
                break;
            case "WallStanned":
                SoundManager.Instance.PlaySoundByName("snd_BullWallStan", transform.position);
                State.AIStatus = "WallStanned";
                State.isAfterAttack = true;
                State.IsWaitingToStart = false;
                break;
            case "Attack":
                State.AIStatus = "Attack";
                // Setting IsWaitingToStart makes Update delay the swing by
                // Parameters.PrepareToAttackTimer; stamina is spent at once.
                State.IsWaitingToStart = true;
                Stamina = 0;
                break;
            case "Stopping":
                SoundManager.Instance.PlaySoundByName("snd_BullStopping", transform.position);
                State.AIStatus = "Stopping";
                State.IsWaitingToStart = false;
                ((AIStateBull)State).ifStopping = true;
                break;
            default:
                break;
        }
    }

    private void Move()
    {
        // The step is velocity × bullSpeed / 15, so a unit heading at speed 3 moves 0.2 units. A
        // wall ends the charge: above 1.5 × Parameters.Speed the bull is stunned, otherwise it
        // returns to Waiting. Free steps add 1% speed each, so from base speed it takes 41 frames
        // (1.01^41 ≈ 1.50) to become fast enough to stun.
        Vector3 toAdd = velocity / 15 * bullSpeed;
        Vector3 wallPoint = CheckWallInMove(toAdd);
        if (wallPoint != Vector3.zero)
        {
            ((AIStateBull)State).ifStopping = false;
            if (bullSpeed > Parameters.Speed*1.5f)
            {
                SwitchStatus("WallStanned");
            }else
            {
                SwitchStatus("Waiting");
            }
            
            RunCollider.SetActive(false);
        }
        else
        {
            transform.position = transform.position  + toAdd;
            bullSpeed *= 1.01f;
        }
    }

    /// <summary>
    /// Aims at the player but keeps the heading within 45 degrees of the X axis on the player's
    /// side: a player 60 degrees off +X gives a heading 45 degrees off, one 30 degrees off keeps
    /// 30.
    /// </summary>
    private void GetZigZagVelosityFirst()
    {
        velocity = (GameManager.Instance.Player.transform.position - transform.position).normalized;
        velocity.y = 0;
        
        
        
        Vector3 vecToZero = Vector3.right;
        if (velocity.x < 0f )
        {

            vecToZero = Vector3.left;
        }
        float changeAngle = GetAngleWithMinusBetweenTwoVec(velocity, vecToZero);

        changeAngle = Mathf.Clamp(changeAngle, -45f, 45f);

        velocity = (Quaternion.Euler(0, changeAngle, 0) * vecToZero).normalized;
        velocity.y = 0;

        _direction = velocity;
    }

    /// <summary>
    /// Nothing happens while the player is more than 40 degrees off the X axis, or while the
    /// player's direction stays within 45 degrees of the current heading. Otherwise the new heading
    /// goes into velocityAfterStopping, a zigzag is counted and braking begins.
    /// </summary>
    private void GetZigZagVelosityNext()
    {
        Vector3 vecToPlayer = (GameManager.Instance.Player.transform.position - transform.position).normalized;
        vecToPlayer.y = 0;
        Vector3 vecToZero = Vector3.right;
        if (vecToPlayer.x < 0f)
        {

            vecToZero = Vector3.left;
        }
        float changeAngle = GetAngleWithMinusBetweenTwoVec(vecToPlayer, vecToZero);

        if ( Mathf.Abs(changeAngle) > 40f )
        {
            return;
        }else
        {
            // The angle is within ±40 here, so rotating the axis rebuilds the unit flattened
            // direction to the player.
            vecToPlayer = (Quaternion.Euler(0, changeAngle, 0) * vecToZero).normalized;
        }
        
        float angle = Vector3.Angle(vecToPlayer, velocity);
        if ( Mathf.Abs(angle) < 45f )
        {
            return;
        }
        velocityAfterStopping = vecToPlayer ;
        zigzagsNowNum++;

        SwitchStatus("Stopping");
    }

    private float GetAngleWithMinusBetweenTwoVec(Vector3 some1, Vector3 some2 )
    {
       
        // Vector3.Angle gives 0 to 180; the sign comes from which side of some2 some1 lies, tested
        // against Cross(up, some2). This matches Quaternion.Euler yaw, so rotating some2 by the
        // result points along some1. Mathf.Sign returns 1 for 0, so parallel or opposite vectors
        // come back positive.
        float angle = Vector3.Angle(some1, some2);

        //Determine if the degree value should be negative.  Here, a positive value
        //from the dot product means that our vector is on the right of the reference vector   
        //whereas a negative value means we're on the left.
        Vector3 cross = Vector3.Cross(Vector3.up, some2);
        float sign = Mathf.Sign(Vector3.Dot(some1, cross));
        angle = sign * angle;

        return angle;
    }

    public override bool RandomPoint(Vector3 center, float range, out Vector3 result)
    {
        // Up to 30 random points in a sphere of the given range around center are tried; the first
        // within 1 unit of the navmesh wins, and after 30 misses the result is zero with false.
        for (int i = 0; i < 30; i++)
        {
            Vector3 randomPoint = center + UnityEngine.Random.insideUnitSphere * range;
            UnityEngine.AI.NavMeshHit hit = new UnityEngine.AI.NavMeshHit();
            if (UnityEngine.AI.NavMesh.SamplePosition(randomPoint, out hit, 1.0f, UnityEngine.AI.NavMesh.AllAreas))
            {
                result = hit.position;
                return true;
            }
        }
        result = Vector3.zero;
        return false;
    }

    public override bool checkIfHasStamina(int some)
    {
        // Spends the cost, clamped to 0..MaxStamina, and always returns true, so a lack of stamina
        // never blocks an attack.
        Stamina -= some;
        Stamina = Mathf.Clamp(Stamina, 0, Parameters.MaxStamina);
        return true;
    }

    public override void OnTriggerStay(Collider collider)
    {
    }

    private void UpdateAnimator()
    {
        // Mirrors the state flags into animator parameters; runs from LateUpdate and, once dead,
        // from Update as well.
        m_Animator.SetBool("IsShocked", State.IsShocked);
        m_Animator.SetBool("IfFrost", State.IfFrost);
        m_Animator.SetBool("MeleeAttacking", State.MeleeAttacking);
        m_Animator.SetBool("isDead", State.isDead);
        m_Animator.SetBool("isAfterAttack", State.isAfterAttack);
        m_Animator.SetInteger("ComboNum", State.ComboNum);
        m_Animator.SetBool("IsStanned", State.IsStanned);
        m_Animator.SetBool("Running", State.ifRun);
        m_Animator.SetBool("ifPrepareToRun", ((AIStateBull)State).ifPrepareToRun);
        m_Animator.SetBool("ifStopping", ((AIStateBull)State).ifStopping);
    }

    void OnEnable()
    {
        if (State.isDead)
        {
            // A dead bull that is enabled again runs its animator at ten times normal speed.
            m_Animator.speed = 10;
            return;
        }
    }

    public override Vector3 CheckWallInStep(Vector3 someVec)
    {
        Debug.DrawLine(this.transform.position + Vector3.up * 0.2f, this.transform.position + Vector3.up * 0.2f + someVec + Vector3.forward * 0.1886768f);
        RaycastHit hit;
        // The ray starts 0.2 up and slightly forward on Z and is as long as the step; the result
        // is the hit point, or zero when nothing on CollisionWallMask is hit.
        if (Physics.Raycast(this.transform.position + Vector3.up * 0.2f + Vector3.forward * 0.1886768f, someVec, out hit, someVec.magnitude, CollisionWallMask.value))
        {
            return hit.point;
        }
        return Vector3.zero;
    }

    private Vector3 CheckWallInMove(Vector3 someVec)
    {
        RaycastHit hit;
        Vector3 adjVec = Vector3.zero;

        // X and Z are tested separately: each ray follows one axis of the step, pushed out by half
        // the box's size on that axis, and both use the full step length as distance.
        // Mathf.Sign(0) is 1, so a zero component still aims positive. Move reads a zero result as
        // no hit.
        adjVec = new Vector3(someVec.x + Mathf.Sign(someVec.x) * bodyCollider.size.x / 2, 0, 0);
        Debug.DrawLine(this.transform.position + Vector3.up * 0.2f + Vector3.forward * 0.19f, this.transform.position + Vector3.up * 0.2f + Vector3.forward * 0.19f + adjVec );
        if (Physics.Raycast(this.transform.position + Vector3.up*0.2f  + Vector3.forward * 0.19f, adjVec  , out hit, someVec.magnitude, CollisionWallMask.value))
        {
            return hit.point;
        }

        adjVec = new Vector3(0, 0, someVec.z + Mathf.Sign(someVec.z) * bodyCollider.size.z / 2);
        Debug.DrawLine(this.transform.position + Vector3.up * 0.2f + Vector3.forward * 0.19f, this.transform.position + Vector3.up * 0.2f + Vector3.forward * 0.19f + adjVec);

        if (Physics.Raycast(this.transform.position + Vector3.up * 0.2f + Vector3.forward * 0.19f, adjVec, out hit, someVec.magnitude, CollisionWallMask.value))
        {
            return hit.point;
        }

        return Vector3.zero;
    }

    public override void addImpulseFromEnemy(Vector3 someVec, float attackNum, float someKickPower = 0f)
    {

    }

    public override void Reboot()
    {
        // Only a spawned bull with a State is revived: the base reset runs, then the dead flags
        // are cleared and the body collider is turned back on, undoing DoDeath.
        if (State == null) return;
        if (!State.IsSpawned) return;

        base.Reboot();
        isDead = false;
        State.isDead = false;
        bodyCollider.enabled = true;

    }
}
