/*
 * Runs the diamond shop panel. While enabled it pauses the game, hides the town banner and fills
 * one ShopDiaSlot per diaItemData entry; disabling it resumes the game, saves and restores the
 * banner. A slot's button lands in DiaItemSelect, or in ReteyGetDiaItem for items whose state is
 * negative. In the editor diamonds are granted directly. On device a PurchaseHandler purchase or
 * consume runs, and its callback updates the item state, grants diamonds on code 0 and rebuilds
 * the slots.
 */
using UnityEngine;

public class CreditBuy : MonoBehaviour {	
	public DCCostControl freeDiaCostControl;
	public ShopDiaSlot[] diaSlot;
	
	void Awake()
	{
	}
	
	void OnEnable()
	{
		GameControl.PauseGame();
		freeDiaCostControl.Cost = DataClass.Instance.appData.adFreeDiaReward;
		DCAnimation.Stop(this.gameObject);
		InitDiaTab();
		
		if(Application.loadedLevelName == "town")
		{
			AdManager.Instance.BannerAddMarzine(false);
			AdManager.Instance.HideBanner();
		}
	}
	
	void OnDisable()
	{
		GameControl.ResumeGame();
		DataClass.Instance.SaveUserData();
		
		if(Application.loadedLevelName == "town")
		{
			AdManager.Instance.BannerAddMarzine(true);
			AdManager.Instance.ShowTimeBanner();
		}
	}
	
	void InitDiaTab()
	{	
		for(int i = 0; i < diaSlot.Length; i++)
		{
			// Slot i shows item i, so diaItemData needs at least as many entries as diaSlot.
			diaSlot[i].Init(DataClass.Instance.appData.diaItemData[i]);
		}
	}
	
	public void DiaItemSelect(DiaItemData itemData)
	{
		if(Application.isEditor)
		{
			// The grant adds the bonus percentage rounded down: dia 100 with bonus 15 gives 100 +
			// floor(15.0) = 115.
			DataClass.Instance.userData.DiaNum += (int)itemData.dia + Mathf.FloorToInt((int)itemData.dia * ((int)itemData.bonus/100.0f));
			// The toast is queued only when the toaster's display anchor has no children.
			if(ToasterMessage.Instance != null && ToasterMessage.Instance.displayAnchor.childCount == 0)
			{
				DCAnimation.AddWaitAnim(this.gameObject, 0.5f, delegate() {
						ToasterMessage.Instance.SetSimpleMessage(string.Format("{0} + {1:N0}", Localization.Get("dia"), itemData.dia), "pop");
					}, true, true);
			}
			DataClass.Instance.SaveUserData();
		}
		else
		{
			if(BillingManager.isInited == true)
			{
				PurchaseHandler purchaseObj = PurchaseHandler.NewPurchaseHandler(itemData.GPItemID, delegate(int resultCode) {
					switch(resultCode)
					{
					// Code -2 sets state -1, which makes the slot show its second tab and route
					// the next press to ReteyGetDiaItem; codes -1 and 0 reset state to 0.
					case -1:
						itemData.state = 0;
						break;
					case -2:
						itemData.state = -1;
						break;
					case 0:
						itemData.state = 0;
						DataClass.Instance.userData.DiaNum += (int)itemData.dia + Mathf.FloorToInt((int)itemData.dia * ((int)itemData.bonus/100.0f));
						DataClass.Instance.SaveUserData();
						GPAnalyticsManager.Instance.SendEvent ("shop", "buy Dia", "dia " + (itemData.dia).ToString("N0"));
						
						if(ToasterMessage.Instance != null && ToasterMessage.Instance.displayAnchor.childCount == 0)
						{
							DCAnimation.AddWaitAnim(this.gameObject, 0.5f, delegate() {
									ToasterMessage.Instance.SetSimpleMessage(string.Format("{0} + {1:N0}", Localization.Get("dia"), itemData.dia), "pop");
								}, true, true);
						}
						break;
					}
					// This runs for every result code, so each slot's tab matches its item's new
					// state.
					InitDiaTab();
				});
				purchaseObj.PurchaseItem();
			}
			else
			{
				AndroidMessage.Create("Billing manager Error", "Connet internet and Reopen this app");
			}
		}
	}
	 
	public void ReteyGetDiaItem(DiaItemData itemData)
	{	 
		if(BillingManager.isInited == true)
		{
			PurchaseHandler purchaseObj = PurchaseHandler.NewPurchaseHandler(itemData.GPItemID, delegate(int resultCode) {
				switch(resultCode)
				{
				case -2:
					itemData.state = -1;
					break;
				case 0:
					DataClass.Instance.userData.DiaNum += (int)itemData.dia + Mathf.FloorToInt((int)itemData.dia * ((int)itemData.bonus/100.0f));
					DataClass.Instance.SaveUserData();
					GPAnalyticsManager.Instance.SendEvent ("shop", "buy Dia", "dia " + (itemData.dia).ToString("N0"));
					itemData.state = 0;
					
					if(ToasterMessage.Instance != null && ToasterMessage.Instance.displayAnchor.childCount == 0)
					{
						DCAnimation.AddWaitAnim(this.gameObject, 0.5f, delegate() {
								ToasterMessage.Instance.SetSimpleMessage(string.Format("{0} + {1:N0}", Localization.Get("dia"), itemData.dia), "pop");
							}, true, true);
					}
					break;
				}
				InitDiaTab();
			});
			// This consumes rather than purchases. On code -2 the item stays marked for retry, on
			// 0 it is granted and cleared, and other codes leave state unchanged.
			purchaseObj.ConsumeItem();
		}
		else
		{
			AndroidMessage.Create("Billing manager Error", "Connet internet and Reopen this app");
		}
	}
	
	public void ButtonAct_Buy(int selectNum)
	{
		UserData data = DataClass.Instance.userData;
		
		// Each index maps to a fixed amount: 0 to 2 add diamonds, 3 to 5 add gold, and any other
		// index changes nothing.
		switch(selectNum)
		{
		case 0:
			data.DiaNum += 100;
			break;
		case 1:
			data.DiaNum += 600;
			break;
		case 2:
			data.DiaNum += 15000;
			break;
		case 3:
			data.GoldNum += 1000;
			break;
		case 4:
			data.GoldNum += 6000;
			break;
		case 5:
			data.GoldNum += 15000;
			break;
		}
	}
}
