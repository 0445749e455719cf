/*
 * Trades diamonds for gold. When the user holds at least costDia, it adds gainGold, spends
 * costDia, logs a shop event and saves; otherwise it shows the not-enough popup with the diamond
 * cost.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class ButtonToGetGold : DCButtonToAction
{
	public int costDia;
	public int gainGold;
	
	public override void ButtonAct ()
	{
		if(DataClass.Instance.userData.DiaNum >= costDia)
		{
			DataClass.Instance.userData.GoldNum += gainGold;
			DataClass.Instance.userData.DiaNum -= costDia;
			GPAnalyticsManager.Instance.SendEvent ("shop", "buy gold", "gold " + (gainGold).ToString("N0"));
			DataClass.Instance.SaveUserData();
		}
		else
		{
			NotEnoughCredit.PopNotEnoughDig(new DCCost(DCCostType.dia, costDia));
		}
	}
}
