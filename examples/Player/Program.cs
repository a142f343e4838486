// The host's part: what the engine and the device would do for the game. It puts into scene 0 what
// that scene holds (the Startup object with its UI camera, and GamePanels) and into the "Restart" scene
// its Restart object, runs frames at 60 a second with the log on standard output, and stops at
// Application.Quit or after the frame budget. Taps and typing, given by object path, are done in order,
// each as soon as its object is on screen, as a user would.
//   Player [--frames N] [--tap PATH] [--type PATH=TEXT] ...
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using com.quaretra.superstar.app;
using com.quaretra.superstar.app.view;

static class Program
{
	static int Main(string[] args)
	{
		int frames = 60 * 120;
		Queue<KeyValuePair<string, string>> steps = new Queue<KeyValuePair<string, string>>();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
			else if (args[i] == "--tap") steps.Enqueue(new KeyValuePair<string, string>(args[i + 1], null));
			else if (args[i] == "--type")
			{
				int eq = args[i + 1].IndexOf('=');
				if (eq < 0) return Usage();
				steps.Enqueue(new KeyValuePair<string, string>(args[i + 1].Substring(0, eq), args[i + 1].Substring(eq + 1)));
			}
			else return Usage();
		}
		if (args.Length % 2 != 0) return Usage();

		Host.SceneLoaded = SceneLoaded;
		Application.LoadLevel(0);
		Stopwatch clock = Stopwatch.StartNew();
		int frame = 0;
		for (; frame < frames && !Host.QuitRequested; frame++)
		{
			if (steps.Count > 0 && Act(steps.Peek()))
				steps.Dequeue();
			Host.Frame();
			int wait = (int)((frame + 1) * 1000L / 60 - clock.ElapsedMilliseconds);
			if (wait > 0) Thread.Sleep(wait);
		}
		Console.WriteLine(Host.QuitRequested ? "Player: the game quit at frame " + frame : "Player: frame budget of " + frames + " reached");
		if (steps.Count > 0) Console.WriteLine("Player: not done: " + steps.Peek().Key);
		return 0;
	}

	static int Usage()
	{
		Console.Error.WriteLine("usage: Player [--frames N] [--tap PATH] [--type PATH=TEXT] ...");
		return 2;
	}

	// What the scene files hold. Scene 0: Startup (its UI camera on a child) and the GamePanels prefab,
	// each a root that lives across scenes; scene "Restart": the Restart object.
	public static void SceneLoaded(GameObject root)
	{
		if (root.name == "0")
		{
			// Its UI camera (MainUICamera) is a blank child, as the placeholder fills the field.
			Root(root, "Startup").GetComponent<Startup>();
			Root(root, "GamePanels").GetComponent<GamePanels>();
		}
		else if (root.name == "Restart")
		{
			root.GetComponent<Restart>();
		}
	}

	// A blank object of the scene, made a root of its own before its components wake.
	static GameObject Root(GameObject scene, string name)
	{
		Transform t = scene.transform.Find(name);
		t.parent = null;
		return t.gameObject;
	}

	static bool Act(KeyValuePair<string, string> step)
	{
		GameObject go = GameObject.Find(step.Key);
		if (go == null) return false;
		bool done = step.Value == null ? UICamera.Click(go) : UICamera.Type(go, step.Value);
		if (done) Console.WriteLine("Player: " + (step.Value == null ? "tap " : "type '" + step.Value + "' into ") + step.Key);
		return done;
	}
}
