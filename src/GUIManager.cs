/*
 * Singleton that opens and closes the game's UI screens as children of its own transform. Most Add
 * methods call CloseAll first so that one screen shows at a time, then instantiate a prefab, keep
 * it in a property and give its first button EventSystem focus. Screens that take over input call
 * Player.OnConversationStart, and CloseAll undoes this with OnConversationEnd and a time scale
 * reset. The upgrade screen also stops time. QTE overlays and the boss health bar are tracked
 * apart from CloseAll, and a checkpoint icon flashes for two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PixelCrushers.DialogueSystem;

public class GUIManager : MonoBehaviour
{
    private static GUIManager _instance;
    public EventSystem eventSystem;
    public GameObject giu_HP;
    public GameObject giu_money;
    public GameObject restartScr_obj;
    public GameObject pauseScr_obj;
    public GameObject upgradeScr_obj;
    public GameObject finalScr_obj;
    public GameObject mobileScr_obj;
    public GameObject bossHp_obj;

    public GameObject folder;
    public Text LogField;

    [Space(5)]
    public GameObject checkPointIcon;

    public RestartScreen restartScr { get; set; }
    public PauseScreen pauseScr { get; set; }
    public UpgInvParentScreen upgradeScr { get; set; }
    public FinalScreen finalScr { get; set; }
    public MobileUI mobileScr { get; set; }

    public Qte QteScr { get; set; }
    public GameObject QteBigAnima { get; set; }
    public BossHp bossHp { get; set; }
    public GameObject popUpScr { get; set; }
    /// <summary>
    /// Found by a scene search on first use and cached. If no GUIManager exists the result is null,
    /// and the search repeats on the next access.
    /// </summary>
    public static GUIManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GUIManager>();
            }

            return _instance;
        }
    }
    void Awake()
    {
        checkPointIcon.SetActive(false);
        // Replaces any inspector value with the EventSystem found in the scene.
        eventSystem = FindObjectOfType<EventSystem>();
    }

    public void ShowCheckPointIcon()
    {
        checkPointIcon.SetActive(true);
        // Each call starts its own two-second timer. A second call within that time is hidden by
        // the first timer, not its own.
        StartCoroutine(CheckPointIcon_showing());
    }
    IEnumerator CheckPointIcon_showing()
    {
        yield return new WaitForSeconds(2);
        checkPointIcon.SetActive(false);
    }
    /// <summary>
    /// Destroy takes effect at the end of the frame, after which Unity's null check on these
    /// properties is true. That is what lets the toggle methods open a screen again later. The
    /// pause screen is the only one closed here without calling OnConversationEnd.
    /// </summary>
    public void CloseAll()
    {
        if (popUpScr != null)
        {
            Destroy(popUpScr);
            GameManager.Instance.Player.OnConversationEnd(null);
        }
        if (pauseScr != null)
        {
            Destroy(pauseScr.gameObject);
        }
        if (restartScr != null)
        {
            Destroy(restartScr.gameObject);
            GameManager.Instance.Player.OnConversationEnd(null);
        }
        if (upgradeScr != null)
        {
            Destroy(upgradeScr.gameObject);
            GameManager.Instance.Player.OnConversationEnd(null);
            GameManager.Instance.ResetTimeScale();
            GameManager.Instance.Paused = false;
        }
        if (finalScr != null)
        {
            Destroy(finalScr.gameObject);
            GameManager.Instance.Player.OnConversationEnd(null);
        }
        if (mobileScr != null)
        {
            Destroy(mobileScr.gameObject);
            GameManager.Instance.Player.OnConversationEnd(null);
        }

        // Runs even when nothing was open, so any call resets time scale.
        GameManager.Instance.ResetTimeScale();
    }
    /// <summary>
    /// Toggle: if a popup already exists, CloseAll destroys it and nothing new opens.
    /// </summary>
    public void AddPopUpScreen(GameObject somePopUpObj)
    {
        if (popUpScr == null)
        {
            CloseAll();
            // Called after CloseAll, because CloseAll's OnConversationEnd calls would otherwise
            // undo this start.
            GameManager.Instance.Player.OnConversationStart(transform);
            popUpScr = Instantiate(somePopUpObj, Vector3.zero, transform.rotation);
            popUpScr.gameObject.transform.SetParent(transform, false);
        }
        else
        {
            CloseAll();
        }
    }
    public void AddRemoveUpgradeScreen()
    {
        if (upgradeScr == null)
        {
            CloseAll();
            GameManager.Instance.Player.OnConversationStart(transform);
            upgradeScr = Instantiate(upgradeScr_obj, Vector3.zero, transform.rotation).GetComponent<UpgInvParentScreen>();
            upgradeScr.gameObject.transform.SetParent(transform, false);

            // Must follow CloseAll, which ends by resetting time scale and would otherwise cancel
            // the pause.
            GameManager.Instance.SetTimeScale(0);
            GameManager.Instance.Paused = true;
        }
        else
        {
            CloseAll();
        }
    }
    /// <summary>
    /// Only valid while the upgrade screen is open. Otherwise upgradeScr is null and the call
    /// throws.
    /// </summary>
    public void SendUpgradeScrCommands(string someStr)
    {
        upgradeScr.SendCommand(someStr);
    }
    /// <summary>
    /// The shop is the upgrade menu, where money buys attack experience: a toggle like
    /// AddRemoveUpgradeScreen. The trader is not needed to open it.
    /// </summary>
    public void AddRemoveShop(GameObject someTrader = null)
    {
        AddRemoveUpgradeScreen();
    }
    public void AddLog(string someStr)
    {
    }
    public void AddRemoveInventory()
    {
    }
    /// <summary>
    /// Does nothing if a restart screen is already open. Unlike the upgrade and mobile screens, it
    /// does not start a player conversation.
    /// </summary>
    public void AddRestartScren()
    {
        if (restartScr == null)
        {
            CloseAll();
            restartScr = Instantiate(restartScr_obj, Vector3.zero, transform.rotation).GetComponent<RestartScreen>();
            restartScr.gameObject.transform.SetParent(transform, false);

            // Focuses the first button so keyboard or gamepad navigation starts there.
            eventSystem.SetSelectedGameObject(restartScr.FirstBut);
        }
    }
    public void AddFinalScreen()
    {
        if (finalScr == null)
        {
            CloseAll();
            finalScr = Instantiate(finalScr_obj, Vector3.zero, transform.rotation).GetComponent<FinalScreen>();
            finalScr.gameObject.transform.SetParent(transform, false);

            eventSystem.SetSelectedGameObject(finalScr.FirstBut);
        }
    }

    public void MobileGoBack()
    {
        if (mobileScr != null) mobileScr.GoBack();
    }
    public void AddMobileScreen()
    {
        if (mobileScr == null)
        {
            CloseAll();
            GameManager.Instance.Player.OnConversationStart(transform);
            // With worldPositionStays false, the (-400, 0, 0) spawn position becomes the local
            // offset inside this transform. The boss bar's (318, 84) works the same way.
            mobileScr = Instantiate(mobileScr_obj, new Vector3(-400, 0, 0), transform.rotation).GetComponent<MobileUI>();
            mobileScr.gameObject.transform.SetParent(transform, false);

            eventSystem.SetSelectedGameObject(mobileScr.FirstBut);
        }
    }

    public void AddPauseScren()
    {
        if (pauseScr == null)
        {
            CloseAll();
            pauseScr = Instantiate(pauseScr_obj, Vector3.zero, transform.rotation).GetComponent<PauseScreen>();
            pauseScr.gameObject.transform.SetParent(transform, false);

            eventSystem.SetSelectedGameObject(pauseScr.FirstBut);
        }
    }
    /// <summary>
    /// Has no already-open check, and CloseAll does not remove QTE screens, so CloseQte is the way
    /// to take one down.
    /// </summary>
    public void AddQteScren(GameObject someQte)
    {
        CloseAll();
        QteScr = Instantiate(someQte, Vector3.zero, transform.rotation).GetComponent<Qte>();
        QteScr.gameObject.transform.SetParent(transform, false);

        eventSystem.SetSelectedGameObject(QteScr.FirstBut);
    }
    public void AddQteBigAnima(GameObject someQte)
    {
        QteBigAnima = Instantiate(someQte, Vector3.zero, transform.rotation);
        QteBigAnima.transform.SetParent(transform, false);
    }
    public void CloseQteBigAnima()
    {
        if (QteBigAnima != null)
        {
            Destroy(QteBigAnima);
        }
    }

    /// <summary>
    /// Unlike AddQteScren, the QTE is placed at a world position, is not parented to this transform
    /// and gets no button focus.
    /// </summary>
    public void AddQteScrenBoss(GameObject someQte, Vector3 somePos)
    {
        CloseAll();
        QteScr = Instantiate(someQte, somePos, transform.rotation).GetComponent<Qte>();
    }

    /// <summary>
    /// Ends the conversation and resets time scale even when no QTE is open.
    /// </summary>
    public void CloseQte()
    {
        if (QteScr != null)
        {
            Destroy(QteScr.gameObject);
        }
        GameManager.Instance.Player.OnConversationEnd(null);
        GameManager.Instance.ResetTimeScale();
    }

    /// <summary>
    /// true creates the bar if none exists, and false destroys an existing one. Calls that match
    /// the current state do nothing.
    /// </summary>
    public void AddBossHpBar(bool someBool = true)
    {
        if (bossHp == null && someBool)
        {
            bossHp = (Instantiate(bossHp_obj, new Vector3(318, 84, 0), transform.rotation)).GetComponent<BossHp>();
            bossHp.gameObject.transform.SetParent(transform, false);
        }
        else if (!someBool && bossHp != null)
        {
            Destroy(bossHp.gameObject);
        }
    }
    /// <summary>
    /// Ignored while no boss bar exists.
    /// </summary>
    public void UpdateBossHpBar(float nowHp, float maxHp)
    {
        if (bossHp != null)
        {
            bossHp.UpdateHP(nowHp, maxHp);
        }
    }
    public void RemoveBossHpBar()
    {
        if (bossHp != null)
        {
            Destroy(bossHp.gameObject);
        }
    }
}
