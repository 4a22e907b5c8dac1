/*
 * Runs a combat room as a series of enemy waves, with one parent room that child rooms hand
 * control back to. A child room hides its enemies in Awake. When StartZone runs (called by
 * EnterZoneTrigger), it activates wave 0. RemoveEnemy counts deaths down and can start the next
 * wave early, while Update can start it on a timer, fires the laser casters and can revive dead
 * enemies. When the last wave is cleared, or KillAllAndOpenRoom is called, GoToParentZone points
 * GameManager.roomManager back to the parent, and RebootRoom or RestartRoom reset the room for
 * another fight.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DreamRoomManager : RoomManager
{

	/// <summary>
	/// Set by GoToParentZone and cleared by RebootRoom; nothing in this class reads it.
	/// </summary>
	private bool isWaitingReboot;
	public bool ifParentRoom;
	[Space(10f)]
	public EnemyWaves[] Waves;
	private int nowWaveNum = 0;
	private float spawnTimer = 0;
	private bool ifSpawnAfterTimer;
	public SvetoforBase svetofor;
	/// <summary>
	/// Once set, Update, pending delayed activations and RemoveEnemy all stop acting until
	/// RebootRoom or RestartRoom clears it.
	/// </summary>
	private bool ifKillThemAll;

	public bool ifDisabledOnAwake;

	//use color terminology from ColorManager
	public int roomColor = -1;
	protected bool ifWasInUse;
	public float lasersAtTime = 5;
	private float lasersAtTimer;
	public bool ifInfifinyWave = false;
	public float rebornTime = 2;
	private float rebornTimer;
	/// <summary>
	/// Filled in Awake; Update makes every entry attack each lasersAtTime seconds.
	/// </summary>
	private System.Collections.Generic.List<LaserCasterController> laserCasterControllers = new System.Collections.Generic.List<LaserCasterController>();
	private AbsorbObject[] absorbObjects;
	/// <summary>
	/// Becomes true only through SetAbbysRoom, and then GetAbbysPoint moves each activated enemy to
	/// a random spawn point.
	/// </summary>
	private bool ifAbbysRoom;
	private EnemySpawnPoint[] enemySpawnPoints;
	/// <summary>
	/// Holds the delayed activation routines so they can be stopped by KillAllAndOpenRoom and
	/// RebootRoom.
	/// </summary>
	ArrayList coroutines = new ArrayList();

	public override void Awake()
	{
		if (ifParentRoom)
		{
			absorbObjects = gameObject.GetComponentsInChildren<AbsorbObject>();
			GameManager.Instance.ifAbbys = ifAbbysRoom;
		}
		else
		{
			// Chess pieces are left untouched, laser casters are registered and hidden, shield
			// crabs stay active in idle wait, and all other enemies are hidden until their wave
			// turns them on.
			enemyes = gameObject.GetComponentsInChildren<EnemyControllerBase>();
			foreach (EnemyControllerBase enemy in enemyes)
			{
				if (enemy is ShahmatController)
				{
					continue;
				}
				if (enemy is LaserCasterController)
				{
					AddLaserCaster((LaserCasterController) enemy);
					enemy.gameObject.SetActive(false);
				}else if(enemy is ShieldCrabController){
					((ShieldCrabController) enemy).StartIdleWait();
				}
				else
				{
					enemy.gameObject.SetActive(false);
				}

			}
			if (ifDisabledOnAwake)
			{
				gameObject.SetActive(false);
			}
		}

	}

	/// <summary>
	/// A parent room registers itself, and a parent that is not also the start room hides itself
	/// until it is needed.
	/// </summary>
	public override void Start()
	{
		if (ifParentRoom)
		{
			GameManager.Instance.parentRoomManager = this;
		}
		if (ifStartRoom)
		{
			GameManager.Instance.roomManager = this;
		}
		else if (ifParentRoom)
		{
			gameObject.SetActive(false);
		}
		rebornTimer = rebornTime;
	}

	/// <summary>
	/// Marks the room used, starts the current wave, makes this the active room manager and
	/// registers it with CheckPSystem.
	/// </summary>
	public virtual void StartZone()
	{
		ifWasInUse = true;
		SetActiveZoneEnemyes();
		GameManager.Instance.roomManager = this;
		CloseDoors(true);

		CheckPSystem.Instance.AddRoom(this);
		SoundManager.Instance.PlaySoundByName("snd_closeRoom", transform.position);
		SoundManager.Instance.PlayBgMusicBattle();
		GameManager.Instance.Player.TurnLongLight(true);
		if (svetofor != null)
		{
			svetofor.StartZone();
		}
	}


	/// <summary>
	/// The first enemy of the wave appears at once and the others appear through coroutines; only
	/// enemies whose CheckIfNoEnemyCount is false add to EnemyesNum.
	/// </summary>
	void SetActiveZoneEnemyes()
	{
		coroutines = new ArrayList();
		for (int i = 0; i < Waves[nowWaveNum].enemyes.Length; i++)
		{
			EnemyControllerBase item = Waves[nowWaveNum].enemyes[i];
			//first in wave activates immediately
			if (i == 0)
			{
				GetAbbysPoint(item);
				item.gameObject.SetActive(true);
				if (item is ShieldCrabController)
				{
					((ShieldCrabController) item).EndIdleWait();
				}
				item.SetHitColorFromRoom(roomColor);
				if (!item.CheckIfNoEnemyCount())
				{
					AddEnemy();
				}
			}
			else
			{
				IEnumerator routine = ActivateEnemyWithRandomTime(item);
				coroutines.Add(routine);
				StartCoroutine(routine);
			}
		}

		// Example: if Waves[1].spawnTimer is 10, Update starts wave 1 ten seconds after wave 0,
		// unless kills start it sooner.
		if (nowWaveNum + 1 < Waves.Length)
		{
			float nextSpawnTimer = Waves[nowWaveNum + 1].spawnTimer;
			if (nextSpawnTimer > 0)
			{
				ifSpawnAfterTimer = true;
				spawnTimer = nextSpawnTimer;
			}
		}
	}

	protected virtual void Update()
	{
		if (ifKillThemAll)
		{
			return;
		}
		if (ifSpawnAfterTimer)
		{
			spawnTimer -= Time.deltaTime;
			// Advances one wave; SetActiveZoneEnemyes may set the timer again for the wave after
			// that.
			if (spawnTimer < 0)
			{
				ifSpawnAfterTimer = false;
				spawnTimer = 0;
				nowWaveNum++;
				print("NEW WAWE" + nowWaveNum);
				SetActiveZoneEnemyes();
			}
		}

		lasersAtTimer += Time.deltaTime;
		if (lasersAtTimer > lasersAtTime)
		{
			foreach (LaserCasterController item in laserCasterControllers)
			{
				item.DoManualAttack();
				lasersAtTimer = 0;
			}
		}

		// In infinite mode, one dead enemy is revived every rebornTime seconds.
		if (ifInfifinyWave)
		{
			rebornTimer -= Time.deltaTime;
			if (rebornTimer < 0)
			{
				rebornTimer = rebornTime;
				RebornOneEnemy();
			}
		}
	}

	/// <summary>
	/// Picks a random dead enemy that is not a chess piece, reboots it while it is active and
	/// toggles it off and on. It is always counted through AddEnemy.
	/// </summary>
	void RebornOneEnemy()
	{
		System.Collections.Generic.List<EnemyControllerBase> removedEnemy = new System.Collections.Generic.List<EnemyControllerBase>();
		foreach (EnemyControllerBase enemy in enemyes)
		{
			if (enemy.isDead && !(enemy is ShahmatController))
			{
				removedEnemy.Add(enemy);
			}
		}
		if (removedEnemy.Count == 0)
		{
			return;
		}
		EnemyControllerBase enemyToReboot = removedEnemy[Random.Range(0, removedEnemy.Count)];
		enemyToReboot.gameObject.SetActive(true);
		enemyToReboot.Reboot();
		enemyToReboot.gameObject.SetActive(false);
		enemyToReboot.gameObject.SetActive(true);
		GetAbbysPoint(enemyToReboot);
		enemyToReboot.SetHitColorFromRoom(roomColor);
		AddEnemy();
	}

	IEnumerator ActivateEnemyWithRandomTime(EnemyControllerBase item)
	{
		// With int arguments Random.Range excludes the upper bound, so the delay is exactly 0 or 1
		// second.
		yield return new WaitForSeconds(Random.Range(0, 2));
		if (ifKillThemAll)
		{
			yield break;
		}
		GetAbbysPoint(item);
		item.gameObject.SetActive(true);
		if (item is ShieldCrabController)
		{
			((ShieldCrabController) item).EndIdleWait();
		}
		item.SetHitColorFromRoom(roomColor);
		if (!item.CheckIfNoEnemyCount())
		{
			AddEnemy();
		}
	}

	/// <summary>
	/// Does nothing unless SetAbbysRoom has been called.
	/// </summary>
	void GetAbbysPoint(EnemyControllerBase item)
	{
		if (ifAbbysRoom)
		{
			item.gameObject.transform.position = enemySpawnPoints[Random.Range(0, enemySpawnPoints.Length)].transform.position;
		}
	}

	/// <summary>
	/// The flag is set first so that the RemoveEnemy calls caused by DoDeath return early and
	/// neither count down nor start waves. Spawned enemies are killed now and again after 0.5
	/// seconds to catch any that spawned in between.
	/// </summary>
	public virtual void KillAllAndOpenRoom()
	{
		ifKillThemAll = true;
		ifSpawnAfterTimer = false;
		spawnTimer = 0;
		CloseDoors(false);
		nowWaveNum = 0;
		EnemyesNum = 0;

		foreach (IEnumerator item in coroutines)
		{
			StopCoroutine(item);	
		}
		coroutines = new ArrayList();
		foreach (EnemyControllerBase item in enemyes)
		{
			if (item.State != null)
				if (item.State.IsSpawned)
					item.DoDeath();
		}
		StartCoroutine(KillAllAndOpenRoomAfterSomeTime());
	}

	IEnumerator KillAllAndOpenRoomAfterSomeTime()
	{
		yield return new WaitForSeconds(0.5f);
		foreach (EnemyControllerBase item in enemyes)
		{
			if (item.State != null)
				if (item.State.IsSpawned)
					item.DoDeath();
		}
		GoToParentZone();
	}

	public override void AddEnemy()
	{
		EnemyesNum++;
	}

	public void AddLaserCaster(LaserCasterController someLaser)
	{
		laserCasterControllers.Add(someLaser);
	}

	/// <summary>
	/// Example: if the next wave has ifSpawnAfterPrevWave false and SpawnIfenemyLeftNum 2, it
	/// starts when the count drops from 3 to 2, unless its timer is running. On the last wave the
	/// threshold stays 0 and the wait flag stays true, so only the zero-count branch applies.
	/// </summary>
	public override void RemoveEnemy(EnemyControllerBase someEnemy)
	{
		if (ifKillThemAll)
		{
			return;
		}
		bool ifWaitNextWawe = true;
		int SpawnIfenemyLeftNum = 0;


		// Absorb runs before the territory check, so territory and uncounted enemies still feed
		// absorb objects even though they are not counted.
		CheckAbsorb(someEnemy);


		// These enemies were never counted in, so they are not counted out.
		if (someEnemy.GetIfTerritoryEnemy() || someEnemy.CheckIfNoEnemyCount())
		{
			return;
		}

		EnemyesNum--;


		if (nowWaveNum + 1 < Waves.Length)
		{
			ifWaitNextWawe = Waves[nowWaveNum + 1].ifSpawnAfterPrevWave;
			SpawnIfenemyLeftNum = Waves[nowWaveNum + 1].SpawnIfenemyLeftNum;
		}

		if (EnemyesNum <= SpawnIfenemyLeftNum && !ifWaitNextWawe)
		{
			if (ifSpawnAfterTimer)
			{
				return;
			}
			nowWaveNum++;
			SetActiveZoneEnemyes();
		}
		else if (EnemyesNum <= 0)
		{
			//go to parent
			if (nowWaveNum + 1 == Waves.Length)
			{
				EnemyesNum = 0;
				CloseDoors(false);
				GoToParentZone();
			}
			else
			{
				ifSpawnAfterTimer = false;
				spawnTimer = 0;
				nowWaveNum++;
				SetActiveZoneEnemyes();
			}
		}
	}

	/// <summary>
	/// A child room forwards the check to the parent through GameManager, and the parent tests
	/// every absorb object found in its Awake, skipping chess pieces.
	/// </summary>
	public override void CheckAbsorb(EnemyControllerBase someEnemy)
	{
		if (ifParentRoom)
		{
			if (!(someEnemy is ShahmatController))
				foreach (AbsorbObject item in absorbObjects)
				{
					item.CheckAbsorbDistanse(someEnemy);
				}
		}
		else
		{
			GameManager.Instance.parentRoomManager.CheckAbsorb(someEnemy);
		}
	}

	/// <summary>
	/// Only forwards the flag to OpenDoors in the base class.
	/// </summary>
	public void CloseDoors(bool someBool)
	{
		OpenDoors(someBool);
	}

	/// <summary>
	/// Enemies that are not counted are rebooted while active and then hidden in every wave.
	/// DoSomeAfterBattle is sent to AfterRoomAction, and the parent becomes the active room again.
	/// </summary>
	public virtual void GoToParentZone()
	{
		isWaitingReboot = true;
		GameManager.Instance.Player.TurnLongLight(false);
		if (svetofor != null)
		{
			svetofor.StopZone();
		}
		SoundManager.Instance.PlayBgMusicSilent();
		foreach (EnemyWaves item in Waves)
		{
			for (int i = 0; i < item.enemyes.Length; i++)
			{
				EnemyControllerBase enemyControllerBase = item.enemyes[i];
				if (enemyControllerBase.CheckIfNoEnemyCount())
				{
					enemyControllerBase.gameObject.SetActive(true);
					enemyControllerBase.Reboot();
					enemyControllerBase.gameObject.SetActive(false);
				}
			}
		}
		if (AfterRoomAction != null)
		{
			AfterRoomAction.SendMessage("DoSomeAfterBattle");
		}
		GameManager.Instance.roomManager = GameManager.Instance.parentRoomManager;
	}

	/// <summary>
	/// A full reset: each enemy is rebooted while active and then hidden, except shield crabs,
	/// which stay active as they do after Awake. Child coins are destroyed, walls reset, door
	/// triggers re-enabled and the chess rules restarted.
	/// </summary>
	public override void RebootRoom()
	{
		ifKillThemAll = false;
		ifWasInUse = false;
		isWaitingReboot = false;
		ifSpawnAfterTimer = false;
		spawnTimer = 0;
		CloseDoors(false);
		nowWaveNum = 0;
		EnemyesNum = 0;
		foreach (IEnumerator item in coroutines)
		{
			StopCoroutine(item);	
		}
		coroutines = new ArrayList();
		foreach (EnemyControllerBase item in enemyes)
		{
			item.gameObject.SetActive(true);
			item.Reboot();
			if (item is ShieldCrabController)
			{
				continue;
			}
			item.gameObject.SetActive(false);
		}

		EnterZoneTrigger ez = gameObject.GetComponent<EnterZoneTrigger>();
		if (ez != null)
		{
			ez.Reboot();
		}

		if (svetofor != null)
		{
			svetofor.StopZone();
		}

		Coin[] coins = gameObject.GetComponentsInChildren<Coin>();
		foreach (Coin item in coins)
		{
			Destroy(item.gameObject);
		}

		WallHP[] walls = gameObject.GetComponentsInChildren<WallHP>();
		foreach (WallHP item in walls)
		{
			item.Reboot();
		}
		EnterZoneTrigger[] doorZones = gameObject.GetComponentsInChildren<EnterZoneTrigger>();
		foreach (EnterZoneTrigger item in doorZones)
		{
			item.gameObject.SetActive(true);
			item.Reboot();
		}

		ShahmatRules sh = gameObject.GetComponent<ShahmatRules>();
		if (sh != null)
		{
			sh.RestartRoom();
		}
	}

	/// <summary>
	/// A lighter reset that leaves coroutines, doors, svetofor, coins, walls and ifWasInUse alone;
	/// the room hides itself again when ifDisabledOnAwake is set.
	/// </summary>
	public void RestartRoom()
	{
		ifSpawnAfterTimer = false;
		ifKillThemAll = false;
		spawnTimer = 0;
		nowWaveNum = 0;
		EnemyesNum = 0;
		foreach (EnemyControllerBase item in enemyes)
		{
			item.gameObject.SetActive(true);
			item.Reboot();
			if (item is ShieldCrabController)
			{
				continue;
			}
			item.gameObject.SetActive(false);
		}

		EnterZoneTrigger[] doorZones = gameObject.GetComponentsInChildren<EnterZoneTrigger>();
		foreach (EnterZoneTrigger item in doorZones)
		{
			item.Reboot();
		}
	
		foreach (EnterZoneTrigger item in doorZones)
		{
			item.Reboot();
		}

		ShahmatRules sh = gameObject.GetComponent<ShahmatRules>();
		if (sh != null)
		{
			sh.RestartRoom();
		}
		if (ifDisabledOnAwake)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Only living enemies that have a State are recoloured; the others take roomColor when they
	/// are activated or revived.
	/// </summary>
	public override void ChangeRoomColor(int someInt)
	{
		roomColor = someInt;
		foreach (EnemyControllerBase item in enemyes)
		{
			if (!item.isDead && (item.State != null))
			{
				item.SetHitColorFromRoom(roomColor);
			}
		}
	}

	/// <summary>
	/// Spawn points must be supplied here before any activation, because GetAbbysPoint indexes this
	/// array.
	/// </summary>
	public void SetAbbysRoom(EnemySpawnPoint[] someEnemySpawnPoints)
	{
		enemySpawnPoints = someEnemySpawnPoints;
		ifAbbysRoom = true;
	}
}
