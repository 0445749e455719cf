using UnityEngine;
using System;

public class DialogueUnlock : DCAnimateClose {
	public UnityEngine.UI.Text titleText;
	public UnityEngine.UI.Text condText;
	public UnityEngine.UI.Image iconImage;
	public DCCostControl costControl;
	
	string noSound;
	string yesSound;
	
	System.Action<int> selectAction;
	
	void OnEnable()
	{
		DCUtility.soundPop(this.gameObject, "pop");
		GameControl.activeDialogue = this.gameObject;
		noSound = yesSound = "click";
	}
	
	void OnDisable()
	{
		GameControl.activeDialogue = null;
	}
	
	public void Init(string title, Sprite iconSprite, UnlockCondition cond, System.Action<int> handler,
	string yesSoundName = "", string noSoundName = "")
	{
		titleText.text = title;
		condText.text = DCUtility.pairToText(cond.unlockCond.ToArray(), "yellow", "\n");
		costControl.Cost = cond.unlockCost;
		selectAction = handler;
		
		iconImage.gameObject.SetActive(iconSprite != null);
		if(iconSprite != null)
		{
			iconImage.sprite = iconSprite;
			iconImage.SetNativeSize();
		}
		
		if(!string.IsNullOrEmpty(yesSoundName))	yesSound = yesSoundName;
		if(!string.IsNullOrEmpty(noSoundName))	noSound = noSoundName;
	}
	
	public void ButtonActSelect(int selectOption)
	{
		if(isQuit || isKill) return;
		
		DCUtility.soundPopAtOrigin(selectOption == 0 ? yesSound : noSound );
		
		if(selectAction != null) selectAction(selectOption);
		
		GameObjectProvider.Instance.KillObject(this.gameObject);
	}
}
