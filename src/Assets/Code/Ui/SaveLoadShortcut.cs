/*
 * Opens the save/load panel only when Google Play is connected, and closes the party, formation,
 * player info and shop panels. Otherwise it asks the user to log in first.
 */
using UnityEngine;

public class SaveLoadShortcut : MonoBehaviour {
    void OnEnable()
    {
        StopAllCoroutines();
    }

	public void ButtonActSaveLoad()
	{
		if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
		{
			Dialogue dlg = GameObjectProvider.Instance.InstancePrefab("dlg", null, "UIAnchor").GetComponent<Dialogue>();
			// Pressing login goes through Action_Login; cancel has no handler.
			dlg.Init(Localization.Get("cloudSave"), null, Localization.Get("loginToGooglePlay"), Localization.Get("login"), Localization.Get("cancel"), 
				Action_Login, null);
			return;
		}
        // Each other panel is closed only if the provider returns one.
        GameObjectProvider.Instance.StartupObject("saveLoad");

        GameObject partyInformation = GameObjectProvider.Instance.GetObject("partyInfo");
        GameObject partyFormation = GameObjectProvider.Instance.GetObject("partyFormation");
        GameObject charInformation = GameObjectProvider.Instance.GetObject("playerInfo");
        GameObject shop = GameObjectProvider.Instance.GetObject("credit");

        if (partyInformation != null)
            partyInformation.SetActive(false);
        if (partyFormation != null)
            partyFormation.SetActive(false);
        if (charInformation != null)
            charInformation.SetActive(false);
        if (shop != null)
            shop.SetActive(false);
	}
	
	void Action_Login(int selectNum)
	{
		// Only the first button, "login", signs in, and not while a connection attempt is already
		// under way.
		if(selectNum == 0)
		{
			if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTING)
				return;
			SocialManager.Instance.SignToSocialAction(LogResult);
		}
	}

	void LogResult(bool log)
	{
	}
}
