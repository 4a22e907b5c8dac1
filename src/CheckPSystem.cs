/*
 * Keeps the checkpoint the player last reached, a snapshot of health, mana and money taken when
 * that checkpoint changes, and the rooms added since. SetLastPoint takes the snapshot from
 * GameManager, asks it to save between-scene data, then clears the room list, so RebootRooms calls
 * RebootRoom only on rooms added after the last new checkpoint. The Instance property looks up the
 * scene's component on first use and caches it.
 */
using UnityEngine;
using System.Collections;

public class CheckPSystem: MonoBehaviour {

    public int cp_money { get; set; }
    public int cp_CurrentHealth { get; set; }
    public int cp_MaxHealth { get; set; }
    public int cp_CurrentMana { get; set; }
    public int cp_MaxMana { get; set; }

    /// <summary>
    /// Filled by AddRoom and replaced with an empty list by Reset, which SetLastPoint calls.
    /// </summary>
    public ArrayList rooms = new ArrayList();

    private CheckPoint lastPoint;
	// Use this for initialization
	void Start () {
	
	}
    

    public Vector3 GetLastPointPosition()
    {
        // lastPoint starts null, so call this only after SetLastPoint has run at least once.
        return lastPoint.gameObject.transform.position;
    }

    public CheckPoint GetLastPoint()
    {
        return lastPoint;
    }

    public void SetLastPoint(CheckPoint somePoint)
    {
        // Reaching the same checkpoint again keeps the earlier snapshot and the rooms collected
        // since.
        if (lastPoint == somePoint)
        {
            return;
        }
        lastPoint = somePoint;


        cp_CurrentHealth = GameManager.Instance.Player._HealthPlayer.CurrentHealth;
        // The base max: RestartGame puts it back into healthMax, to which GetMaxHeath adds the upgrade bonus.
        cp_MaxHealth = GameManager.Instance.healthMax;

        cp_CurrentMana = GameManager.Instance.manaNow;
        cp_MaxMana= GameManager.Instance.manaMax;

        cp_money = GameManager.Instance.dreamMoney;
		GameManager.Instance.BetweenSceneData_Save();

        // Rooms added before this checkpoint are dropped, so a later RebootRooms leaves them
        // alone.
        Reset();
    }

    public void AddRoom(RoomManager room)
    {
        rooms.Add(room);
    }

    public void Reset()
    {
        rooms = new ArrayList();
    }

    public void RebootRooms()
    {
        foreach(RoomManager someRoom in rooms)
        {
            someRoom.RebootRoom();
        }
    }

    private static CheckPSystem _instance;

    

    // singleton
    public static CheckPSystem Instance
    {
        get
        {
            if (_instance == null)
                _instance = GameObject.FindObjectOfType<CheckPSystem>();
            return _instance;
        }
    }
}
