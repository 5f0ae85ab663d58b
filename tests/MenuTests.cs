// Jobs J1-J14: the menu scene, started by loading it and tapping its controls.
using UnityEngine;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class MenuTests : GameTest
{
	static void Save(string key, int value) { PlayerPrefs.SetInt(key, value); PlayerPrefs.Flush(); }
	static void Won(string level) { PlayerPrefs.SetBool(level + "_IsWon", true); PlayerPrefs.Flush(); }
	static UIButton Control(string name) { return Find(name).GetComponent<UIButton>(); }

	[Fact]
	public void J1_MainMenuOpens()
	{
		Load(0);
		Assert.Equal(1, PlayerPrefs.GetInt("soundsState"));
		Assert.Equal(1, PlayerPrefs.GetInt("musicState"));
		Assert.Equal(0, Find("Sounds").GetComponent<UIStateToggleBtn>().StateNum);
		Assert.Equal(1, Find("UnlockAll").GetComponent<UIStateToggleBtn>().StateNum);
		Assert.NotNull(Find("GlobalController").GetComponent<UniversPanelsLoader>());
		Assert.True(iTween.CameraFadeAmount() > 0.5f);
		Wait(2.1f);
		Assert.Equal(0f, iTween.CameraFadeAmount());
		Assert.Same(Camera.mainCamera, UIManager.instance.rayCamera);
		Assert.Same(Camera.mainCamera, Control("Sounds").renderCamera);
	}

	[Fact]
	public void J2_SoundAndMusicSettings()
	{
		Load(0);
		Tap("Sounds");
		Tap("Music");
		Assert.Equal(0, PlayerPrefs.GetInt("soundsState"));
		Assert.Equal(0, PlayerPrefs.GetInt("musicState"));
		Assert.True(Find("Click").GetComponent<AudioSource>().mute);
		Assert.True(Find("MenuBehaviour").GetComponent<AudioSource>().mute);
		Restart();
		Load(0);
		Assert.Equal(1, Find("Sounds").GetComponent<UIStateToggleBtn>().StateNum);
		Assert.Equal(1, Find("Music").GetComponent<UIStateToggleBtn>().StateNum);
		Assert.True(Find("Cine").GetComponent<AudioSource>().mute);
	}

	[Fact]
	public void J3_UnlockAll()
	{
		Load(0);
		Tap("UnlockAll");
		Assert.True(PlayerPrefs.GetBool("isUnlockedAll"));
		Restart();
		Load(0);
		Assert.Equal(0, Find("UnlockAll").GetComponent<UIStateToggleBtn>().StateNum);
		Tap("Play");
		Wait(0.1f);
		Assert.True(Control("U03").controlIsEnabled);
		Tap("U01");
		Wait(7);
		Assert.True(Control("Level3").controlIsEnabled);
	}

	[Fact]
	public void J4_ChooseAUniverse()
	{
		Load(0);
		Tap("U01");
		Assert.False(Find("FirstPanel"));
		Assert.True(Find("IntroScreenU01(Clone)"));
		Wait(1.1f);
		Assert.Equal(1, Find("Cine").GetComponent<AudioSource>().playCount);
		Wait(5);
		Assert.Equal("U01", Current().name);
		Assert.True(Find("U01"));
		Assert.False(Find("IntroScreenU01(Clone)"));

		Won(Scenes.Level1);
		Restart();
		Load(0);
		Tap("U01");
		Assert.Equal("U01", Current().name);
		Tap("Button_Back");
		Tap("Button_Back");
		Tap("UPT");
		Assert.Equal("UPT", Current().name);
	}

	[Fact]
	public void J5_UniversUnlocking()
	{
		Save("Univers_TotalSaphirs", 6);
		Save("U02_TotalSaphirs", 2);
		Load(0);
		Tap("Play");
		Wait(0.1f);
		Assert.True(Control("U02").controlIsEnabled);
		Assert.False(Control("U03").controlIsEnabled);
		Assert.Equal(12, PlayerPrefs.GetInt("U03_SaphirsCountToUnlock"));
		Assert.False(Find("U02").transform.FindChild("Lock").gameObject.active);
		Assert.True(Find("U03").transform.FindChild("Lock").gameObject.active);
		Assert.Equal("6", Text("TotalSaphirs"));
		Assert.Equal("2", Find("U02").transform.FindChild("Counter").GetComponent<SpriteText>().Text);
	}

	[Fact]
	public void J6_LevelButtonsAndPacks()
	{
		Won(Scenes.Level1);
		Save(Scenes.Level1 + "_Saphirs", 2);
		Save("U01_TotalSaphirs", 2);
		Load(0);
		Tap("U01");
		Wait(0.1f);
		Assert.True(Control("Level1").controlIsEnabled);
		Assert.True(Control("Level2").controlIsEnabled);
		Assert.True(PlayerPrefs.GetBool(Scenes.Level2 + "_IsUnlocked"));
		Assert.False(Control("Level3").controlIsEnabled);
		Assert.Equal("", Find("Level3").GetComponentInChildren<SpriteText>().Text);
		Transform level1 = Find("Level1").transform;
		Assert.NotNull(level1.FindChild("Diamond(Clone)"));
		Assert.Equal(3 + 2, level1.childCount);
		Assert.Equal(0.2f, level1.GetChild(4).GetComponent<MeshRenderer>().material.color.a);
		Assert.Equal(1f, level1.GetChild(3).GetComponent<MeshRenderer>().material.color.a);
		Assert.Equal(3, PlayerPrefs.GetInt("SceneContainer01_02_SaphirsCountToUnlock"));

		Save("U01_TotalSaphirs", 3);
		Restart();
		Load(0);
		Tap("U01");
		Wait(0.2f);
		Assert.True(Control("Level3").controlIsEnabled);
		Assert.False(Find("Lock"));
		Assert.Equal("Second level Pack Unlocked !", Text("UnlockText"));

		Launch(Scenes.Level1);
		Tap("PauseButton");
		Assert.True(Find("Next").GetComponent<UIActionBtn>().controlIsEnabled);
	}

	[Fact]
	public void J7_StartALevel()
	{
		Won(Scenes.Level1);
		Load(0);
		Wait(1);
		Tap("U01");
		Tap("Level1");
		Wait(0.9f);
		Assert.True(Find("LoadingScreen(Clone)"));
		Assert.True(UIManager.instance.IsInputLocked);
		Wait(0.2f);
		Assert.Equal(Scenes.Level1, Application.loadedLevelName);
		Assert.False(Find("LoadingScreen(Clone)"));
		Assert.False(UIManager.instance.IsInputLocked);
		Assert.True(TouchScreenManager.Instance.enabled);
	}

	[Fact]
	public void J8_BackWithEscape()
	{
		Load(0);
		Tap("Play");
		Assert.Equal("Univers", Current().name);
		Key(KeyCode.Escape);
		Assert.Equal("FirstPanel", Current().name);
	}

	[Fact]
	public void J9_WebLinks()
	{
		Load(0);
		Tap("Facebook");
		Tap("Twitter");
		Tap("Website");
		Tap("Rate");
		Assert.Equal(3, Host.OpenedUrls.Count);
		Host.Platform = RuntimePlatform.Android;
		Tap("Rate");
		Assert.StartsWith("market://details", Host.OpenedUrls[3]);
	}

	[Fact]
	public void J10_Leaderboard()
	{
		Load(0);
		Tap("Leaderboard");
		Host.Step();
		Assert.True(Find("UnlockPanel"));
		Assert.Equal("Game Center unavailable", Text("UnlockText"));
	}

	[Fact]
	public void J11_ClearSaves()
	{
		Won(Scenes.Level1);
		Load(0);
		Tap("Sounds");
		Tap("ClearSaves");
		Wait(1.1f);
		Assert.False(PlayerPrefs.HasKey(Scenes.Level1 + "_IsWon"));
		Assert.Equal(1, PlayerPrefs.GetInt("soundsState"));
		Assert.Equal(0, Find("Sounds").GetComponent<UIStateToggleBtn>().StateNum);
		Assert.True(Time.timeSinceLevelLoad < 0.5f);
	}

	[Fact]
	public void J12_Quit()
	{
		Load(0);
		PlayerPrefs.SetBool("unsaved", true);
		Tap("Quit");
		Assert.True(Host.HasQuit);
		Restart();
		Assert.True(PlayerPrefs.GetBool("unsaved"));
	}

	[Fact]
	public void J13_BackToTheRightPanel()
	{
		Launch(Scenes.Level1);
		Tap("PauseButton");
		Tap("RunAway");
		Tap("Yes");
		Wait(1.1f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Host.Step();
		Assert.Equal("U01", Current().name);
		UIScrollList list = Find("U01/Content/LevelScroller").GetComponent<UIScrollList>();
		Assert.Same(Find("SceneContainer01_01").GetComponent<UIListItemContainer>(), list.SnappedItem);
		Assert.Equal(1, PlayerPrefs.GetInt(Scenes.Level1 + "_runaway"));
	}

	[Fact]
	public void J14_DemoBuild()
	{
		Common.ModeDemo = true;
		Save("Univers_TotalSaphirs", 6);
		Save("U01_TotalSaphirs", 3);
		Won(Scenes.Level1);
		Load(0);
		Assert.Equal("FirstPanel", Current().name);
		Assert.Null(Current().transform.FindChild("Sounds"));
		Tap("U01");
		Wait(0.2f);
		Assert.True(Control("Level3").controlIsEnabled);
		Assert.NotNull(Find("DemoLock").transform.parent);

		PlayerPrefs.SetBool(Scenes.Level2 + "_IsWon", true);
		Launch(Scenes.Level2);
		Host.Set(MenuBehaviour.Instance, "endGroupLevels", new[] { Scenes.Level1, Scenes.Level2 });
		Tap("PauseButton");
		Tap("Next");
		Wait(1.1f);
		Host.Step();
		Assert.Equal("DemoPanel", Current().name);
	}
}
