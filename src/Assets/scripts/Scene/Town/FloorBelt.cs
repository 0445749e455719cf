/*
 * Drives the town-floor belt, which fills skill slots for every user character, ordered by
 * formation position. It fills the potion slots by matching item ids, shows the town portal cost,
 * and opens a portal confirmation dialog. If the player picks the first option and the cost can be
 * paid, "TOWN" is sent to the main FSM. If payment fails, the not-enough-credit popup appears
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloorBelt : MonoBehaviour
{
	public BattleSkillSlot[]	skillSlot;
	public QuickMenuSlot[]		quickSlot;
	public Text					potionNumText;
	public GameObject			potionListObject;

	public DCCostControl		portalCost;

	private GameData			gd;
	
	void OnEnable()
	{
		if (DataClass.Instance == null)
		{
			return;
		}

		gd = DataClass.Instance.gameData;

		potionListObject.SetActive(false);

		portalCost.Cost = DataClass.Instance.appData.townPortalCost;
		
		UpdateQuickPotion();
		InitBelt();	
	}


	void Refresh()
	{
		InitBelt();
		UpdateQuickPotion();
	}

	private void	InitBelt()
	{
		UserData ud = DataClass.Instance.userData;

		for (int i = 0; i < skillSlot.Length; i++)
		{
			// All slots are hidden first, so any slot that no character ranks into stays hidden.
			skillSlot[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < ud.charData.Count; i++)
		{
			// A character's slot is its rank: the count of other characters with a smaller
			// formationPos. For example, positions 5, 2 and 9 map to slots 1, 0 and 2. Equal
			// positions give the same rank, and the later character then overwrites that slot.
			// Every rank must stay below skillSlot.Length.
			int slot = 0;
			for (int j = 0; j < ud.charData.Count; j++)
			{
				if (i != j && ud.charData[j].formationPos < ud.charData[i].formationPos)
				{
					slot++;
				}
			}
			skillSlot[slot].gameObject.SetActive(true);
			skillSlot[slot].Init(ud.charData[i]);
		}
	}
	
	private void	UpdateQuickPotion()
	{
		UserData ud = DataClass.Instance.userData;
		potionNumText.text = ud.ItemTotalOverrapCount(ItemCategory.Potion).ToString();
		
		int	num = ud.ItemCount(ItemCategory.Potion);
		
		for (int i = 0; i < quickSlot.Length; i++) { quickSlot[i].Init(null); }
		for (int i = 0; i < num; i++)
		{
			ItemData item = ud.ItemAt(ItemCategory.Potion, i);
			for (int j = 0; j < quickSlot.Length; j++)
			{
				if (quickSlot[j].fitItemId == item.id)
				{
					quickSlot[j].Init(item);
					break;
				}
			}
		}
	}

	public void	ButtonAct_TogglePotion()
	{
		if (!potionListObject.activeSelf)
		{
			GameObjectProvider.Instance.StartupObject(potionListObject, null);
		}
		else
		{
			GameObjectProvider.Instance.QuitObject(potionListObject);
		}
	}
	
	
	public void ButtonActPortal()
	{
		AppData ad = DataClass.Instance.appData;
		DialoguePortal prefab = GameObjectProvider.Instance.InstancePrefab("dlgPortal", null, "UIAnchor").GetComponent<DialoguePortal>();
		prefab.Init(ad.townPortalCost,
		            ActionPortal,
		            null,
		            null);
	}

	private void	ActionPortal(int selectNum)
	{
		AppData ad = DataClass.Instance.appData;
		UserData ud = DataClass.Instance.userData;

		// Only option 0 does anything. Any other selection pays nothing.
		if (selectNum == 0)
		{
			// ConsumeCost both checks and deducts the cost. When it returns false, no event is
			// sent.
			if (ud.ConsumeCost(ad.townPortalCost))
			{
				GameControl.Instance.fsm.SendEvent("TOWN");
			}
			else
			{
				NotEnoughCredit.PopNotEnoughDig(ad.townPortalCost);
			}
		}
	}
}
