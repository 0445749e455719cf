/*
 * Previews a save before loading it. Init removes any delay covers, shows level, job, position and
 * currencies from the given UserData, and loads a screenshot into tab 1. Choosing 0 makes that
 * data the current user data, saves it, sends GB_LOAD to the game state machine and closes;
 * choosing 1 only closes.
 */
using UnityEngine;
using System.Collections;

public class DialogueLoad : DCAnimateClose {	
	private UserData data;

	public UnityEngine.UI.Image screenshot;
	public UnityEngine.UI.Text gameDescText;
	public DCTab screenLoadTab;
	
	public UnityEngine.UI.Text diaText;
	public UnityEngine.UI.Text goldText;
	
	string noSound;
	string yesSound;
	
	void OnEnable()
	{
		DCUtility.soundPop(this.gameObject, "pop");
		noSound = yesSound = "click";
	}
	
	public void Init(string screenShotURL, UserData data)
	{
		CoverForDelay.DestroyCover();
		
		this.data = data;
		// Tab 0 stays visible until the screenshot coroutine switches to tab 1.
		screenLoadTab.TabSelect(0);
		StartCoroutine(LoadSnapshot(screenShotURL));
		// Stored level and floor are shown one higher. No job shows "noJob", and an empty or
		// "town" position shows the town name.
		gameDescText.text = string.Format("Lv <color=yellow>{0}</color> / {1} / {2}", 
			data.charData[0].Level + 1,
			Localization.Get(string.IsNullOrEmpty(data.currentJob) ? "noJob" : JobData.dict[data.currentJob].fullName),
			string.IsNullOrEmpty(data.playerPos) || data.playerPos == "town" ? Localization.Get("town") : 
				string.Format("{0} <color=yellow>{1}</color> F", Localization.Get(TowerOriginalData.dict[data.playerPos].fullName), (int)data.GetTowerData(data.playerPos).currentFloorNum + 1)
			);
		
		diaText.text = data.DiaNum.ToString();
		goldText.text = data.GoldNum.ToString();
	}
	
	public void ButtonActSelect(int selectOption)
	{	
		DCUtility.soundPopAtOrigin(selectOption == 0 ? yesSound : noSound );
		
		if(selectOption == 0)
		{
			DCFileData fileData = DCFileManager.getFileData("userData");
			// The new data goes into the "userData" file entry first and is then read back as the
			// live user data before saving.
			fileData.FileBody = data;
			DataClass.Instance.userData = (fileData.FileBody) as UserData;
			DataClass.Instance.SaveUserData();
			GameControl.Instance.fsm.SendEvent("GB_LOAD");
			GameObjectProvider.Instance.KillObject(this.gameObject);
		}
		
		if(selectOption == 1)
		{			
			GameObjectProvider.Instance.KillObject(this.gameObject);
		}
	}
	
	IEnumerator LoadSnapshot(string url) 
	{
		WWW www = new WWW (url);
		yield return www;
		
		// The sprite covers the whole texture, with a bottom-left pivot at 48 pixels per unit.
		Sprite spr = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0), 48.0f);
		screenshot.sprite = spr;
		screenLoadTab.TabSelect(1);
	}
}
