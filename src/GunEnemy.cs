/*
 * A turret enemy that never moves (agent speed 0). While the player is within distanceToAttack it
 * counts fireTimer down and spawns a bullet prefab, aimed at the player or along axes scaled by
 * vecHV. A hit pushes the next shot back, DoDeath removes it from the room manager and disables
 * its collider, and Reboot undoes that only for a spawned turret.
 */
using UnityEngine;
using UnityEngine.AI;


public class GunEnemy : EnemyControllerBase
{
   public GameObject bullet;

    public float fireTime =2;
    private float fireTimer = 0;
    public bool ifFireToPlayer;
    public Vector2 vecHV = Vector2.one;

    public float distanceToAttack = 10;

    float _distance;

    public override void Awake() {
        base.Awake();

        agent = GetComponent<NavMeshAgent>();
        // IsSpawned starts false, and HealthEnemy.TakeDamage rejects every hit until it becomes
        // true.
        State.Initialize();
        State.AIStatus = "BackFromPlayer";
        agent.speed = 0;
        State.IsSpawned = false;
    } 
    public override void Start() { 
        // The timer only counts down while the player is in range, so the first shot comes after
        // fireTime seconds spent in range.
        fireTimer = fireTime;
    }

    public override bool CheckIfNoEnemyCount() {
        return true;
    }
    
    public override void DoDeath() {
        // The guard stops a second call from removing the turret from the room again.
        if (isDead) {
            return;
        }
        RemoveBufs();
        isDead = true;
        State.isDead = true;
        GameManager.Instance.roomManager.RemoveEnemy(this);
        GetComponent<CapsuleCollider>().enabled = false;
        base.DoDeath();
    }
    public override void GetDemage() {
        // A hit sets a double delay: with fireTime 2, the next shot comes after 4 seconds in
        // range.
        fireTimer = fireTime*2;
        m_Animator.SetTrigger("IsGettingDemage");
        SoundManager.Instance.PlaySoundByName("snd_BigHeadGetHit",  transform.position);
    }


    public override void Update() {
        if (isPaused) {
            return;
        }

        // A dead turret skips base.Update and only keeps its melee state reset and its state
        // machine in the death states.
        if (isDead) {
            _EnemyMelee.resetAttackState();
            State.ToDeathStates();
            return;
        }
        base.Update();
        // base.Update can kill the enemy, so the check is repeated before aiming.
        if (isDead) {
            return;
        }
        _distance = (GameManager.Instance.Player.transform.position - transform.position).magnitude;
        if (_distance > distanceToAttack) {
            return;
        }

        fireTimer-=Time.deltaTime;
        if(fireTimer<0)
        {
            // The timer resets to a full fireTime, so any frame overshoot below zero is dropped.
            fireTimer = fireTime;
            AddBullet();

        }

    }
    public override void LateUpdate() {
    }
    
    void AddBullet()
	{
		GameObject _bullet = Instantiate(bullet, transform.position, new Quaternion(0, 0, 0, 0));
		Vector3 bulletTarget = (GameManager.Instance.Player.transform.position - transform.position).normalized;
        if(!ifFireToPlayer)
        {
            // y is zeroed and x and z are scaled, so vecHV (1,0) fires along x only, toward the
            // player's side, after the vector is renormalized below.
            bulletTarget = new Vector3(bulletTarget.x* vecHV.x, 0, bulletTarget.z* vecHV.y);
        }
        _bullet.GetComponent<BaseMagic>().velosity = bulletTarget.normalized;
    }

    public override void Reboot() {
        // Only a spawned turret is restored; this undoes DoDeath.
        if (State == null || !State.IsSpawned) {
            return;
        }
        base.Reboot();
        isDead = false;
        State.isDead = false;
        GetComponent<CapsuleCollider>().enabled = true;
        RemoveBufs();
    }
}
