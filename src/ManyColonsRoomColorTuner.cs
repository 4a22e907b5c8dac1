/*
 * Counts the child components that can take damage at Start, then counts down as each one reports
 * HitOne. At zero it asks the current room manager to change to changeColorTo.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class ManyColonsRoomColorTuner : MonoBehaviour
{
    public int changeColorTo = -1;//цвет на который меняется комната

    private int totalColons;
    
    public void Start()
    {
        //находим общее число тюнеров

        totalColons = GetComponentsInChildren<CanTakeDamage>().Length;

    }
    public void HitOne()
    {
        if (totalColons > 0)
        {
            totalColons--;
            if(totalColons == 0)
            {
                ((DreamRoomManager)GameManager.Instance.roomManager).ChangeRoomColor(changeColorTo);
            }
        }

    }
}
