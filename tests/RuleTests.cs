// The rules the jobs rest on: Common's geometry, the unlock keys and messages, the saved totals,
// the countdown, the eater's change of object, the switch group order and the rope's pivots.
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// Checks, as xUnit facts on the GameTest base, the rules the game's behaviour rests on. Common's
/// geometry helpers are called directly with hand-worked points. The prefs, countdown, eater, rope
/// and switch rules are driven through launched or loaded scenes, fixed waits and single Host
/// steps, then read back from PlayerPrefs, texts and private members. Private fields and methods
/// are reached by string name through Field, Host.Set and the reflection helper Call, so renaming
/// them in the game classes breaks these facts only when they run. Prefs are seeded before the
/// scene is launched or loaded.
/// </summary>
public class RuleTests : GameTest
{
	/// <summary>
	/// Unity's float pi, in the same precision as the angles Common returns.
	/// </summary>
	const float PI = Mathf.PI;

	[Fact]
	public void AnglesAreMeasuredFromStraightDown()
	{
		// Angle zero points straight down and the positive angle grows counter-clockwise: right is
		// pi/2, up is pi, left is 3pi/2.
		Assert.Equal(0, Common.CalculatePositiveAngle(Vector3.zero, new Vector3(0, -2, 0)), 4);
		Assert.Equal(PI / 2, Common.CalculatePositiveAngle(Vector3.zero, new Vector3(2, 0, 0)), 4);
		Assert.Equal(PI, Common.CalculatePositiveAngle(Vector3.zero, new Vector3(0, 2, 0)), 3);
		Assert.Equal(3 * PI / 2, Common.CalculatePositiveAngle(Vector3.zero, new Vector3(-2, 0, 0)), 4);
		// CalculateAngle is the signed form, so the same leftward target gives -pi/2 instead of
		// 3pi/2.
		Assert.Equal(-PI / 2, Common.CalculateAngle(Vector3.zero, new Vector3(-2, 0, 0)), 4);
		// 0.1 and 6.2 are about 0.18 apart across the 2pi wrap, inside the 0.3 tolerance; pi and
		// 0.1 are not.
		Assert.True(Common.SameDirection(0.1f, 6.2f, 0.3f));
		Assert.False(Common.SameDirection(PI, 0.1f, 0.3f));
		// From 1 to 5 the difference is 4, more than pi, and the result is -1, while from 4 to 0.5
		// it is 3.5 and the result is 1. These signs match turning the shorter way round the
		// circle.
		Assert.Equal(1, Common.Direction(1, 2));
		Assert.Equal(-1, Common.Direction(1, 5));
		Assert.Equal(-1, Common.Direction(4, 1));
		Assert.Equal(1, Common.Direction(4, 0.5f));
	}

	[Fact]
	public void IntersectionsLieOnBothCurves()
	{
		// Two radius-5 circles whose centres are 8 apart meet 4 along at height 3, by 3-4-5. The
		// last argument picks the upper (1) or lower (-1) point.
		Vector3 level = Common.CirclesIntersection(Vector3.zero, 5, new Vector3(8, 0, 0), 5, 1);
		Assert.Equal(new Vector3(4, 3, 0), level);
		Assert.Equal(-3, Common.CirclesIntersection(Vector3.zero, 5, new Vector3(8, 0, 0), 5, -1).y, 4);
		// For centres off one axis, the point is only checked to lie 5 from both centres.
		Vector3 slanted = Common.CirclesIntersection(Vector3.zero, 5, new Vector3(1, 7, 0), 5, 1);
		Assert.Equal(5, slanted.magnitude, 3);
		Assert.Equal(5, (slanted - new Vector3(1, 7, 0)).magnitude, 3);
		// Reading the pairs as slope then intercept fits both expected points: y = x + 1 crosses
		// the circle at (2,3), and y = x meets y = -x + 2 at (1,1).
		Assert.Equal(new Vector3(2, 3, 0), Common.CircleLineIntersection(new Vector3(1, 2, 0), Mathf.Sqrt(2), 1, 1));
		Assert.Equal(new Vector3(1, 1, 0), Common.LineLineIntersection(1, 0, -1, 2));
		// A vertical pair gives 10000 where the slope would be infinite.
		Assert.Equal(10000, Common.LinearFunction(Vector3.zero, new Vector3(0, 3, 0)));
		Assert.True(Common.LinearFunction(Vector3.zero, new Vector3(1, 0, 0)) > 0);
		Assert.True(Common.LinearFunction(new Vector3(0, 40, 0), new Vector3(2, 40, 0)) > 0);
	}

	[Fact]
	public void PositionsAroundAnObjectFollowItsDiagonals()
	{
		// A 2 by 2 collider centred at the origin. A position is named by the side first and the
		// half of that side second, so (-2, 0.5) is LeftTop and (-0.5, 2) is TopLeft.
		GameObject box = new GameObject("Box");
		box.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
		Assert.Equal(Common.PositionType.LeftTop, Common.PositionToObject(new Vector3(-2, 0.5f, 0), box));
		Assert.Equal(Common.PositionType.TopLeft, Common.PositionToObject(new Vector3(-0.5f, 2, 0), box));
		Assert.Equal(Common.PositionType.RightBottom, Common.PositionToObject(new Vector3(2, -0.5f, 0), box));
		Assert.Equal(Common.PositionType.BottomRight, Common.PositionToObject(new Vector3(0.5f, -2, 0), box));
		// The integer form numbers the same regions: BottomLeft gives 3 and TopRight gives 7.
		Assert.Equal(3, Common.IntPositionToObject(new Vector3(-0.5f, -2, 0), box));
		Assert.Equal(7, Common.IntPositionToObject(new Vector3(0.5f, 2, 0), box));
	}

	[Fact]
	public void AWinThatReachesAUniverseCountUnlocksIt()
	{
		// Setting the key to 3 before the launch lets this single win reach it.
		PlayerPrefs.SetInt("U02_SaphirsCountToUnlock", 3);
		Launch(Scenes.Level1);
		FallTo(5);
		ClimbTo(19.6f);
		Wait(1.2f);
		Assert.Equal("Aztec Temple Expedition Unlocked !", Text("UnlockText"));
		Assert.True(PlayerPrefs.GetBool("U02_IsUnlocked"));
	}

	[Fact]
	public void ABetterReplayAddsOnlyTheNewSaphirsToTheTotals()
	{
		// Worked totals: the level held 1 and this run stores 3, so only 2 is added, taking 5 to 7
		// and 7 to 9.
		PlayerPrefs.SetInt(Scenes.Level1 + "_Saphirs", 1);
		PlayerPrefs.SetInt("U01_TotalSaphirs", 5);
		PlayerPrefs.SetInt("Univers_TotalSaphirs", 7);
		Launch(Scenes.Level1);
		FallTo(5);
		ClimbTo(19.6f);
		Wait(0.5f);
		Assert.Equal(3, PlayerPrefs.GetInt(Scenes.Level1 + "_Saphirs"));
		Assert.Equal(7, PlayerPrefs.GetInt("U01_TotalSaphirs"));
		Assert.Equal(9, PlayerPrefs.GetInt("Univers_TotalSaphirs"));
	}

	[Fact]
	public void MenuLoadWritesTheUnlockKeysAndRelocksAShortPack()
	{
		// A stale level-3 unlock and a level-2 win are seeded so the menu can be seen to clear the
		// first.
		PlayerPrefs.SetBool("U01_T01_L003p_IsUnlocked", true);
		PlayerPrefs.SetBool(Scenes.Level2 + "_IsWon", true);
		Load(0);
		Tap("Play");
		// Opening Play writes missing keys: a zero total for U02 and a stored false for U03, which
		// HasKey tells apart from an absent key.
		Assert.Equal(0, PlayerPrefs.GetInt("U02_TotalSaphirs"));
		Assert.False(PlayerPrefs.GetBool("U03_IsUnlocked"));
		Assert.True(PlayerPrefs.HasKey("U03_IsUnlocked"));
		Tap("Button_Back");
		Tap("U01");
		// Six seconds and one more step pass before the level keys are read.
		Wait(6);
		Host.Step();
		Assert.True(PlayerPrefs.HasKey(Scenes.Level1 + "_IsWon"));
		Assert.Equal(0, PlayerPrefs.GetInt(Scenes.Level1 + "_Saphirs"));
		Assert.False(PlayerPrefs.GetBool("U01_T01_L003p_IsUnlocked"));
		Assert.False(Find("Level3").GetComponent<UIBtnLoadScene>().controlIsEnabled);
	}

	[Fact]
	public void PausedTimeDoesNotCount()
	{
		Launch(Scenes.Level1);
		// Holding from launch, the timer reads 08 after 2.1 s; three paused seconds must leave it
		// unchanged.
		Hold(true);
		Wait(2.1f);
		Assert.Equal("08", Text("Timer(Clone)"));
		Tap("PauseButton");
		Wait(3);
		Tap("Resume");
		Assert.Equal("08", Text("Timer(Clone)"));
	}

	[Fact]
	public void AnEaterGoesOnToTheWallThatReachesItsObject()
	{
		Launch(Scenes.Level2);
		EaterBehaviour eater = Find("Eater").GetComponent<EaterBehaviour>();
		// The eater starts on EaterBlock and gets up to 600 steps to move onto Wall.
		Assert.Equal("EaterBlock", Field<GameObject>(eater, "currentObject").name);
		for (int i = 0; i < 600 && Field<GameObject>(eater, "currentObject").name != "Wall"; i++) Host.Step();
		Assert.Equal("Wall", Field<GameObject>(eater, "currentObject").name);
		Wait(0.3f);
		Assert.Equal(270, eater.transform.rotation.eulerAngles.z, 1);

		// Onto a wall that is closing in, the eater's turn stops at the wall's angle.
		Restart();
		Launch(Scenes.Level2);
		eater = Find("Eater").GetComponent<EaterBehaviour>();
		Wait(3);
		// Calls the wall's diamond reaction directly after 3 s instead of playing to the diamond.
		Find("WallLeft").GetComponent<WallMovement>().GotDiamantON();
		float turned = 0;
		// The largest z seen before the switch must stay within 260 to 270.01.
		for (int i = 0; i < 200 && Field<GameObject>(eater, "currentObject").name != "Wall"; i++, Host.Step())
			turned = Mathf.Max(turned, eater.transform.rotation.eulerAngles.z);
		Assert.InRange(turned, 260, 270.01f);
	}

	/// <summary>
	/// Invokes a non-public, parameterless instance method by name and returns its boxed result. A
	/// wrong name makes GetMethod return null, so the Invoke call throws.
	/// </summary>
	static object Call(object target, string method)
	{
		return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
	}

	/// <summary>
	/// A bare pivot at (x, y) whose PieceBehaviour records the door it touches, or null for none.
	/// </summary>
	static GameObject Pivot(GameObject door, float x, float y)
	{
		GameObject pivot = new GameObject("Piece");
		pivot.transform.position = new Vector3(x, y, 0);
		pivot.AddComponent<PieceBehaviour>().collidedDoor = door;
		return pivot;
	}

	[Fact]
	public void ARopePieceOnADoorDetachesAlongTheNearestPivotsOffTheDoor()
	{
		GameObject door = new GameObject("Door");
		// Six pivots from y 20 down to 4, of which those at 10 and 8 touch the door. Starting from
		// p[2], the nearest pivot off the door before it is p[1], and after it, skipping p[3], is
		// p[4].
		GameObject[] p = { Pivot(null, 0, 20), Pivot(null, 0, 15), Pivot(door, 0, 10), Pivot(door, 0, 8), Pivot(null, 0, 6), Pivot(null, 0, 4) };
		PivotsManager.pivots = new ArrayList(p);
		DoorDetacher detacher = Host.Set(p[2].AddComponent<DoorDetacher>(), "door", door);
		Call(detacher, "FindLastPivot");
		Call(detacher, "FindNextPivot");
		Assert.Same(p[1], detacher.lastPivot);
		Assert.Same(p[4], detacher.nextPivot);
	}

	[Fact]
	public void APivotIsLetGoWhenThePlayerSwingsAwayFromItsObject()
	{
		Load(Scenes.Level1);
		GameObject box = new GameObject("Box");
		// The box spans x -1 to 1 and y -6 to -4. The pivot at (-0.5, -3.8) sits 0.2 above the top
		// of its left half, and the player at x 0.6 is over the right half.
		box.transform.position = new Vector3(0, -5, 0);
		BoxCollider collider = box.AddComponent<BoxCollider>();
		collider.size = new Vector3(2, 2, 1);
		PivotsManager manager = Find("PivotsManager").GetComponent<PivotsManager>();
		// The pivot above the object's left half; the player swings over its right half.
		GameObject top = Pivot(null, 0, 5), pivot = Pivot(null, -0.5f, -3.8f);
		Host.Set(pivot.GetComponent<PieceBehaviour>(), "objectCol", collider);
		PlayerPosition.Instance.transform.position = new Vector3(0.6f, -4, 0);
		PivotsManager.pivots = new ArrayList { top, pivot };
		// The list order puts top just before the current pivot.
		Host.Set(manager, "currentPivot", pivot);
		Assert.True((bool)Call(manager, "isKeepingAway"));
		// Two pivots in the same place.
		pivot.transform.position = top.transform.position;
		Assert.False((bool)Call(manager, "isKeepingAway"));
	}

	[Fact]
	public void ASwitchTouchedAsItsTurnComesIsNotWrong()
	{
		// Scene 3 is loaded by index. Switch2 is moved to y 16.9, and two steps pass before the
		// tap so the fall past 15.5 reaches it.
		Host.LoadScene(3);
		Find("Switch2").transform.position = new Vector3(0, 16.9f, 0);
		Host.Step();
		Host.Step();
		Tap("TouchScreen");
		FallTo(15.5f);
		Wait(0.1f);
		// Touching it must raise no wrong-switch flag, must push Switch2 and must set the door
		// moving.
		Assert.False(Find("SwitchGroup1").GetComponent<SwitchGroupManager>().GetIsTryingToActivateWrongSwitch());
		Assert.True(Find("Switch2").GetComponent<SwitchCollision>().GetIsPushed());
		Assert.True(Find("Door").GetComponent<DoorMovement>().GetIsMoving());
	}
}
