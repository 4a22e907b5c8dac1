/*
 * Fills the inventory page's cells from the comma-separated item code list that GameManager
 * returns, and shows the selected cell's info text. A cell with a code gets a copy of its item,
 * its index and a link back to this screen, so selecting it calls OnSelectCell. Empty or missing
 * slots are cleared and made non-interactable. A "ShowNewItem" command moves the ItemGet marker
 * onto the cell holding the last item.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryScreen : UpgradeScrBase
{

	public ShopCell[] Cells;
	public Text infoText;
	public GameObject ItemGet;
	Vector2 posOfNewItem;

	// Use this for initialization
	void Start () {
		infoText.text = string.Empty;
		refreshInventory();
	}
	
	public void refreshInventory()
	{
		showItemsInCells();

		if(Cells.Length > 0)
		{
			infoText.text = Cells[0].info;
		}
	}


	void showItemsInCells()
	{
		string inventory = GameManager.Instance.GetInventoryObjects();

		string[] inv = inventory.Split(","[0]);

		// Cells needs at least sizeOfInventory entries, and slots past the end of the list are
		// cleared.
		for(int i = 0; i < GameManager.Instance.sizeOfInventory ; i++)
		{
				if(i < inv.Length  &&  inv.Length > 0)
				{
					if(inv[i] == string.Empty)
					{
						Cells[i].CleanCell();
						Cells[i].gameObject.GetComponent<Button>().interactable = false;	  
					}
					else
					{
						Cells[i].AddItemInCell(GameManager.Instance.GetItemFromCodename(int.Parse(inv[i])));
						Cells[i].CellNum = i;
						Cells[i].scrBase = this;
					}
				}
				else
				{
					Cells[i].CleanCell();
					Cells[i].gameObject.GetComponent<Button>().interactable = false;		
				}
		}
	}

	public override void OnSelectCell(int someInt)
	{
		infoText.text = Cells[someInt].info;
	}

	public override void SendCommand(string someStr)
	{
		if(someStr == "ShowNewItem")
		{
			// The item just got is the last code of the list, which ends with a comma.
			int newCell = GameManager.Instance.GetInventoryObjects().Split(","[0]).Length - 2;
			posOfNewItem = Cells[newCell].transform.position;
			ItemGet.transform.position = posOfNewItem;
			ItemGet.SetActive(true);
		}
	}


}
