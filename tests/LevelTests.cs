// Jobs J15-J30: a level scene with Menu_Pause, started by loading it, touching the screen, the
// rope key, the mouse, the accelerometer and frames going by.
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// Drives the level scenes through the GameTest helpers and checks the results against scene
/// objects, saved preferences and private fields read by reflection. Each test loads or launches a
/// level, then feeds input as rope holds, mouse positions, accelerometer values or typed command
/// scripts, lets simulated frames pass and asserts. Restart begins a new run on the same save
/// folder, so saved values outlive it, while a second Launch only switches scene within the same
/// run. Loops that step frames until a condition holds are capped by a count, so a condition that
/// never comes true fails an assertion instead of hanging the test.
/// </summary>
public class LevelTests : GameTest
{
	/// <summary>
	/// Gathers the text of every SpriteText on any object Host.Objects() returns and skips objects
	/// without one, so the tests can check whether a message is shown anywhere without knowing
	/// which object holds it.
	/// </summary>
	static List<string> Texts()
	{
		List<string> texts = new List<string>();
		foreach (GameObject go in Host.Objects())
		{
			SpriteText text = go.GetComponent<SpriteText>();
			if (text != null) texts.Add(text.Text);
		}
		return texts;
	}

	/// <summary>
	/// Walks from the Pause Manager to the named panel child and then to its label child, with no
	/// null checks, so a missing panel or label ends the test with an exception rather than a
	/// failed assertion.
	/// </summary>
	static string PauseManagerText(string panel, string label)
	{
		return Find("Pause Manager").transform.FindChild(panel).FindChild(label).GetComponent<SpriteText>().Text;
	}

	/// <summary>
	/// Only loading the level, with no touch, must leave it idle: movement scripts are disabled,
	/// the start message shows, and three objects named "0" carry a SaphirCollision. Loading Level2
	/// afterwards must replace the room text.
	/// </summary>
	[Fact]
	public void J15_LevelOpensPaused()
	{
		Load(Scenes.Level1);
		Assert.True(Find("PauseButton"));
		Assert.Equal(3, Host.Objects().FindAll(g => g.name == "0" && g.GetComponent<SaphirCollision>() != null).Count);
		Assert.True(PlayerPrefs.GetBool(Scenes.Level1 + "_IsUnlocked"));
		Assert.True(Find("MusicManager").GetComponent<AudioSource>().isPlaying);
		Assert.Equal("PAUSE", PauseManagerText("Pause", "PauseText"));
		Assert.False(PlayerPosition.Instance.enabled);
		Assert.False(GroundMovement.Instance.enabled);
		Assert.True(Find("GlobalController"));
		Assert.Contains("Touch the screen to start", Texts());
		Assert.Contains("LOST PYRAMID", Texts());
		Assert.Contains("ROOM 01", Texts());

		Load(Scenes.Level2);
		Assert.Contains("ROOM 02", Texts());
		Assert.Equal(2, Find("SwitchGroup1").transform.childCount);
	}

	/// <summary>
	/// Launching switches the tutorial message and the TouchScreenManager state. The state is a
	/// private enum read by reflection and compared by its name, so it moves from PreCatch to PreUp
	/// once the player has dropped below 4.8, and to None after climbing past 15.5.
	/// </summary>
	[Fact]
	public void J16_TouchToStart()
	{
		Launch(Scenes.Level1);
		Assert.DoesNotContain("Touch the screen to start", Texts());
		Assert.Contains("Catch the diamond", Texts());
		Assert.True(PlayerPosition.Instance.enabled);
		Assert.Equal("ButtonPause", Current("Pause Manager").name);
		Assert.True(Find("DiamondTuto(Clone)"));
		Assert.Equal("PreCatch", Field<object>(TouchScreenManager.Instance, "state").ToString());
		Wait(3.3f);
		Assert.DoesNotContain("Catch the diamond", Texts());
		FallTo(4.8f);
		Wait(1.1f);
		Assert.Equal("PreUp", Field<object>(TouchScreenManager.Instance, "state").ToString());
		Hold(true);
		Wait(0.2f);
		Assert.True(Find("TimerText"));
		Assert.Null(Find("GyroText"));
		Tap("TimerText");
		// One extra frame after the tap is needed before GyroText can be found.
		Host.Step();
		Assert.True(Find("GyroText"));
		ClimbTo(15.5f);
		Wait(1);
		Assert.Equal("None", Field<object>(TouchScreenManager.Instance, "state").ToString());

		Launch(Scenes.Level2);
		Assert.Contains("Avoid the spikes !", Texts());
		// Records the Level2 tutorial's x, so the assertion after two seconds shows that it moves.
		float x = Find("Tuto(Clone)").transform.position.x;
		Wait(2);
		Assert.NotEqual(x, Find("Tuto(Clone)").transform.position.x);

		// Level3's launch must drop Level2's message, so tutorial text does not carry from one
		// scene to the next.
		Launch(Scenes.Level3);
		Assert.Contains("Use your rope to trigger the switch", Texts());
		Assert.DoesNotContain("Avoid the spikes !", Texts());
	}

	/// <summary>
	/// Falling pays out rope as pieces, and the test allows 18 to 24 of them at y = 12. The line
	/// renderer must start at the player's x and have at least 2 points but never more than there
	/// are pieces. Holding the rope must lift the player back above 12 and use up pieces, and
	/// letting go must start the fall again.
	/// </summary>
	[Fact]
	public void J17_GoDownAndUpTheRope()
	{
		Launch(Scenes.Level1);
		Assert.True(PlayerPosition.Instance.speed < 1);
		FallTo(12);
		Assert.True(PlayerPosition.Instance.GetIsFalling());
		int pieces = RopeManager.pieces.Count;
		Assert.InRange(pieces, 18, 24);
		LineRenderer line = Find("RopeManager").GetComponent<LineRenderer>();
		Assert.InRange(line.positionCount, 2, pieces);
		Assert.Equal(PlayerPos.x, line.GetPosition(0).x);
		Hold(true);
		Wait(0.3f);
		Assert.True(Find("RopeSound").GetComponent<AudioSource>().isPlaying);
		Assert.True(PlayerPos.y < 12);
		Wait(2);
		Assert.False(PlayerPosition.Instance.GetIsFalling());
		Assert.True(PlayerPos.y > 12);
		Assert.True(RopeManager.pieces.Count < pieces);
		Hold(false);
		Wait(2);
		Assert.True(PlayerPosition.Instance.GetIsFalling());

		// With touch held for six seconds, the player must end up still, at a y between 19.8 and
		// 20.
		Host.SetTouch(true);
		Wait(6);
		Assert.InRange(PlayerPos.y, 19.8f, 20);
		Assert.Equal(0, PlayerPosition.Instance.speed);
	}

	/// <summary>
	/// With the mouse at the right edge, gravity must point along negative x and the camera and
	/// player angle must turn to 270 degrees (3π/2). Holding LeftControl brings the angle back to
	/// 0, and the left edge gives gravity (20, 0, 0). A Windows player must ignore the mouse, and
	/// on Android the accelerometer steers instead of the mouse.
	/// </summary>
	[Fact]
	public void J18_TiltToSteer()
	{
		Launch(Scenes.Level1);
		Input.mousePosition = new Vector3(Screen.width, Screen.height / 2f + 1, 0);
		Wait(0.1f);
		Assert.True(Physics.gravity.x < -15);
		Assert.Equal(270, Camera.mainCamera.transform.rotation.eulerAngles.z, 0);
		Assert.Equal(3 * Mathf.PI / 2, Field<float>(PlayerPosition.Instance, "gravityAngle"), 2);
		Host.SetKey(KeyCode.LeftControl, true);
		Wait(0.1f);
		Assert.Equal(0, ScreenRotation.Instance.GetAngle());
		Assert.Equal(-20, Physics.gravity.y, 1);
		Host.SetKey(KeyCode.LeftControl, false);
		Input.mousePosition = new Vector3(0, Screen.height / 2f, 0);
		Wait(0.1f);
		Assert.Equal(new Vector3(20, 0, 0), Physics.gravity);

		Restart();
		Host.Platform = RuntimePlatform.WindowsPlayer;
		Launch(Scenes.Level1);
		Wait(0.3f);
		Assert.Equal(new Vector3(0, -20, 0), AndroidGravity.Instance.GetGravity());
		Assert.Equal(0, Field<float>(PlayerPosition.Instance, "gravityAngle"), 2);

		Restart();
		Host.Platform = RuntimePlatform.Android;
		Launch(Scenes.Level1);
		Assert.True(AndroidGravity.Instance.enabled);
		Assert.False(ScreenRotation.Instance.enabled);
		Wait(0.3f);
		Assert.Equal(new Vector3(0, -20, 0), Physics.gravity);
		Assert.Equal(0, PlayerPos.x, 3);
		// An acceleration of (0, -1, 0) must turn gravity to +20 along x, and TimerManager's
		// private angle must become π/2.
		Input.acceleration = new Vector3(0, -1, 0);
		Wait(0.3f);
		Assert.Equal(20, Physics.gravity.x, 1);
		Assert.Equal(20, AndroidGravity.Instance.GetGravity().x, 1);
		Assert.Equal(Mathf.PI / 2, TimerManagerAngle(), 2);
	}

	/// <summary>
	/// Reads TimerManager's private gravityAngle by reflection, as J18 does for PlayerPosition.
	/// </summary>
	static float TimerManagerAngle() { return Field<float>(TimerManager.Instance, "gravityAngle"); }

	/// <summary>
	/// Steering left must carry the player to the wall at 6 − 0.3 = 5.7 within two seconds. The
	/// range check after one second stops at 5.69, just short of that, so the player is still on
	/// the way there. Holding the rope there must lift the player more than 0.5 while x stays above
	/// 5.69.
	/// </summary>
	[Fact]
	public void J19_SwingAndSlide()
	{
		Launch(Scenes.Level1);
		FallTo(10);
		Input.mousePosition = new Vector3(1, Screen.height / 2f + 1, 0);
		Wait(1);
		Assert.InRange(PlayerPos.x, 0.5f, 5.69f);
		Wait(1);
		Assert.Equal(6 - 0.3f, PlayerPos.x, 2);
		float y = PlayerPos.y;
		Hold(true);
		bool slid = false;
		// Host.Step runs after each check, and slid latches true as soon as any of the 150 frames
		// meets both conditions.
		for (int i = 0; i < 150; i++, Host.Step()) slid |= PlayerPos.y > y + 0.5f && PlayerPos.x > 5.69f;
		Assert.True(slid);
	}

	[Fact]
	public void J20_RopeWrapsRoundObjects()
	{
		Launch(Scenes.Level1);
		FallTo(12);
		Input.mousePosition = new Vector3(1, Screen.height / 2f + 1, 0);
		// Steps up to 200 frames until the rope has a second pivot, which must sit on the Block
		// and be kinematic. Steering back the other way must free it within 400 frames and leave a
		// single pivot.
		for (int i = 0; i < 200 && PivotsManager.pivots.Count < 2; i++) Host.Step();
		Assert.True(PivotsManager.pivots.Count > 1);
		GameObject pivot = (GameObject)PivotsManager.pivots[1];
		Assert.Equal("Block", pivot.GetComponent<PieceBehaviour>().getObjectCol().name);
		Assert.True(pivot.rigidbody.isKinematic);
		Input.mousePosition = new Vector3(Screen.width - 1, Screen.height / 2f + 1, 0);
		for (int i = 0; i < 400 && PivotsManager.pivots.Count > 1; i++) Host.Step();
		Assert.Single(PivotsManager.pivots);

		Restart();
		Launch(Scenes.Level2);
		DoorMovement door = Find("Door").GetComponent<DoorMovement>();
		Play("wait 1.8;mouse 959 321;wait 0.6;hold");
		GameObject resting = null;
		Vector3 doorAt = Vector3.zero, pieceAt = Vector3.zero;
		// On the first frame that a rope piece lies on the moving door, records where the door and
		// that piece are. On each later frame the piece is still on the door, its x must have
		// shifted by the door's x shift to 2 decimals.
		for (int i = 0; i < 45; i++)
		{
			Host.Step();
			if (resting != null && door.GetRopePieceOnDoor().Contains(resting))
				Assert.Equal(door.transform.position.x - doorAt.x, resting.transform.position.x - pieceAt.x, 2);
			else if (resting == null && door.GetRopePieceOnDoor().Count > 0 && door.GetIsMoving())
			{
				resting = (GameObject)door.GetRopePieceOnDoor()[0];
				doorAt = door.transform.position;
				pieceAt = resting.transform.position;
			}
		}
		Assert.NotNull(resting);
		Assert.NotEqual(doorAt, door.transform.position);
		// Steering away must clear every piece off the door within 150 frames, and the freed piece
		// must lose both its kinematic flag and its DoorDetacher without losing the level.
		Play("mouse 1 321");
		for (int i = 0; i < 150 && door.GetRopePieceOnDoor().Count > 0; i++) Host.Step();
		Assert.Empty(door.GetRopePieceOnDoor());
		Assert.False(resting.rigidbody.isKinematic);
		Assert.Null(resting.GetComponent<DoorDetacher>());
		Assert.False(WinningGame.Instance.GetHasLost());
	}

	/// <summary>
	/// The timer starts at "10" and must read "05" and turn red after 5.1 seconds. After five more
	/// seconds it is blank and the trap message shows. The spikes count as out if GetIsOut is true
	/// or gottaLeaveOut is set, since the test accepts either.
	/// </summary>
	[Fact]
	public void J21_CountdownAndTrap()
	{
		Launch(Scenes.Level1);
		Hold(true);
		Assert.Equal("10", Text("Timer(Clone)"));
		Wait(5.1f);
		Assert.Equal("05", Text("Timer(Clone)"));
		Assert.Equal(Color.red, Find("Timer(Clone)").GetComponent<MeshRenderer>().material.color);
		Wait(5);
		Assert.Equal("", Text("Timer(Clone)"));
		Assert.Contains("Trap activated", Texts());
		Wait(1.5f);
		Assert.True(GroundMovement.Instance.GetGottaMove());
		Assert.True(Find("GroundSpikes").GetComponent<Killer>().GetIsOut() || Find("GroundSpikes").GetComponent<Killer>().gottaLeaveOut);
		Assert.True(Find("MusicManager").GetComponent<AudioSource>().pitch > 1);
		Wait(1.1f);
		Assert.DoesNotContain("Trap activated", Texts());
		Assert.True(Find("GroundParent").transform.position.y > 0.5f);
	}

	[Fact]
	public void J22_CatchTheDiamond()
	{
		Launch(Scenes.Level1);
		FallTo(7.2f);
		// Three sapphires are already counted by y = 7.2. The diamond catch further down is
		// checked against the fall speed taken here.
		Assert.Equal(3, WinningGame.Instance.GetSaphirCaught());
		float speedDown = PlayerPosition.Instance.GetSpeedDown();
		FallTo(4.9f);
		Assert.True(DiamondCollision.Instance.GetIsCollidedPlayer());
		// The speed after the catch must be the earlier one times 1.5 and divided by 1.2 three
		// times: 2.0 gives 2.0 × 1.5 / 1.728 ≈ 1.736, to 3 decimals.
		Assert.Equal(speedDown * 1.5f / (1.2f * 1.2f * 1.2f), PlayerPosition.Instance.GetSpeedDown(), 3);
		Assert.Contains("Go Back !", Texts());
		Assert.True(Find("WallLeft").GetComponent<WallMovement>().GetGottaMove());
		Assert.True(Find("WallRight").GetComponent<WallMovement>().GetGottaMove());
		Wait(2.6f);
		Assert.DoesNotContain("Go Back !", Texts());
		Assert.Same(PlayerPosition.Instance.transform, DiamondCollision.Instance.transform.parent);
		Assert.Equal(new Vector3(0, -0.5f, -0.001f), DiamondCollision.Instance.transform.localPosition);
		Assert.Equal(0, DiamondCollision.Instance.transform.localRotation.eulerAngles.z, 1);
		Assert.True(Field<bool>(PlayerAnimManager.Instance, "gotDiamond"));
	}

	[Fact]
	public void J23_CollectSaphirs()
	{
		Launch(Scenes.Level1);
		FallTo(14.5f);
		Assert.Equal(1, WinningGame.Instance.GetSaphirCaught());
		// Finds the sapphire that has a parent, which must be the player, and then expects its y
		// to follow the player's y.
		GameObject saphir = Host.Objects().Find(g => g.name == "Saphir" && g.transform.parent != null);
		Assert.Same(PlayerPosition.Instance.transform, saphir.transform.parent);
		Assert.Single(Host.Objects().FindAll(g => g.name == "1"));
		Wait(0.5f);
		Assert.Equal(saphir.transform.position.y, PlayerPos.y, 1);

		// A second, scripted run: after climbing back above 19, only one sapphire must have been
		// counted.
		Restart();
		Launch(Scenes.Level1);
		Play("wait 1.2;hold;wait 0.3;mouse 1 321;wait 2");
		Assert.True(PlayerPos.y > 19);
		Assert.Equal(1, WinningGame.Instance.GetSaphirCaught());
	}

	/// <summary>
	/// Opens U01 from the menu and waits out its intro, so that the save holds an unlock count of 3
	/// for the second pack. Winning with all three sapphires must store the level and total counts,
	/// show "PERFECT !", and report the pack unlock once the U01 total reaches that 3.
	/// </summary>
	[Fact]
	public void J24_Win()
	{
		Load(0);
		Tap("U01");
		Wait(7);
		Assert.Equal(3, PlayerPrefs.GetInt("SceneContainer01_02_SaphirsCountToUnlock"));
		Launch(Scenes.Level1);
		FallTo(5);
		ClimbTo(19.6f);
		Wait(1.2f);
		Assert.True(WinningGame.Instance.GetHasWon());
		Assert.True(PlayerPrefs.GetBool(Scenes.Level1 + "_IsWon"));
		Assert.Equal(3, PlayerPrefs.GetInt(Scenes.Level1 + "_Saphirs"));
		Assert.Equal(3, PlayerPrefs.GetInt("U01_TotalSaphirs"));
		Assert.Equal(3, PlayerPrefs.GetInt("Univers_TotalSaphirs"));
		Assert.Equal("Win", Current("Pause Manager").name);
		Assert.Equal("PERFECT !", Text("SaphirNumberText"));
		Assert.Equal("Second level Pack Unlocked !", Text("UnlockText"));
		Assert.True(PlayerAnimManager.Instance.GetComponent<AudioSource>().playCount > 0);
	}

	/// <summary>
	/// Doing nothing for 14 seconds must kill the player, hide the rope line and show the rope
	/// failure panel, with the player reset to (0, 10, -0.1) after 1.5 seconds. The Level2 and
	/// Level3 scripts each step up to 150 frames for a death by the door or by the wall, with cause
	/// player and x in a given range.
	/// </summary>
	[Fact]
	public void J25_Die()
	{
		Launch(Scenes.Level1);
		Wait(14);
		Assert.True(PlayerBehaviour.Instance.GetIsDead());
		Assert.True(PlayerFall.Instance.enabled || Field<bool>(PlayerAnimManager.Instance, "isCrashed"));
		Assert.False(Find("RopeManager").GetComponent<LineRenderer>().enabled);
		Assert.Equal("FailedLevelRope", Current("Pause Manager").name);
		Assert.Equal("ROPE ACCIDENT", Text("FailedLevelText"));
		Wait(1.5f);
		Assert.Equal(new Vector3(0, 10, -0.1f), PlayerPos);

		Restart();
		Launch(Scenes.Level2);
		Play("wait 2;mouse 959 321;wait 0.3;hold");
		DoorMovement door = Find("Door").GetComponent<DoorMovement>();
		for (int i = 0; i < 150 && !PlayerBehaviour.Instance.GetIsDead(); i++) Host.Step();
		Assert.True(PlayerBehaviour.Instance.GetIsDead());
		Assert.True(door.GetIsMoving());
		Assert.Equal(WinningGame.failedCauses.player, WinningGame.Instance.failedLevelCause);
		Assert.InRange(PlayerPos.x, -6, -5.4f);

		Restart();
		Launch(Scenes.Level3);
		Play("wait 1.8;mouse 160 60;wait 2;hold;mouse 480 1");
		for (int i = 0; i < 150 && !PlayerBehaviour.Instance.GetIsDead(); i++) Host.Step();
		Assert.True(PlayerBehaviour.Instance.GetIsDead());
		Assert.True(DiamondCollision.Instance.GetIsCollidedPlayer());
		Assert.True(Find("WallRight").GetComponent<WallMovement>().GetSpeed() > 0);
		Assert.Equal(WinningGame.failedCauses.player, WinningGame.Instance.failedLevelCause);
		Assert.InRange(PlayerPos.x, 5, 5.5f);
	}

	/// <summary>
	/// Holding the rope for 16 seconds must lose the level by the diamond: its renderer is off, the
	/// diamond failure panel shows, and one second later the player's sprite is on animation 7.
	/// </summary>
	[Fact]
	public void J26_DiamondDestroyed()
	{
		Launch(Scenes.Level1);
		Hold(true);
		Wait(16);
		Assert.True(WinningGame.Instance.GetHasLost());
		Assert.False(DiamondCollision.Instance.GetComponent<MeshRenderer>().enabled);
		Assert.Equal("FailedLevelDiamond", Current("Pause Manager").name);
		Assert.Equal("DIAMOND DESTROYED", Text("FailedLevelText"));
		Wait(1);
		Assert.Equal(7, PlayerAnimManager.Instance.GetComponent<PackedSprite>().CurAnimIndex);
	}

	/// <summary>
	/// In Level2 the rope can be lost while the player lives: the cause must be rope, the line
	/// hidden and the animator's private isDead flag set.
	/// </summary>
	[Fact]
	public void J27_RopeCut()
	{
		Launch(Scenes.Level2);
		Play("wait 1;hold;mouse 959 321;wait 2");
		Assert.True(WinningGame.Instance.GetHasLost());
		Assert.False(PlayerBehaviour.Instance.GetIsDead());
		Assert.Equal(WinningGame.failedCauses.rope, WinningGame.Instance.failedLevelCause);
		Assert.False(Find("RopeManager").GetComponent<LineRenderer>().enabled);
		Assert.True(Field<bool>(PlayerAnimManager.Instance, "isDead"));
		Assert.Equal("FailedLevelRope", Current("Pause Manager").name);
		Assert.Equal("ROPE ACCIDENT", Text("FailedLevelText"));
	}

	/// <summary>
	/// Picks the sapphire below y = 4 and steps up to 200 frames until it stops rendering. The
	/// switch spikes must show by then, and one frame later the player's animation index is 4. The
	/// sapphire stays active with its sound playing and must be deactivated within 0.6 seconds.
	/// </summary>
	[Fact]
	public void J28_SaphirDestroyed()
	{
		Launch(Scenes.Level2);
		GameObject saphir = Host.Objects().Find(g => g.name == "Saphir" && g.transform.position.y < 4);
		for (int i = 0; i < 200 && saphir.renderer.enabled; i++) Host.Step();
		Assert.True(Find("SwitchSpikes").renderer.enabled);
		Assert.False(saphir.renderer.enabled);
		Host.Step();
		Assert.Equal(4, PlayerAnimManager.Instance.GetComponent<PackedSprite>().CurAnimIndex);
		Assert.True(saphir.audio.isPlaying);
		Assert.True(saphir.active);
		Wait(0.6f);
		Assert.False(saphir.active);
	}

	/// <summary>
	/// Pausing must disable the movers, make HotBall kinematic and stop the music. Positions and
	/// the wheel's angle, captured on pause, must not change for a second. Resume re-enables them
	/// and the wheel turns again within half a second. The same freeze is checked on Level3's
	/// moving wall.
	/// </summary>
	[Fact]
	public void J29_PauseAndResume()
	{
		Launch(Scenes.Level2);
		Wait(1);
		Tap("PauseButton");
		Assert.Equal("Pause", Current("Pause Manager").name);
		Assert.False(PlayerPosition.Instance.enabled);
		Assert.False(Find("Door").GetComponent<DoorMovement>().enabled);
		Assert.False(Find("Ghost").GetComponent<SplineFollower>().enabled);
		Assert.False(Find("SuspendedHotBall").GetComponent<SuspendedHotBallMovement>().enabled);
		Assert.True(Find("HotBall").rigidbody.isKinematic);
		Assert.False(Find("MusicManager").GetComponent<AudioSource>().isPlaying);
		Vector3 player = PlayerPos, ghost = Find("Ghost").transform.position;
		float wheel = Find("Wheel").transform.rotation.eulerAngles.z;
		Wait(1);
		Assert.Equal(player, PlayerPos);
		Assert.Equal(ghost, Find("Ghost").transform.position);
		Assert.Equal(wheel, Find("Wheel").transform.rotation.eulerAngles.z);
		Tap("Resume");
		Assert.Equal("ButtonPause", Current("Pause Manager").name);
		Assert.True(PlayerPosition.Instance.enabled);
		Assert.True(Find("Ghost").GetComponent<SplineFollower>().enabled);
		Assert.False(Find("HotBall").rigidbody.isKinematic);
		Wait(0.5f);
		Assert.NotEqual(wheel, Find("Wheel").transform.rotation.eulerAngles.z);

		Launch(Scenes.Level3);
		Wait(1.5f);
		Tap("PauseButton");
		float wall = Find("MovingWall").transform.position.x;
		Wait(1);
		Assert.Equal(wall, Find("MovingWall").transform.position.x);
	}

	/// <summary>
	/// Next cannot be tapped until the level is won, so the flag is set after a Restart. RunAway
	/// then No returns to Pause. Retry must reload the same level, whose time since load is under
	/// 0.5 after 1.1 seconds of waiting, and Next must load Level2. Each of these bumps its own
	/// counter in the save.
	/// </summary>
	[Fact]
	public void J30_LeaveTheLevel()
	{
		Launch(Scenes.Level1);
		Tap("PauseButton");
		Assert.False(Program.Tap("Next"));
		Restart();
		PlayerPrefs.SetBool(Scenes.Level1 + "_IsWon", true);
		Launch(Scenes.Level1);
		Tap("PauseButton");
		Tap("RunAway");
		Tap("No");
		Assert.Equal("Pause", Current("Pause Manager").name);
		Tap("Retry");
		Wait(1.1f);
		Assert.Equal(Scenes.Level1, Application.loadedLevelName);
		Assert.True(Time.timeSinceLevelLoad < 0.5f);
		Assert.Equal(1, PlayerPrefs.GetInt(Scenes.Level1 + "_retry"));

		Launch(Scenes.Level1);
		Tap("PauseButton");
		Tap("Next");
		Wait(1.1f);
		Assert.Equal(Scenes.Level2, Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt(Scenes.Level1 + "_next"));
	}
}
