using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ScratchTests : GameTest
{
	readonly ITestOutputHelper o;
	public ScratchTests(ITestOutputHelper o) { this.o = o; Host.Output = o.WriteLine; }

	[Fact]
	public void Scratch()
	{
		Launch(Scenes.Level1);
		float t0 = Time.time;
		FallTo(5f);
		o.WriteLine(Time.time - t0 + " " + PlayerPos + " " + WinningGame.Instance.GetSaphirCaught());
		ClimbTo(19.6f);
		o.WriteLine(Time.time - t0 + " " + PlayerPos + " pieces " + RopeManager.pieces.Count + " " + Text("Timer(Clone)"));
		Wait(0.5f);
		o.WriteLine(Program.Show());
	}
}
