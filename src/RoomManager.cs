/*
 * Holds a room's enemies and doors, with the door state following a live enemy count. Doors close
 * when the count goes from zero to one and open when it drops to zero. Start registers the start
 * room with the game manager and hides every other room until something activates it. Doors of
 * type DoorWithAnima are never driven here.
 */
using UnityEngine; 

public class RoomManager : MonoBehaviour {

	public EnemyControllerBase[] enemyes;
    
    public Transform[] AI_escapePoints;
    public DoorBase[] Doors;
    
    public int EnemyesNum = 0;
    public bool ifStartRoom;
    public bool DoorsOpened = true;//using only to make close doors when PryPay is duiring the room. So we can open it from any room.
    public MonoBehaviour AfterRoomAction;

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
        // A room placed with a preset enemy count starts with its doors closed.
        if (EnemyesNum > 0)
        {
            OpenDoors(true);
        }
        if (ifStartRoom)
        {
            GameManager.Instance.roomManager = this;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public virtual void AddEnemy()
    {
        EnemyesNum++;
        // Only the first enemy closes the doors; later ones only raise the count.
        if (EnemyesNum == 1)
        {
            OpenDoors(true);
        }
    }
    //removing enemyes from the list when they are dead
    public virtual void RemoveEnemy(EnemyControllerBase someEnemy)
    {
        EnemyesNum--;
        // Clamped at zero: with a count of 1 and two removals, the count ends at 0, not -1, and
        // the doors are simply told to open again.
        if (EnemyesNum <= 0)
        {
            EnemyesNum = 0;
            OpenDoors(false);
        }
    }
    //opens currents doors
    public virtual void OpenDoors(bool someBool)
    {
        DoorsOpened = someBool;
        if (someBool)
        {
            // Opening also reactivates each door object before moving it.
            foreach (DoorBase door in Doors)
            {
                if (!(door is DoorWithAnima))
                {
                    door.gameObject.SetActive(true);
                    // openDoor gets the negation of the stored state: opening passes false,
                    // closing passes true.
                    door.openDoor(!DoorsOpened, true);
                }
            }
        }
        else
        {
            foreach (DoorBase door in Doors)
            {
                if (!(door is DoorWithAnima))
                {
            
                    door.openDoor(!DoorsOpened, true);
                }
            }
        }
    }
    public virtual void DisableRoom()
    {
        gameObject.SetActive(false);
    }
    public virtual void RebootRoom()
    {
    }
    public virtual void CheckAbsorb(EnemyControllerBase someEnemy)
    {
    }
    public virtual void PauseAllEnemyes()
    {
        foreach (EnemyControllerBase someEnemy in enemyes)
        {
            someEnemy.Pause();
        }
    }

    public virtual void UnPauseAllEnemyes()
    {
        foreach (EnemyControllerBase someEnemy in enemyes)
        {
            someEnemy.UnPause();
        }
    }
    public virtual void ChangeRoomColor(int someInt)
    {
        

    }
}
