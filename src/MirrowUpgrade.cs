/*
 * Runs a one-time pickup that gives weapon experience. When a collider on the masked layers that
 * carries a HealthPlayer enters the trigger, the object registers itself with GameManager as the
 * interactive object and shows its icon. DoIt starts a countdown of doTime seconds and spawns
 * power particles. If ReleaseIt runs or the player leaves before the countdown ends, the attempt
 * is cancelled. Otherwise TakeIt grants the experience, breaks the mirror, zooms the camera and
 * later disables the component. After that, ifUsed makes Update and both triggers do nothing.
 */
using UnityEngine;
using System.Collections;
using Com.LuisPedroFonseca.ProCamera2D;

public class MirrowUpgrade : MonoBehaviour {
    
    public LayerMask CollisionMask;
    /// <summary>
    /// True only between DoIt and the next ReleaseIt, trigger exit or TakeIt, and Update counts
    /// down only while it is true.
    /// </summary>
    bool inUse = false;
    public Animator iconAnima;
    public GameObject mirrowColor;
    public GameObject mirrowBroken;
    /// <summary>
    /// Set once in TakeIt and never cleared, so the pickup can be taken only once.
    /// </summary>
    bool ifUsed = false;
    /// <summary>
    /// The three flags are checked in the order green, blue, red, and the first true one wins:
    /// green gives weapon 1, blue gives 2 and red gives 0. If none is set, no experience is
    /// granted.
    /// </summary>
    public bool ifGreen;
    public bool ifBlue;
    public bool ifRed;

    public float doTime = 1;
    /// <summary>
    /// Reset to doTime in Start and on each DoIt, so every attempt starts from the full time, for
    /// example one second with the default.
    /// </summary>
    float doTimer = 1;

    public int expaNum = 60;

    public GameObject powerIn;
    public GameObject powerEnd;
    GameObject powerInObj;
    GameObject powerEndObj;
    public GameObject glichObj;
    public ProCamera2DTriggerZoom zoomObj;
    public GameObject EffectAfterTake;

    void Start()
    {
        glichObj.SetActive(false);
        zoomObj.TargetZoom = 1;

        mirrowBroken.SetActive(false);
        doTimer = doTime;
        iconAnima.gameObject.SetActive(false);
        iconAnima.SetBool("IfOn", false);
    }

    public virtual void ReleaseIt()
    {
        GameManager.Instance.Player.StartUpgradeGetAnima(false, false);
        inUse = false;
        GameManager.Instance.Player.BehaviorState.InDialogueZone = false;
        // Emission is turned off rather than the object destroyed, so particles already emitted
        // can fade out, while the end effect is removed at once.
        DisableEmission(powerInObj);
        Destroy(powerEndObj);
    }

    public virtual void DoIt()
    {
        GameManager.Instance.Player.StartUpgradeGetAnima(true, false);
        doTimer = doTime;
        inUse = true;
        GameManager.Instance.Player.BehaviorState.InDialogueZone = true;
        // Both effects spawn at the mirror and are then drawn above its colour sprite by
        // SetLayerLikeMe.
        powerInObj = Instantiate(powerIn, transform.position, powerIn.transform.localRotation);
        powerEndObj = Instantiate(powerEnd, transform.position, powerEnd.transform.localRotation);
        SetLayerLikeMe(powerInObj);
        SetLayerLikeMe(powerEndObj);
    }
    
    void Update()
    {
        if (ifUsed) return;
        if (inUse)
        {
            doTimer -= Time.deltaTime;
            // The check is for a value strictly below zero, so with doTime 1 the pickup fires on
            // the first frame after about one second has passed.
            if(doTimer < 0)
            {
                TakeIt();
            }
        }
    }
    void TakeIt()
    {
        SoundManager.Instance.PlaySoundByName("snd_getMirrow", transform.position);
        glichObj.SetActive(true);
        zoomObj.TargetZoom = 1.8f;
        GameManager.Instance.Player.StartUpgradeGetAnima(false, true);
        DisableEmission(powerInObj);
        ifUsed = true;
        // Unregistering here keeps the spent mirror from being picked as the interactive object
        // again.
        GameManager.Instance.RemoveInteractiveObject(this);
        inUse = false;
        iconAnima.SetBool("IfOn", false);
        mirrowBroken.SetActive(true);
        mirrowColor.SetActive(false);

        if(EffectAfterTake != null)
        {
            Instantiate(EffectAfterTake, transform.position, new Quaternion());
        }

        if (ifGreen)
        {
            GameManager.Instance.AddWeaponExpa(1, expaNum);
        }
        else if (ifBlue)
        {
            GameManager.Instance.AddWeaponExpa(2, expaNum);
        }
        else if (ifRed)
        {
            GameManager.Instance.AddWeaponExpa(0, expaNum);
        }

        // After 3.4 seconds the zoom returns to 1 and the component disables itself, which also
        // stops Update.
        StartCoroutine(EndUpgradeDisableEffects());
    }

    IEnumerator EndUpgradeDisableEffects()
    {
        yield return new WaitForSeconds(3.4f);
        zoomObj.TargetZoom = 1;
        enabled = false;
        yield break;
    }

    /// <summary>
    /// Turns off looping and emission on every particle system under the object, so no new
    /// particles appear while existing ones finish. A null object is ignored.
    /// </summary>
    void DisableEmission(GameObject someObj)
    {
        if (someObj == null) return;
        ParticleSystem[] emitts = someObj.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem emitt in emitts)
        {
            emitt.loop = false;
            var emission = emitt.emission;
            emission.enabled = false;
        }
    }

    /// <summary>
    /// Puts each particle renderer one sorting step above the mirror sprite, for example order 6
    /// when the sprite is at 5.
    /// </summary>
    void SetLayerLikeMe(GameObject someObj)
    {
        SpriteRenderer parentRend = mirrowColor.GetComponent<SpriteRenderer>();
        ParticleSystemRenderer[] rends = someObj.GetComponentsInChildren<ParticleSystemRenderer>();
        foreach (ParticleSystemRenderer rend in rends)
        {
            rend.sortingOrder = parentRend.sortingOrder + 1;
        }
    }

    // Собатие при входе в другой коллайдер
    public virtual void OnTriggerEnter(Collider collider)
    {
        if (ifUsed)
        {
            return;
        }
        //Если колайдии не с тем, что в маске
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }
        if (collider.gameObject.GetComponent(typeof(HealthPlayer)) == null)
        {
            return;
        }
        GameManager.Instance.SetInteractiveObject(this);
        iconAnima.gameObject.SetActive(true);
        iconAnima.SetBool("IfOn", true);
    }

    //Собатие при выхода в другой коллайдер
    public virtual void OnTriggerExit(Collider collider)
    {
        if (ifUsed)
        {
            return;
        }
        //Если колайдии не с тем, что в маске
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }
        if (collider.gameObject.GetComponent(typeof(HealthPlayer)) == null)
        {
            return;
        }
        // Leaving mid-countdown cancels the pickup in the same way as ReleaseIt. The icon is
        // switched off through the animator, and its GameObject stays active.
        GameManager.Instance.RemoveInteractiveObject(this);
        inUse = false;
        iconAnima.SetBool("IfOn", false);
        GameManager.Instance.Player.StartUpgradeGetAnima(false, false);
        GameManager.Instance.Player.BehaviorState.InDialogueZone = false;
        if (powerInObj != null)
        {
            DisableEmission(powerInObj);
        }
        if (powerEndObj != null)
        {
            Destroy(powerEndObj);
        }

    }

}
