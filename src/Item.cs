using UnityEngine;

public class Item : MonoBehaviour 
{
	public ItemCodeName codeName;
	public string info;

	// Returns true, if we actualy used it, and we need to destroy it
	public virtual bool UseIt()
	{
		// Base items are never consumed, and subclasses override this to return true.
		return false;
	}
}
