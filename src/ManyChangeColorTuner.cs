/*
 * One of several pillars in a room. It rises on Start, and a hit sends HitOne to its parent, which
 * counts the pillars down. The hit then lowers the pillar and disables its collider and navmesh
 * obstacle, so it stops blocking movement.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class ManyChangeColorTuner : MGHitObject, CanTakeDamage
{
    /// <summary>
    /// Not read in this class; the parent's own changeColorTo picks the colour.
    /// </summary>
    public int changeColorTo = -1;//цвет на который меняется комната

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

        // Any damage value counts; the parent recolours the room once every pillar has reported.
        transform.parent.SendMessage("HitOne");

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
