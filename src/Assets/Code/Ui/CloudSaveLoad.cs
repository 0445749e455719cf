using UnityEngine;
using System.IO;

// the saveLoad screen: the current game saved to Google Play's saved games, and that save loaded back into dlgLoad
public class CloudSaveLoad : MonoBehaviour {
	const string saveName = "userData";

	public void ButtonActSave()
	{
		DataClass.Instance.SaveUserData();
		GooglePlaySavedGamesManager.instance.CreateNewSnapshot(saveName, Localization.Get("cloudSave"), DCUtility.TakeShot(),
			File.ReadAllBytes(DCFileManager.getFilePath(saveName)), (long)(Time.realtimeSinceStartup * 1000));
	}

	public void ButtonActLoad()
	{
		GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
		GooglePlaySavedGamesManager.instance.LoadSpanshotByName(saveName);
	}

	void ActionGameSaveLoaded(GP_SpanshotLoadResult result)
	{
		GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
		if (!result.isSuccess) return;
		SaveGameUserData save = DCFileManager.readFileData(result.Snapshot.bytes).FileBody as SaveGameUserData;
		DialogueLoad dlg = GameObjectProvider.Instance.InstancePrefab("dlgLoad", null, "UIAnchor").GetComponent<DialogueLoad>();
		dlg.Init(result.Snapshot.meta.CoverImageUrl, save.Synchronization());
	}
}
