/*
 * Base component whose virtual cell and command hooks do nothing until overridden.
 */
using UnityEngine;

public class UpgradeScrBase : MonoBehaviour
{
    public GameObject FirstBut;
    public virtual void OnSelectCell(int someInt)
    {

    }
    public virtual void SendCommand(string someStr)
    {

    }

}
