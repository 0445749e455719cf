/*
 * Briefly shows investment progress for one town building, then removes itself. Startup takes a
 * boxed int: 0 for temple, 1 for shop, 2 for merc; any other value leaves the texts unchanged. The
 * label shows exp over the curve's required exp at the current level, with the level shown one
 * higher. The gauge scales to the ratio of the two.
 */
using UnityEngine;
using System.Collections;

public class DialogueInvestResult : DCAnimateClose {
	public UnityEngine.UI.Text titleText;
	public UnityEngine.UI.Text descText;
	public Transform gaugeObj;
	public float destoryTime = 2.0f;
	
	public override void Startup(object arg)
	{
		// A non-int argument throws here on unboxing.
		int i = (int)arg;
		AppData appData = DataClass.Instance.appData;
		TownData townData = DataClass.Instance.userData.townData;
		switch(i)
		{
		case 0:
			titleText.text = string.Format(Localization.Get("investTo"), Localization.Get("temple"));
			descText.text = string.Format("{0:N0}/{1:N0} (Lv {2})", townData.TempleExp, appData.reqExpAtTempleLevel.Evaluate(townData.TempleLevel), townData.TempleLevel + 1);
			// Example: 150 exp of 300 required gives an x scale of 0.5.
			gaugeObj.localScale = new Vector3(townData.TempleExp / appData.reqExpAtTempleLevel.Evaluate(townData.TempleLevel), 1, 1);
			break;
		case 1:
			titleText.text = string.Format(Localization.Get("investTo"), Localization.Get("shop"));
			descText.text = string.Format("{0:N0}/{1:N0} (Lv {2})", townData.shopExp, appData.reqExpAtShopLevel.Evaluate(townData.ShopLevel), townData.ShopLevel + 1);
			gaugeObj.localScale = new Vector3((int)townData.shopExp / appData.reqExpAtShopLevel.Evaluate(townData.ShopLevel), 1, 1);
			break;
		case 2:
			titleText.text = string.Format(Localization.Get("investTo"), Localization.Get("merc"));
			descText.text = string.Format("{0:N0}/{1:N0} (Lv {2})", townData.MercExp, appData.reqExpAtMercLevel.Evaluate(townData.MercLevel), townData.MercLevel + 1);
			gaugeObj.localScale = new Vector3(townData.MercExp / appData.reqExpAtMercLevel.Evaluate(townData.MercLevel), 1, 1);
			break;
		}
		
		// Stopping first makes a repeat Startup restart the countdown instead of running two
		// countdowns.
		StopAllCoroutines();
		StartCoroutine(DestroyDlg());
		
		base.Startup();
	}
	
	IEnumerator DestroyDlg()
	{
		yield return new WaitForSeconds(destoryTime);
		GameObjectProvider.Instance.KillObject(this.gameObject);
	}
}
