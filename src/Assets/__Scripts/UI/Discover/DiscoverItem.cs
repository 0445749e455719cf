/*
 * Shows a newly found item and, if present, a defeat reward, both read from GameData when enabled.
 * Both fields are cleared afterwards, so each find is shown once. Pressing the item opens its
 * detail dialogue.
 */
using UnityEngine;

public class DiscoverItem : DCAnimateClose {

	public ItemSimpleSlot itemSlot;
	public GameObject rewardAnchor;
	public DCCostControl rewardCostControl;
	public UnityEngine.UI.Text rewardNameText;
	
	void OnEnable()
	{
		if(DataClass.Instance == null) return;
		DCUtility.soundPopAtOrigin("itemFind");
		
		GameData data = DataClass.Instance.gameData;
		itemSlot.Init(data.playerAcquireNewItem);
		
		if(data.playerAcquireDefeatReward == null)
		{
			rewardAnchor.SetActive(false);
		}
		else
		{
			rewardAnchor.SetActive(true);
			rewardCostControl.Cost = data.playerAcquireDefeatReward;
			// Any reward type other than dia is labelled as gold.
			rewardNameText.text = data.playerAcquireDefeatReward.type == DCCostType.dia ? Localization.Get("dia") : Localization.Get("gold");
		}
		
		data.playerAcquireNewItem = null;
		data.playerAcquireDefeatReward = null;
	}
	
	public void ItemSelect(ItemSimpleSlot slot)
	{
		ItemDetail dlg = GameObjectProvider.Instance.InstancePrefab("itemDetail", null, "UIAnchor").GetComponent<ItemDetail>();
		dlg.Init(slot.itemData, 5, null);						
	}
}
