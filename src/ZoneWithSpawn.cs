/*
 * Keeps spawning enemies from a list of prefabs at random points inside the room's box collider
 * once StartZone opens it, until paused or switched to manual spawning. The enemy count and child
 * list are refreshed on every add and remove, and NextFaza widens the range of prefabs that may
 * appear.
 */
using UnityEngine;

//Зона, которая спавнит мобов
public class ZoneWithSpawn : RoomManager
{
	private BoxCollider zone;
	private Vector3 minPoint;
	private Vector3 maxPoint;

	public float spawnTime = 5;
	private float spawnTimer = 0;

	public GameObject[] enemyesTypes;

	private bool ifPaused = false;

	public bool IfManualSpawn = false;

	private int nowFazaNum = 0;


	// Start is called before the first frame update
	public override void Start()
	{
		zone = GetComponent<BoxCollider>();
		// Bounds are captured once, so moving or resizing the box later does not change the spawn
		// area.
		minPoint = zone.bounds.min;
		maxPoint = zone.bounds.max;

		OpenDoors(false);
		spawnTimer = spawnTime;
	}


	public override void AddEnemy()
	{
		EnemyesNum += 1;
		enemyes = gameObject.GetComponentsInChildren<EnemyControllerBase>();
	}

	//метод удаляет соответсвующего врага.
	public override void RemoveEnemy(EnemyControllerBase someEnemy)
	{
		EnemyesNum -= 1;

		// Clamped so extra removals never push the count below zero.
		if (EnemyesNum <= 0)
		{
			EnemyesNum = 0;
		}

		enemyes = gameObject.GetComponentsInChildren<EnemyControllerBase>();
	}


	// Update is called once per frame
	void Update()
	{
		//#ручной спавн
		if (IfManualSpawn)
		{	return;	}

		//если уще по ходу дела открывается выход
		if (DoorsOpened == false)
		{	return;		}

		if (ifPaused)
		{	return;		}

		//спавн энимез.
		spawnTimer -= Time.deltaTime;

		if (spawnTimer < 0)
		{
			spawnTimer = spawnTime;

			// At most one enemy per interval, and none while eight or more are counted.
			if (EnemyesNum < 8)
			{
				// Integer Random.Range excludes its max, so at phase 1 prefab 0 or 1 is picked;
				// nowFazaNum must stay below enemyesTypes.Length.
				SpawnEnemy(Random.Range(0, nowFazaNum+1));
			}
		}
	}


	public void SpawnEnemy(int typeIndex)
	{
		GameObject thisEnemy = Instantiate(enemyesTypes[typeIndex], RandomPos(), new Quaternion());

		thisEnemy.transform.SetParent(transform);

		AddEnemy();
	}


	private Vector3 RandomPos()
	{
		// Y stays 0, so enemies appear at world height zero whatever the zone's height.
		Vector3 newPos = Vector3.zero;
		newPos.x = Random.Range(minPoint.x, maxPoint.x);
		newPos.z = Random.Range(minPoint.z, maxPoint.z);
		
		return (newPos);
	}

	//После входа в комнату и закрытия входа.
	public void StartZone()
	{
		OpenDoors(true);

		GameManager.Instance.roomManager = this;

		SoundManager.Instance.PlaySoundByName("snd_closeRoom", transform.position);
	}


	private void GoToParentZone()
	{
		SoundManager.Instance.PlayBgMusicSilent();
		SoundManager.Instance.PlaySoundByName("snd_openRoom", transform.position);

		GameManager.Instance.roomManager = transform.parent.GetComponent<DreamRoomManager>();
	}


	public void NextFaza()
	{
		nowFazaNum += 1;
	}


	public override void PauseAllEnemyes()
	{
		base.PauseAllEnemyes();
		ifPaused = true;
	}


	public override void UnPauseAllEnemyes()
	{
		base.UnPauseAllEnemyes();
	  	ifPaused = false;
	}
}
