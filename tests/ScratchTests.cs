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
		Load(0);
		Tap("U01");
		for (int i = 0; i < 20; i++)
		{
			Wait(0.4f);
			GameObject intro = Find("IntroScreenU01(Clone)");
			o.WriteLine(Time.time + " " + (intro ? intro.transform.position.ToString() + Field<bool>(intro.GetComponent<IntroScreenMovement>(), "isReachedPos") + " " + Field<float>(intro.GetComponent<IntroScreenMovement>(), "begenningWaitTime") + " " + Field<float>(intro.GetComponent<IntroScreenMovement>(), "timer")+ " " + Field<float>(intro.GetComponent<IntroScreenMovement>(), "waitTimeAtEnd") + " " + Time.timeSinceLevelLoad : "-") + " " + (Current() ? Current().name : "none"));
		}
	}
}
