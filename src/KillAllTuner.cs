/*
 * Pillar that rises on Start by turning into a solid collider and navmesh obstacle. Any hit tells
 * its parent to run KillAllAndOpenRoom, then drops the pillar by disabling its collider and
 * obstacle. LateUpdate writes upState to the animator's stateUP every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class KillAllTuner : MGHitObject, CanTakeDamage
{
    CapsuleCollider capCollider;
    NavMeshObstacle navMesh;

    int upState = 0;
    int rulesColor = 0;
    void Awake()
    {
        capCollider = GetComponent<CapsuleCollider>();
        capCollider.isTrigger = true;
        navMesh = GetComponent<NavMeshObstacle>();
        navMesh.enabled = false;
    }
    void Start()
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
    //общий урон
    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {


        // Damage, colour and attack id are ignored; any call triggers the room.
        transform.parent.SendMessage("KillAllAndOpenRoom");

        upState = -1;
        capCollider.isTrigger = true;
        capCollider.enabled = false;
        navMesh.enabled = false;
        return true;
    }
    //какой-либо урон
    public override bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false)
    {

        return false;
    }

    public void DoMove(int someInt)
    {
        rulesColor = someInt;
        anima.SetTrigger(someInt.ToString());
    }
    public void ResetAllStates()
    {
    }
}
