using UnityEngine;
using System;

public class DialogueSimple : DCAnimateClose {
	string noSound;
	string yesSound;
	bool keepObject;
	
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
	
	// keep : true -> quit (scene object kept for reuse), false -> kill (instanced prefab)
	public void Init(System.Action<int> handler, bool keep,
		string yesSoundName = "", string noSoundName = "")
	{
		selectAction = handler;
		keepObject = keep;
		
		if(!string.IsNullOrEmpty(yesSoundName))	yesSound = yesSoundName;
		if(!string.IsNullOrEmpty(noSoundName))	noSound = noSoundName;
	}
	
	public void ButtonActSelect(int selectOption)
	{
		if(isQuit || isKill) return;
		
		DCUtility.soundPopAtOrigin(selectOption == 0 ? yesSound : noSound );
		
		if(selectAction != null) selectAction(selectOption);
		
		if(keepObject)	GameObjectProvider.Instance.QuitObject(this.gameObject);
		else			GameObjectProvider.Instance.KillObject(this.gameObject);
	}
}
