/*
 * A two-button dialogue that also shows a cost through costControl. Init sets every text, the
 * cost, the icon and the sounds. ButtonActSelect plays the chosen sound, calls the handler with
 * the option and kills the dialogue; it neither checks nor spends the cost itself.
 */
using UnityEngine;
using System;

public class DialogueCost : DCAnimateClose {
	public UnityEngine.UI.Text titleText;
	public UnityEngine.UI.Text messageText;
	public UnityEngine.UI.Text yesText;
	public UnityEngine.UI.Text noText;
	public UnityEngine.UI.Image iconImage;
	public DCCostControl costControl;
	
	string noSound;
	string yesSound;
	
	System.Action<int> selectAction;
	
	void OnEnable()
	{
		DCUtility.soundPop(this.gameObject, "pop");
		GameControl.activeDialogue = this.gameObject;
		// Sounds reset on each enable, so Init's overrides apply only if Init is called
		// afterwards.
		noSound = yesSound = "click";
	}
	
	void OnDisable()
	{
		GameControl.activeDialogue = null;
	}
	
	public void Init(string title, Sprite iconSprite, string message, string yesCaption, string noCaption, DCCost costValue, System.Action<int> handler,
	string yesSoundName = "", string noSoundName = "")
	{		
		titleText.text = title;
		messageText.text = message;
		yesText.text = yesCaption;
		noText.text = noCaption;
		selectAction = handler;
		costControl.Cost = costValue;
		
		// Unlike Dialogue, a null icon hides the image itself, and a set icon always takes its
		// native size.
		if(iconSprite == null)
		{
			iconImage.gameObject.SetActive(false);
		}
		else
		{
			iconImage.gameObject.SetActive(true);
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
