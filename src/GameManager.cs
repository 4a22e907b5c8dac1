/*
 * Holds the run's player state and session controls as a scene singleton reached through Instance.
 * Awake reads health, mana, money, weapon experience and levels, combo flags and inventory from
 * BetweenSceneData and the Dialogue System Lua variable. BetweenSceneData_Save writes them back,
 * so the values survive scene loads. Weapon experience buys levels against per-color price tables,
 * and each level-up refreshes the combo flags. Update runs a demo idle countdown and a temporary
 * time slow that can hold back a camera shake until the slow ends. Restart, death, pause, fly
 * mode, portals, keys and fades act on the player, camera, GUI and checkpoint singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Seconds a demo build may run before Update sends it to the main menu; RestoreRestartTimer
    /// refills the countdown.
    /// </summary>
    public float ToRestartTime = 60;
    public bool ifDemoVersion = false;
    private float ToRestartTimer;
    
    //Time management
    public float TimeScale { get; private set; }
    public bool Paused { get; set; }
    /// <summary>
    /// Seconds left in the current time slow; zero or below means no slow is running. Update counts
    /// it down with scaled frame time.
    /// </summary>
    private float timeSlowTimer = 0;
    /// <summary>
    /// Time scale applied every frame while the slow runs.
    /// </summary>
    private float timeSlowKoef = 1f;
    /// <summary>
    /// Set when a shake is requested during a slow; Update plays the shake once the slow ends.
    /// </summary>
    private bool ifWaitShake = false;

    public bool CanMove = true;
    public PlayerCotroller Player { get; set; }

    public GameObject PlayerFly { get; set; }
    
    // ReSharper disable once InconsistentNaming
    public ProCamera2D Camera { get; set; }

    public GameObject TargetCursor;
    public GameObject TargetCursorObj { get; set; }
    
    public bool isDead { get; set; }
    public bool ifBossFight = false;
    
    private PixelCrushers.DialogueSystem.GameSaver GameSave;
    
    [Space(10)]
    public bool IfRealWorld = false;

    //Game
    public int healthMax = 100;
    public int healthNow = 50;
    public int manaMax = 100;
    public int manaNow = 50;
    /// <summary>
    /// Comma-terminated list of integer item codes, e.g. "3,12,". It is mirrored into the Lua
    /// variable inventory, and BetweenSceneData_Load reads it back from there.
    /// </summary>
    public string inventoryItems = string.Empty;
    public int sizeOfInventory = 8;
    
    public int dreamMoney { get; set; }

    public Vector3 FreeTargetVector;
    /// <summary>
    /// Aim direction on the XZ plane, set by AddTargetCursor and MoveTargetCursor.
    /// </summary>
    public Vector3 TargetVector;
    /// <summary>
    /// Signed aim angle in degrees, used to rotate the cursor.
    /// </summary>
    public float TargetAngle;

    public RoomManager roomManager;
    public RoomManager parentRoomManager;

    public GameObject ZonesToDisable;
    
    /// <summary>
    /// Backing field for Instance.
    /// </summary>
    private static GameManager _instance;
    
    //Upgrades
    public Buff allDreamBuff;
    #region weapons

    [Space(10)]
    
    private int[] damage_attack3 = {30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30};
    /// <summary>
    /// Damage per level index, read by GetWeaponDamage.
    /// </summary>
    private int[] damage_attack1 = {20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20};

    public int levelOf_Attack1;
    public int expa_Attack1 { get; set; }
    public int expa_Attack2 { get; set; }
    public int expa_Attack3 { get; set; }
    
    public GameObject lvlUP_r;
    public GameObject lvlUP_g;
    public GameObject lvlUP_b;
    
    public int upg_HP { get; set; }
    public int upg_MP { get; set; }
    public int expa_Dash { get; set; }
    
    public int levelOf_Attack2 { get; set; }
    public int levelOf_Attack3 { get; set; }
    public int levelOf_Dash { get; set; }

    public int weaponsToUse { get; set; }

    /// <summary>
    /// Levels run from 0 to totalLevels - 1; AddWeaponExpa stops adding experience at the top
    /// level.
    /// </summary>
    public int totalLevels = 15;

    /// <summary>
    /// Combo flags, set by CheckComboLevels and carried between scenes with the other saved values.
    /// </summary>
    public bool XXB { get; set; }
    public bool BBX { get; set; }
    public bool XXA { get; set; }
    public bool YXX { get; set; }
    public bool BBA { get; set; }
    public bool YYA { get; set; }
    public bool XXY { get; set; }
    public bool BBY { get; set; }
    public bool YYY { get; set; }
    public bool YBB { get; set; }
    public bool XXX { get; set; }
    public bool BBB { get; set; }

    /// <summary>
    /// Experience thresholds indexed by level, filled in Awake.
    /// </summary>
    public int[] prices_attack1 { get; set; }
    public int[] prices_attack2 { get; set; }
    public int[] prices_attack3 { get; set; }

    #endregion

    #region QTE

    public Qte QteGame { get; set; }
    /// <summary>
    /// True between StartQte and EndQte.
    /// </summary>
    public bool ifQteGame { get; set; }

    #endregion QTE
    
    #region Keys

    public bool ifHasKeyRed { get; set; }
    public bool ifHasKeyGreen { get; set; }
    public bool ifHasKeyBlue { get; set; }


    #endregion Keys
    
    #region Flier

    public bool ifFlyMode { get; set; }
    [Space(10)]
    public GameObject[] colorsStates;
    
    #endregion Flier
    
    /// <summary>
    /// CheckPoint objects in registration order, cycled by GetPortal.
    /// </summary>
    private ArrayList portals = new ArrayList();
    public List<GameObject> ItemsDictionary = new List<GameObject>();

    #region Abbys

    public bool ifAbbys { get; set; }

    #endregion Abbys

    public HealthBar hpBar { get; set; }
	/// <summary>
	/// Clears the key, fly and QTE flags, picks music by scene name, then loads the carried values.
	/// The price tables are built after that load, so AddWeaponExpa must not run before Awake
	/// finishes.
	/// </summary>
	private void Awake()
	{
        if (ifDemoVersion)
        {
            ToRestartTimer = ToRestartTime;
        }
        ifHasKeyRed = false;
        ifHasKeyGreen = false;
        ifHasKeyBlue = false;
        ifFlyMode = false;
        ifQteGame = false;

        // Only the scene named Hub gets hub music; every other scene gets the silent track.
        if (SceneManager.GetActiveScene().name == "Hub")
        {
            SoundManager.Instance.PlayBgMusicHub();
        }
        else SoundManager.Instance.PlayBgMusicSilent();

        isDead = false;
		
		// GameSaver on the same object; SaveGame and LoadGame delegate to it.
		GameSave = GetComponent<GameSaver>();
        BetweenSceneData_Load();
        // Entry n is the experience that must be exceeded to reach level n. AddWeaponExpa never
        // reads entry 0, because it always looks one level ahead.
        prices_attack1 = new[]
        {
            0, 60, 108, 156, 243, 368, 563, 858, 1309, 1996, 3044, 4641, 7077, 10790, 16452, 25084
        };

        prices_attack2 = new[]
        {
            0, 40, 70, 90, 130, 180, 250, 350, 480, 670, 920, 1280, 1760, 2440, 3360, 4640
        };

        prices_attack3 = new[]
        {
            0, 50, 90, 130, 202, 306, 468, 713, 1088, 1659, 2530, 3858, 5882, 8969, 13675, 20851
        };
        for (int i = 0; i < prices_attack1.Length; i++)
        {
            prices_attack1[i] = prices_attack1[i];
            prices_attack2[i] = prices_attack2[i];
            prices_attack3[i] = prices_attack3[i];
        }
	}

    /// <summary>
    /// Copies the current values into the BetweenSceneData singleton so a later load can read them,
    /// then shows the checkpoint icon.
    /// </summary>
    public void BetweenSceneData_Save()
    {
        BetweenSceneData.Instance.healthMax = healthMax;
        BetweenSceneData.Instance.healthNow = healthNow;
        BetweenSceneData.Instance.manaMax = manaMax;
        BetweenSceneData.Instance.manaNow = manaNow;
        BetweenSceneData.Instance.dreamMoney = dreamMoney;

        BetweenSceneData.Instance.expa_Attack1 = expa_Attack1;
        BetweenSceneData.Instance.expa_Attack2 = expa_Attack2;
        BetweenSceneData.Instance.expa_Attack3 = expa_Attack3;

        BetweenSceneData.Instance.upg_HP = upg_HP;
        BetweenSceneData.Instance.expa_Dash = expa_Dash;

        BetweenSceneData.Instance.levelOf_Attack1 = levelOf_Attack1;
        BetweenSceneData.Instance.levelOf_Attack2 = levelOf_Attack2;
        BetweenSceneData.Instance.levelOf_Attack3 = levelOf_Attack3;
        BetweenSceneData.Instance.levelOf_Dash = levelOf_Dash;
        BetweenSceneData.Instance.weaponsToUse = weaponsToUse;

        // The inventory goes to both stores, but loading reads it only from the Lua variable.
        DialogueLua.SetVariable("inventory", inventoryItems);
        BetweenSceneData.Instance.inventoryItems = inventoryItems;

        BetweenSceneData.Instance.XXB = XXB;
        BetweenSceneData.Instance.BBX = BBX;
        BetweenSceneData.Instance.XXA = XXA;
        BetweenSceneData.Instance.YXX = YXX;
        BetweenSceneData.Instance.BBA = BBA;
        BetweenSceneData.Instance.YYA = YYA;
        BetweenSceneData.Instance.XXY = XXY;
        BetweenSceneData.Instance.BBY = BBY;
        BetweenSceneData.Instance.YYY = YYY;
        BetweenSceneData.Instance.YBB = YBB;
        BetweenSceneData.Instance.XXX = XXX;
        BetweenSceneData.Instance.BBB = BBB;
        
        GUIManager.Instance.ShowCheckPointIcon();
    }

    /// <summary>
    /// Reverses the save. It ends with CheckComboLevels so the combo flags match the loaded levels,
    /// or the demo set.
    /// </summary>
    private void BetweenSceneData_Load()
    {
        healthMax = BetweenSceneData.Instance.healthMax;
        healthNow = BetweenSceneData.Instance.healthNow;
        manaMax = BetweenSceneData.Instance.manaMax;
        manaNow = BetweenSceneData.Instance.manaNow;
        dreamMoney = BetweenSceneData.Instance.dreamMoney;

        expa_Attack1 = BetweenSceneData.Instance.expa_Attack1;
        expa_Attack2 = BetweenSceneData.Instance.expa_Attack2;
        expa_Attack3 = BetweenSceneData.Instance.expa_Attack3;

        upg_HP = BetweenSceneData.Instance.upg_HP;
        expa_Dash = BetweenSceneData.Instance.expa_Dash;

        levelOf_Attack1 = BetweenSceneData.Instance.levelOf_Attack1;
        levelOf_Attack2 = BetweenSceneData.Instance.levelOf_Attack2;
        levelOf_Attack3 = BetweenSceneData.Instance.levelOf_Attack3;
        levelOf_Dash = BetweenSceneData.Instance.levelOf_Dash;
        weaponsToUse = BetweenSceneData.Instance.weaponsToUse;

        inventoryItems = DialogueLua.GetVariable("inventory").AsString;

        XXB = BetweenSceneData.Instance.XXB;
        BBX = BetweenSceneData.Instance.BBX;
        XXA = BetweenSceneData.Instance.XXA;
        YXX = BetweenSceneData.Instance.YXX;
        BBA = BetweenSceneData.Instance.BBA;
        YYA = BetweenSceneData.Instance.YYA;
        XXY = BetweenSceneData.Instance.XXY;
        BBY = BetweenSceneData.Instance.BBY;
        YYY = BetweenSceneData.Instance.YYY;
        YBB = BetweenSceneData.Instance.YBB;
        XXX = BetweenSceneData.Instance.XXX;
        BBB = BetweenSceneData.Instance.BBB;
        
        CheckComboLevels();
    }

    /// <summary>
    /// Appends the numeric code and a comma, e.g. an empty list plus code 5 gives "5,". The Lua
    /// variable is updated so both copies stay in step.
    /// </summary>
    public void AddInventoryItem(ItemCodeName someName)
    {
        inventoryItems = inventoryItems + (int)someName + ",";
        DialogueLua.SetVariable("inventory", inventoryItems);
    }

    public void RemoveInventoryItem(ItemCodeName someName)
    {
        string codeNum = ((int) someName).ToString();
        
        // The code must be present. Otherwise IndexOf returns -1 and Remove throws.
        // Matched between commas, so code 1 is not found inside 12.
        int someNumIndex = ("," + inventoryItems).IndexOf("," + codeNum + ",");
        // Worked case: with "3,12," and code 12, the search in ",3,12," finds index 2, which is
        // where "12" starts in the unprefixed string. Remove(2, 3) then drops "12," and leaves
        // "3,". Only the first occurrence is removed.
        inventoryItems = inventoryItems.Remove(someNumIndex, codeNum.Length + 1);
        DialogueLua.SetVariable("inventory", inventoryItems);
    }

    public string GetInventoryObjects()
    {
        return inventoryItems;
    }

    /// <summary>
    /// Linear search for the first entry whose Item component has this code; null when none
    /// matches. Every entry needs an Item component.
    /// </summary>
    public GameObject GetItemFromCodename(int someName)
    {
        foreach (GameObject item in ItemsDictionary)
        {
            if ((int)item.GetComponent<Item>().codeName == someName)
            {
                return item;
            }
        }
        return null;
    }

    #region Weapons and upgrades

    /// <summary>
    /// Color 0 reads the attack3 table and color 2 the attack1 table at the current level. Any
    /// other color, 1 included, gets 1.
    /// </summary>
    public int GetWeaponDamage(int someColor)
    {
        if (someColor == 0)
        {
            return damage_attack3[levelOf_Attack3];
        }
        if (someColor == 2)
        {
            return damage_attack1[levelOf_Attack1];
        }
        return 1;
    }

    /// <summary>
    /// Colors 0, 1 and 2 map to attack3, attack2 and attack1. Experience must exceed the next
    /// level's price, not just reach it, and resets to zero on a level-up, so any surplus is
    /// dropped. Example: attack2 at level 0 needs 41 points to reach level 1. At most one level is
    /// gained per call.
    /// </summary>
    public void AddWeaponExpa(int someColor, int someCount = 1)
    {
        if (someColor == 0)
        {
            // At the top level (14 with 15 levels) no experience is added. This also keeps the
            // price index inside the 16-entry table.
            if(totalLevels-1 == levelOf_Attack3) return;
            expa_Attack3 += someCount;
            if (expa_Attack3 > prices_attack3[(levelOf_Attack3 + 1)])
            {
                expa_Attack3 = 0;
                levelOf_Attack3++;
                AddLvlUPAnima(someColor);
            }
        } else if (someColor == 1)
        {
            if(totalLevels-1 == levelOf_Attack2) return;
            expa_Attack2 += someCount;
            if (expa_Attack2 > prices_attack2[(levelOf_Attack2 + 1)])
            {
                expa_Attack2 = 0;
                levelOf_Attack2++;
                AddLvlUPAnima(someColor);
            }
        } else if (someColor == 2)
        {
            if(totalLevels-1 == levelOf_Attack1) return;
            expa_Attack1 += someCount;
            if (expa_Attack1 > prices_attack1[(levelOf_Attack1 + 1)])
            {
                expa_Attack1 = 0;
                levelOf_Attack1++;
                AddLvlUPAnima(someColor);
            }
        }
        // Reached unless the weapon was already at the top level, so hpBar must be set by then.
        hpBar.UpdateAllExpa();
    }

    /// <summary>
    /// Spawns the red, green or blue level-up effect two units along +Z from the player; any rgb
    /// other than 0 or 1 gets the blue one. Rechecking the combos lets a new level unlock them at
    /// once.
    /// </summary>
    private void AddLvlUPAnima(int rgb)
    {
        GameObject LvlAnimation;
        if (rgb == 0)
        {
            LvlAnimation = Instantiate(lvlUP_r,
                Player.gameObject.transform.position + Vector3.forward * 2,
                new Quaternion(0, 0, 0,
                    0));
        } else if (rgb == 1)
        {
            LvlAnimation = Instantiate(lvlUP_g,
                Player.gameObject.transform.position + Vector3.forward * 2,
                new Quaternion(0, 0, 0,
                    0));
        }
        else
        {
            LvlAnimation = Instantiate(lvlUP_b,
                Player.gameObject.transform.position + Vector3.forward * 2,
                new Quaternion(0, 0, 0,
                    0));
        }
        CheckComboLevels();
    }

    /// <summary>
    /// Demo builds get a fixed flag set. Otherwise YYY, XXX, BBB, BBX and BBY are forced off and
    /// YBB on. The rest only ever switch on from weapon levels, so once unlocked they stay on.
    /// Example: attack1 level 2 and attack3 level 1 turn on XXA, XXB and BBA.
    /// </summary>
    public void CheckComboLevels()
    {
        if (Instance.ifDemoVersion)
        {
            YYY = false;
            YBB = false;
            XXX = false;
            BBB = false;
            XXA = true;
            XXY = true;
            XXB = true;
            BBA = true;
            YXX = true;
            BBX = false;
            BBY = false;
        }
        else
        {
            YYY = false;
            YBB = true;
            XXX = false;
            BBB = false;
            if (levelOf_Attack1 >= 1) XXA = true;
            if (levelOf_Attack1 >= 2 && levelOf_Attack2 >= 1) XXY = true;
            if (levelOf_Attack1 >= 2 && levelOf_Attack3 >= 1) XXB = true;
            if (levelOf_Attack3 >= 1) BBA = true;
            if (levelOf_Attack1 >= 1 && levelOf_Attack2 >= 1) YXX = true;
            BBX = false;
            BBY = false;
        }
    }

    /// <summary>
    /// Also writes straight to BetweenSceneData, so the choice survives a scene change without
    /// BetweenSceneData_Save.
    /// </summary>
    public void AddWeaponsToUse(int someInt)
    {
        weaponsToUse = someInt;
        BetweenSceneData.Instance.weaponsToUse = weaponsToUse;
    }

    /// <summary>
    /// Raises the upgrade count and asks the player's health component to refresh.
    /// </summary>
    public void AddUpgradeHP()
    {
        upg_HP++;
        Player._HealthPlayer.UpdateHp();
    }

    /// <summary>
    /// Adds 20 for each threshold reached at 5, 10 and 15 upgrades; e.g. 12 upgrades give 40, and
    /// 15 or more give 60.
    /// </summary>
    private int CalcBonusHp()
    {
        int bonus = 0;
        if (upg_HP >= 5) bonus += 20;
        if (upg_HP >= 10) bonus += 20;
        if (upg_HP >= 15) bonus += 20;
        return bonus;
    }

    private int CalcBonusMana()
    {
        int bonus = 0;
        if (upg_MP >= 5) bonus += 20;
        if (upg_MP >= 10) bonus += 20;
        if (upg_MP >= 15) bonus += 20;
        return bonus;
    }

    /// <summary>
    /// Base maximum plus the upgrade bonus; healthMax itself never includes the bonus.
    /// </summary>
    public int GetMaxHeath()
    {
        return healthMax + CalcBonusHp();
    }
    
    public int GetCurrentHealth()
    {
        return healthNow;
    }

    /// <summary>
    /// Base maximum plus the mana upgrade bonus.
    /// </summary>
    public int GetMaxMana()
    {
        return manaMax + CalcBonusMana();
    }
    
    public int GetCurrentMana()
    {
        return manaNow;
    }

    public void AddMoney(int someCost)
    {
        dreamMoney = dreamMoney + someCost;
    }

    /// <summary>
    /// Clamps at zero, so overspending empties the balance instead of going negative.
    /// </summary>
    public void SpendMoney(int someInt)
    {
        dreamMoney = dreamMoney - someInt;
        if (dreamMoney < 0) dreamMoney = 0;
    }
    #endregion

    public void SaveGame()
    {
        GameSave.SaveGame();
    }

    public void LoadGame()
    {
        GameSave.LoadGame();
    }

    /// <summary>
    /// Reverses DoDeath. It reactivates the rooms, restores money, health and mana from the
    /// checkpoint record, reboots the rooms and player, and moves the player to the last
    /// checkpoint. Reset clears CanMove, so CanMove is set back to true afterwards.
    /// </summary>
    public void RestartGame()
    {
        parentRoomManager.gameObject.SetActive(true);
        Reset();
        CanMove = true;
        isDead = false;
        Time.timeScale = 1f;
        
        dreamMoney = CheckPSystem.Instance.cp_money;
        healthNow = CheckPSystem.Instance.cp_CurrentHealth; ;
        healthMax = CheckPSystem.Instance.cp_MaxHealth;
        manaMax = CheckPSystem.Instance.cp_MaxMana;
        manaNow = CheckPSystem.Instance.cp_CurrentMana;
        
        Instance.Paused = false;
        GUIManager.Instance.CloseAll();

        CheckPSystem.Instance.RebootRooms();
        Player.Reboot();
        Player.gameObject.transform.position = CheckPSystem.Instance.GetLastPointPosition();
        
        SoundManager.Instance.PlayBgMusicSilent();
        ifWaitShake = false;
        // Targets are cleared first so the camera follows only the player.
        Instance.Camera.RemoveAllCameraTargets();
        Instance.Camera.AddCameraTarget(Instance.Player.gameObject.transform);
    }

    /// <summary>
    /// Clamped to manaMax, which leaves out the upgrade bonus that GetMaxMana adds.
    /// </summary>
    public void AddMP(int someInt)
    {
        manaNow += someInt;
        if (manaNow > manaMax) manaNow = manaMax;
    }

    /// <summary>
    /// True when the cost fits exactly or with room to spare; e.g. 10 mana with cost 10 gives true,
    /// cost 11 gives false.
    /// </summary>
    public bool ChechIfHasMana(int someInt)
    {
        if (manaNow - someInt < 0) return false;
        return true;
    }

    public void MinusMana(int someInt)
    {
        manaNow -= someInt;
        if (manaNow < 0) manaNow = 0;
    }

    /// <summary>
    /// Clears the control state and reloads Level1; BetweenSceneData is not touched here.
    /// </summary>
    public void FullLevelRestart()
    {
        Reset();
        CanMove = true;
        ifWaitShake = false;
        Time.timeScale = 1f;
        Instance.Paused = false;

        SceneManager.LoadScene("Level1");
    }

    /// <summary>
    /// Loads Level1 without resetting pause, time scale or movement.
    /// </summary>
    public void ToLevelOne()
    {
        SceneManager.LoadScene("Level1");
    }

    public void ExitToMenu()
    {
        Reset();
        CanMove = true;
        Time.timeScale = 1f;
        Instance.Paused = false;
                
        SceneManager.LoadScene("MainMenu");
    }
    
    /// <summary>
    /// Finds and caches the first GameManager on first use. Once the cached object is destroyed it
    /// compares equal to null, so the lookup runs again.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Sets only the TimeScale property, not Time.timeScale, and blocks movement. Callers restore
    /// CanMove and Time.timeScale themselves.
    /// </summary>
    public void Reset()
    {
        TimeScale = 1f;
        Paused = false;
        CanMove = false;
    }
    
    /// <summary>
    /// Starts aiming along the player's facing, taken from the sign of its x scale, and parents a
    /// new cursor to the player at the player's origin.
    /// </summary>
    public void AddTargetCursor()
    {
        TargetVector = new Vector3(Mathf.Sign(Instance.Player.gameObject.transform.localScale.x), 0, 0);
        TargetCursorObj = Instantiate(TargetCursor, Vector3.right, Player.gameObject.transform.rotation);
        TargetCursorObj.transform.parent = Instance.Player.gameObject.transform;
        TargetCursorObj.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// A zero vector is ignored, so the last aim stays. The direction is flattened to the XZ plane
    /// and turned into a signed angle from +X, mirrored when the player faces left. Example: (0, 0,
    /// -1) gives 90, negated to -90 because z is negative, then back to 90 with cursor x scale -1
    /// if the player faces left.
    /// </summary>
    public void MoveTargetCursor(Vector3 someVec)
    {
        if (someVec == Vector3.zero) return;
        TargetVector = someVec;
        TargetVector.y = 0;
        TargetAngle = Vector3.Angle(new Vector3(1, 0, 0), TargetVector);
        if (TargetVector.z < 0)
        {
            TargetAngle = -TargetAngle;
        }

        if (Player.gameObject.transform.localScale.x < 0)
        {
            TargetCursorObj.transform.localScale = new Vector3(-1, TargetCursorObj.transform.localScale.y, 1);
            TargetAngle = -TargetAngle;
        }
        else
        {
            TargetCursorObj.transform.localScale = new Vector3(1, TargetCursorObj.transform.localScale.y, 1);
        }

        TargetCursorObj.transform.rotation = new Quaternion(0, 0, 0, 0);
        TargetCursorObj.transform.Rotate(90, 0, TargetAngle);
    }
    
    /// <summary>
    /// Changes the engine scale directly; the TimeScale property is left as is.
    /// </summary>
    public void SetTimeScale(float newTimeScale)
    {
        Time.timeScale = newTimeScale;
    }

    public void ResetTimeScale()
    {
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Toggles pause. Opening is refused while the player is in a dialogue zone; closing always
    /// works and restores scale 1 until Update reapplies any running slow.
    /// </summary>
    public void Pause()
    {
        if (!Instance.Paused)
        {
	        if (Player.BehaviorState.InDialogueZone) { return; }
            GUIManager.Instance.AddPauseScren();
            Instance.SetTimeScale(0f);
            Instance.Paused = true;
        }
        else
        {
            GUIManager.Instance.CloseAll();
            Instance.ResetTimeScale();
            Instance.Paused = false;
        }
    }

    public void FreezeCharacter()
    {
        Instance.CanMove = false;
    }
    
    /// <summary>
    /// Moves the player to the last checkpoint at once and hides the room hierarchy until
    /// RestartGame reactivates it.
    /// </summary>
    public void DoDeath()
    {
        isDead = true;
        Player.gameObject.transform.position = CheckPSystem.Instance.GetLastPointPosition();
        parentRoomManager.gameObject.SetActive(false);
        GUIManager.Instance.AddRestartScren();
    }
    
    #region ChangeWorldFunctions

    /// <summary>
    /// HideBloodCorners is sent before the HP display is hidden when entering the real world, and
    /// after it is shown when leaving.
    /// </summary>
    public void ChangeUISkin()
    {
        if (IfRealWorld)
        {
            GUIManager.Instance.giu_HP.SendMessage("HideBloodCorners");
        }
        GUIManager.Instance.giu_HP.SetActive(!IfRealWorld);

        if (!IfRealWorld)
        {
            GUIManager.Instance.giu_HP.SendMessage("HideBloodCorners");
        }
    }

    /// <summary>
    /// The argument is the inverse of IfRealWorld. The skin and UI change before the ChangeWorld
    /// event fires, so listeners see the new state.
    /// </summary>
    public void ChangeWorld(bool someBool)
    {
        IfRealWorld = !someBool;
        Player.ChangeSkin(someBool);
        ChangeUISkin();
        EventManager.TriggerEvent("ChangeWorld");
    }
    
    #endregion

    [Space(10)]
    [Space(10)]
    public Transform[] DebugTeleportPoss;
    
    /// <summary>
    /// The index must be within DebugTeleportPoss.
    /// </summary>
    public void DebugTeleportTo(int someInt)
    {
        Player.transform.position = DebugTeleportPoss[someInt].position;
    }

    private int portalNum;
    
    public void AddPortal(CheckPoint somePortal)
    {
        portals.Add(somePortal);
    }

    /// <summary>
    /// Advances before reading, so the first call returns the second portal and the sequence wraps;
    /// with three portals it gives 1, 2, 0, 1. At least one portal must be added first, or the
    /// indexer throws.
    /// </summary>
    public CheckPoint GetPortal()
    {
        portalNum++;
        if (portalNum == portals.Count) portalNum = 0;
        return ((CheckPoint)portals[portalNum]);
    }

    public void DeactivatePortals()
    {
        foreach (CheckPoint portal in portals)
        {
            portal.Deactivate();
        }
    }

    /// <summary>
    /// Holds at most one interactive script; a new SetInteractiveObject replaces the old one.
    /// </summary>
    private MonoBehaviour InteractiveObject;

    public void SetInteractiveObject(MonoBehaviour someScript)
    {
        InteractiveObject = someScript;
    }

    /// <summary>
    /// Clears only when the same object is current, so leaving an older object does not erase a
    /// newer one.
    /// </summary>
    public void RemoveInteractiveObject(MonoBehaviour someScript)
    {
        if (someScript == InteractiveObject)
        {
            InteractiveObject = null;
        }
    }

    public MonoBehaviour GetInteractiveObject()
    {
        return InteractiveObject;
    }

    public void StartQte(Qte someQte)
    {
        QteGame = someQte;
        ifQteGame = true;
    }

    public void EndQte()
    {
        QteGame = null;
        ifQteGame = false;
    }

    /// <summary>
    /// 0, 1 and 2 are red, green and blue; other values do nothing.
    /// </summary>
    public void AddKey(int someColor)
    {
        if (someColor == 0) ifHasKeyRed = true;
        if (someColor == 1) ifHasKeyGreen = true;
        if (someColor == 2) ifHasKeyBlue = true;
    }

    public void RemoveKey(int someColor)
    {
        if (someColor == 0) ifHasKeyRed = false;
        if (someColor == 1) ifHasKeyGreen = false;
        if (someColor == 2) ifHasKeyBlue = false;
    }

    /// <summary>
    /// Toggles fly mode. Entering stops the player, spawns the first colorsStates prefab at the
    /// player and has the camera follow it. Leaving moves the player to the flier, destroys the
    /// flier and follows the player again, so it relies on a flier made by the matching enter.
    /// </summary>
    public void DoFlyMode()
    {
        ifFlyMode = !ifFlyMode;
        Camera.RemoveAllCameraTargets();
        if (ifFlyMode)
        {
            Player.Move(Vector3.zero);
            PlayerFly = Instantiate(colorsStates[0], Player.transform.position,
                    Player.transform.localRotation);
            Camera.AddCameraTarget(PlayerFly.transform);
        }
        else
        {
            Player.Move(Vector3.zero);
            Player.transform.position = PlayerFly.transform.position;
            Destroy(PlayerFly);
            Camera.AddCameraTarget(Player.gameObject.transform);
        }
    }
    
    /// <summary>
    /// Only demo builds count down; elsewhere this does nothing.
    /// </summary>
    public void RestoreRestartTimer()
    {
        if (!ifDemoVersion) return;
        ToRestartTimer = ToRestartTime;
    }

	/// <summary>
	/// Demo countdown first: when it passes zero the game exits to the menu and skips the rest of
	/// the frame.
	/// </summary>
	void Update ()
	{
        if (ifDemoVersion)
        {
            ToRestartTimer -= Time.deltaTime;
            if (ToRestartTimer < 0)
            {
                Instance.ExitToMenu();
                return;
            }
        }
		// While a slow runs and the game is not paused, the timer counts down with scaled frame
		// time. At a factor of 0.7, a 0.5-second slow lasts about 0.71 real seconds. The factor is
		// reapplied each frame, which restores it after an unpause, and at expiry the scale
		// returns to 1 and any held shake plays.
		if (timeSlowTimer > 0 && !Paused)
        {
            timeSlowTimer -= Time.deltaTime;
            if (timeSlowTimer <= 0f)
            {
                timeSlowTimer = 0;
                ResetTimeScale();
                if (ifWaitShake)
                {
                    ifWaitShake = false;
                    Camera.addShake("redHit");
                }
            }
            else
            {
                Time.timeScale = timeSlowKoef;
                TimeScale = timeSlowKoef;
            }
        }
	}

    /// <summary>
    /// Shakes now if no slow is running; otherwise the shake waits for the end of the slow.
    /// </summary>
    public void AddShakeAfterTimeSlow()
    {
        if (timeSlowTimer <= 0)
        {
            Camera.addShake("redHit");
        }
        else ifWaitShake = true;
    }

    /// <summary>
    /// Ignored while a slow is running, so a new request neither extends nor changes it.
    /// </summary>
    public void StartTimeSlow(float someTime, float someSlowKoef = .7f)
    {
        if (timeSlowTimer <= 0)
        {
            timeSlowTimer = someTime;
            timeSlowKoef = someSlowKoef;
        }
    }

    /// <summary>
    /// Writes default starting values into BetweenSceneData and clears the Lua inventory, then
    /// loads them back so this manager matches before the main menu loads. The Lua variable must be
    /// cleared before the load, because the load reads the inventory from Lua.
    /// </summary>
    public void DoFullGameRestart()
    {
        Reset();
        CheckPSystem.Instance.Reset();
        BetweenSceneData.Instance.healthMax = 100;
        BetweenSceneData.Instance.healthNow = 100;
        BetweenSceneData.Instance.manaMax = 100;
        BetweenSceneData.Instance.manaNow = 100;
        BetweenSceneData.Instance.dreamMoney = 0;

        BetweenSceneData.Instance.expa_Attack1 = 0;
        BetweenSceneData.Instance.expa_Attack2 = 0;
        BetweenSceneData.Instance.expa_Attack3 = 0;

        BetweenSceneData.Instance.upg_HP = 0;
        BetweenSceneData.Instance.expa_Dash = 0;

        BetweenSceneData.Instance.levelOf_Attack1 = 0;
        BetweenSceneData.Instance.levelOf_Attack2 = 0;
        BetweenSceneData.Instance.levelOf_Attack3 = 0;
        BetweenSceneData.Instance.levelOf_Dash = 0;
        BetweenSceneData.Instance.weaponsToUse = 1;

        BetweenSceneData.Instance.inventoryItems = String.Empty;

        BetweenSceneData.Instance.XXB = false;
        BetweenSceneData.Instance.BBX = false;
        BetweenSceneData.Instance.XXA = false;
        BetweenSceneData.Instance.BBA = false;
        BetweenSceneData.Instance.YYA = false;
        BetweenSceneData.Instance.XXY = false;
        BetweenSceneData.Instance.YXX = false;
        BetweenSceneData.Instance.BBY = false;
        BetweenSceneData.Instance.YYY = false;
        BetweenSceneData.Instance.YBB = false;
        BetweenSceneData.Instance.XXX = false;
        BetweenSceneData.Instance.BBB = false;

        DialogueLua.SetVariable("inventory", String.Empty); 
        weaponsToUse = 0;
        
        BetweenSceneData_Load();
        CanMove = true;
        isDead = false;
        Time.timeScale = 1f;
        Instance.Paused = false;
        GUIManager.Instance.CloseAll();
        ifWaitShake = false;
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Starts a one-second camera fade in.
    /// </summary>
    public void TeleportWithFadeInOutAbbys()
    {
        Camera.DoFadeIn(1f);
    }

    public void OnlyFadeInOut(float someTime, float somePause = 0)
    {
        Camera.DoFadeIn(someTime, somePause);
    }
    
    /// <summary>
    /// In the abyss, switches the abyss room before fading back out over one second.
    /// </summary>
    public void ActionAfterFadeIn()
    {
        if (ifAbbys)
        {
            AbbysManager.Instance.ChangeAbbysRoom();    
        }
        
        Camera.DoFadeOut(1f);
    }
}
