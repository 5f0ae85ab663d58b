// Helpers shared by the tests: each test gets a fresh engine, its own save folder and the
// example's scenes, and plays through them as the host does.
using System;
using System.IO;
using UnityEngine;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public abstract class GameTest : IDisposable
{
	protected readonly string folder = Path.Combine(Path.GetTempPath(), "rope-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Host.Output = null;
		Scenes.Setup(folder);
	}

	public void Dispose()
	{
		Common.ModeDemo = false;
		Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
		if (Directory.Exists(folder)) Directory.Delete(folder, true);
	}

	/// <summary>A new run on the same save folder, as after quitting.</summary>
	protected void Restart()
	{
		Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
		Scenes.Setup(folder);
	}

	protected void Load(int scene) { Host.LoadScene(scene); Host.Step(); Host.Step(); }
	protected void Load(string scene) { Load(Array.IndexOf(new[] { "Menu", "Menu_Pause", Scenes.Level1, Scenes.Level2, Scenes.Level3 }, scene)); }

	/// <summary>Loads a level and touches the screen, so that the game is launched.</summary>
	protected void Launch(string scene)
	{
		Load(scene);
		Tap("TouchScreen");
		Host.Step();
	}

	protected void Tap(string name) { Assert.True(Program.Tap(name), "tap " + name); Host.Step(); }
	/// <summary>Plays typed commands of the example, separated by ';'.</summary>
	protected static void Play(string commands)
	{
		foreach (string command in commands.Split(';')) Program.Run(command.Trim().Split(' '));
	}
	protected static void Wait(float seconds) { Host.Wait(seconds); }
	protected static void Hold(bool held) { Host.SetKey(KeyCode.Space, held); }
	protected static void Key(KeyCode key) { Host.SetKey(key, true); Host.Step(); Host.SetKey(key, false); }
	protected static GameObject Find(string name) { return GameObject.Find(name); }
	protected static string Text(string name) { return Find(name).GetComponent<SpriteText>().Text; }
	protected static T Field<T>(object target, string name) { return (T)Host.Get(target, name); }
	protected static UIPanel Current(string manager = "Menu Manager") { return Find(manager).GetComponent<UIPanelManager>().CurrentPanel; }
	protected static Vector3 PlayerPos { get { return PlayerPosition.Instance.transform.position; } }

	/// <summary>Holds the rope until the player climbs above y, or the time runs out.</summary>
	protected static void ClimbTo(float y, float seconds = 12)
	{
		Hold(true);
		for (int i = 0; i < seconds / Time.Step && PlayerPos.y < y; i++) Host.Step();
		Hold(false);
	}

	/// <summary>Lets the player go down until below y, or the time runs out.</summary>
	protected static void FallTo(float y, float seconds = 8)
	{
		for (int i = 0; i < seconds / Time.Step && PlayerPos.y > y; i++) Host.Step();
	}
}
