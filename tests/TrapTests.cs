// Jobs J31-J40: the level elements of the second and third levels, reached by play with the
// example's typed commands, the walls and the disconnection.
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the second and third levels through the GameTest helpers and checks each level element by
/// position, animation index, sound play count or private field. Each check follows a fixed wait or
/// a bounded step loop. Each loop steps the host up to a cap and stops once the awaited state
/// appears, and the assertion after it tells whether that state came at all. Facts with several
/// cases call Restart before each new launch. Several replay WinLevel2 to a win and then read the
/// element's speed field.
/// </summary>
public class TrapTests : GameTest
{
	// The second level is won straight down: the diamond is caught on the way.
	const string WinLevel2 = "wait 3.5;hold;wait 7";

	/// <summary>
	/// Several objects are named Saphir, so this one is picked by an x within 0.1 of the given
	/// value.
	/// </summary>
	static GameObject SaphirNear(float x)
	{
		return Host.Objects().Find(g => g.name == "Saphir" && Mathf.Abs(g.transform.position.x - x) < 0.1f);
	}

	[Fact]
	public void J31_Eater()
	{
		Launch(Scenes.Level2);
		GameObject eater = Find("Eater"), saphir = SaphirNear(-3.9f);
		float x = eater.transform.position.x;
		Wait(0.5f);
		Assert.True(eater.transform.position.x > x);
		Assert.Equal(5.5f, eater.transform.position.y, 2);
		// Animation 2 only has to appear at some step before the saphir goes inactive, so it is
		// ORed over the loop; 0.1 s later, index 3 must be showing.
		bool opened = false;
		for (int i = 0; i < 200 && saphir.active; i++, Host.Step()) opened |= eater.GetComponent<PackedSprite>().CurAnimIndex == 2;
		Assert.True(opened);
		Assert.False(saphir.active);
		Wait(0.1f);
		Assert.Equal(3, eater.GetComponent<PackedSprite>().CurAnimIndex);
		// Ten seconds on, the eater must be to the right of HotBall.
		Wait(10);
		Assert.True(eater.transform.position.x > Find("HotBall").transform.position.x);

		Restart();
		Launch(Scenes.Level2);
		Play(WinLevel2);
		Assert.True(WinningGame.Instance.GetHasWon());
		// After a win, the eater's speedmax field reads 2.
		Assert.Equal(2f, Field<float>(Find("Eater").GetComponent<EaterBehaviour>(), "speedmax"));

		Restart();
		Launch(Scenes.Level3);
		eater = Find("Eater");
		// On the third level, holding for 11 s leaves the eater active. Within 150 more steps it
		// must vanish with exactly one more Crushed play.
		Hold(true);
		Wait(11);
		Assert.True(eater.active);
		int crushed = Find("Crushed").GetComponent<AudioSource>().playCount;
		for (int i = 0; i < 150 && eater.active; i++) Host.Step();
		Assert.False(eater.active);
		Assert.Equal(crushed + 1, Find("Crushed").GetComponent<AudioSource>().playCount);
	}

	[Fact]
	public void J32_Ghost()
	{
		Launch(Scenes.Level2);
		GameObject ghost = Find("Ghost"), falling = Find("FallingGhost");
		Vector3 start = ghost.transform.position;
		float y = falling.transform.position.y;
		// The mouse input comes 0.6 s in; up to 200 steps are allowed for the fright to start.
		Play("wait 0.6;mouse 1 321");
		for (int i = 0; i < 200 && !PlayerFrightened.Instance.enabled; i++) Host.Step();
		Assert.True(PlayerFrightened.Instance.enabled);
		// While the player is frightened, PlayerPosition is off and the player sprite shows
		// animation 8. The ghost has moved, and FallingGhost has dropped more than 1.
		Assert.False(PlayerPosition.Instance.enabled);
		Assert.Equal(8, PlayerAnimManager.Instance.GetComponent<PackedSprite>().CurAnimIndex);
		Assert.NotEqual(start, ghost.transform.position);
		Assert.True(falling.transform.position.y < y - 1);
		// Control returns within 2.1 s, and six seconds later FallingGhost is back above y 1.
		Wait(2.1f);
		Assert.True(PlayerPosition.Instance.enabled);
		Wait(6);
		Assert.True(falling.transform.position.y > 1);

		Restart();
		Launch(Scenes.Level2);
		Play(WinLevel2);
		Assert.True(WinningGame.Instance.GetHasWon());
		Assert.Equal(2f, Field<float>(Find("Ghost").GetComponent<SplineFollower>(), "speed"));
	}

	[Fact]
	public void J33_HotBall()
	{
		Launch(Scenes.Level2);
		GameObject hanging = Find("SuspendedHotBall"), free = Find("HotBall");
		LineRenderer line = hanging.GetComponent<LineRenderer>();
		// The mouse sits one pixel in from the left edge and one above mid-height for the whole
		// wait.
		Input.mousePosition = new Vector3(1, Screen.height / 2f + 1, 0);
		Wait(1);
		// After 1 s the hanging ball is at (4, 11.5) and the line's second point follows it while
		// the first stays at x 2.5. The free HotBall is inactive with its first child active, and
		// Crushed has played once.
		Assert.Equal(4f, hanging.transform.position.x, 1);
		Assert.Equal(11.5f, hanging.transform.position.y, 1);
		Assert.Equal(hanging.transform.position.x, line.GetPosition(1).x, 3);
		Assert.Equal(2.5f, line.GetPosition(0).x, 3);
		Assert.False(free.active);
		Assert.True(free.transform.GetChild(0).gameObject.active);
		Assert.Equal(1, Find("Crushed").GetComponent<AudioSource>().playCount);
	}

	[Fact]
	public void J34_MovingTraps()
	{
		Launch(Scenes.Level2);
		GameObject spear = Find("Spear");
		// HiddenSpikes is not found at all, and BlockSpikes is out from the start.
		Assert.Null(Find("HiddenSpikes"));
		Assert.True(Find("BlockSpikes").GetComponent<Killer>().GetIsOut());
		// The spear is at x -5.5 after 1.9 s and at -3.5 after 3.1 s.
		Wait(1.9f);
		Assert.Equal(-5.5f, spear.transform.position.x, 2);
		Wait(1.2f);
		Assert.Equal(-3.5f, spear.transform.position.x, 2);
		Restart();
		Launch(Scenes.Level2);
		spear = Find("Spear");
		Play(WinLevel2);
		Assert.True(WinningGame.Instance.GetHasWon());
		Assert.Equal(3f, Field<float>(spear.GetComponent<BackAndForthMovement>(), "speed"));

		Restart();
		Launch(Scenes.Level3);
		Transform wall = Find("MovingWall").transform;
		// The moving wall is at x 5 after 2.6 s and at 3.5 after 5.1 s.
		Wait(2.6f);
		Assert.Equal(5f, wall.position.x, 1);
		Wait(2.5f);
		Assert.Equal(3.5f, wall.position.x, 1);
		Restart();
		Launch(Scenes.Level3);
		wall = Find("MovingWall").transform;
		// A separate input path wins the third level, after which the wall's speed reads 2.
		Play("wait 1.8;mouse 60 150;wait 1.5;hold;mouse 480 1;wait 9");
		Assert.True(WinningGame.Instance.GetHasWon());
		Assert.Equal(2f, Field<float>(wall.GetComponent<BackAndForthMovement>(), "speed"));
	}

	[Fact]
	public void J35_SwitchesAndDoors()
	{
		Launch(Scenes.Level2);
		GameObject door = Find("Door"), spikes = Find("SwitchSpikes");
		// The switch spikes start hidden.
		Assert.False(spikes.renderer.enabled);
		// Falling to 15.5 pushes both switches without a wrong-switch flag. The door moves right
		// of -5.5 and the spikes show.
		FallTo(15.5f);
		Wait(0.1f);
		Assert.True(Find("Switch1").GetComponent<SwitchCollision>().GetIsPushed());
		Assert.True(Find("Switch2").GetComponent<SwitchCollision>().GetIsPushed());
		Assert.False(Find("SwitchGroup1").GetComponent<SwitchGroupManager>().GetIsTryingToActivateWrongSwitch());
		Assert.True(door.transform.position.x > -5.5f);
		Assert.True(spikes.renderer.enabled);
		// 2.5 s later the door rests at x -3 and the spikes at y 3.
		Wait(2.5f);
		Assert.Equal(-3f, door.transform.position.x, 2);
		Assert.Equal(3f, spikes.transform.position.y, 2);
		// Climbing back releases Switch2, and the door moves back below -3.
		ClimbTo(19.6f);
		Wait(0.5f);
		Assert.False(Find("Switch2").GetComponent<SwitchCollision>().GetIsPushed());
		Assert.True(door.transform.position.x < -3);

		Restart();
		Launch(Scenes.Level3);
		// On the third level the fall to 13.5 trips the wrong-switch flag; Switch1 stays unpushed
		// and the door stays at x 3.
		FallTo(13.5f);
		Wait(0.5f);
		Assert.True(Find("SwitchGroup1").GetComponent<SwitchGroupManager>().GetIsTryingToActivateWrongSwitch());
		Assert.False(Find("Switch1").GetComponent<SwitchCollision>().GetIsPushed());
		Assert.Equal(3, Find("Door").transform.position.x);
	}

	[Fact]
	public void J36_WallsCloseIn()
	{
		Launch(Scenes.Level2);
		GameObject eater = Find("Eater");
		// Starting the hold at 3.5 s reaches the diamond within 0.5 s, and then the eater gets up
		// to 50 steps to move onto Wall.
		Play("wait 3.5;hold;wait 0.5");
		Assert.True(DiamondCollision.Instance.GetIsCollidedPlayer());
		for (int i = 0; i < 50 && Field<GameObject>(eater.GetComponent<EaterBehaviour>(), "currentObject").name != "Wall"; i++) Host.Step();
		Assert.Equal("Wall", Field<GameObject>(eater.GetComponent<EaterBehaviour>(), "currentObject").name);
		float x = eater.transform.position.x;
		// One second on, each wall is still between 5.01 and 6.4 from the centre and the eater has
		// moved over 0.2 to the right. Three seconds later the walls rest at exactly ±5 with speed
		// 0.
		Wait(1);
		Assert.InRange(Find("WallLeft").transform.position.x, -6.4f, -5.01f);
		Assert.InRange(Find("WallRight").transform.position.x, 5.01f, 6.4f);
		Assert.True(eater.transform.position.x > x + 0.2f);
		Wait(3);
		Assert.Equal(-5f, Find("WallLeft").transform.position.x, 3);
		Assert.Equal(5f, Find("WallRight").transform.position.x, 3);
		Assert.Equal(0f, Find("WallLeft").GetComponent<WallMovement>().GetSpeed());
	}

	[Fact]
	public void J37_Wind()
	{
		Launch(Scenes.Level2);
		// Up to 500 steps are allowed for the player to register the Wind, then one more step for
		// the animation flag.
		for (int i = 0; i < 500 && PlayerPosition.Instance.GetWindWB() == null; i++) Host.Step();
		Assert.Same(Find("Wind").GetComponent<WindBehaviour>(), PlayerPosition.Instance.GetWindWB());
		Host.Step();
		Assert.True(Field<bool>(PlayerAnimManager.Instance, "isCollidingWind"));
		// The gravity angle must equal Common's angle toward (5, -20), which is atan(5/20), about
		// 0.245 rad right of straight down. After leaving the wind it returns to 0.
		Assert.Equal(Common.CalculatePositiveAngle(Vector3.zero, new Vector3(5, -20, 0)), Field<float>(PlayerPosition.Instance, "gravityAngle"), 3);
		for (int i = 0; i < 100 && PlayerPosition.Instance.GetWindWB() != null; i++) Host.Step();
		Host.Step();
		Assert.False(Field<bool>(PlayerAnimManager.Instance, "isCollidingWind"));
		Assert.Equal(0f, Field<float>(PlayerPosition.Instance, "gravityAngle"), 2);
	}

	[Fact]
	public void J38_Waterfall()
	{
		Launch(Scenes.Level3);
		AudioSource sound = Find("Waterfall").GetComponent<AudioSource>();
		// The mouse input comes at 1.5 s, and up to 100 steps are allowed for exactly one
		// waterfall collider to appear.
		Play("wait 1.5;mouse 959 321");
		for (int i = 0; i < 100 && PlayerPosition.Instance.GetWaterFallColliders().Count == 0; i++) Host.Step();
		Assert.Single(PlayerPosition.Instance.GetWaterFallColliders());
		Assert.True(sound.isPlaying);
		Assert.Equal(1f, sound.volume);
		float most = 0;
		// The highest speed seen inside the waterfall must exceed GetSpeedDown, and once the
		// player is out the sound volume is 0.
		for (int i = 0; i < 100 && PlayerPosition.Instance.GetWaterFallColliders().Count > 0; i++, Host.Step()) most = Mathf.Max(most, PlayerPosition.Instance.speed);
		Assert.True(most > PlayerPosition.Instance.GetSpeedDown());
		Assert.Equal(0f, sound.volume);
	}

	[Fact]
	public void J39_WheelsTurn()
	{
		Launch(Scenes.Level2);
		Transform wheel = Find("Wheel").transform;
		float z = wheel.rotation.eulerAngles.z;
		Wait(0.5f);
		// 45 degrees in 0.5 s, or 90 a second; while paused, the angle must not change.
		Assert.Equal(z + 45, wheel.rotation.eulerAngles.z, 1);
		Tap("PauseButton");
		z = wheel.rotation.eulerAngles.z;
		Wait(0.5f);
		Assert.Equal(z, wheel.rotation.eulerAngles.z);
	}

	[Fact]
	public void J40_Disconnect()
	{
		Launch(Scenes.Level1);
		// The fall to 14.5 catches one saphir before the rope is cut.
		FallTo(14.5f);
		Assert.Equal(1, WinningGame.Instance.GetSaphirCaught());
		Transform player = PlayerPosition.Instance.transform, lastRope = null;
		// The child tagged LastRope is kept so its new parent can be checked after Disconnect.
		foreach (Transform child in player) if (child.tag == "LastRope") lastRope = child;
		// Disconnect turns off PlayerPosition and RopeManager and moves the last rope piece under
		// RopeManager as a kinematic body. The caught saphir stays on the player.
		PlayerBehaviour.Instance.Disconnect();
		Assert.False(PlayerPosition.Instance.enabled);
		Assert.False(RopeManager.Instance.enabled);
		Assert.Same(RopeManager.Instance.transform, lastRope.parent);
		Assert.True(lastRope.rigidbody.isKinematic);
		Assert.Same(player, SaphirNear(PlayerPos.x).transform.parent);
		// The player falls more than 1 in a second. The loss comes between 1 and 3.1 s after the
		// cut, showing FailedLevelRope.
		float y = PlayerPos.y;
		Wait(1);
		Assert.True(PlayerPos.y < y - 1);
		Assert.False(WinningGame.Instance.GetHasLost());
		Wait(2.1f);
		Assert.True(WinningGame.Instance.GetHasLost());
		Assert.Equal("FailedLevelRope", Current("Pause Manager").name);
		// A further 2.5 s keeps that menu and adds exactly one player sound.
		int sounds = PlayerAnimManager.Instance.GetComponent<AudioSource>().playCount;
		Wait(2.5f);
		Assert.Equal("FailedLevelRope", Current("Pause Manager").name);
		Assert.Equal(sounds + 1, PlayerAnimManager.Instance.GetComponent<AudioSource>().playCount);
	}
}
