/*
 * Places an item in the world for the player to pick up: entering its trigger registers it with
 * GameManager as the interactive object and shows a prompt icon, and leaving unregisters it. DoIt
 * adds the item to the inventory, fires the dialogue Lua trigger, saves, plays a sound, and half a
 * second later opens the new-item screen and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class PickUpLoot : MonoBehaviour
{
	public ItemCodeName codeName;
	public LayerMask CollisionMask;
	public Animator iconAnima;


	// Start is called before the first frame update
	private void Start()
	{
		iconAnima.gameObject.SetActive(false);
		iconAnima.SetBool("IfOn", false);
	}


	public virtual void ReleaseIt()
	{
		
	}


	public virtual void DoIt()
	{
		GameManager.Instance.AddInventoryItem(codeName);

		GetComponent<PixelCrushers.DialogueSystem.LuaTrigger>().OnUse();
		GameManager.Instance.BetweenSceneData_Save();

		SoundManager.Instance.PlaySoundByName("snd_getItem", transform.position);

		StartCoroutine(GetItemEndDestroy());
	}


	private IEnumerator GetItemEndDestroy()
	{
		yield return new WaitForSeconds(0.5f);

		GUIManager.Instance.AddRemoveUpgradeScreen();
		GUIManager.Instance.SendUpgradeScrCommands("ShowNewItem");
		Destroy(gameObject);
	}
	

	public virtual void OnTriggerEnter(Collider collider)
	{
		if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
		{
			return;
		}

		// Only colliders carrying HealthPlayer count, in addition to passing the layer mask.
		if (collider.gameObject.GetComponent(typeof(HealthPlayer)) == null)
		{
			return;
		}

		GameManager.Instance.SetInteractiveObject(this);
		
		iconAnima.gameObject.SetActive(true);
		iconAnima.SetBool("IfOn", true);
	}


	public virtual void OnTriggerExit(Collider collider)
	{
		if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
		{
			return;
		}

		if (collider.gameObject.GetComponent(typeof(HealthPlayer)) == null)
		{
			return;
		}

		GameManager.Instance.RemoveInteractiveObject(this);

		// Only the animator flag is cleared; the icon object stays active.
		iconAnima.SetBool("IfOn", false);
	}
}
