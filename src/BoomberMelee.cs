/*
 * Runs the attack side of the enemy from a child object of its controller, throwing up to three
 * bombs per combo. StartAttack drains stamina, bumps the combo counter and starts a countdown. In
 * Update, the end of that countdown turns the enemy and spawns a warning effect. HitStartEvent
 * throws the bomb, NextAttack chains the next attack or ends the combo after the third, and
 * endOfCut hands control back through AfterAttack.
 */
using UnityEngine;

public class BoomberMelee : EnemyMeleeBase
{
    public GameObject SpawnEffect;
    public GameObject Magic;
    public GameObject MagicPrepare;
    /// <summary>
    /// Zero means no combo is running; it is mirrored into State.ComboNum for the animator.
    /// </summary>
    private int comboNum = 0;

    float PrepareToAttackTimer = 0f;

    Animator _animator;

    bool canPressBut = true;

    public int staminaCost = 30;

    int laserRotateSide = 1;

    Vector3 _newPosition = Vector3.zero;


    public override void Awake()
    {
        base.Awake();
        _animator = GetComponent<Animator>();

        // The controller is looked up on the parent, so this must be a direct child of it.
        _AIcontroller = transform.parent.gameObject.GetComponent<EnemyControllerBase>();
    }
    public override void Start() { }
    public override void Melee()
    {
        // Repeated calls during a combo are ignored.
        if (comboNum == 0)
        {
            disableAllZones();
            StartAttack();
        }
    }
    private void AddShakeEvent()
    {
    }
    private void AddStep()
    {
    }
    private void HitStartEvent()
    {
        // A negative timer stops the warning countdown in Update for this attack.
        changeAttackSideTimer = -1f;

        ThrowBomb();
        SoundManager.Instance.PlaySoundByName("snd_LaserHeadAttack", transform.position);
    }
    private void NextAttack()
    {

        // After the third attack the combo stops and the controller returns to OutOfPlayer.
        if (comboNum > 2)
        {
            stopCombo();
            (_AIcontroller as BoomberController).EndCombo();
        }
        else
        {
            _AIcontroller.State.isAfterAttack = false;
            StartAttack();
        }
    }
    void ThrowBomb()
    {
        // The bomb is parented to the controller's parent and pushed along the unnormalized offset
        // toward the player.
        GameObject magic = Instantiate(Magic, transform.position, new Quaternion(0, 0, 0, 0), transform.parent.parent);
        GarpunBomb magicScript = magic.GetComponent<GarpunBomb>();

        magicScript.addForce(GameManager.Instance.Player.transform.position - transform.position);
    }
    private void HitEndEvent()
    {
        disableAllZones();
    }
    private void endOfCut()
    {
        canPressBut = false;
        _AIcontroller.State.IsPreparingToAttack = false;
        _AIcontroller.State.MeleeAttacking = false;
        _AIcontroller.AfterAttack();
    }

    private void getUp()
    {
        // A frozen enemy stays stunned.
        if (_AIcontroller.State.IfFrost)
            return;

        _AIcontroller.State.IsStanned = false;
        _AIcontroller.State.IsShocked = false;
    }
    private void spawned()
    {
        if (SpawnEffect != null)
        {
            Instantiate(SpawnEffect, transform.parent.transform.position, new Quaternion(0f, 0f, 0f, 0f));
            if (_AIcontroller.State.AIStatus != "OnTerritory")
            {
                SoundManager.Instance.PlaySoundByName("snd_Spawn", transform.position);
            }
        }
        _AIcontroller.State.IsSpawned = true;
    }

    public override void stopAttackTimer()
    {
        if (_AIcontroller.State.MeleeAttacking && !_AIcontroller.State.IsShocked)
            return;
    }
    public override void startAttackTimer()
    {
        // Does nothing while an attack is already running.
        if (_AIcontroller.State.MeleeAttacking)
            return;

        _AIcontroller.State.IsPreparingToAttack = true;
    }
    void changeDirection()
    {
        _AIcontroller.GetDirection();
        _AIcontroller.flip();
    }
    public override void Update()
    {
        base.Update();
        // When the countdown crosses zero, the enemy re-aims and a warning effect appears.
        // Vector3.Angle is unsigned (0 to 180), so it is negated for positive Z, e.g. a direction
        // of (0,0,1) gives -90.
        if (_AIcontroller.State.MeleeAttacking && changeAttackSideTimer >= 0f)
        {
            changeAttackSideTimer -= Time.deltaTime;
            if (changeAttackSideTimer < 0f)
            {
                changeDirection();
                GameObject magic = Instantiate(MagicPrepare, transform.parent.transform.position, new Quaternion(0, 0, 0, 0));

                float angle = Vector3.Angle(new Vector3(1f, 0f, 0f), _AIcontroller._direction);

                if (_AIcontroller._direction.z > 0)
                    angle = -angle;

                magic.transform.Rotate(90, angle + 90, 0);
                SoundManager.Instance.PlaySoundByName("snd_LaserHeadPreAttack", transform.position);
            }
        }
    }

    public override void LateUpdate()
    {
    }
    public override void StartAttack()
    {
        _AIcontroller.State.MeleeAttacking = true;
        // Each attack charges 100 stamina, emptying it so regeneration starts over.
        _AIcontroller.checkIfHasStamina(100);

        comboNum++;
        _AIcontroller.State.ComboNum = comboNum;
        changeAttackSideTimer = changeAttackSideAfter;
    }

    public override void stopCombo()
    {
        _AIcontroller.State.IsPreparingToAttack = false;
        _AIcontroller.State.MeleeAttacking = false;
        comboNum = 0;
        _AIcontroller.State.ComboNum = 0;
        disableAllZones();
    }
    public override void resetAttackState()
    {
        // Unlike stopCombo, this also re-enables button input and zeroes the preparation timer.
        stopCombo();
        canPressBut = true;

        _AIcontroller.State.IsPreparingToAttack = false;

        PrepareToAttackTimer = 0f;
    }
    public override void disableAllZones()
    {
    }
}
