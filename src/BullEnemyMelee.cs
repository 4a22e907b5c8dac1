/*
 * Runs the bull's single-hit swing for the parent EnemyControllerBase. The controller calls Melee
 * on every Attack frame, and a non-zero combo count blocks repeats. StartAttack marks the attack,
 * spends stamina and sets the combo number the animator reads. HitStartEvent and HitEndEvent open
 * and close the hit collider and spawn the slash and dust. endOfCut clears the combo and hands
 * control back through AfterAttack.
 */
using UnityEngine;

public class BullEnemyMelee : EnemyMeleeBase
{
    [SerializeField]
    public GameObject MeleeColliderSmall;

    private int comboNum;
    private float PrepareToAttackTimer;

    private Animator _animator;
    private bool canPressBut = true;

    
    private Vector3 _newPosition = Vector3.zero;

    public override void Awake()
    {
        base.Awake();
        _animator = GetComponent<Animator>();
        // The controller must sit on the direct parent object.
        _AIcontroller = transform.parent.gameObject.GetComponent<EnemyControllerBase>();
    }

    public override void Start()
    {
        if (MeleeColliderSmall != null)
        {
            disableAllZones();
        }
    }

    public override void Melee()
    {
        // A new swing starts only when no combo is running, so repeated calls are ignored until
        // stopCombo resets comboNum.
        if (comboNum == 0)
        {
            disableAllZones();
            StartAttack();
        }
    }

    void AddShakeEvent()
    {
        EnemyWeapon ew = MeleeColliderSmall.GetComponent<EnemyWeapon>();
        GameManager.Instance.Camera.addShake("redHit");
    }

    void AddStep()
    {
        // Pushes the controller along its _direction by the weapon's RushFrontForce.
        _AIcontroller.addImpulse(MeleeColliderSmall.GetComponent<EnemyWeapon>().RushFrontForce * _AIcontroller._direction);
    }

    void changeDirection()
    {
        _AIcontroller.GetDirection();
        _AIcontroller.flip();
    }

    /// <summary>
    /// Enables the hit collider aimed along the controller's _direction and places the slash 0.4
    /// units ahead of the parent at ground height. The slash's child is turned 90 degrees on X and
    /// to the weapon's TargetAngle. The dust takes that child's position and this object's X scale,
    /// so it faces the same way.
    /// </summary>
    void HitStartEvent()
    {
        changeAttackSideTimer = -1;
        MeleeColliderSmall.SetActive(true);
        GameObject instantiatedSlash, instantiatedDust;
        EnemyWeapon ew = MeleeColliderSmall.GetComponent<EnemyWeapon>();
        
        ew.RotateBullet(_AIcontroller._direction);
        
        Vector3 positionForSwing = transform.parent.transform.position + _AIcontroller._direction * 0.4f;
        positionForSwing.y = 0;

        instantiatedSlash = GameObject.Instantiate(ew.SlashEffect, positionForSwing, new Quaternion(0, 0, 0, 0));


        ChildRotator cr = instantiatedSlash.GetComponent<ChildRotator>();
        cr.childToRotate.transform.rotation = new Quaternion(0, 0, 0, 0);
        cr.childToRotate.transform.Rotate(90, ew.TargetAngle, 0);

        instantiatedDust = GameObject.Instantiate(ew.DustEffect, cr.childToRotate.transform.position, new Quaternion(0, 0, 0, 0));
        instantiatedDust.transform.localScale = new Vector3(transform.localScale.x, 1, 1);
    }

    void HitEndEvent()
    {
        disableAllZones();
    }

    void endOfCut()
    {
        // Ending the swing makes AfterAttack put the controller into Waiting with a pause before
        // its next decision.
        canPressBut = false;
        stopCombo();
        _AIcontroller.AfterAttack();
    }

    void getUp()
    {
        _AIcontroller.State.IsStanned = false;
        _AIcontroller.State.IsShocked = false;
    }

    void spawned()
    {
        _AIcontroller.State.IsSpawned = true;
    }

    public override void stopAttackTimer()
    {
        // Ignored during an attack unless the enemy is shocked; otherwise the combo and timer are
        // cleared.
        if (_AIcontroller.State.MeleeAttacking && !_AIcontroller.State.IsShocked)
        {
            return;
        }
        stopCombo();
        PrepareToAttackTimer = 0;
    }

    public override void startAttackTimer()
    {
        if (_AIcontroller.State.MeleeAttacking)
        {
            return;
        }
        _AIcontroller.State.IsPreparingToAttack = true;
    }

    public override void Update()
    {
        base.Update();


    }

    public override void LateUpdate()
    {

    }

    public override void StartAttack()
    {
        _AIcontroller.State.MeleeAttacking = true;

        _AIcontroller.checkIfHasStamina(MeleeColliderSmall.GetComponent<EnemyWeapon>().StaminaCost);
        comboNum++;

        _AIcontroller.State.ComboNum = comboNum;
        changeAttackSideTimer = changeAttackSideAfter;
    }

    public override void disableAllZones()
    {
        MeleeColliderSmall.SetActive(false);
    }

    public override void stopCombo()
    {
        _AIcontroller.State.IsPreparingToAttack = false;
        _AIcontroller.State.MeleeAttacking = false;
        comboNum = 0;
        disableAllZones();
        _AIcontroller.State.ComboNum = 0;
    }

    public override void resetAttackState()
    {
        // Full reset used on death: closes the hit zone and clears the combo, preparation flags
        // and timer.
        disableAllZones();
        stopCombo();
        canPressBut = true;
        _AIcontroller.State.IsPreparingToAttack = false;
        PrepareToAttackTimer = 0;
    }
}
