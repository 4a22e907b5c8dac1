/*
 * A checkpoint that registers itself with GameManager at start and shows its not-found art. When a
 * collider on a CollisionMask layer that has a CanTakeDamage component enters, the first visit
 * plays a sound and refills the player's health. Every such entry then makes this the last point
 * in CheckPSystem, tells GameManager to deactivate portals, and activates this one. Unless
 * ifInvisible is set, the three art objects show one of the enabled, disabled or not-found states;
 * with it set, all three stay hidden.
 */
using UnityEngine;

[SelectionBase]
public class CheckPoint: MonoBehaviour {

    public bool ifChecked;
    /// <summary>
    /// Cleared by Start, SetNotChecked and Deactivate, and set only by Activate.
    /// </summary>
    bool ifActive;

    public LayerMask CollisionMask;

    public GameObject enableObj;
    public GameObject disableObj;
    public GameObject notFindObj;

    private bool ifWaitingForX;
    public bool ifInvisible;

    void Start()
    {

        GameManager.Instance.AddPortal(this);
        SetNotChecked();
        ifActive = false;
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        // While this checkpoint is active, re-entering does nothing, so the snapshot and portal
        // switch run once per activation.
        if (ifActive)
        {
            return;
        }
        // first we check if collision mask contains the game object we are currently hitting
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }

        CanTakeDamage damageComponent = collider.gameObject.GetComponent(typeof(CanTakeDamage)) as CanTakeDamage;

        if (damageComponent == null)
        {
            return;
        }

        // ifChecked is still false only on the first visit, so the sound and full heal happen
        // once.
        if (!ifChecked)
        {
            SoundManager.Instance.PlaySoundByName("snd_CheckPoint", gameObject.transform.position);


            GameManager.Instance.Player._HealthPlayer.AddAllHP();
        }


        ifChecked = true;
        CheckPSystem.Instance.SetLastPoint(this);

        // Runs before Activate, so this checkpoint is switched on after GameManager has dealt with
        // the portals.
        GameManager.Instance.DeactivatePortals();
        Activate();
    }

    public void DoIt()
    {

    }



    void OnTriggerExit(Collider collider)
    {
        // first we check if collision mask contains the game object we are currently hitting
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }
    }

    public void Deactivate()
    {
        // Already inactive means nothing to change, so the art is not toggled again.
        if (!ifActive)
        {
            return;
        }
        ifActive = false;

        if (ifInvisible)
        {
            HideArt();
            return;
        }

        enableObj.SetActive(false);
        disableObj.SetActive(true);
        notFindObj.SetActive(false);
    }

    public void Activate()
    {
        if (ifActive)
        {
            return;
        }
        ifActive = true;

        if (ifInvisible)
        {
            HideArt();
            return;
        }
        enableObj.SetActive(true);
        disableObj.SetActive(false);
        notFindObj.SetActive(false);
    }

    public void SetNotChecked()
    {
        ifActive = false;

        if (ifInvisible)
        {
            HideArt();
            return;
        }
        enableObj.SetActive(false);
        disableObj.SetActive(false);
        notFindObj.SetActive(true);
    }

    private void HideArt()
    {
        enableObj.SetActive(false);
        disableObj.SetActive(false);
        notFindObj.SetActive(false);
    }
}
