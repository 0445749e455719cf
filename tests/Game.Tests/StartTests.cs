using System.IO;
using System.Linq;
using I2.Loc;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : StartTest
{
	PlayMakerFSM Fsm { get { return GameControl.Instance.fsm; } }

	void StartInTown()
	{
		DataClass.Instance.userData.SetFlag("townIntro", 1);
		DataClass.Instance.userData.SetMainCharacter("knight", new CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[3]);
		Type("fsm START");
		Type("wait 0.5");
		Assert.Equal("town", Fsm.ActiveStateName);
	}

	GameObject UnderAnchor(string name, string tag)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.SetParent(GameObject.FindGameObjectWithTag("UIAnchor").transform, false);
		return go;
	}

	[Fact]
	public void IntroPagesLeadThroughLoadToTheTownWhereANewPlayerChoosesAHero()
	{
		Assert.Contains("Intro", Screen());
		Assert.Equal("intro", Fsm.ActiveStateName);
		Assert.Contains("commands:", Type("send")); // a short command prints the list, as an unknown one does
		Assert.True(TowerOriginalData.dict.ContainsKey("tower01"));
		Assert.Equal((int)DataClass.Instance.appData.miniumStartGold, DataClass.Instance.userData.GoldNum);

		Animator pages = GameObject.Find("Intro").GetComponent<Animator>();
		Type("send Intro ButtonAct_Next");
		Assert.True(pages.GetCurrentAnimatorStateInfo(0).IsName("p2"));
		Type("wait 1.1");
		Assert.True(pages.GetCurrentAnimatorStateInfo(0).IsName("p4"));
		Type("send Intro ButtonAct_Next");
		Type("wait 0.5");

		Assert.Equal("charSelect", Fsm.ActiveStateName);
		Assert.DoesNotContain("Intro", Screen());
		Assert.True(GameObjectProvider.Instance.GetObject("town").activeInHierarchy);
		Assert.Equal("town", DataClass.Instance.userData.playerPos);
	}

	[Fact]
	public void ASavedPositionInATowerLeadsToTheTower()
	{
		UserData user = DataClass.Instance.userData;
		user.GoldNum = 777;
		user.towerData.Add(new TowerData(TowerOriginalData.dict["tower01"]));
		user.playerPos = "tower01";
		DataClass.Instance.SaveUserData();
		DataClass.Instance.userData = new UserData();
		DCFileManager.loadFileData("userData");
		DataClass.Instance.LoadUserData();
		Assert.Equal(777, DataClass.Instance.userData.GoldNum);

		Type("fsm START");
		Type("wait 0.5");
		Assert.Equal("tower", Fsm.ActiveStateName);
	}

	[Fact]
	public void EscapeOpensTheExitDialogueWhichPausesAndResumesOrQuits()
	{
		StartInTown();
		Type("key Escape");
		Assert.Contains("Quit the game?", Screen());
		Assert.Equal(0f, Time.timeScale);

		Type("key Escape");
		Type("wait 0.1");
		Assert.DoesNotContain("Quit the game?", Screen());
		Assert.Equal(1f, Time.timeScale);
		Assert.False(FrameLoop.QuitRequested);

		File.Delete(DCFileManager.getFilePath("userData"));
		Type("key Escape");
		Type("send dlg ButtonActSelect 0");
		Assert.True(FrameLoop.QuitRequested);
		Assert.True(File.Exists(DCFileManager.getFilePath("userData")));
	}

	[Fact]
	public void EscapeTakesTheTopTaggedScreenFirst()
	{
		StartInTown();
		GameObject overlap = UnderAnchor("panel", "UIOverlap");
		GameObject wall = UnderAnchor("wall", "UIDontBack");
		Type("key Escape");
		Assert.True(overlap.activeSelf);
		Assert.Null(GameControl.activeDialogue);

		wall.SetActive(false);
		Type("key Escape");
		Assert.False(overlap.activeSelf);
		Assert.Null(GameControl.activeDialogue);

		GameObject instance = GameObjectProvider.Instance.InstancePrefab("dlg", null, "UIAnchor");
		Type("key Escape");
		Type("wait 0.1");
		Assert.True(instance == null);

		Type("fsm JOB");
		UnderAnchor("jobBoard", "UIBackable");
		Type("key Escape");
		Type("wait 0.5");
		Assert.Equal("town", Fsm.ActiveStateName);
	}

	[Fact]
	public void ScreenSleepIsPreventedAndGivenBackAfterAWhile()
	{
		GameControl.SetScreenSleepMode(true);
		Assert.Equal(SleepTimeout.NeverSleep, UnityEngine.Screen.sleepTimeout);
		GameControl.SetScreenSleepMode(false);
		Type("wait 10");
		Assert.Equal(SleepTimeout.NeverSleep, UnityEngine.Screen.sleepTimeout);
		Type("wait 6");
		Assert.Equal(SleepTimeout.SystemSetting, UnityEngine.Screen.sleepTimeout);
	}

	[Fact]
	public void TextsComeFromTheGamesFileAndLanguageObjectsFollowTheLanguage()
	{
		Assert.Equal("Quit the game?", Localization.Get("exitGameDesc"));
		Assert.Equal("noSuchKey", Localization.Get("noSuchKey"));

		GameObject intro = GameObject.Find("Intro");
		Assert.True(intro.transform.Find("english").gameObject.activeSelf);
		Assert.False(intro.transform.Find("korean").gameObject.activeSelf);

		GameObject picture = UnderAnchor("picture", "Untagged");
		picture.SetActive(false);
		picture.AddComponent<Image>();
		ImageLocalize localize = picture.AddComponent<ImageLocalize>();
		localize.normalSprite = Resources.Load<Sprite>("title-en");
		localize.jpnSprite = Resources.Load<Sprite>("title-jp");
		picture.SetActive(true);
		Assert.Equal("title-en", picture.GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void SoundAndMusicPlayThroughTheProvidersAtTheSettingsVolume()
	{
		Type("wait 0.5");
		DCUtility.soundPopAtOrigin("click");
		AudioSource played = PoolManager.Pools["audio"].transform.GetChild(0).GetComponent<AudioSource>();
		Assert.Equal("snd-click", played.clip.name);
		Assert.True(played.isPlaying);

		SettingData.Instance.data.soundVolume = 0f;
		DCUtility.soundPopAtOrigin("hit");
		Assert.Equal(1, PoolManager.Pools["audio"].transform.childCount);

		SettingData.Instance.data.musicVolume = 0.5f;
		StartInTown();
		AudioSource music = GameObject.Find("MusicManager").GetComponent<AudioSource>();
		Assert.Equal("bgm-town", music.clip.name);
		Assert.Equal(0.5f, music.volume, 3);

		SettingData.Instance.data.soundVolume = 1f;
		played.clip.length = 1f; // a sound of a second
		DCUtility.soundPopAtOrigin("click"); // the pooled one again, so that the looping sound is a new one
		DCUtility.soundPopAtOriginPoolSpawn("click", true);
		AudioSource loop = PoolManager.Pools["audio"].transform.Cast<Transform>().Select(t => t.GetComponent<AudioSource>()).Single(s => s.loop);
		Type("wait 0.1");
		Assert.True(loop.isPlaying);
		loop.GetComponent<DCAudioControl>().Quit();
		Assert.False(loop.isPlaying);
		Assert.False(PoolManager.Pools["audio"].IsSpawned(loop.transform));
		Type("wait 0.1");
		Assert.True(loop != null); // back in its pool, not destroyed
	}

	[Fact]
	public void ProviderStartsQuitsAndKillsObjectsByName()
	{
		GameObjectProvider provider = GameObjectProvider.Instance;
		provider.StartupObject("town", null);
		Assert.True(provider.GetObject("town").activeSelf);
		provider.QuitObject("town");
		Assert.False(provider.GetObject("town").activeSelf);

		provider.StartupObject("town", null);
		GameObject dialogue = provider.InstancePrefab("dlg", null, "UIAnchor");
		Assert.Same(GameObject.FindGameObjectWithTag("UIAnchor").transform, dialogue.transform.parent);
		provider.QuitAllActivedObject(new[] { "town" });
		Type("wait 0.1");
		Assert.True(provider.GetObject("town").activeSelf);
		Assert.False(provider.GetObject("Intro").activeSelf);
		Assert.True(dialogue == null);
	}
}
