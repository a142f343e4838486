// The host's part: what the engine and the device do for the game. It loads scene 0 with what the
// scene files hold (Content), runs frames at 60 a second with the log on standard output, and stops at
// Application.Quit, after the frame budget, or a second after a log line holding the --until text (or,
// if steps are left then, a second after the last one). There is no display: each popup that comes on
// screen is printed with its texts, and a line says when it goes. The steps are done in order, as a
// user would, each once its object has been on screen for half a second (a key or pause: half a second
// after the step before; a touch: at its time, and the next step may come while it is held). In a
// path, #N is the child at index N among its siblings (for a name that holds "/").
//   --tap PATH           a tap on the object
//   --type PATH=TEXT     typing into the object's input field
//   --drag PATH=DX,DY    a swipe on the object by DX,DY pixels (a list's page, the news banner)
//   --touch X,Y,AT,HOLD  a finger at pixel X,Y (of 1136x640, from the bottom left) AT s after Ingame opens, HOLD s
//   --key NAME           a key pressed and let go (a KeyCode name: escape is the back key)
//   --pause SECONDS      the device goes to the background for SECONDS of real time, then comes back
//   --show PATH          prints the texts under the object (labels, numbers, named sprites, images) by their path
//   Player [--frames N] [--until TEXT] [step] ...
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

static class Program
{
	const int ReactionFrames = 30;
	const string PlayScreen = "Ingame";

	sealed class Step
	{
		public string Kind, Path, Value;
		public float[] Numbers;
		public KeyCode Key;
		public bool Refused;
	}

	sealed class Finger
	{
		public Touch Touch;
		public int Down, Up;
	}

	static int Main(string[] args)
	{
		int frames = 60 * 120;
		string until = null;
		Queue<Step> steps = new Queue<Step>();
		for (int i = 0; i < args.Length; i += 2)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			Step step = value != null && args[i].StartsWith("--") ? Parse(args[i].Substring(2), value) : null;
			if (args[i] == "--frames" && int.TryParse(value, out frames)) continue;
			if (args[i] == "--until" && value != null) until = value;
			else if (step != null) steps.Enqueue(step);
			else
			{
				Console.Error.WriteLine("usage: Player [--frames N] [--until TEXT] [--tap PATH] [--type PATH=TEXT] [--drag PATH=DX,DY] [--touch X,Y,AT,HOLD] [--key NAME] [--pause SECONDS] [--show PATH] ...");
				return 2;
			}
		}

		Log log = new Log(Console.Out, until);
		Console.SetOut(log);
		Content.Install();
		Application.LoadLevel(0);
		Stopwatch clock = Stopwatch.StartNew();
		long away = 0;
		int frame = 0, seen = 0, playOpened = -1;
		List<Finger> fingers = new List<Finger>();
		for (; frame < frames && !Host.QuitRequested && log.FramesLeft != 0; frame++)
		{
			if (log.FramesLeft > 0 && steps.Count == 0) log.FramesLeft--;
			bool playing = OnScreen(GameObject.Find(PlayScreen));
			playOpened = !playing ? -1 : playOpened < 0 ? frame : playOpened;
			for (bool ready = true; ready && steps.Count > 0; )
			{
				Step step = steps.Peek();
				if (step.Kind == "touch")
				{
					ready = playing && frame >= playOpened + (int)Math.Round(step.Numbers[2] * 60);
					if (ready) fingers.Add(Press(step, frame));
				}
				else
				{
					seen = step.Path == null || OnScreen(Find(step.Path)) ? seen + 1 : 0;
					ready = seen > ReactionFrames && Act(step, Find(step.Path), ref away);
				}
				if (ready)
				{
					steps.Dequeue();
					seen = 0;
				}
			}
			Touches(fingers, frame);
			Host.Frame();
			ShowPopups();
			foreach (KeyCode key in held) Host.SetKey(key, false);
			held.Clear();
			int wait = (int)((frame + 1) * 1000L / 60 + away - clock.ElapsedMilliseconds);
			if (wait > 0) Thread.Sleep(wait);
		}
		// The engine writes the preferences when the program closes (Application.Quit has done so).
		PlayerPrefs.Save();
		Console.WriteLine(Host.QuitRequested ? "Player: the game quit at frame " + frame : "Player: stopped at frame " + frame);
		if (steps.Count > 0)
		{
			Step first = steps.Peek();
			string path = first.Kind == "touch" ? PlayScreen : first.Path;
			string why = path == null ? "" : !OnScreen(Find(path)) ? " (" + path + " not on screen)" : first.Refused ? " (" + path + " is on screen but disabled)" : "";
			Console.WriteLine("Player: " + steps.Count + " steps not done, the first: --" + first.Kind + " " + first.Value + why);
		}
		return 0;
	}

	// A step of the command line, or null if its value does not fit its kind.
	static Step Parse(string kind, string value)
	{
		Step step = new Step { Kind = kind, Value = value };
		int eq = value.IndexOf('=');
		switch (kind)
		{
			case "tap":
			case "show":
				step.Path = value;
				return step;
			case "type":
				if (eq <= 0) return null;
				step.Path = value.Substring(0, eq);
				return step;
			case "drag":
				if (eq <= 0) return null;
				step.Path = value.Substring(0, eq);
				step.Numbers = Numbers(value.Substring(eq + 1), 2);
				return step.Numbers != null ? step : null;
			case "touch":
				step.Numbers = Numbers(value, 4);
				return step.Numbers != null ? step : null;
			case "key":
				return Enum.TryParse(value, true, out step.Key) ? step : null;
			case "pause":
				step.Numbers = Numbers(value, 1);
				return step.Numbers != null && step.Numbers[0] >= 0 ? step : null;
		}
		return null;
	}

	// count numbers separated by commas, or null.
	static float[] Numbers(string text, int count)
	{
		string[] parts = text.Split(',');
		float[] numbers = new float[count];
		for (int i = 0; i < count; i++)
			if (parts.Length != count || !float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i])) return null;
		return numbers;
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

	// The popups on screen, by their name.
	static readonly Dictionary<GameObject, string> shown = new Dictionary<GameObject, string>();
	static readonly List<KeyCode> held = new List<KeyCode>();
	static int fingerIds;

	static void ShowPopups()
	{
		foreach (KeyValuePair<GameObject, string> pop in new List<KeyValuePair<GameObject, string>>(shown))
			if (!OnScreen(pop.Key) && shown.Remove(pop.Key)) Console.WriteLine("Player: off screen: " + pop.Value);
		GameObject popups = GameObject.Find("GamePanels/Popups");
		for (int i = 0; popups != null && i < popups.transform.childCount; i++)
		{
			GameObject pop = popups.transform.GetChild(i).gameObject;
			if (OnScreen(pop) && !shown.ContainsKey(pop))
			{
				shown.Add(pop, pop.name);
				List<string> texts = new List<string>();
				Texts(pop.transform, null, texts);
				Console.WriteLine("Player: on screen: " + pop.name + ": " + string.Join(" | ", texts));
			}
		}
	}

	// What the screen shows under t: each active label's text, number's value and named sprite, with its path
	// below the first object when a path is asked for (then also each loaded image, by its size).
	static void Texts(Transform t, string path, List<string> texts)
	{
		string at = path == null ? "" : path + ": ";
		foreach (Component c in t.gameObject.GetComponents<Component>())
		{
			string text = c is UILabel label && label.enabled ? label.text : c is UINumber number ? number.Value.ToString() :
				c is UISprite sprite && sprite.enabled && sprite.spriteName.Length > 0 ? "[" + sprite.spriteName + "]" :
				c is UITexture image && image.enabled && image.mainTexture != null && path != null ? "[image " + image.mainTexture.width + "x" + image.mainTexture.height + "]" : null;
			if (!string.IsNullOrEmpty(text)) texts.Add(at + text);
		}
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (child.gameObject.activeSelf && !Hidden(child)) Texts(child, path == null ? null : path.Length == 0 ? child.name : path + "/" + child.name, texts);
		}
	}

	// The object at a path; #N names the child at index N (GameObject.Find splits names at "/").
	static GameObject Find(string path)
	{
		if (path == null) return null;
		int hash = path.IndexOf("/#", StringComparison.Ordinal);
		if (hash < 0) return GameObject.Find(path);
		GameObject go = GameObject.Find(path.Substring(0, hash));
		foreach (string part in path.Substring(hash + 1).Split('/'))
		{
			Transform t = go ? go.transform : null, next = null;
			for (int i = 0; t != null && next == null && i < t.childCount; i++)
				if (part == "#" + i || part == t.GetChild(i).name) next = t.GetChild(i);
			go = next ? next.gameObject : null;
		}
		return go;
	}

	// Active, and not hidden by a zero scale on the way up (the game hides popups so).
	static bool OnScreen(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		for (Transform t = go.transform; t != null; t = t.parent)
			if (Hidden(t)) return false;
		return true;
	}

	static bool Hidden(Transform t) { return t.localScale.x == 0f && t.localScale.y == 0f; }

	static bool Act(Step step, GameObject go, ref long away)
	{
		bool done = true;
		switch (step.Kind)
		{
			case "tap": done = UICamera.Click(go); break;
			case "type": done = UICamera.Type(go, step.Value.Substring(step.Path.Length + 1)); break;
			case "drag": done = UICamera.Drag(go, new Vector2(step.Numbers[0], step.Numbers[1])); break;
			case "key":
				Host.SetKey(step.Key, true);
				held.Add(step.Key);
				break;
			case "pause":
				// No frame runs while the app is in the background.
				Console.WriteLine("Player: pause " + step.Value + " (to the background and back)");
				Host.SetPaused(true);
				long ms = (long)(step.Numbers[0] * 1000);
				Thread.Sleep((int)ms);
				away += ms;
				Host.SetPaused(false);
				return true;
			case "show":
				List<string> texts = new List<string>();
				Texts(go.transform, "", texts);
				Console.WriteLine("Player: show " + step.Path + ": " + string.Join(" | ", texts));
				return true;
		}
		if (done) Console.WriteLine("Player: " + step.Kind + " " + step.Value);
		step.Refused = !done;
		return done;
	}

	// A finger put down by a --touch step.
	static Finger Press(Step step, int frame)
	{
		Console.WriteLine("Player: touch " + step.Value);
		Vector2 at = new Vector2(step.Numbers[0], step.Numbers[1]);
		return new Finger { Touch = new Touch { fingerId = fingerIds++, position = at, tapCount = 1 }, Down = frame, Up = frame + Math.Max(1, (int)Math.Round(step.Numbers[3] * 60)) };
	}

	// The fingers on the screen this frame: one put down now begins, one whose time is up ends (and goes).
	static void Touches(List<Finger> fingers, int frame)
	{
		if (fingers.Count == 0) return;
		Touch[] touches = new Touch[fingers.Count];
		for (int i = 0; i < fingers.Count; i++)
		{
			touches[i] = fingers[i].Touch;
			touches[i].phase = frame == fingers[i].Down ? TouchPhase.Began : frame >= fingers[i].Up ? TouchPhase.Ended : TouchPhase.Stationary;
		}
		fingers.RemoveAll(f => frame >= f.Up);
		Host.SetTouches(touches);
	}
}
