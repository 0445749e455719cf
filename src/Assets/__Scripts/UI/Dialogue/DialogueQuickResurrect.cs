using UnityEngine;
using System;

public class DialogueQuickResurrect : DCAnimateClose {
	public UnityEngine.UI.Text messageText;
	public UnityEngine.UI.Image faceImage;
	public DCCostControl costControl;
	
	System.Action<int> selectAction;
	
	void OnEnable()
	{
		DCUtility.soundPop(this.gameObject, "pop");
		GameControl.activeDialogue = this.gameObject;
	}
	
	void OnDisable()
	{
		GameControl.activeDialogue = null;
	}
	
	public void Init(CharData data, System.Action<int> handler)
	{
		selectAction = handler;
		faceImage.sprite = data.GetOriginal().faceIconSprite;
		messageText.text = string.Format(Localization.Get("quickResurrectDesc"), Localization.Get(data.fullName));
		costControl.Cost = data.GetQuickResurrectCost();
	}
	
	public void ButtonActSelect(int selectOption)
	{
		if(isQuit || isKill) return;
		
		DCUtility.soundPopAtOrigin("click");
		if(selectOption == 0 && !DataClass.Instance.userData.IsExistCost(costControl.Cost))
		{
			NotEnoughCredit.PopNotEnoughDig(costControl.Cost);
			return;
		}
		
		if(selectAction != null) selectAction(selectOption);
		
		GameObjectProvider.Instance.KillObject(this.gameObject);
	}
}
