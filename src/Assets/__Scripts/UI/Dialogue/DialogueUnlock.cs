using UnityEngine;
using System;

public class DialogueUnlock : DialogueSimple {
	public UnityEngine.UI.Text titleText;
	public UnityEngine.UI.Text condText;
	public UnityEngine.UI.Image iconImage;
	public DCCostControl costControl;
	
	public void Init(string title, Sprite iconSprite, UnlockCondition cond, System.Action<int> handler, string yesSoundName, string noSoundName)
	{
		Init(handler, false);
		titleText.text = title;
		condText.text = DCUtility.pairToText(cond.unlockCond.ToArray(), "yellow", "\n");
		costControl.Cost = cond.unlockCost;
		
		iconImage.gameObject.SetActive(iconSprite != null);
		iconImage.sprite = iconSprite;
	}
}
