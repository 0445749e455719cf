/*
 * Asks whether to use a portal, optionally with a cost. Init shows the cost panel only for a
 * non-free cost. ButtonActSelect lets option 0 through only when the user holds that cost;
 * otherwise it opens the not-enough popup and stays open. Option 1 always calls the handler and
 * closes.
 */
using UnityEngine;
using System;

public class DialoguePortal : DCAnimateClose {
	public DCCostControl costControl;
	public GameObject creditLayout;
	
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
	
	public void Init(DCCost costValue, System.Action<int> handler,
		string yesSoundName = "", string noSoundName = "")
	{		
		selectAction = handler;
		
		if(costValue == null || costValue.type == DCCostType.free)
		{
			creditLayout.SetActive(false);
			// A null cost is replaced by a free one, so ButtonActSelect always has a cost to
			// check.
			costControl.Cost = new DCCost(DCCostType.free, 0);
			costControl.gameObject.SetActive(false);
		}
		else
		{
			creditLayout.SetActive(true);
			costControl.Cost = costValue;
			costControl.gameObject.SetActive(true);
		}
		
		if(!string.IsNullOrEmpty(yesSoundName))	yesSound = yesSoundName;
		if(!string.IsNullOrEmpty(noSoundName))	noSound = noSoundName;
	}
	
	public void ButtonActSelect(int selectOption)
	{
		DCUtility.soundPopAtOrigin(selectOption == 0 ? yesSound : noSound );
		UserData user = DataClass.Instance.userData;
		if(selectOption == 0)
		{
			// The cost is only checked here; the handler receives option 0, and any spending is
			// left to it.
			if(user.IsExistCost(costControl.Cost))
			{
				if(selectAction != null) selectAction(selectOption);
				GameObjectProvider.Instance.KillObject(this.gameObject);
				
				DCUtility.soundPopAtOrigin("portal");
			}
			else
			{
				NotEnoughCredit.PopNotEnoughDig(costControl.Cost);
			}
		}
		if(selectOption == 1)
		{
			if(selectAction != null) selectAction(selectOption);		
			GameObjectProvider.Instance.KillObject(this.gameObject);
		}
	}
}
