/*
 * Trigger zone that registers itself with the game manager as the current interactive object while
 * a collider on an allowed layer is inside, and unregisters when it leaves. Entry and exit are
 * both ignored once the game is finished or the zone is unusable, so if a game ends while the
 * player is inside, RemoveInteractiveObject is the way to unregister. Start makes the zone usable
 * and unfinished. The game hooks are empty for subclasses to fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class MGZoneBase : MonoBehaviour
{
    public GameObject doorToOpen;//дверка, которую нужно открыть
    public LayerMask CollisionMask; //что может использовать эту зону.

    public bool isCanUse { get; set; } //Можно ли использовать зону
    public int totalSteps { get; set; }//Сколько шагов нужно сделать для успешного решения головоломки
    public bool ifGameFinished { get; set; }
    public virtual void Start()
    {
        isCanUse = true;
        ifGameFinished = false;
    }
    private void Update()
    {

    }
    //начать игру
    public virtual void StartGame()
    {

    }
    //перезапустить игру
    public virtual void RestartGame()
    {

    }
    public virtual void FreezeGame()
    {
        //остановить игру
    }
    public virtual void RebootGame()
    {
        //перезапустить игру
    }
    //можно использовать игровые объекты (вход в зону)
    public virtual void OnTriggerEnter(Collider collider)
    {
        if(ifGameFinished)
            return;
        if (!isCanUse)
            return;
        // Layer test: a collider on layer 8 passes only if bit 8 (value 256) is set in the mask;
        // << binds tighter than &, so this reads mask & (1 << layer).
        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
            return;
        GameManager.Instance.SetInteractiveObject(this);
    }
    //нельзя использовать игровые объекты (выход из зоны)
    public virtual void OnTriggerExit(Collider collider)
    {
        if (ifGameFinished)
            return;
        if (!isCanUse)
            return;
        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
            return;
        GameManager.Instance.RemoveInteractiveObject(this);
    }

    public virtual void RemoveInteractiveObject()
    {
        GameManager.Instance.RemoveInteractiveObject(this);
    }
    public virtual void DoIt()
    {
        
    }
    // InputController sends ReleaseIt when A is let go; here it has nothing to do.
    public virtual void ReleaseIt()
    {

    }
    //попадание
    public virtual bool HitFromObject(int objectNum, bool ifRightColor, bool ifLastColor = true)
    {
        return false;
    }
    public virtual void FinishGame()
    {
       
    }
    public virtual void DoSomeAfterBattle()
    {
       
    }
}
