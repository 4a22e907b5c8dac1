/*
 * Empty virtual hooks that boss controllers override, so callers can start, advance or damage any
 * boss.
 */
using UnityEngine;

public class BossControllerBase : MonoBehaviour {

    public BossControllerBase()
    {

    }
    //base functions___________________________
    public virtual void StartBoss()
    {

    }

    public virtual void StartNextFaza(int someFaza, bool someIfNew)
    {

    }

    public virtual void GetDamage(int someDamage)
    {

    }
}
