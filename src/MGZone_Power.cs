/*
 * Power puzzle room. StartZone resets a room that was used before and starts every PowerObj timer.
 * Each PowerObj reports back through SendMessage: GameWin opens the room, and GameFail only marks
 * the run as failed. When the zone is then left, GoToParentZone sees the failure, stops the zone,
 * reboots the enemies, hands control to the parent room and arms a timer. Update counts that timer
 * down and calls RebootGame, which makes the zone enterable again.
 */
using UnityEngine;
using UnityEngine.UI;

public class MGZone_Power : DreamRoomManager
{
    public bool isCanUse { get; set; } //Можно ли использовать зону
    public int totalSteps { get; set; }//Сколько шагов нужно сделать для успешного решения головоломки
    public bool ifGameFinished { get; set; }

    public GameObject Key;
    public GameObject doorToOpen;//дверка, которую нужно открыть

    public PowerObj[] powerObjects;//пауэр-объекты

    public Transform PosToKey;
    public GameObject butUp;
    public GameObject butDown;


    private bool ifGameFailed;
    private bool ifWaitForReboot;

    private float restartTimer;
    public float restartTime = 3f;


    public override void StartZone()
    {
        //если комната уже была пройдена и инициализировалась, то нужно её рестарнуть
        if (ifWasInUse) 
        {
            // A room entered before is reset first, so base.StartZone always runs on a reset room.
            RestartRoom();
        }
        base.StartZone();
        ShowButton(false);
        foreach (PowerObj powerObject in powerObjects)
            powerObject.StartGame();
     
        // Cleared here so a failure from an earlier run does not send GoToParentZone down the
        // failure branch.
        ifGameFailed = false; //если бы поигра прервалась на середине
    }
    public override void KillAllAndOpenRoom()
    {
        base.KillAllAndOpenRoom();
    }
    public override void Start()
    {
        isCanUse = true;
        ifGameFinished = false;
        base.Start();
        ShowButton(isCanUse);
    }
    /// <summary>
    /// butUp and butDown are always in opposite states: true shows butUp, false shows butDown.
    /// </summary>
    private void ShowButton(bool ifShowUp)
    {
        butUp.SetActive(ifShowUp);
        butDown.SetActive(!ifShowUp);
    }
    /// <summary>
    /// Sent by a PowerObj when its timer runs out; it only records the failure, which
    /// GoToParentZone reads later. A won game no longer fails.
    /// </summary>
    public void GameFail()
    {
        if (ifGameFinished)
            return;
        ifGameFailed = true;
    }
    /// <summary>
    /// Sent by a PowerObj whose health reached zero; one win opens the room, even if other power
    /// objects are still counting down, and later wins give nothing.
    /// </summary>
    public void GameWin()
    {
        if (ifGameFinished)
            return;
        ifGameFailed = false;
        print("GameWin");
        KillAllAndOpenRoom();
        FinishGame();
    }
    public override void GoToParentZone()
    {
        print("GoToParentZone");
        // On failure the base exit path is skipped: enemies are reset and a delayed reboot is
        // armed instead.
        if(ifGameFailed)
        {
            print("GoToParentZone2222");
            if (svetofor != null)
                svetofor.StopZone();
            SoundManager.Instance.PlayBgMusicSilent();
       
            for (int i = 0; i < Waves.Length; i++)
            {
                for (int j = 0; j < Waves[i].enemyes.Length; j++)
                {
                    EnemyControllerBase enemy = Waves[i].enemyes[j];
                 
                    // Only enemies for which CheckIfNoEnemyCount returns true are rebooted; each
                    // is activated for Reboot and then hidden again.
                    if (enemy.CheckIfNoEnemyCount())
                    {
                        enemy.gameObject.SetActive(true);

                        enemy.Reboot();

                        enemy.gameObject.SetActive(false);
                    }

                }
            }
            SoundManager.Instance.PlaySoundByName("snd_openRoom", transform.position);
            // transform.parent must exist; a parent without a DreamRoomManager leaves roomManager
            // null.
            GameManager.Instance.roomManager = transform.parent.GetComponent<DreamRoomManager>();

            ifWaitForReboot = true;
            // With restartTime 3, RebootGame runs about three seconds after the zone is left.
            restartTimer = restartTime;
        }
        else
            base.GoToParentZone();
    }
    protected override void Update()
    {
        base.Update();
        if(ifWaitForReboot)
        {
            restartTimer -= Time.deltaTime;
            // The test is strictly below zero, so the reboot fires on the first frame past zero,
            // and the timer is refilled for the next failure.
            if(restartTimer < 0)
            {
                restartTimer = restartTime;
                ifWaitForReboot = false;
                RebootGame();
            }
        }

    }
    public void RebootGame()
    {
        isCanUse = true;
        ifGameFinished = false;
        ShowButton(isCanUse);
        // Needs an EnterZoneTrigger on this same object, or this line throws.
        GetComponent<EnterZoneTrigger>().Reboot();
    }
    public void RestartGame()
    {
        isCanUse = false;
    }
    
    public void HitFromObject(int objectNum, bool ifRightColor)
    {
        if (ifGameFinished)
            return; //если уже нашли красные, то нефиг

    }
    /// <summary>
    /// Key is spawned only when PosToKey is set, and doorToOpen gets openDoorFromPuzzle(true)
    /// through SendMessage only when it is assigned.
    /// </summary>
    public void FinishGame()
    {
        ifGameFinished = true;
        //выбиваем ключ
        if (PosToKey != null)
            Instantiate(Key, PosToKey.position, Quaternion.identity);

        if (doorToOpen != null)
            doorToOpen.SendMessage("openDoorFromPuzzle", true);
    }
    public void DoSomeAfterBattle()
    {
        RebootGame();
    }

}
