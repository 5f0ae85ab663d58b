// The host program: starts at scene 0 (Menu) and plays the game from commands read one a line
// from standard input. It holds no game logic: it feeds input and steps frames.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string platform = "WindowsEditor";
		string data = Path.Combine(AppContext.BaseDirectory, "saves");
		// Arguments are read as flag and value pairs: "--data saves2 --platform Android" sets
		// both. An unknown flag is skipped together with the word after it, and a last word with
		// no value is ignored.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--platform") platform = args[i + 1];
			else if (args[i] == "--data") data = args[i + 1];
		}
		Scenes.Setup(data);
		// Enum.Parse throws on a name that is not a RuntimePlatform member, so the program stops
		// before any scene loads.
		Host.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), platform);
		Host.LoadScene(0);
		// One frame is stepped after loading so the menu's scripts run once before the first
		// command is read.
		Host.Step();
		string line;
		while ((line = Console.ReadLine()) != null && !Host.HasQuit)
		{
			string[] word = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (word.Length == 0) continue;
			if (word[0] == "quit") break;
			// A bad command, such as a missing word, an unparsable number or an unknown key name,
			// only prints an error and the loop carries on. The inner exception's message is shown
			// when there is one.
			try { Run(word); }
			catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
		}
		Application.Quit();
		return 0;
	}

	/// <summary>
	/// Invariant culture makes "0.5" parse the same whatever the machine's locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public static void Run(string[] word)
	{
		switch (word[0])
		{
			// A frame is stepped after every tap, whether or not a control took it.
			case "tap": Console.WriteLine(Tap(word[1]) ? "tapped " + word[1] : "no enabled control " + word[1]); Host.Step(); break;
			// hold and release only change Space's state and step no frame, so the held key takes
			// effect on a later wait or tap.
			case "hold": Host.SetKey(KeyCode.Space, true); break;
			case "release": Host.SetKey(KeyCode.Space, false); break;
			// The key is down for exactly one stepped frame, then released.
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), word[1]);
				Host.SetKey(key, true);
				Host.Step();
				Host.SetKey(key, false);
				break;
			case "mouse": Input.mousePosition = new Vector3(F(word[1]), F(word[2]), 0); break;
			case "tilt": Input.acceleration = new Vector3(F(word[1]), F(word[2]), F(word[3])); break;
			case "wait": Host.Wait(F(word[1])); break;
			case "show": Console.Write(Show()); break;
			default: Console.WriteLine("commands: tap NAME, hold, release, key NAME, mouse X Y, tilt X Y Z, wait SECONDS, show, quit"); break;
		}
	}

	/// <summary>Taps the UI control on the active object NAME; false when there is none or it refuses.</summary>
	public static bool Tap(string name)
	{
		Host.RunPendingStarts();
		GameObject target = GameObject.Find(name);
		UIButton control = target == null ? null : target.GetComponent<UIButton>();
		return control != null && control.Tap();
	}

	/// <summary>What the screen would show.</summary>
	public static string Show()
	{
		StringBuilder s = new StringBuilder();
		s.AppendLine("scene: " + Application.loadedLevelName);
		s.Append("panels:");
		// A panel is listed only when its direct parent holds a UIPanelManager, so panels nested
		// deeper, such as the lock panels on universe buttons, are left out.
		foreach (GameObject go in Host.Objects())
			if (go.GetComponent<UIPanel>() != null && go.transform.parent != null && go.transform.parent.gameObject.GetComponent<UIPanelManager>() != null)
				s.Append(" " + go.name);
		s.AppendLine();
		foreach (GameObject go in Host.Objects())
		{
			SpriteText text = go.GetComponent<SpriteText>();
			if (text != null && text.Text != "") s.AppendLine("text " + go.name + ": " + text.Text);
		}
		// The player, saphir and spear lines appear only when a PlayerPosition instance exists,
		// which here means a level is loaded.
		if (PlayerPosition.Instance)
		{
			s.AppendLine("player: " + PlayerPosition.Instance.transform.position + ", rope pieces: " + (RopeManager.pieces == null ? 0 : RopeManager.pieces.Count));
			s.AppendLine("saphirs caught: " + WinningGame.Instance.GetSaphirCaught() + (WinningGame.Instance.GetHasWon() ? ", won" : "") + (WinningGame.Instance.GetHasLost() ? ", lost" : ""));
			foreach (GameObject go in GameObject.FindGameObjectsWithTag("Spear")) s.AppendLine(go.name + ": " + go.transform.position);
		}
		return s.ToString();
	}
}
