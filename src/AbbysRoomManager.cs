/*
 * Runs one combat room. Start fills the room from the AbbysRoomSpawnPoints given through
 * SetAbbysRoom and the AbysWawes setup. StartZone locks the doors and releases wave nowWaveNum.
 * Kills reported through RemoveEnemy, and countdowns in Update, move the room through the waves
 * until the last one is cleared. The enemyes array keeps every enemy ever spawned and is shared by
 * revival, colour changes and the forced clear, while EnemyesNum counts only the enemies that keep
 * the room closed. Every clearing path ends with CloseDoors(false) and GoToParentZone, which hands
 * control back to the parent room manager.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;


public class AbbysRoomManager : RoomManager {
    [Space(10f)]
    [SerializeField] private int nowWaveNum;
    /// <summary>
    /// Countdown to the next wave. It is armed only when that wave's spawnTimer is positive, and
    /// while it is armed RemoveEnemy never advances the wave, so the timer alone releases it.
    /// </summary>
    private float spawnTimer;
    private bool ifSpawnAfterTimer;
    public SvetoforBase svetofor;
    /// <summary>
    /// Pending delayed-activation coroutines, kept so KillAllAndOpenRoom can stop them.
    /// </summary>
    private ArrayList coroutines = new ArrayList();
    /// <summary>
    /// Set by KillAllAndOpenRoom: it stops Update, makes RemoveEnemy ignore deaths and keeps
    /// delayed enemies hidden; this class never clears it.
    /// </summary>
    private bool ifKillThemAll;
    /// <summary>
    /// -1 until ChangeRoomColor assigns a colour; handed to enemies through SetHitColorFromRoom.
    /// </summary>
    [HideInInspector] public int roomColor = -1;
    protected bool ifWasInUse = false;

    private List<LaserCasterController> laserCasterControllers = new List<LaserCasterController>();
    /// <summary>
    /// Seconds between volleys in which every registered laser caster fires at once.
    /// </summary>
    public float lasersAtTime = 5f;
    private float lasersAtTimer;

    /// <summary>
    /// When true, Update revives one dead enemy every rebornTime seconds.
    /// </summary>
    public bool ifInfifinyWave;
    public float rebornTime = 2f;
    private float rebornTimer;
    [HideInInspector] public bool ifHasAbsorbObjects;
    private List<AbsorbObject> absorbObjects = new List<AbsorbObject>();

    private AbysWawes abbysWawes;
    private AbbysRoomSpawnPoints abbysRoomSpawnPoints;

    /// <summary>
    /// Only the wave setup is found here; the spawn points arrive later through SetAbbysRoom.
    /// </summary>
    public override void Awake() {
        abbysWawes = GetComponent<AbysWawes>();
        enemyes = new EnemyControllerBase[0];
    }

    /////////////
    ////Spawn////
    /////////////
    public override void Start() {
        rebornTimer = rebornTime;
        Doors = abbysRoomSpawnPoints.doors;

        ////////////////////////
        ////spawn absorbPoint///
        ////////////////////////
        AbsorbPoint[] absorbPoint = abbysRoomSpawnPoints.absorbPoints;
        // The absorber count is capped at the number of points, overwriting abbysWawes.absorbNum:
        // with 3 points and absorbNum 5, only 3 absorbers are spawned.
        int absorbSpawnPointCount = absorbPoint.Length;
        if (abbysWawes.absorbNum > absorbSpawnPointCount) {
            abbysWawes.absorbNum = absorbSpawnPointCount;
        }
        // Shuffles the points by a random key from 0 to 99; the first absorbNum entries then get
        // absorbers.
        absorbPoint = absorbPoint.OrderBy(x => UnityEngine.Random.Range(0, 100)).ToArray();

        for (int i = 0; i < abbysWawes.absorbNum; i++) {
            // Set only when at least one absorber exists; it later gates their activation, absorb
            // checks and deactivation.
            ifHasAbsorbObjects = true;
            absorbObjects.Add(Instantiate(AbbysManager.Instance.GetAbsorbObj(), absorbPoint[i].transform.position, new Quaternion(0f, 0f, 0f, 0f), transform).GetComponent<AbsorbObject>());
        }

        ////////////////////
        ////spawnMoveShip///
        ////////////////////
        if (UnityEngine.Random.value < .35f && abbysRoomSpawnPoints.moveShipPoints.Length > 0) {
            MoveShipP moveShipPoint = abbysRoomSpawnPoints.moveShipPoints[UnityEngine.Random.Range(0, abbysRoomSpawnPoints.moveShipPoints.Length)];
            Instantiate(AbbysManager.Instance.GetMoveShip(), moveShipPoint.transform.position, new Quaternion(0f, 0f, 0f, 0f), transform);
        }

        //////////////////
        ////spawn traps///
        //////////////////
        TrapPoint[] trapPoint = abbysRoomSpawnPoints.trapPoints;
        trapPoint = trapPoint.OrderBy(x => UnityEngine.Random.Range(0, 100)).ToArray();

        ///////////////
        ////spawnBomb//
        ///////////////
        if (UnityEngine.Random.value < .35f && abbysRoomSpawnPoints.bombPoints.Length > 0) {
            BombPoint bombPoint = abbysRoomSpawnPoints.bombPoints[UnityEngine.Random.Range(0, abbysRoomSpawnPoints.bombPoints.Length)];
            Instantiate(AbbysManager.Instance.GetBomb(), bombPoint.transform.position, new Quaternion(0f, 0f, 0f, 0f), transform);
        }

        int trapSpawnPointCount = trapPoint.Length;
        // Traps take points from the end of the shuffled list, and once the points run out every
        // further trap is skipped. With 3 points and two trap types of count 2, the first type
        // gets points 2 and 1, and the second type gets point 0 and no second trap.
        for (int trapTypeIndex = 0; trapTypeIndex < abbysWawes.abbysTraps.Length; trapTypeIndex++) {
            for (int trapIndex = 0; trapIndex < abbysWawes.abbysTraps[trapTypeIndex].count; trapIndex++) {
                if (trapSpawnPointCount == 0) {
                    break;
                }
                trapSpawnPointCount--;
                Instantiate(AbbysManager.Instance.GetTrapObj(abbysWawes.abbysTraps[trapTypeIndex].trapObj), trapPoint[trapSpawnPointCount].transform.position, new Quaternion(0f, 0f, 0f, 0f), transform);
            }
        }

        ////////////////////
        ////spavnSvetofor///
        ////////////////////
        if (abbysWawes.ifSvetofor & abbysRoomSpawnPoints.svetoforPoints.Length > 0) {
            SvetoforPoint svetoforPoint = abbysRoomSpawnPoints.svetoforPoints[UnityEngine.Random.Range(0, abbysRoomSpawnPoints.svetoforPoints.Length)];
            GameObject svetoforPrefab = AbbysManager.Instance.svetofors[UnityEngine.Random.Range(0, AbbysManager.Instance.svetofors.Length)];
            svetofor = Instantiate(svetoforPrefab, svetoforPoint.transform.position, svetoforPrefab.transform.localRotation, transform).GetComponent<SvetoforBase>();
        }
    }
    
    /////////////
    ////Start////
    /////////////
    public virtual void StartZone() {
        ifWasInUse = true;
        SetActiveZoneEnemyes();
        GameManager.Instance.roomManager = this;

        CloseDoors(true);
        SoundManager.Instance.PlaySoundByName("snd_closeRoom", transform.position);
        SoundManager.Instance.PlayBgMusicBattle();
        GameManager.Instance.Player.TurnLongLight(true);
        if (svetofor != null) {
            svetofor.StartZone();
        }
        if (ifHasAbsorbObjects) {
            foreach (AbsorbObject absorbObject in absorbObjects) {
                absorbObject.Activate();
            }
        }
    }

    ///////////
    ////Wawe///
    ///////////
    void SetActiveZoneEnemyes() {
        coroutines = new ArrayList();

        // Each wave entry gives an enemy prefab and a count; every copy spawns at a random enemy
        // point and is appended to enemyes.
        for (int entryIndex = 0; entryIndex < abbysWawes.allAbbysWaves[nowWaveNum].oneAbbysWave.Length; entryIndex++) {
            GameObject enemyPrefab = AbbysManager.Instance.GetEnemyObj(abbysWawes.allAbbysWaves[nowWaveNum].oneAbbysWave[entryIndex].enemyObj);
            for (int copyIndex = 0; copyIndex < abbysWawes.allAbbysWaves[nowWaveNum].oneAbbysWave[entryIndex].count; copyIndex++) {
                EnemyControllerBase enemy = Instantiate(enemyPrefab, GetAbbysPoint(), new Quaternion(0f, 0f, 0f, 0f), transform).GetComponent<EnemyControllerBase>();
                enemyes = AddItemToArray(enemyes, enemy);

                if (enemy is LaserCasterController) {
                    AddLaserCaster((LaserCasterController)enemy);
                }

                // Only the wave's very first enemy appears at once; all others start hidden and
                // appear after a random delay. Enemies whose CheckIfNoEnemyCount is true never
                // raise EnemyesNum, so they never hold the room closed.
                if (entryIndex == 0 & copyIndex == 0) {
                    enemy.SetHitColorFromRoom(roomColor);
                    if (!enemy.CheckIfNoEnemyCount()) {
                        AddEnemy();
                    }
                } else {
                    enemy.gameObject.SetActive(false);
                    IEnumerator activation = ActivateEnemyWithRandomTime(enemy);
                    coroutines.Add(activation);
                    StartCoroutine(activation);
                }
            }
        }

        // The next wave's countdown starts when this wave is released: a spawnTimer of 10 brings
        // it 10 seconds later, whatever the kills.
        if (nowWaveNum + 1 < abbysWawes.allAbbysWaves.Length) {
            float nextSpawnTimer = abbysWawes.allAbbysWaves[nowWaveNum + 1].spawnTimer;
            if (nextSpawnTimer > 0) {
                ifSpawnAfterTimer = true;
                spawnTimer = nextSpawnTimer;
            }
        }
    }

    /////////////
    ////Upadte///
    /////////////
    protected virtual void Update() {
        if (ifKillThemAll) {
            return;
        }

        ////////////////////////
        ////spawnAfterTimer/////
        ////////////////////////
        if (ifSpawnAfterTimer) {
            // When the countdown passes zero the next wave is released, and releasing it may arm
            // the countdown for the wave after it.
            spawnTimer -= Time.deltaTime;
            if (spawnTimer < 0) {
                ifSpawnAfterTimer = false;
                spawnTimer = 0;
                nowWaveNum++;
                SetActiveZoneEnemyes();
            }
        }

        ////////////////////
        ///attackLasers/////  
        ////////////////////
        lasersAtTimer += Time.deltaTime;
        // Every laser caster spawned in this room fires together once more than lasersAtTime
        // seconds have passed since the last volley.
        if (lasersAtTimer > lasersAtTime) {
            foreach (LaserCasterController laserCaster in laserCasterControllers) {
                laserCaster.DoManualAttack();
                lasersAtTimer = 0;
            }
        }

        ////////////////////////
        ///rebornEnemyForMannik/
        ////////////////////////
        if (ifInfifinyWave) {
            // With rebornTime 2, at most one enemy is revived every 2 seconds.
            rebornTimer -= Time.deltaTime;
            if (rebornTimer < 0) {
                rebornTimer = rebornTime;
                RebornOneEnemy();
            }
        }
    }

    ////////////////
    ////rebornOne///
    ////////////////
    void RebornOneEnemy() {
        // Only dead enemies that are not ShahmatController are candidates; one is picked at
        // random, and nothing happens if none is dead.
        List<EnemyControllerBase> deadEnemies = new List<EnemyControllerBase>();
        foreach (EnemyControllerBase enemy in enemyes) {
            if (enemy.isDead & !(enemy is ShahmatController)) {//when player use chainLighting - shahmat cunt be boom after dead
                deadEnemies.Add(enemy);
            }
        }
        if (deadEnemies.Count == 0) {
            return;
        }
        EnemyControllerBase revived = deadEnemies[UnityEngine.Random.Range(0, deadEnemies.Count)];

        revived.gameObject.SetActive(true);
        revived.Reboot();
        ///////////////////
        ///turn off turn///
        ///to fix sprites//
        ///////////////////
        revived.gameObject.SetActive(false);
        revived.gameObject.SetActive(true);

        revived.transform.position = GetAbbysPoint();
        revived.SetHitColorFromRoom(roomColor);
        // The revived enemy counts toward EnemyesNum again, so it must be killed once more before
        // the room clears.
        AddEnemy();
    }

    /// <summary>
    /// Used for every enemy except the wave's first. Random.Range with int bounds excludes the
    /// maximum, so the delay is 0 or 1 second, and an enemy whose room was force-cleared meanwhile
    /// stays hidden.
    /// </summary>
    IEnumerator ActivateEnemyWithRandomTime(EnemyControllerBase item) {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0, 2));
        if (!ifKillThemAll) {
            item.gameObject.SetActive(true);
            item.SetHitColorFromRoom(roomColor);
            if (!item.CheckIfNoEnemyCount()) {
                AddEnemy();
            }
        }
    }

    /// <summary>
    /// Position of a random enemy spawn point; the room needs at least one.
    /// </summary>
    Vector3 GetAbbysPoint() {
        return abbysRoomSpawnPoints.enemySpawnPoints[UnityEngine.Random.Range(0, abbysRoomSpawnPoints.enemySpawnPoints.Length)].transform.position;
    }

    ///////////////
    ////WiewAll////
    ///////////////
    public virtual void KillAllAndOpenRoom() {
        ifKillThemAll = true;
        ifSpawnAfterTimer = false;
        spawnTimer = 0;
        CloseDoors(false);
        nowWaveNum = 0;
        EnemyesNum = 0;

        foreach (IEnumerator coroutine in coroutines) {
            StopCoroutine(coroutine);
        }

        coroutines = new ArrayList();
        foreach (EnemyControllerBase enemy in enemyes) {
            if (enemy.State != null && enemy.State.IsSpawned) {
                enemy.DoDeath();
            }
        }
        StartCoroutine(KillAllAndOpenRoomAfterSomeTime());
    }

    /////Ubivashka for animation wait
    IEnumerator KillAllAndOpenRoomAfterSomeTime() {
        // A second kill pass after half a second catches enemies that are still spawned, and only
        // then is control handed back.
        yield return new WaitForSeconds(.5f);
        foreach (EnemyControllerBase enemy in enemyes) {
            if (enemy.State != null && enemy.State.IsSpawned) {
                enemy.DoDeath();
            }
        }
        GoToParentZone();
    }


    ///////////
    ////obj////
    ///////////
    public override void AddEnemy() {
        // Counts living enemies that keep the room closed; RemoveEnemy lowers it.
        EnemyesNum++;
    }

    /// <summary>
    /// Copies into an array one longer, so each add takes time in proportion to its size; 3 entries
    /// become 4, with the new item at index 3.
    /// </summary>
    public static EnemyControllerBase[] AddItemToArray(EnemyControllerBase[] original, EnemyControllerBase itemToAdd) {
        EnemyControllerBase[] finalArray = new EnemyControllerBase[original.Length + 1];
        for (int i = 0; i < original.Length; i++) {
            finalArray[i] = original[i];
        }
        finalArray[finalArray.Length - 1] = itemToAdd;
        return finalArray;
    }

    public void AddLaserCaster(LaserCasterController someLaser) {
        laserCasterControllers.Add(someLaser);
    }

    /// <summary>
    /// Handles an enemy's death; it does nothing after a forced clear.
    /// </summary>
    public override void RemoveEnemy(EnemyControllerBase someEnemy) {
        if (ifKillThemAll) {
            return;
        }
        bool ifSpawnAfterPrevWave = true;
        int spawnIfEnemyLeftNum = 0;
        EnemyesNum--;
        // Absorbers run CheckAbsorbDistanse against the dead enemy, except for ShahmatController
        // deaths.
        if (ifHasAbsorbObjects && !(someEnemy is ShahmatController)) {
            foreach (AbsorbObject absorbObject in absorbObjects) {
                absorbObject.CheckAbsorbDistanse(someEnemy);
            }
        }
        // The rules come from the next wave; on the last wave the defaults apply, which are to
        // wait for everyone with a threshold of 0.
        if (nowWaveNum + 1 < abbysWawes.allAbbysWaves.Length) {
            ifSpawnAfterPrevWave = abbysWawes.allAbbysWaves[nowWaveNum + 1].ifSpawnAfterPrevWave;
            spawnIfEnemyLeftNum = abbysWawes.allAbbysWaves[nowWaveNum + 1].SpawnIfenemyLeftNum;
        }
        // In wait-for-all mode, reaching 0 opens the room on the last wave and otherwise releases
        // the next one, unless its countdown is armed.
        if (ifSpawnAfterPrevWave) {
            if (EnemyesNum <= 0) {
                if (nowWaveNum + 1 == abbysWawes.allAbbysWaves.Length) {
                    EnemyesNum = 0;
                    CloseDoors(false);
                    GoToParentZone();
                } else {
                    if (ifSpawnAfterTimer) {
                        return;
                    }
                    nowWaveNum++;
                    SetActiveZoneEnemyes();
                }
            }
        } else if (EnemyesNum <= spawnIfEnemyLeftNum) {
            if (ifSpawnAfterTimer) {
                return;
            }
            nowWaveNum++;
            SetActiveZoneEnemyes();
        }
    }

    
    /// <summary>
    /// The flag goes unchanged to the base OpenDoors; StartZone passes true, and each clearing path
    /// passes false, which also restarts the puzzle.
    /// </summary>
    public void CloseDoors(bool someBool) {
        if (!someBool) {
            AbbysManager.Instance.RestartPuzzle();
        }
        OpenDoors(someBool);
    }

    /// <summary>
    /// Ends the fight, sends DoSomeAfterBattle to AfterRoomAction if set, and makes the parent
    /// transform's DreamRoomManager the current room, so the parent needs one.
    /// </summary>
    public virtual void GoToParentZone() {
        GameManager.Instance.Player.TurnLongLight(false);
        if (svetofor != null) {
            svetofor.StopZone();
        }
        SoundManager.Instance.PlayBgMusicSilent();
        if (AfterRoomAction != null) {
            AfterRoomAction.SendMessage("DoSomeAfterBattle");
        }
        if (ifHasAbsorbObjects) {
            foreach (AbsorbObject absorbObject in absorbObjects) {
                absorbObject.Deactivate();
            }
        }
        SoundManager.Instance.PlaySoundByName("snd_openRoom", transform.position);
        GameManager.Instance.roomManager = transform.parent.GetComponent<DreamRoomManager>();
    }

    public override void RebootRoom() {

    }
    public void RestartRoom() {

    }

    /// <summary>
    /// Stores the colour for enemies spawned or revived later and repaints the living ones that
    /// have a State.
    /// </summary>
    public override void ChangeRoomColor(int someInt) {
        roomColor = someInt;
        foreach (EnemyControllerBase enemy in enemyes) {
            if (!enemy.isDead & enemy.State != null) {
                enemy.SetHitColorFromRoom(roomColor);
            }
        }
    }

    /// <summary>
    /// Must be called before Start, which reads the doors and points from it at once.
    /// </summary>
    public void SetAbbysRoom(AbbysRoomSpawnPoints someAbbysRoomSpawnPoints) {
        abbysRoomSpawnPoints = someAbbysRoomSpawnPoints;
    }
}
