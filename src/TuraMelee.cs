/*
 * Controls a melee enemy's small hit collider and its spawn signal: Melee turns the collider on,
 * and EndMelee, through disableAllZones, turns it off again. The spawned handler, called from an
 * animation event, plays an optional effect and sound and then flags the parent controller's state
 * as spawned. Awake fetches the Animator and the controller from the parent object.
 */
using UnityEngine;

public class TuraMelee : EnemyMeleeBase
{
    public GameObject SpawnEffect;
    public GameObject MeleeColliderSmall;

    private int comboNum = 0;
    private bool canPressBut = true;
    private float PrepareToAttackTimer = 0;
    private Vector3 _newPosition = Vector3.zero;
    private Animator _animator;

    public override void Awake()
    {
        base.Awake();
        _animator = (Animator)GetComponent(typeof(Animator));
        // Needs a parent with an EnemyControllerBase, since spawned dereferences this field.
        _AIcontroller = (EnemyControllerBase)transform.parent.gameObject.GetComponent(typeof(EnemyControllerBase));
    }

    public override void Start()
    {
    }

    public override void Melee()
    {
        MeleeColliderSmall.SetActive(true);
    }

    // анимация удара подошла к концу
    public void EndMelee()
    {
        disableAllZones();
    }

    void AddShakeEvent()
    {
    }

    // метод реагирующий на событие из асет файла анимации
    // сигнализирует окончание спавна и готовность к полноценной деятельности
    private void spawned()
    {
        if (SpawnEffect != null) {
            Instantiate(SpawnEffect, transform.parent.transform.position, new Quaternion(0f, 0f, 0f, 0f));
            SoundManager.Instance.PlaySoundByName("snd_Spawn", transform.position);
        }
        // Runs even when SpawnEffect is null, so spawning still completes without the effect or
        // sound.
        _AIcontroller.State.IsSpawned = true;
    }

    public override void Update()
    {
    }

    public override void LateUpdate()
    {
    }

    public override void StartAttack()
    {
    }

    public override void disableAllZones()
    {
        MeleeColliderSmall.SetActive(false);
    }

    public override void stopCombo()
    {
    }

    public override void resetAttackState()
    {
    }

}
