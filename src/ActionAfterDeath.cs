using UnityEngine;

/// <summary>
/// Base death action that holds the spawn settings; DoIt and Reboot are empty here for subclasses
/// to override.
/// </summary>
public class ActionAfterDeath : MonoBehaviour, ActionAfter{
	public GameObject	spawnObj;
	
	public int			spawnObjNum = 5;
	
	void Start () {
	
	}
	
	public virtual void DoIt(){
		
	}
	
	public virtual void Reboot(){
		
	}
}
