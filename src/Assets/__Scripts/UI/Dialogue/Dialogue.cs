/*
 * A generic two-button dialogue. Init fills the title, message, captions, icon and sounds and
 * stores the handler. ButtonActSelect plays the chosen sound, passes the option to the handler,
 * then kills the dialogue. While enabled, the dialogue is registered as
 * GameControl.activeDialogue.
 */
using UnityEngine;
using System;

public class Dialogue : DCAnimateClose {	
	public UnityEngine.UI.Text titleText;
	public UnityEngine.UI.Text messageText;
	public UnityEngine.UI.Text yesText;
	public UnityEngine.UI.Text noText;
	public GameObject yesBtn;
	public GameObject noBtn;
	public UnityEngine.UI.Image iconImage;
	
	string noSound;
	string yesSound;
	
	System.Action<int> selectAction;
	
	void OnEnable()
	{
		DCUtility.soundPop(this.gameObject, "pop");
		GameControl.activeDialogue = this.gameObject;
		// Sounds reset to "click" on each enable, so Init must run after enabling for custom
		// sounds to stick.
		noSound = yesSound = "click";
	}
	
	void OnDisable()
	{
		GameControl.activeDialogue = null;
	}
	
	public void Init(string title, Sprite iconSprite, string message, string yesCaption, string noCaption, System.Action<int> handler,
	string yesSoundName = "", string noSoundName = "")
	{		
		if(titleText != null)
			titleText.text = title;
		messageText.text = message;
		selectAction = handler;
		
		// An empty caption hides that button.
		if(string.IsNullOrEmpty(yesCaption)) {
			yesBtn.SetActive(false);
		} else {
			yesBtn.SetActive(true);
			yesText.text = yesCaption;
		}
		if(string.IsNullOrEmpty(noCaption)) {
			noBtn.SetActive(false);
		} else {
			noBtn.SetActive(true);
			noText.text = noCaption;
		}
		
		if(iconSprite == null)
		{
			iconImage.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			iconImage.transform.parent.gameObject.SetActive(true);
			iconImage.sprite = iconSprite;
			// Native size is applied only when aspect is not preserved, so preserve-aspect icons
			// keep their laid-out size.
			if(iconImage.preserveAspect == false)
				iconImage.SetNativeSize();
		}
		
		if(!string.IsNullOrEmpty(yesSoundName))	yesSound = yesSoundName;
		if(!string.IsNullOrEmpty(noSoundName))	noSound = noSoundName;
	}
	
	public void ButtonActSelect(int selectOption)
	{
		// Presses are ignored once the inherited isQuit or isKill flag is set.
		if(isQuit || isKill) return;
		
		// Option 0 plays the yes sound; any other option plays the no sound.
		DCUtility.soundPopAtOrigin(selectOption == 0 ? yesSound : noSound );
		
		if(selectAction != null) selectAction(selectOption);
		
		GameObjectProvider.Instance.KillObject(this.gameObject);
	}
}
