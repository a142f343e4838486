// The host's part: what the engine and the device do for the game. It loads scene 0 with what the
// scene files hold (Content), runs frames at 60 a second with the log on standard output, and stops at
// Application.Quit, after the frame budget, or a second after a log line holding the --until text.
// Taps and typing, given by object path, are done in order, each once its object has been on screen
// for half a second, as a user would. There is no display: each popup that comes on screen is
// printed with its texts.
//   Player [--frames N] [--until TEXT] [--tap PATH] [--type PATH=TEXT] ...
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

static class Program
{
	const int ReactionFrames = 30;

	static int Main(string[] args)
	{
		int frames = 60 * 120;
		string until = null;
		Queue<KeyValuePair<string, string>> steps = new Queue<KeyValuePair<string, string>>();
		for (int i = 0; i < args.Length; i += 2)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			int eq = value == null ? -1 : value.IndexOf('=');
			if (args[i] == "--frames" && int.TryParse(value, out frames)) continue;
			if (args[i] == "--until" && value != null) until = value;
			else if (args[i] == "--tap" && value != null) steps.Enqueue(new KeyValuePair<string, string>(value, null));
			else if (args[i] == "--type" && eq > 0) steps.Enqueue(new KeyValuePair<string, string>(value.Substring(0, eq), value.Substring(eq + 1)));
			else
			{
				Console.Error.WriteLine("usage: Player [--frames N] [--until TEXT] [--tap PATH] [--type PATH=TEXT] ...");
				return 2;
			}
		}

		Log log = new Log(Console.Out, until);
		Console.SetOut(log);
		Content.Install();
		Application.LoadLevel(0);
		Stopwatch clock = Stopwatch.StartNew();
		int frame = 0, seen = 0;
		for (; frame < frames && !Host.QuitRequested && log.FramesLeft != 0; frame++)
		{
			if (log.FramesLeft > 0) log.FramesLeft--;
			if (steps.Count > 0)
			{
				GameObject go = GameObject.Find(steps.Peek().Key);
				seen = OnScreen(go) ? seen + 1 : 0;
				if (seen > ReactionFrames && Act(go, steps.Peek()))
				{
					steps.Dequeue();
					seen = 0;
				}
			}
			Host.Frame();
			ShowPopups();
			int wait = (int)((frame + 1) * 1000L / 60 - clock.ElapsedMilliseconds);
			if (wait > 0) Thread.Sleep(wait);
		}
		// The engine writes the preferences when the program closes (Application.Quit has done so).
		PlayerPrefs.Save();
		Console.WriteLine(Host.QuitRequested ? "Player: the game quit at frame " + frame : "Player: stopped at frame " + frame);
		if (steps.Count > 0) Console.WriteLine("Player: " + steps.Count + " taps/typing not done (not on screen), the first: " + steps.Peek().Key);
		return 0;
	}

	// Standard output, watched for the --until text.
	sealed class Log : TextWriter
	{
		readonly TextWriter output;
		readonly string until;
		public int FramesLeft = -1;

		public Log(TextWriter output, string until) { this.output = output; this.until = until; }
		public override Encoding Encoding { get { return output.Encoding; } }
		public override void Write(char value) { output.Write(value); }
		public override void WriteLine(string value)
		{
			output.WriteLine(value);
			if (until != null && FramesLeft < 0 && value != null && value.Contains(until)) FramesLeft = 60;
		}
	}

	static readonly HashSet<GameObject> shown = new HashSet<GameObject>();

	static void ShowPopups()
	{
		GameObject popups = GameObject.Find("GamePanels/Popups");
		for (int i = 0; popups != null && i < popups.transform.childCount; i++)
		{
			GameObject pop = popups.transform.GetChild(i).gameObject;
			if (!OnScreen(pop)) shown.Remove(pop);
			else if (shown.Add(pop))
			{
				List<string> texts = new List<string>();
				foreach (UILabel label in pop.GetComponentsInChildren<UILabel>())
					if (!string.IsNullOrEmpty(label.text)) texts.Add(label.text);
				Console.WriteLine("Player: on screen: " + pop.name + ": " + string.Join(" | ", texts));
			}
		}
	}

	// Active, and not hidden by a zero scale on the way up (the game hides popups so).
	static bool OnScreen(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		for (Transform t = go.transform; t != null; t = t.parent)
			if (t.localScale.x == 0f && t.localScale.y == 0f) return false;
		return true;
	}

	static bool Act(GameObject go, KeyValuePair<string, string> step)
	{
		bool done = step.Value == null ? UICamera.Click(go) : UICamera.Type(go, step.Value);
		if (done) Console.WriteLine("Player: " + (step.Value == null ? "tap " : "type '" + step.Value + "' into ") + step.Key);
		return done;
	}
}
