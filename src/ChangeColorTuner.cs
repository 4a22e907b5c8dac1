/*
 * A hittable pillar that starts passable, rises into a solid navmesh obstacle in Start, and when
 * struck recolours the current dream room and drops out of play. Its animator state is pushed from
 * upState every LateUpdate, so UpIt and TakeDamage only need to change the field.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Assertions;


public class ChangeColorTuner : MGHitObject, CanTakeDamage
{
	private CapsuleCollider capCollider;
	private UnityEngine.AI.NavMeshObstacle navMesh;

	private int upState = 0;
	private int rulesColor = 0;

	public int changeColorTo = -1;

	private void Awake()
	{
		capCollider = GetComponent<CapsuleCollider>();
		capCollider.isTrigger = true;

		navMesh = GetComponent<UnityEngine.AI.NavMeshObstacle>();
		navMesh.enabled = false;
	}


	// Start is called before the first frame update
	private void Start()
	{
		UpIt();
	}


	private void LateUpdate()
	{
		anima.SetInteger("stateUP", upState);
	}


	public void UpIt()
	{
		upState = 1;

		capCollider.isTrigger = false;
		navMesh.enabled = true;
	}

	public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost=false)
	{
		((DreamRoomManager)GameManager.Instance.roomManager).ChangeRoomColor(changeColorTo);
		upState = -1;

		capCollider.isTrigger = true;
		capCollider.enabled = false;
		navMesh.enabled = false;

		return (true);
	}


	public override bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber=false)
	{
		return (false);
	}


	public void DoMove(int someInt)
	{
		rulesColor = someInt;
		// The trigger name is the number itself, so DoMove(2) fires trigger "2".
		anima.SetTrigger(someInt.ToString());
	}

	public void ResetAllStates()
	{
	}
}
