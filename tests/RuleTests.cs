// The rules the jobs rest on: Common's geometry, the unlock keys and messages, the saved totals,
// the countdown, the eater's change of object and the switch group order.
using UnityEngine;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class RuleTests : GameTest
{
	const float PI = Mathf.PI;

	[Fact]
	public void AnglesAreMeasuredFromStraightDown()
	{
		Assert.Equal(0, Common.CalculatePositiveAngle(Vector3.zero, new Vector3(0, -2, 0)), 4);
		Assert.Equal(PI / 2, Common.CalculatePositiveAngle(Vector3.zero, new Vector3(2, 0, 0)), 4);
		Assert.Equal(PI, Common.CalculatePositiveAngle(Vector3.zero, new Vector3(0, 2, 0)), 3);
		Assert.Equal(3 * PI / 2, Common.CalculatePositiveAngle(Vector3.zero, new Vector3(-2, 0, 0)), 4);
		Assert.Equal(-PI / 2, Common.CalculateAngle(Vector3.zero, new Vector3(-2, 0, 0)), 4);
		Assert.True(Common.SameDirection(0.1f, 6.2f, 0.3f));
		Assert.False(Common.SameDirection(PI, 0.1f, 0.3f));
		Assert.Equal(1, Common.Direction(1, 2));
		Assert.Equal(-1, Common.Direction(1, 5));
		Assert.Equal(-1, Common.Direction(4, 1));
		Assert.Equal(1, Common.Direction(4, 0.5f));
	}

	[Fact]
	public void IntersectionsLieOnBothCurves()
	{
		Vector3 level = Common.CirclesIntersection(Vector3.zero, 5, new Vector3(8, 0, 0), 5, 1);
		Assert.Equal(new Vector3(4, 3, 0), level);
		Assert.Equal(-3, Common.CirclesIntersection(Vector3.zero, 5, new Vector3(8, 0, 0), 5, -1).y, 4);
		Vector3 slanted = Common.CirclesIntersection(Vector3.zero, 5, new Vector3(1, 7, 0), 5, 1);
		Assert.Equal(5, slanted.magnitude, 3);
		Assert.Equal(5, (slanted - new Vector3(1, 7, 0)).magnitude, 3);
		Assert.Equal(new Vector3(2, 3, 0), Common.CircleLineIntersection(new Vector3(1, 2, 0), Mathf.Sqrt(2), 1, 1));
		Assert.Equal(new Vector3(1, 1, 0), Common.LineLineIntersection(1, 0, -1, 2));
		Assert.Equal(10000, Common.LinearFunction(Vector3.zero, new Vector3(0, 3, 0)));
		Assert.True(Common.LinearFunction(Vector3.zero, new Vector3(1, 0, 0)) > 0);
	}

	[Fact]
	public void PositionsAroundAnObjectFollowItsDiagonals()
	{
		GameObject box = new GameObject("Box");
		box.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
		Assert.Equal(Common.PositionType.LeftTop, Common.PositionToObject(new Vector3(-2, 0.5f, 0), box));
		Assert.Equal(Common.PositionType.TopLeft, Common.PositionToObject(new Vector3(-0.5f, 2, 0), box));
		Assert.Equal(Common.PositionType.RightBottom, Common.PositionToObject(new Vector3(2, -0.5f, 0), box));
		Assert.Equal(Common.PositionType.BottomRight, Common.PositionToObject(new Vector3(0.5f, -2, 0), box));
		Assert.Equal(3, Common.IntPositionToObject(new Vector3(-0.5f, -2, 0), box));
		Assert.Equal(7, Common.IntPositionToObject(new Vector3(0.5f, 2, 0), box));
	}

	[Fact]
	public void AWinThatReachesAUniverseCountUnlocksIt()
	{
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
		PlayerPrefs.SetBool("U01_T01_L003p_IsUnlocked", true);
		PlayerPrefs.SetBool(Scenes.Level2 + "_IsWon", true);
		Load(0);
		Tap("Play");
		Assert.Equal(0, PlayerPrefs.GetInt("U02_TotalSaphirs"));
		Assert.False(PlayerPrefs.GetBool("U03_IsUnlocked"));
		Assert.True(PlayerPrefs.HasKey("U03_IsUnlocked"));
		Tap("Button_Back");
		Tap("U01");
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
		Assert.Equal("EaterBlock", Field<GameObject>(eater, "currentObject").name);
		for (int i = 0; i < 600 && Field<GameObject>(eater, "currentObject").name != "Wall"; i++) Host.Step();
		Assert.Equal("Wall", Field<GameObject>(eater, "currentObject").name);
		Wait(0.3f);
		Assert.Equal(270, eater.transform.rotation.eulerAngles.z, 1);
	}

	[Fact]
	public void ASwitchTouchedAsItsTurnComesIsNotWrong()
	{
		Host.LoadScene(3);
		Find("Switch2").transform.position = new Vector3(0, 16.9f, 0);
		Host.Step();
		Host.Step();
		Tap("TouchScreen");
		FallTo(15.5f);
		Wait(0.1f);
		Assert.False(Find("SwitchGroup1").GetComponent<SwitchGroupManager>().GetIsTryingToActivateWrongSwitch());
		Assert.True(Find("Switch2").GetComponent<SwitchCollision>().GetIsPushed());
		Assert.True(Find("Door").GetComponent<DoorMovement>().GetIsMoving());
	}
}
