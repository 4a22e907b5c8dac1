/*
 * Runs the swing of a melee enemy from a child object and drives the controller found on its
 * parent. The controller's Attack status calls Melee, which starts a one-step combo, spends
 * stamina and arms changeAttackSideTimer. The private methods then open the hit collider with
 * slash effects and close it, and endOfCut resets the combo and hands control back through
 * AfterAttack. spawned lets the enemy start acting, and Update re-aims once before the hit and
 * leaves trail effects.
 */
using UnityEngine;

public class EnemyMelee : EnemyMeleeBase
{
    public GameObject SpawnEffect;

    public GameObject MeleeColliderSmall;
    public GameObject MeleeColliderMedium;
    public GameObject MeleeColliderLarge;

    protected bool canPressBut = true;

    protected int comboNum = 0;

    protected float PrepareToAttackTimer = 0;

    private Vector3 _newPosition = Vector3.zero;

    protected Animator _animator;

    public GameObject weaponTale;

    public float TaleTime = 1;
    protected float TaleTimer;

    #region FollowParent
    public override void Awake()
    {
        base.Awake();
        TaleTimer = TaleTime;
        _animator = GetComponent<Animator>();
        // The parent must carry an EnemyControllerBase, because every method here reads or writes
        // its State.
        _AIcontroller = transform.parent.gameObject.GetComponent<EnemyControllerBase>();
    }

    public override void Start()
    {
        if (MeleeColliderSmall != null) disableAllZones();
    }
    #endregion

    #region BaseFunctions
    public override void Melee()
    {
        // A swing starts only when no combo is running, so repeated calls have no effect until
        // stopCombo.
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
        // Pushes the enemy forward along its facing with the weapon's RushFrontForce, through the
        // controller's impulse.
        _AIcontroller.addImpulse(MeleeColliderSmall.GetComponent<EnemyWeapon>().RushFrontForce * _AIcontroller._direction);
    }

    public virtual void changeDirection()
    {
        _AIcontroller.GetDirection();
        _AIcontroller.flip();
    }

    private void PreAttackEffect()
    {
        var weapon = MeleeColliderSmall.GetComponent<EnemyWeapon>();
        Instantiate(weapon.PreAttackEffect, transform.parent.transform.position, weapon.SlashEffect.transform.rotation);
    }

    private void HitStartEvent()
    {
        // Setting -1 stops Update from re-aiming once the hit has begun.
        changeAttackSideTimer = -1;

        MeleeColliderSmall.SetActive(true);
        SoundManager.Instance.PlaySoundByName("snd_BigHeadAttack", transform.position);

        var weapon = MeleeColliderSmall.GetComponent<EnemyWeapon>();
        weapon.RotateBullet(_AIcontroller._direction);

        // Slash effects spawn 0.4 units ahead of the enemy, at ground height.
        Vector3 pos = transform.parent.transform.position + _AIcontroller._direction * .4f;
        pos.y = 0;
        var effect = Instantiate(weapon.SlashEffect, pos, weapon.SlashEffect.transform.rotation);
        var cr = effect.GetComponent<ChildRotator>();

        if (cr != null)
        {
            cr.childToRotate.transform.rotation = new Quaternion(0, 0, 0, 0);
            cr.childToRotate.transform.Rotate(90f, weapon.TargetAngle, 0f);
        }

        if (weapon.SlashSpawnEffect != null)
        {
            Instantiate(weapon.SlashSpawnEffect, pos, new Quaternion(0, 0, 0, 0));
        }

        if (weapon.DustEffect != null)
        {
            GameObject dust = Instantiate(weapon.DustEffect, cr != null ? cr.childToRotate.transform.position : pos, new Quaternion(0, 0, 0, 0));
            // The dust is mirrored to match this object's x scale.
            dust.transform.localScale = new Vector3(transform.localScale.x, 1, 1);
        }
    }

    private void HitEndEvent()
    {
        disableAllZones();
    }

    private void endOfCut()
    {
        canPressBut = false;
        stopCombo();
        _AIcontroller.AfterAttack();
    }

    private void getUp()
    {

        // A frozen enemy stays down, so stun and shock clear only when it is not frozen.
        if (_AIcontroller.State.IfFrost) return;

        _AIcontroller.State.IsStanned = false;
        _AIcontroller.State.IsShocked = false;
    }

    private void spawned()
    {
        if (SpawnEffect != null)
        {
            Instantiate(SpawnEffect, transform.parent.transform.position, new Quaternion(0, 0, 0, 0));
            // The spawn sound is skipped for enemies idling on territory.
            if (_AIcontroller.State.AIStatus != "OnTerritory") SoundManager.Instance.PlaySoundByName("snd_Spawn", transform.position);
        }
        // Until this runs, the controller's Update makes no decisions.
        _AIcontroller.State.IsSpawned = true;
    }

    public override void stopAttackTimer()
    {
        // Ignored during a running attack unless the enemy is shocked.
        if (_AIcontroller.State.MeleeAttacking && _AIcontroller.State.IsShocked == false) return;

        stopCombo();
        PrepareToAttackTimer = 0;
    }

    public override void startAttackTimer()
    {
        if (_AIcontroller.State.MeleeAttacking) return;
        _AIcontroller.State.IsPreparingToAttack = true;
    }
    #endregion

    #region CoreMethods
    public override void Update()
    {
        base.Update();

        if (_AIcontroller.State.isDead) return;

        // Between StartAttack and the hit, the timer counts down from changeAttackSideAfter. When
        // it runs out while the hit collider is still inactive, the enemy re-aims once.
        if (_AIcontroller.State.MeleeAttacking && changeAttackSideTimer >= 0)
        {
            changeAttackSideTimer -= Time.deltaTime;
            if (changeAttackSideTimer < 0f && !MeleeColliderSmall.activeSelf) changeDirection();
        }

        // Trails spawn at ground level every 1 to 1.5 times TaleTime while the enemy is neither
        // idling on territory nor frozen, shocked or stunned.
        if (weaponTale != null & (_AIcontroller.State.AIStatus != "OnTerritory") & !_AIcontroller.State.IfFrost & !_AIcontroller.State.IsShocked & !_AIcontroller.State.IsStanned)
        {
            TaleTimer -= Time.deltaTime;
            if (TaleTimer < 0)
            {
                TaleTimer = TaleTime * Random.Range(1f, 1.5f);
                Vector3 pos = transform.parent.transform.position;
                pos.y = 0;
                Instantiate(weaponTale, pos, new Quaternion(0, 0, 0, 0));
            }
        }
    }

    public override void LateUpdate()
    {
    }

    public override void StartAttack()
    {
        _AIcontroller.State.MeleeAttacking = true;
        // Stamina is spent as the swing starts, and the returned value is ignored.
        _AIcontroller.checkIfHasStamina(MeleeColliderSmall.GetComponent<EnemyWeapon>().StaminaCost);

        comboNum++;
        _AIcontroller.State.ComboNum = comboNum;

        changeAttackSideTimer = changeAttackSideAfter;
    }

    public override void disableAllZones()
    {
        // Colliders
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

    /// <summary>
    /// The full reset used on death and every frame while dead; it also sets canPressBut back to
    /// true.
    /// </summary>
    public override void resetAttackState()
    {
        disableAllZones();
        stopCombo();
        canPressBut = true;
        _AIcontroller.State.IsPreparingToAttack = false;
        PrepareToAttackTimer = 0;
    }

    private void spawnSomeOnJump()
    {
        _AIcontroller.spawnSomeOnJump();
    }
    #endregion
}
