using UnityEngine;
using System;

public class DialogueQuickResurrect : DialogueSimple {
	public UnityEngine.UI.Text messageText;
	public UnityEngine.UI.Image faceImage;
	public DCCostControl costControl;
	
	public void Init(CharData data, System.Action<int> handler)
	{
		Init(handler, false);
		faceImage.sprite = data.GetOriginal().faceIconSprite;
		messageText.text = string.Format(Localization.Get("quickResurrectDesc"), Localization.Get(data.fullName));
		costControl.Cost = data.GetQuickResurrectCost();
	}
	
	public override void ButtonActSelect(int selectOption)
	{
		if(selectOption == 0 && !DataClass.Instance.userData.IsExistCost(costControl.Cost))
		{
			NotEnoughCredit.PopNotEnoughDig(costControl.Cost);
			return;
		}
		base.ButtonActSelect(selectOption);
	}
}
