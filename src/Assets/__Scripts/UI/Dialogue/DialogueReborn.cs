using UnityEngine;
using System;

public class DialogueReborn : DCAnimateClose {
	public UnityEngine.UI.Text messageText;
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
	
	public void Init(System.Action<int> handler)
	{
		selectAction = handler;
		costControl.Cost = DataClass.Instance.appData.rebornCost;
		messageText.text = string.Format(Localization.Get("rebornDesc"), DataClass.Instance.userData.charData[0].Level + 1);
	}
	
	public void ButtonActSelect(int selectOption)
	{
		if(isQuit || isKill) return;
		
		DCUtility.soundPopAtOrigin("click");
		
		if(selectAction != null) selectAction(selectOption);
		
		GameObjectProvider.Instance.KillObject(this.gameObject);
	}
}
