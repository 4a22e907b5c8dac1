/*
 * Base class for enemy melee behaviour in which every lifecycle and attack hook is an empty
 * virtual method for subclasses to fill in; the only working call forwards layer-sort toggling to
 * a TestScript on the same GameObject.
 */
using UnityEngine;

public class EnemyMeleeBase : MonoBehaviour
{
    [Range(0, 1.5f)]
    public float changeAttackSideAfter;
    public float changeAttackSideTimer { get; set; }
    public EnemyControllerBase _AIcontroller { get; set; }
    virtual public void Awake()
    {

    }
    public virtual void EnableLayerSort(bool someBool)
    {
        // Needs a TestScript on this GameObject; without one GetComponent returns null and this
        // call throws.
        GetComponent<TestScript>().EnableLayerSort(someBool);
    }
    virtual public void Start()
    {
        
    }

    virtual public void Melee()
    {

    }
    virtual public void stopAttackTimer()
    {

    }
    virtual public void startAttackTimer()
    {

    }
    virtual public void Update()
    {

    }
    virtual public void LateUpdate()
    {

    }
    virtual public void StartAttack()
    {

    }
    virtual public void disableAllZones()
    {


    }
    virtual public void stopCombo()
    {

    }
    virtual public void resetAttackState()
    {
        
    }

}
