/*
 * Runs a chain of randomly picked arena rooms, moving the player between them and raising
 * difficulty as each level's wave list is used up. Awake sorts child spawn points into battle,
 * puzzle and key-stone pools, and Start sets level 0 and opens the first battle room. A room
 * change goes through ClearOld, which may raise the level, destroys the old room manager and
 * resets the old room. Then a wave prefab is instantiated, bound to a chosen spawn point, and the
 * player and camera jump to that room's door. SetNextAbbys chooses what ChangeAbbysRoom opens
 * next, and level 3 sends the player to a key-stone room.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class AbbysManager : MonoBehaviour
{
    /// <summary>
    /// Starts at 0 in Awake and grows by 0.05 each time ClearOld gets past its ifEnd check, so it
    /// is about 1 after 20 room changes.
    /// </summary>
    public float razvilkaChance {get;set;}
    /// <summary>
    /// Tut staticheskii objecti, komnatu i volni
    /// </summary>
    public GameObject[] enemyWawes_lev_0;
    public GameObject[] enemyWawes_lev_1;
    public GameObject[] enemyWawes_lev_2;
    public GameObject[] enemyWawes_lev_3;

    /// <summary>
    /// Current difficulty level, 0 to 3; it selects which enemyWawes_lev_ array feeds nowWaves.
    /// </summary>
    private int hardLvl;
    /// <summary>
    /// Index into nowWaves of the next battle wave; it is reset to 0 on each level change.
    /// </summary>
    private int nowRomCount;
    /// <summary>
    /// Shuffled copy of the current level's wave prefabs.
    /// </summary>
    private GameObject[] nowWaves;
    private AbbysRoomManager nowRoomManager;
    private AbbysRoomSpawnPoints nowRoom;
    /// <summary>
    /// Spawn point pools are filled once in Awake by roomType; points of any other type are not
    /// stored.
    /// </summary>
    private List<AbbysRoomSpawnPoints> abbysRoomSpawnPoints = new List<AbbysRoomSpawnPoints>();
    private List<AbbysRoomSpawnPoints> abbysPuzzleSpawnPoints = new List<AbbysRoomSpawnPoints>();
    private List<AbbysRoomSpawnPoints> abbysKeyStoneSpawnPoints = new List<AbbysRoomSpawnPoints>();
    public GameObject[] enemyDictionary;
    public GameObject[] trapDictionary;
    public GameObject[] absorbDictionary;
    public GameObject[] svetofors;
    public GameObject[] interactiveObj;




    private static AbbysManager _instance;

    /// <summary>
    /// Room kind that ChangeAbbysRoom opens next, set through SetNextAbbys.
    /// </summary>
    private NextAbbysEnum nextAbbys;
    

    public void Awake()
    {
        razvilkaChance = 0;
        AbbysRoomSpawnPoints[] spawnPoints = GetComponentsInChildren<AbbysRoomSpawnPoints>();
        foreach (AbbysRoomSpawnPoints spawnPoint in spawnPoints) {
            if (spawnPoint.roomType == NextAbbysEnum.battle) {
                abbysRoomSpawnPoints.Add(spawnPoint);
            }
            else
            if (spawnPoint.roomType == NextAbbysEnum.puzzle)
            {
                abbysPuzzleSpawnPoints.Add(spawnPoint);
            }
            else
            if (spawnPoint.roomType == NextAbbysEnum.keyStone)
            {
                abbysKeyStoneSpawnPoints.Add(spawnPoint);
            }
        }
        GameManager.Instance.ifAbbys = true;
    }

    public void Start()
    {
        GameManager.Instance.ifAbbys = true;
        // The level must be set before GetRandomRoom, because that method indexes nowWaves.
        SetNewDifficult(0);
        GetRandomRoom();
    }


    /// <summary>
    /// Finds the scene's AbbysManager on first access and caches it for later calls.
    /// </summary>
    public static AbbysManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<AbbysManager>();
            }
            return _instance;
        }
    }

    private void SetNewDifficult(int level)
    {
        hardLvl = level;
        nowRomCount = 0;
        if (hardLvl == 0)
            nowWaves = enemyWawes_lev_0;
        if (hardLvl == 1)
            nowWaves = enemyWawes_lev_1;
        if (hardLvl == 2)
            nowWaves = enemyWawes_lev_2;
        if (hardLvl == 3)
            nowWaves = enemyWawes_lev_3;

        // OrderBy with random keys from 0 to 99 shuffles into a new array, so the inspector arrays
        // keep their order; entries with equal keys keep their relative order.
        nowWaves = nowWaves.OrderBy(x => Random.Range(0,100)).ToArray();
    }

    /// <summary>
    /// Moves to the next level once GetRandomRoom has used every wave of the current one. Example:
    /// with 3 waves, battle rooms use indices 0, 1 and 2; on the fourth change nowRomCount is 3, so
    /// the level rises and indexing restarts at 0 of the new shuffled list.
    /// </summary>
    private void DifficultEngine()
    {
        if (nowRomCount >= nowWaves.Length)
        {
            SetNewDifficult(hardLvl + 1);
        }
    }

    /// <summary>
    /// ClearOld returns early here because ifEnd is already set, so this method destroys the old
    /// manager itself and uses the first wave of the current list.
    /// </summary>
    private void GoToStoneRoom() {
        ClearOld();
        nowRoom = abbysKeyStoneSpawnPoints[Random.Range(0, abbysKeyStoneSpawnPoints.Count)];
        if (nowRoomManager != null)
        {
            Destroy(nowRoomManager.gameObject);
        }
        nowRoomManager = Instantiate(nowWaves[0], Vector3.zero, new Quaternion(0, 0, 0, 0), transform).GetComponent<AbbysRoomManager>();
        nowRoomManager.SetAbbysRoom(nowRoom);
        DoorAbbys door = nowRoom.GetDoor();

        // The player is hidden while being moved to the door, and the camera then snaps to the
        // door's x and z as a 2D position.
        GameManager.Instance.Player.HideDust(true);
        GameManager.Instance.Player.transform.position = door.transform.position;
        GameManager.Instance.Player.HideDust(false);

        GameManager.Instance.Camera.MoveCameraInstantlyToPosition(new Vector2(door.transform.position.x, door.transform.position.z));
        GameManager.Instance.Player.OnConversationEnd(null);
    }
    

    public void ChangeAbbysRoom()
    {
        print("1111");
        // Nothing happens until a first room exists.
        if ((nowRoomManager == null) & (nowRoom == null))
        {
            return;
        }
        print("222");
        // Once DifficultEngine has raised the level to 3, a change leads to a key-stone room.
        if (hardLvl == 3)
        {
            ifEnd = true;
            GoToStoneRoom();
            return;
        }
        print("3333");
        // Values of nextAbbys other than these three leave the current room as it is.
        if (nextAbbys == NextAbbysEnum.puzzle)
        {
            GetRandomPuzzle();
        }
        else
        if (nextAbbys == NextAbbysEnum.sur)
        {
            GetRandomSur();
        }
        else if (nextAbbys == NextAbbysEnum.battle)
        {
            GetRandomRoom();
        }
    }

    /// <summary>
    /// Puzzle rooms take a random wave and do not advance nowRomCount, so they do not count toward
    /// the next level change.
    /// </summary>
    private void GetRandomPuzzle()
    {
        ClearOld();
        nowRoom = abbysPuzzleSpawnPoints[Random.Range(0, abbysPuzzleSpawnPoints.Count)];
        if (nowRoomManager != null)
        {
            Destroy(nowRoomManager.gameObject);
        }
        nowRoomManager = Instantiate(nowWaves[Random.Range(0, nowWaves.Length)], Vector3.zero, new Quaternion(0, 0, 0, 0), transform).GetComponent<AbbysRoomManager>();
        nowRoomManager.SetAbbysRoom(nowRoom);
        DoorAbbys door = nowRoom.GetDoor();

        GameManager.Instance.Player.HideDust(true);
        GameManager.Instance.Player.transform.position = door.transform.position;
        GameManager.Instance.Player.HideDust(false);

        GameManager.Instance.Camera.MoveCameraInstantlyToPosition(new Vector2(door.transform.position.x, door.transform.position.z));
        GameManager.Instance.Player.OnConversationEnd(null);
    }

    public void StartBattleInPuzzle(MGZone_Colonns someColons)
    {
        nowRoom.Reboot();
        nowRoom.EnableBoxColliderForPuzzle();
    }

    /// <summary>
    /// Rebuilds the current puzzle room's wave and restarts its mini-game without calling ClearOld,
    /// so the level and razvilkaChance stay unchanged; rooms without mGZoneBase are left alone.
    /// </summary>
    public void RestartPuzzle() {
        if (nowRoom.mGZoneBase == null)
        {
            return;
        }

        if (nowRoomManager != null)
        {
            Destroy(nowRoomManager.gameObject);
        }
        nowRoomManager = Instantiate(nowWaves[Random.Range(0, nowWaves.Length)], Vector3.zero, new Quaternion(0, 0, 0, 0), transform).GetComponent<AbbysRoomManager>();
        nowRoomManager.SetAbbysRoom(nowRoom);
        nowRoom.mGZoneBase.RebootGame();
    }

    private void GetRandomSur()
    {
        ClearOld();
    }

    public void GetRandomRoom()
    {
        print("34444");
        ClearOld();
        print("555");
        nowRoom = abbysRoomSpawnPoints[Random.Range(0, abbysRoomSpawnPoints.Count)];
        if (nowRoomManager != null)
        {
            Destroy(nowRoomManager.gameObject);
        }
        // Battle rooms take waves in shuffled order, and the count is raised after spawning so
        // that DifficultEngine sees it on the next change.
        nowRoomManager = Instantiate(nowWaves[nowRomCount], Vector3.zero, new Quaternion(0, 0, 0, 0), transform).GetComponent<AbbysRoomManager>();
        nowRoomManager.SetAbbysRoom(nowRoom);
        nowRomCount++;
        AddMoreExits();
        DoorAbbys door = nowRoom.GetDoor();

        GameManager.Instance.Player.HideDust(true);
        GameManager.Instance.Player.transform.position = door.transform.position;
        GameManager.Instance.Player.HideDust(false);

        GameManager.Instance.Camera.MoveCameraInstantlyToPosition(new Vector2(door.transform.position.x, door.transform.position.z));
        GameManager.Instance.Player.OnConversationEnd(null);
    }
    bool ifEnd;
    private void ClearOld()
    {
        DifficultEngine();

        // After the final stone room has been chosen, ifEnd stops the destroy, the room reset and
        // the razvilkaChance increase.
        if (ifEnd) {
            return;
        }
        if (nowRoomManager != null)
        {
            Destroy(nowRoomManager.gameObject);
        }
        if (nowRoom != null)
        {
            nowRoom.Reboot();
        }
        razvilkaChance+=0.05f;
    }

    private void AddMoreExits() {
        

        
    }

    public void StartZone()
    {
        nowRoomManager.StartZone();
    }

    /// <summary>
    /// Maps an enemy kind to a fixed slot of enemyDictionary, which needs at least 4 entries; kinds
    /// not listed fall back to slot 0.
    /// </summary>
    public GameObject GetEnemyObj(EnemyesEnum someEnemy)
    {
        switch (someEnemy)
        {
            case EnemyesEnum.melee:
                return enemyDictionary[0];
            case EnemyesEnum.laser:
                return enemyDictionary[1];
            case EnemyesEnum.jumpBimb:
                return enemyDictionary[2];
            case EnemyesEnum.redSlime:
                return enemyDictionary[3];
            default:

                return enemyDictionary[0];
        }
    }

    /// <summary>
    /// Traps follow the same scheme: fire_1 maps to slot 0, fire_3 to slot 1, and anything else to
    /// slot 0.
    /// </summary>
    public GameObject GetTrapObj(TrapEnum someTrap) {
        switch (someTrap)
        {
            case TrapEnum.fire_1:
                return trapDictionary[0];
            case TrapEnum.fire_3:
                return trapDictionary[1];
            default:

                return trapDictionary[0];
        }
    }

    /// <summary>
    /// Integer Random.Range excludes its upper bound, so bombs come from slots 0 and 1 and
    /// GetMoveShip from slots 2 to 4 of interactiveObj.
    /// </summary>
    public GameObject GetBomb() {
        return interactiveObj[Random.Range(0, 2)];
    }
    public GameObject GetMoveShip()
    {
        return interactiveObj[Random.Range(2, 5)];
    }
    public GameObject GetAbsorbObj()
    {
        return absorbDictionary[0];
    }

    public void SetNextAbbys(NextAbbysEnum someAbb) {
        nextAbbys = someAbb;
    }
}
