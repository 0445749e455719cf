using UnityEngine;
using System;

public class DialogueSimple : DCAnimateClose {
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
	
	public void Init(System.Action<int> handler, bool keep)
	{
		selectAction = handler;
	}
	
	public virtual void ButtonActSelect(int selectOption)
	{
		if(isQuit || isKill) return;
		
		DCUtility.soundPopAtOrigin("click");
		
		if(selectAction != null) selectAction(selectOption);
		
		GameObjectProvider.Instance.KillObject(this.gameObject);
	}
}
