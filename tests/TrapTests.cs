// Jobs J31-J40: the level elements of the second level, the walls and the disconnection.
using UnityEngine;
using Xunit;

public class TrapTests : GameTest
{
	static void CatchDiamond()
	{
		DiamondCollision.Instance.transform.position = PlayerPos;
		Host.Step();
		Assert.True(DiamondCollision.Instance.GetIsCollidedPlayer());
	}

	static GameObject SaphirNear(float x)
	{
		return Host.Objects().Find(g => g.name == "Saphir" && Mathf.Abs(g.transform.position.x - x) < 0.1f);
	}

	[Fact]
	public void J31_Eater()
	{
		Launch(Scenes.Level2);
		GameObject eater = Find("Eater"), saphir = SaphirNear(-2.2f);
		float x = eater.transform.position.x;
		Wait(0.4f);
		Assert.True(eater.transform.position.x > x);
		Assert.Equal(8.5f, eater.transform.position.y, 2);
		bool opened = false;
		for (int i = 0; i < 200 && saphir.active; i++, Host.Step()) opened |= eater.GetComponent<PackedSprite>().CurAnimIndex == 1;
		Assert.True(opened);
		Assert.False(saphir.active);
		Wait(0.1f);
		Assert.Equal(3, eater.GetComponent<PackedSprite>().CurAnimIndex);
		CatchDiamond();
		Wait(0.1f);
		Assert.Equal(2f, Field<float>(eater.GetComponent<EaterBehaviour>(), "speedmax"));
	}

	[Fact]
	public void J32_Ghost()
	{
		Launch(Scenes.Level2);
		GameObject ghost = Find("Ghost"), falling = Find("FallingGhost");
		Vector3 start = ghost.transform.position;
		float y = falling.transform.position.y;
		Wait(1);
		Assert.NotEqual(start, ghost.transform.position);
		Assert.True(falling.transform.position.y < y - 1);
		for (int i = 0; i < 200 && !PlayerFrightened.Instance.enabled; i++) Host.Step();
		Assert.True(PlayerFrightened.Instance.enabled);
		Assert.False(PlayerPosition.Instance.enabled);
		Assert.Equal(8, PlayerAnimManager.Instance.GetComponent<PackedSprite>().CurAnimIndex);
		Wait(2.1f);
		Assert.True(PlayerPosition.Instance.enabled);
		CatchDiamond();
		Wait(0.1f);
		Assert.Equal(2f, Field<float>(ghost.GetComponent<SplineFollower>(), "speed"));
	}

	[Fact]
	public void J33_HotBall()
	{
		Launch(Scenes.Level2);
		GameObject hanging = Find("SuspendedHotBall"), free = Find("HotBall");
		LineRenderer line = hanging.GetComponent<LineRenderer>();
		Input.mousePosition = new Vector3(1, Screen.height / 2f + 1, 0);
		Wait(1);
		Assert.Equal(3f, hanging.transform.position.x, 1);
		Assert.Equal(11.5f, hanging.transform.position.y, 1);
		Assert.Equal(hanging.transform.position.x, line.GetPosition(1).x, 3);
		Assert.Equal(1.5f, line.GetPosition(0).x, 3);
		Assert.False(free.active);
		Assert.True(free.transform.GetChild(0).gameObject.active);
		Assert.Equal(1, Find("Crushed").GetComponent<AudioSource>().playCount);
	}

	[Fact]
	public void J34_MovingTraps()
	{
		Launch(Scenes.Level2);
		Hold(true);
		GameObject spear = Find("Spear");
		Assert.Null(Find("HiddenSpikes"));
		Assert.True(Find("BlockSpikes").GetComponent<Killer>().GetIsOut());
		Wait(7.9f);
		Assert.Equal(-3f, spear.transform.position.x, 2);
		Wait(2.2f);
		Assert.Equal(1f, spear.transform.position.x, 2);
		Hold(false);
		FallTo(17);
		CatchDiamond();
		Wait(2);
		Assert.True(spear.transform.position.x < 1);
		Assert.Equal(3f, Field<float>(spear.GetComponent<BackAndForthMovement>(), "speed"));
	}

	[Fact]
	public void J35_SwitchesAndDoors()
	{
		Launch(Scenes.Level2);
		GameObject door = Find("Door");
		FallTo(11.8f);
		Wait(0.3f);
		Assert.True(Find("Switch1").GetComponent<SwitchCollision>().GetIsPushed());
		Assert.True(Find("Switch2").GetComponent<SwitchCollision>().GetIsPushed());
		Assert.True(door.transform.position.x < -2);
		Wait(2.5f);
		Assert.Equal(-4.5f, door.transform.position.x, 2);
		ClimbTo(14.5f, 8);
		Wait(0.5f);
		Assert.False(Find("Switch2").GetComponent<SwitchCollision>().GetIsPushed());
		Assert.True(door.transform.position.x > -4.5f);
	}

	[Fact]
	public void J36_WallsCloseIn()
	{
		Launch(Scenes.Level1);
		FallTo(5.2f);
		Wait(2);
		Assert.InRange(Find("WallLeft").transform.position.x, -6.4f, -5.01f);
		Assert.InRange(Find("WallRight").transform.position.x, 5.01f, 6.4f);
		Wait(5);
		Assert.Equal(-5f, Find("WallLeft").transform.position.x, 3);
		Assert.Equal(5f, Find("WallRight").transform.position.x, 3);
		Assert.Equal(0f, Find("WallLeft").GetComponent<WallMovement>().GetSpeed());
	}

	[Fact]
	public void J37_Wind()
	{
		Launch(Scenes.Level2);
		for (int i = 0; i < 500 && PlayerPosition.Instance.GetWindWB() == null; i++) Host.Step();
		Assert.Same(Find("Wind").GetComponent<WindBehaviour>(), PlayerPosition.Instance.GetWindWB());
		Host.Step();
		Assert.True(Field<bool>(PlayerAnimManager.Instance, "isCollidingWind"));
		Assert.Equal(Common.CalculatePositiveAngle(Vector3.zero, new Vector3(5, -20, 0)), Field<float>(PlayerPosition.Instance, "gravityAngle"), 3);
		for (int i = 0; i < 100 && PlayerPosition.Instance.GetWindWB() != null; i++) Host.Step();
		Host.Step();
		Assert.False(Field<bool>(PlayerAnimManager.Instance, "isCollidingWind"));
		Assert.Equal(0f, Field<float>(PlayerPosition.Instance, "gravityAngle"), 2);
	}

	[Fact]
	public void J38_Waterfall()
	{
		Launch(Scenes.Level2);
		for (int i = 0; i < 400 && PlayerPosition.Instance.GetWaterFallColliders().Count == 0; i++) Host.Step();
		Assert.Single(PlayerPosition.Instance.GetWaterFallColliders());
		Assert.Equal(1f, Find("Waterfall").GetComponent<AudioSource>().volume);
		float most = 0;
		for (int i = 0; i < 100 && PlayerPosition.Instance.GetWaterFallColliders().Count > 0; i++, Host.Step()) most = Mathf.Max(most, PlayerPosition.Instance.speed);
		Assert.True(most > PlayerPosition.Instance.GetSpeedDown());
		Assert.Equal(0f, Find("Waterfall").GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void J39_WheelsTurn()
	{
		Launch(Scenes.Level2);
		Transform wheel = Find("Wheel").transform;
		float z = wheel.rotation.eulerAngles.z;
		Wait(0.5f);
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
		FallTo(15);
		PlayerBehaviour.Instance.Disconnect();
		Assert.False(PlayerPosition.Instance.enabled);
		Assert.False(RopeManager.Instance.enabled);
		float y = PlayerPos.y;
		Wait(1);
		Assert.True(PlayerPos.y < y - 1);
		Assert.False(WinningGame.Instance.GetHasLost());
		Wait(2.1f);
		Assert.True(WinningGame.Instance.GetHasLost());
		Assert.Equal("FailedLevelRope", Current("Pause Manager").name);
	}
}
