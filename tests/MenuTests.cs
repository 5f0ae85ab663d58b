// Jobs J1-J14: the menu scene, started by loading it and tapping its controls.
using System;
using System.IO;
using UnityEngine;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// Drives the menu scene by tapping its controls and checks panels, buttons, audio and saved
/// preferences. Tests seed the save with the Save and Won helpers, and Restart starts a new run on
/// the same folder, so settings and progress written before it must show up afterwards. Several
/// waits cover timed fades, intros and scroller snaps before the state is checked.
/// </summary>
public class MenuTests : GameTest
{
	/// <summary>
	/// Flush writes pending preferences to the save folder at once, including ones set without a
	/// flush before it, so the seeded values outlive a Restart.
	/// </summary>
	static void Save(string key, int value) { PlayerPrefs.SetInt(key, value); PlayerPrefs.Flush(); }
	static void Won(string level) { PlayerPrefs.SetBool(level + "_IsWon", true); PlayerPrefs.Flush(); }
	/// <summary>
	/// Fails with an exception, not an assertion, if no object has that name.
	/// </summary>
	static UIButton Control(string name) { return Find(name).GetComponent<UIButton>(); }

	/// <summary>
	/// A fresh save must hold sound and music at 1, while the Sounds toggle shows StateNum 0. The
	/// camera fade must start above half and reach 0 by 2.1 seconds, and the UI must cast rays from
	/// the main camera.
	/// </summary>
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

	/// <summary>
	/// Tapping both toggles stores 0 and mutes the click and menu sources. After Restart the
	/// toggles show StateNum 1 and Cine is muted, so the settings are read back from the save.
	/// </summary>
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

	/// <summary>
	/// UnlockAll sets isUnlockedAll, and after a Restart U03 and Level3 must both be enabled with
	/// nothing won.
	/// </summary>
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
		// An intro that waits longer at its place than at its start still ends.
		Host.Set(Field<GameObject>(MenuBehaviour.Instance, "introScreenU01").GetComponent<IntroScreenMovement>(), "waitTimeAtEnd", 2f);
		// Tapping U01 on a fresh save replaces FirstPanel with the intro, which must play Cine
		// once and end on the U01 panel about seven seconds in.
		Tap("U01");
		Assert.False(Find("FirstPanel"));
		Assert.True(Find("IntroScreenU01(Clone)"));
		Wait(1.1f);
		Assert.Equal(1, Find("Cine").GetComponent<AudioSource>().playCount);
		Wait(6);
		Assert.Equal("U01", Current().name);
		Assert.True(Find("U01"));
		Assert.False(Find("IntroScreenU01(Clone)"));
		Key(KeyCode.Escape);
		Assert.Equal("Univers", Current().name);
		Assert.False(Program.Tap("U03"));

		// Once Level1 is won, the tap must open U01 at once without the intro.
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

	/// <summary>
	/// With 6 sapphires in total, U02 is open and U03 stays locked, needing 12. After a Restart
	/// with U02 newly unlocked and a count of 6 still stored, the menu must lock input while the
	/// scroller snaps to U02. It then frees input within 1.1 seconds and resets the stored count to
	/// 0.
	/// </summary>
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

		Restart();
		PlayerPrefs.SetBool("U02_IsUnlocked", true);
		Save("U02_SaphirsCountToUnlock", 6);
		Load(0);
		Tap("Play");
		Wait(0.1f);
		Assert.True(UIManager.instance.IsInputLocked);
		Assert.Same(Control("U02"), Find("UniversScroller").GetComponent<UIScrollList>().SnappedItem);
		Wait(1.1f);
		Assert.False(UIManager.instance.IsInputLocked);
		Assert.True(Control("U02").controlIsEnabled);
		Assert.Equal(0, PlayerPrefs.GetInt("U02_SaphirsCountToUnlock"));
		Assert.False(Find("U02").transform.FindChild("Lock").gameObject.active);
	}

	/// <summary>
	/// With Level1 won on 2 sapphires, Level2 opens and Level3 stays disabled with an empty label.
	/// Level1's button has 5 children, the fifth at alpha 0.2 and the fourth at 1. Raising the U01
	/// total to the stored unlock count of 3 must enable Level3, drop the lock, and enable Next in
	/// the pause menu.
	/// </summary>
	[Fact]
	public void J6_LevelButtonsAndPacks()
	{
		Won(Scenes.Level1);
		Save(Scenes.Level1 + "_Saphirs", 2);
		Save("U01_TotalSaphirs", 2);
		Load(0);
		Tap("U01");
		Assert.False(Program.Tap("Level3"));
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

	/// <summary>
	/// The loading screen and input lock must be up at 0.9 seconds after the tap, and gone with
	/// Level1 loaded by 1.1 seconds.
	/// </summary>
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
		Animation background = Find("BackgroundMenu").animation;
		Assert.Equal("Animation_fond_Title_Out", background.lastPlayed);
		Assert.Equal("Univers", Current().name);
		int clicks = Find("Click").GetComponent<AudioSource>().playCount;
		Key(KeyCode.Escape);
		// One more frame after the key is needed before the panel change shows; the click must
		// play once and the background animation reverse.
		Host.Step();
		Assert.Equal("FirstPanel", Current().name);
		Assert.Equal(clicks + 1, Find("Click").GetComponent<AudioSource>().playCount);
		Assert.Equal("Animation_fond_Title_In", background.lastPlayed);
	}

	[Fact]
	public void J9_WebLinks()
	{
		Load(0);
		Tap("Facebook");
		Tap("Twitter");
		Tap("Website");
		Tap("Rate");
		// Four taps yield three URLs; the Rate tap on Android must add a market link as the
		// fourth.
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

	/// <summary>
	/// Clearing saves removes progress but sets the sound state back to 1 even after it was toggled
	/// off, and reloads the scene.
	/// </summary>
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
		// Preferences set without a flush before Quit must still be there after a Restart.
		Restart();
		Assert.True(PlayerPrefs.GetBool("unsaved"));

		TextReader input = Console.In;
		TextWriter output = Console.Out;
		// Feeds Main a one-line script on standard input and throws its output away; finally puts
		// both streams back even if Main throws.
		Console.SetIn(new StringReader("tap Play\n"));
		Console.SetOut(TextWriter.Null);
		try { Program.Main(new[] { "--data", folder }); }
		finally { Console.SetIn(input); Console.SetOut(output); }
		Assert.True(Host.HasQuit);
	}

	/// <summary>
	/// Running away from the pause menu must return to the menu on the U01 panel, with the level
	/// scroller snapped to the first container, and count one runaway in the save.
	/// </summary>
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

	/// <summary>
	/// Demo mode hides Sounds from FirstPanel and puts DemoLock under a parent. A scripted win on
	/// Level3 followed by Next must show DemoPanel. Dispose turns demo mode off again after the
	/// test.
	/// </summary>
	[Fact]
	public void J14_DemoBuild()
	{
		Common.ModeDemo = true;
		Save("U01_TotalSaphirs", 3);
		Won(Scenes.Level2);
		Load(0);
		Assert.Equal("FirstPanel", Current().name);
		Assert.Null(Current().transform.FindChild("Sounds"));
		Tap("U01");
		Wait(7);
		Assert.Equal("U01", Current().name);
		Assert.True(Control("Level3").controlIsEnabled);
		Assert.NotNull(Find("DemoLock").transform.parent);

		Play("tap Level3;wait 2;tap TouchScreen;wait 1.8;mouse 60 150;wait 1.5;hold;mouse 480 1;wait 9");
		Assert.Equal(Scenes.Level3, Application.loadedLevelName);
		Assert.True(WinningGame.Instance.GetHasWon());
		Tap("Next");
		Wait(1.1f);
		Host.Step();
		Assert.Equal("DemoPanel", Current().name);
	}
}
