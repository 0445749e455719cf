using UnityEngine;
using System;

public class DialogueReborn : DialogueSimple {
	public UnityEngine.UI.Text messageText;
	public DCCostControl costControl;
	
	public void Init(System.Action<int> handler)
	{
		Init(handler, false);
		costControl.Cost = DataClass.Instance.appData.rebornCost;
		messageText.text = string.Format(Localization.Get("rebornDesc"), DataClass.Instance.userData.charData[0].Level + 1);
	}
}
