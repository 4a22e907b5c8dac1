/*
 * Holds player stats, upgrades, attack levels, a set of flags and an inventory string on one
 * object that survives scene loads. Awake drops extra copies, and Instance finds the copy in the
 * scene and caches it on first access.
 */
using UnityEngine;

public class BetweenSceneData : MonoBehaviour
{
    
    public int healthMax = 100;
    public int healthNow = 100;
    public int manaMax = 100;
    public int manaNow = 100;
    public int dreamMoney;

    private static BetweenSceneData _instance;

    [Space(10f)]   //Empty Line
    public int expa_Attack1;
    public int expa_Attack2;
    public int expa_Attack3;
    public int expa_Dash;  

    [Space(10f)]   //Empty Line
    public int upg_HP;
    public int upg_MP; 

    [Space(4f)]   //Empty Line
    public int levelOf_Attack1;
    public int levelOf_Attack2;
    public int levelOf_Attack3;
    public int levelOf_Dash;

    [Space(4f)]   //Empty Line
    public int weaponsToUse;

    [Space(5f)]   //Empty Line
    public bool XXB;
    public bool BBX;
    public bool XXA;
    public bool BBA;
    public bool YYA;
    public bool XXY;
    public bool YXX;
    public bool BBY;
    public bool YYY;
    public bool YBB;
    public bool XXX;
    public bool BBB;

    [Space(5f)]   //Empty Line
    public string inventoryItems = string.Empty;

    /// <summary>
    /// A copy that arrives with a newly loaded scene finds the carried-over copy and destroys
    /// itself. The first copy is kept alive through later loads.
    /// </summary>
    void Awake(){
        BetweenSceneData[] tempDatas = FindObjectsOfType<BetweenSceneData>();
        if(tempDatas.Length > 1){
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    public static BetweenSceneData Instance
    {
        get
        {
            // The scene is searched again only while the cache is null. Under Unity's equality
            // overload, a destroyed cached object also counts as null.
            if(_instance == null)
            {
                _instance = (BetweenSceneData)FindObjectOfType(typeof(BetweenSceneData));
            }
            return _instance;
        }
    }

}
