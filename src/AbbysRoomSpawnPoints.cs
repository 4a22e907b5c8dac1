/*
 * Gathers a room's child markers and doors for its room manager, decides whether its puzzle exits
 * appear, and tells AbbysManager to start the zone when the player first enters the trigger.
 * Puzzle rooms keep their BoxCollider off until EnableBoxColliderForPuzzle, and Reboot re-arms the
 * trigger.
 */
using UnityEngine;

public class AbbysRoomSpawnPoints : MonoBehaviour {
    public EnemySpawnPoint[] enemySpawnPoints { get; set; }
    public DoorBase[] doors { get; set; }
    public TrapPoint[] trapPoints { get; set; }
    public AbsorbPoint[] absorbPoints { get; set; }
    public BombPoint[] bombPoints { get; set; }
    public MoveShipP[] moveShipPoints { get; set; }
    public SvetoforPoint[] svetoforPoints { get; set; }
    public MGZoneBase mGZoneBase { get; set; }
    public ExitDoorAbbys[] exitDoorsAbbys { get; set; }

    private DoorAbbys enterDoor;
    public NextAbbysEnum roomType;
    public LayerMask CollisionMask;
    private BoxCollider boxCollider;

    private bool ifUsed;

    private void Awake() {
        enemySpawnPoints = GetComponentsInChildren<EnemySpawnPoint>();
        // Doors are found even when inactive; the other lookups see only active children.
        doors = GetComponentsInChildren<DoorBase>(true);
        trapPoints = GetComponentsInChildren<TrapPoint>();
        absorbPoints = GetComponentsInChildren<AbsorbPoint>();
        bombPoints = GetComponentsInChildren<BombPoint>();
        moveShipPoints = GetComponentsInChildren<MoveShipP>();
        svetoforPoints = GetComponentsInChildren<SvetoforPoint>();
        enterDoor = GetComponentInChildren<DoorAbbys>();
        mGZoneBase = GetComponentInChildren<MGZoneBase>();
        exitDoorsAbbys = GetComponentsInChildren<ExitDoorAbbys>();
        if (roomType == NextAbbysEnum.puzzle) {
            boxCollider = GetComponent<BoxCollider>();
            boxCollider.enabled = false;
        }
    }

    public DoorAbbys GetDoor() {
        // If the roll fails while razvilkaChance is above 0.5, the branch is forced and the chance
        // is reset to 0: with a chance of 0.6 and a roll of 0.8, the result is still true.
        bool valueIsRazvilka = UnityEngine.Random.value < AbbysManager.Instance.razvilkaChance;
        if (!valueIsRazvilka) {
            if (AbbysManager.Instance.razvilkaChance > .5f) {
                valueIsRazvilka = true;
                AbbysManager.Instance.razvilkaChance = 0;
            }
        }

        // Exits leading to a puzzle are shown or hidden by that result; the enter door is returned
        // either way.
        foreach (ExitDoorAbbys exitDoor in exitDoorsAbbys) {
            if (exitDoor.nextAbbys == NextAbbysEnum.puzzle) {
                exitDoor.gameObject.SetActive(valueIsRazvilka);
            }
        }
        return enterDoor;
    }

    public void OnTriggerEnter(Collider collider) {
        if (ifUsed) {
            return;
        }
        // A collider on layer 8 passes only if bit 1<<8 = 256 is set in CollisionMask.
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) {
            return;
        }
        PlayerCotroller player = collider.gameObject.GetComponent<PlayerCotroller>();
        if (player != null) {
            AbbysManager.Instance.StartZone();
            // Keeps the trigger from firing again until Reboot.
            ifUsed = true;
        }
    }

    public void Reboot() {
        ifUsed = false;
        if (roomType == NextAbbysEnum.puzzle) {
            boxCollider.enabled = false;
        }
    }

    /// <summary>
    /// Only puzzle rooms fetch boxCollider in Awake, so this needs a puzzle room.
    /// </summary>
    public void EnableBoxColliderForPuzzle() {
        boxCollider.enabled = true;
    }
}
