/*
 * One selectable slot that holds a copy of an item and its info text, and passes its index to the
 * owning screen when the event system selects it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShopCell : MonoBehaviour, ISelectHandler 
{
	public int CellNum;
	public UpgradeScrBase scrBase{get;set;}
	public GameObject nowItem{get;set;}
	public string info{get;set;}

	public void AddItemInCell(GameObject someObj)
	{
		DestroyImmediate(nowItem);

			nowItem = Instantiate(
			someObj,
			Vector3.zero,
			transform.rotation);

			// Passing false keeps the zero position as a local one, so the copy sits at the cell's
			// origin.
			nowItem.transform.SetParent(transform, false);
			nowItem.transform.localScale = Vector3.one;
			info = nowItem.GetComponent<Item>().info.ToString();
	}

	public void CleanCell()
	{
		if(nowItem == null)
			return;
		
		Destroy(nowItem);
		nowItem = null;
	}

	public void OnSelect(BaseEventData eventData)
    {
		if(scrBase != null)
        {
			scrBase.OnSelectCell(CellNum);
        }

    }
}
