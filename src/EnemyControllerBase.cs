/*
 * Holds the shared body of an enemy: its AIState component, navigation agent, sprite, melee object
 * and the hooks each enemy type overrides for status switching, movement, damage and death. Update
 * runs the frost and poison buffs every frame through counters kept on the AIState, so State must
 * be found in Awake before any frame runs. Hits store a push in ImpulseForce, which subclasses
 * apply and damp. The hit-colour icon, the grey death fade and the reboot back to the spawn
 * position are also handled here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
//Base class for all enemies
//main things that enemy should do:
// - perform queue of AI states included attack, deciding, movement
// - movement from game constrains, movement from player impulses

public class EnemyControllerBase : MonoBehaviour
{
    //base data
    public EnemyParameters DefaultParameters;
    /// <summary>
    /// Found on the same GameObject in Awake. The buff timers, territory switch and reboot all use
    /// it, so an enemy without an AIState fails on its first Update.
    /// </summary>
    public AIState State;
    /// <summary>
    /// Its transform's x scale holds the facing used by flip and flipIf: negative when facing +x,
    /// positive when facing -x.
    /// </summary>
    public EnemyMeleeBase _EnemyMelee;
    public Vector3 _direction;
    public Animator m_Animator;
    /// <summary>
    /// Layers hit by the step raycasts in CheckWallInStep and CheckWallInStep_normal.
    /// </summary>
    public LayerMask CollisionWallMask;
    public SpriteRenderer spriteRenderer;

    public EnemyParameters Parameters
    {
        get { return DefaultParameters; }
    }
    /// <summary>
    /// Not assigned in this class, so subclasses must set it. Pause, UnPause, RemoveBufs and
    /// DoFrostTimer use it without a null check, while AddFrost_bg returns early when it is null.
    /// </summary>
    public NavMeshAgent agent { get; set; }
    /// <summary>
    /// When set, DoDeath reports the death to it through spawnedUnitDie.
    /// </summary>
    public EnemyControllerBase parentSpawner { get; set; }
    public Transform target { get; set; }
    /// <summary>
    /// Taken from the spawn position in Awake; Reboot moves the enemy back here and territory logic
    /// walks back to it.
    /// </summary>
    public Vector3 basePos { get; set; }

    /// <summary>
    /// Territory radii set by SetAsTerritoryEnemy; subclasses compare the player distance with them
    /// to decide when to go home and when to attack.
    /// </summary>
    public float distanceBase { get; set; }
    public float distanceTar { get; set; }

    public bool isDead;

    /// <summary>
    /// Only stored here; subclasses move the agent by it and decay it each frame.
    /// </summary>
    public Vector3 ImpulseForce = Vector3.zero;
    private GameObject gameObj_shadow;

    public bool ifShieldEnemy { get; set; }
    public int shieldColor { get; set; }
    public int bodyColor { get; set; }

    /// <summary>
    /// Fraction of the push a subclass keeps per reference frame when damping, so 0.75 keeps 75%.
    /// </summary>
    public float ImpulseForceKoef = 0.75f;

    public bool isPaused = false;

    /// <summary>
    /// Dead enemies are skipped both here and in UnPause, so their disabled agent is never turned
    /// back on by unpausing.
    /// </summary>
    public virtual void Pause()
    {
        if (isDead)
            return;
        isPaused = true;
        agent.enabled = false;
        m_Animator.speed = 0f;

    }

    public virtual void UnPause()
    {
        if (isDead)
            return;
        isPaused = false;
        agent.enabled = true;
        m_Animator.speed = 1f;

    }

    /// <summary>
    /// colorToHit_base keeps the colour set in the inspector so SetHitColorFromRoom can compare
    /// against it later; with the default -1 the SetHitColor call below creates no icon.
    /// </summary>
    public virtual void Awake()
    {
        ifShieldEnemy = false;
        colorToHit_base = colorToHit;
        basePos = transform.position;
        State = GetComponent<AIState>();
        SetHitColor(colorToHit);
    }

    protected float followTimer = 4f;
    protected float agetDestTimer = 0.3f;
    /// <summary>
    /// AfterJumpTimer counts down from AfterJumpTime (0.9 s) after a jump; subclasses read it to
    /// time the rest and the leap.
    /// </summary>
    protected float AfterJumpTimer = 0f;
    protected float AfterJumpTime = 0.9f;

    public virtual void Start()
    {

    }

    /// <summary>
    /// Always false in this class.
    /// </summary>
    public virtual bool CheckIfNoEnemyCount()
    {
        return false;
    }

    #region territory enemies too

    /// <summary>
    /// Sets the status directly, without SwitchStatus, so no agent destination is set here.
    /// </summary>
    public void GoToTerritory()
    {
        State.AIStatus = "ToTerritory";
    }

    /// <summary>
    /// Stores both radii, marks the enemy as territorial and passes "OnTerritory" to SwitchStatus,
    /// which does nothing in this class.
    /// </summary>
    public void SetAsTerritoryEnemy(float sometoBase, float someToTar)
    {
        distanceBase = sometoBase;
        distanceTar = someToTar;
        ifTerritoryEnemy = true;
        SwitchStatus("OnTerritory");
    }

    /// <summary>
    /// Uses this object's CapsuleCollider when it has one and its BoxCollider otherwise; the other
    /// side of the pair is always the player's CapsuleCollider.
    /// </summary>
    public virtual void SetCollider(bool someBool)
    {
        // someBool true restores collision with the player and false ignores it.
        if (GetComponent<CapsuleCollider>() != null)
            Physics.IgnoreCollision(GameManager.Instance.Player.GetComponent<CapsuleCollider>(), GetComponent<CapsuleCollider>(), !someBool);
        else
            Physics.IgnoreCollision(GameManager.Instance.Player.GetComponent<CapsuleCollider>(), GetComponent<BoxCollider>(), !someBool);
    }

    public virtual void LateUpdate()
    {

    }

    public virtual void spawnedUnitDie()
    {

    }

    /// <summary>
    /// Base death: drops the colour icon, reports to the spawner, starts the grey fade and hides
    /// the child called "shadow" under the sprite.
    /// </summary>
    public virtual void DoDeath()
    {
         RemoveColor();
        if (parentSpawner != null)
        {
            parentSpawner.spawnedUnitDie();
        }
       
        StartCoroutine(ChangeDeathColor());

        // The shadow is searched by name only once and then cached, so later deaths and Reboot
        // reuse the same object.
        if (gameObj_shadow == null)
        {
            foreach (Transform child in spriteRenderer.transform)
            {
                if (child.name == "shadow")
                {
                    gameObj_shadow = child.gameObject;
                    gameObj_shadow.SetActive(false);
                    break;
                }
            }
        }
        else
            gameObj_shadow.SetActive(false);
    }

    /// <summary>
    /// Each frame closes deltaTime*2 of the remaining gap to dark grey, so at 60 fps about 3% per
    /// frame, leaving about 1% of the starting gap after 2.2 s.
    /// </summary>
    public virtual IEnumerator ChangeDeathColor()
    {
        float time = 0;
        while (time < 2.2f)
        {
            time += Time.deltaTime;
            spriteRenderer.color = Color.Lerp(spriteRenderer.color, new Color(0.3f, 0.3f, 0.3f), Time.deltaTime * 2f);
            yield return 0;
        }

    }

    public virtual void GetDemage()
    {

    }

    #endregion

    #region movements an animations

    /// <summary>
    /// Subclasses that call base.Update get the frost and poison buffs ticked each frame.
    /// </summary>
    public virtual void Update()
    {
        //update buffs
        DoFrostTimer();
        DoPoisonTimer();
    }

    /// <summary>
    /// The y part is zeroed after normalising, so the result is shorter than 1 when heights differ:
    /// an offset of (1, 1, 0) becomes (0.707, 0, 0).
    /// </summary>
    public virtual void GetDirection()
    {
        _direction = (GameManager.Instance.Player.transform.position - transform.position).normalized;
        _direction.y = 0;
    }

    public virtual void AfterAttack()
    {

    }

    public virtual void SwitchStatus(string someStat)
    {

    }

    public virtual void DestOutOfPlayer()
    {

    }

    public virtual void DestBackFromPlayer()
    {

    }

    /// <summary>
    /// Placeholder that reports success with a zero point; subclasses override it with a real
    /// search.
    /// </summary>
    public virtual bool RandomPoint(Vector3 center, float range, out Vector3 result)
    {
        result = Vector3.zero;
        return true;
    }

    /// <summary>
    /// true gives a negative x scale and false a positive one, whatever the current sign.
    /// </summary>
    public virtual void flipIf(bool some)
    {
        Vector3 tempScale = _EnemyMelee.gameObject.transform.localScale;
        if (some)
        {
            _EnemyMelee.gameObject.transform.localScale = new Vector3(-Mathf.Abs(tempScale.x), tempScale.y, tempScale.z);
        }
        else
        {
            _EnemyMelee.gameObject.transform.localScale = new Vector3(Mathf.Abs(tempScale.x), tempScale.y, tempScale.z);
        }
    }

    /// <summary>
    /// A direction with x exactly 0 leaves the facing unchanged.
    /// </summary>
    public virtual void flip()
    {
        Vector3 tempScale = _EnemyMelee.gameObject.transform.localScale;
        if (_direction.x > 0)
        {
            _EnemyMelee.gameObject.transform.localScale = new Vector3(-Mathf.Abs(tempScale.x), tempScale.y, tempScale.z);
        }
        else if (_direction.x < 0)
        {
            _EnemyMelee.gameObject.transform.localScale = new Vector3(Mathf.Abs(tempScale.x), tempScale.y, tempScale.z);
        }
    }

    public virtual void Dash(float someH, float someV)
    {

    }

    /// <summary>
    /// someVec is not used; four 1-unit rays along the world axes, cast from 1 unit above the pivot
    /// on all layers, are checked in the order forward, back, left, right, and the first hit calls
    /// State.AnotherSide and returns true.
    /// </summary>
    public virtual bool CheckWall(Vector3 someVec)
    {
        Debug.DrawLine(transform.position + Vector3.up  , transform.position + Vector3.up  + Vector3.forward * 1);
        RaycastHit info;
        if (Physics.Raycast(transform.position + Vector3.up  , Vector3.forward, out info, 1f))
        {
            State.AnotherSide();
             return true;
        }
        Debug.DrawLine(transform.position + Vector3.up  , transform.position + Vector3.up  + Vector3.back * 1);
        if (Physics.Raycast(transform.position + Vector3.up  , Vector3.back, out info, 1f))
        {
            State.AnotherSide();
            return true;
        }
        Debug.DrawLine(transform.position + Vector3.up  , transform.position + Vector3.up  + Vector3.left * 0.6f);
        if (Physics.Raycast(transform.position + Vector3.up  , Vector3.left, out info, 1f))
        {
             State.AnotherSide();
            return true;
        }
        Debug.DrawLine(transform.position + Vector3.up  , transform.position + Vector3.up  + Vector3.right * 0.6f);
        if (Physics.Raycast(transform.position + Vector3.up  , Vector3.right, out info, 1f))
        {
            State.AnotherSide();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Always true in this class.
    /// </summary>
    public virtual bool checkIfHasStamina(int some)
    {
        return true;
    }

    /// <summary>
    /// Casts along the step from 0.2 above the pivot, as far as the step is long, on
    /// CollisionWallMask only; returns the hit point, or Vector3.zero, which AddStep takes to mean
    /// no hit.
    /// </summary>
    public virtual Vector3 CheckWallInStep(Vector3 someVec)
    {
        RaycastHit info;
        if (Physics.Raycast(transform.position + Vector3.up * 0.2f, someVec, out info, someVec.magnitude, CollisionWallMask.value))
        {
            return info.point ;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Same ray as CheckWallInStep but returns the surface normal, or Vector3.zero when nothing is
    /// hit.
    /// </summary>
    public virtual Vector3 CheckWallInStep_normal(Vector3 someVec)
    {
        Debug.DrawLine(transform.position + Vector3.up * 0.2f, transform.position + Vector3.up * 0.2f + someVec);
        RaycastHit info;
        if (Physics.Raycast(transform.position + Vector3.up * 0.2f, someVec, out info, someVec.magnitude, CollisionWallMask.value))
        {
            return info.normal;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// On a wall hit the enemy snaps to the hit point, at its own height (the ray is cast 0.2 up).
    /// Otherwise only the x part of the step is applied and y and z are ignored.
    /// </summary>
    public virtual void AddStep(Vector3 someVec)
    {
        Vector3 wallpoint = CheckWallInStep(someVec);
        if (wallpoint != Vector3.zero)
        {
            this.gameObject.transform.position = new Vector3(wallpoint.x, this.gameObject.transform.position.y, wallpoint.z);
            return;
        }


        this.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x + someVec.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z);

    }

    #endregion
    /// <summary>
    /// Id of the last attack that pushed this enemy, used to ignore repeats of the same attack.
    /// </summary>
    [Space(10f)]
    public float LastHitNum = 0;

    /// <summary>
    /// Replaces the current push rather than adding to it, and keeps its y part.
    /// </summary>
    public virtual void addImpulse(Vector3 someVec)
    {
        ImpulseForce = someVec;
    }

    /// <summary>
    /// If attack 5 arrives twice, the second call returns at once, so one swing pushes only once; a
    /// different id is recorded and applied.
    /// </summary>
    public virtual void addImpulseFromEnemy(Vector3 someVec, float attackNum, float someKickPower = 0)
    {
        if (LastHitNum != attackNum)
            LastHitNum = attackNum;
        else
            return;

        // The push stays horizontal; ifKicked is true only for a positive kick power.
        someVec.y = 0;
        ImpulseForce = someVec;
        ifKicked = someKickPower > 0;
    }
    /// <summary>
    /// Subclasses clear it once the push has died down.
    /// </summary>
    public bool ifKicked = false;

    #region visual effects

    /// <summary>
    /// Colour that the poison flashes fade back to; cyan while frozen and white otherwise.
    /// </summary>
    private Color baseColor = Color.white;

    public void RemoveColor()
    {
        if (ColorIcon != null)
            Destroy(ColorIcon);
    }

    /// <summary>
    /// Index into GameManager.Instance.colorsStates for the icon shown over the enemy; -1 means no
    /// colour.
    /// </summary>
    public int colorToHit = -1;
    private int colorToHit_base = -1;

    /// <summary>
    /// With no room colour (-1): a base colour of 3 is always restored; a base colour that is still
    /// current is kept; otherwise the colour is cleared. For example, base 2 and current 0 with -1
    /// ends with no icon and colorToHit -1.
    /// </summary>
    public void SetHitColorFromRoom(int someInt = -1)
    {
        if (someInt == -1 & colorToHit_base == 3)
        {
            SetHitColor(colorToHit_base);
            return;
        }
        if (someInt == -1 & colorToHit_base != -1 & colorToHit_base == colorToHit)
            return;
        SetHitColor(someInt);
    }

    /// <summary>
    /// Any existing icon is destroyed first; asking for -1 when the colour is already -1 stops
    /// there, otherwise the new index is recorded and, unless it is -1, a fresh icon is created at
    /// the enemy and parented to it.
    /// </summary>
    public void SetHitColor(int someInt = -1)
    {
        if (ColorIcon != null)
            Destroy(ColorIcon);
        if (someInt == -1 & colorToHit == -1)
            return;

        colorToHit = someInt;
        if (someInt != -1)
        {
            ColorIcon = Instantiate(GameManager.Instance.colorsStates[colorToHit], transform.position, new Quaternion(0, 0, 0, 0));
            ColorIcon.transform.SetParent(this.transform);
        }
    }

    private GameObject ColorIcon { get; set; }

    #endregion

    public virtual void OnTriggerStay(Collider collider) { }

    #region buffs

    /// <summary>
    /// Only caches the HealthEnemy component; DoPoisonTimer deals damage through it, so this must
    /// run before poisonPower becomes non-zero.
    /// </summary>
    public void AddPoison_bg()
    {
        healthEnemy = GetComponent<HealthEnemy>();
    }

    public void AddFrost_bg()
    {
        // An enemy that moves without an agent (the bull) is not frozen by a buff.
        if (agent == null)
            return;
        // Speed 4 with frostKoef 0.5 gives an agent speed of 2 and half-speed animation.
        agent.speed = Parameters.Speed * State.frostKoef;
        m_Animator.speed = State.frostKoef;
        baseColor = new Color(0f, 0.9f, 1f, 1f);
        spriteRenderer.color = baseColor;
    }

    private HealthEnemy healthEnemy;

    /// <summary>
    /// Clears both buffs at once: white sprite, full speed and animation, frost and poison counters
    /// reset to their idle values.
    /// </summary>
    public void RemoveBufs()
    {
        baseColor = Color.white;
        spriteRenderer.color = baseColor;
        agent.speed = Parameters.Speed;
        State.frostTimer = 0f;
        State.frostKoef = 1f;
        m_Animator.speed = 1f;
        spriteRenderer.color = baseColor;

        State.poisonTimer = 0f;
        State.poisonPower =0;
        State.poisonSubTimer = 0f;
     
    }

    /// <summary>
    /// frostKoef 1 means not frozen; otherwise the timer counts down and, once it is not above
    /// zero, speed, animation and colour are restored on that frame.
    /// </summary>
    public void DoFrostTimer()
    {
        if (State.frostKoef == 1)
            return;

        if (State.frostTimer > 0f)
            State.frostTimer -= Time.deltaTime;
        else
        {

            baseColor = Color.white;
            spriteRenderer.color = baseColor;
            agent.speed = Parameters.Speed;
            State.frostTimer = 0f;
            State.frostKoef = 1f;
            m_Animator.speed = 1f;

        }


    }

    /// <summary>
    /// While poisoned, a damage tick with poisonPower fires every 0.5 s and flashes the sprite red,
    /// fading back toward baseColor in between. Starting from timer 2 and sub-timer 0, the first
    /// tick lands on the first frame and about four land in all; when the timer runs out the poison
    /// counters reset.
    /// </summary>
    public void DoPoisonTimer()
    {
        if (State.poisonPower == 0)
            return;

        if(State.poisonTimer > 0f)
        {
            State.poisonTimer -= Time.deltaTime;
            State.poisonSubTimer -= Time.deltaTime;

            if (State.poisonSubTimer < 0)
            {
                State.poisonSubTimer = 0.5f;
                healthEnemy.TakeDamageBg(State.poisonPower, Random.value, true);

                spriteRenderer.color = Color.red;

            }
            else
            {
                spriteRenderer.color = Color.Lerp(spriteRenderer.color, baseColor, Time.deltaTime * 10);

            }
        }
        else
        {
            spriteRenderer.color = baseColor;
            State.poisonTimer = 0f;
            State.poisonPower = 0;
            State.poisonSubTimer = 0f;
        }
    }

    #endregion

    protected bool ifTerritoryEnemy = false;

    public bool GetIfTerritoryEnemy()
    {
        return ifTerritoryEnemy;
    }

    /// <summary>
    /// Moves back to basePos, reboots health if the component exists, reinitialises the AI state,
    /// restores white and shows the cached shadow; buffs and status are left to the subclass.
    /// </summary>
    public virtual void Reboot()
    {
        transform.position = basePos;

        HealthEnemy health = GetComponent<HealthEnemy>();
        if (health != null)
        {
            health.Reboot();
        }

        State.Initialize();
        spriteRenderer.color = Color.white;

        if (gameObj_shadow != null)
            gameObj_shadow.SetActive(true);
    }

    public virtual bool CheckReactionOnHit()
    {
        return false;
    }

    public virtual void spawnSomeOnJump()
    {

    }

    public virtual void ShieldRestore()
    {

    }
}
