using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Timed input, one event per line or between ';': "&lt;frame&gt; &lt;what&gt; &lt;args&gt;" (see README).
///   down/up/press NAME         key by KeyCode name, pad button "joystick 1 button 0", mouse button Mouse0
///   axis NAME VALUE            an input axis keeps the value
///   mouse X Y                  mouse position in pixels
///   touch ID PHASE X Y         a finger; stays (Stationary) until a touch with Ended or Canceled
///   pad PLAYER ACTION VALUE    a Rewired pad's action: an axis reads VALUE, a button is down while VALUE is not 0
///   focus true|false, pause true|false   OnApplicationFocus / OnApplicationPause
/// </summary>
public class InputScript
{
	readonly List<(int frame, string what, string[] args)> events = new List<(int, string, string[])>();
	readonly Dictionary<int, Touch> touches = new Dictionary<int, Touch>();

	public InputScript(string text)
	{
		foreach (string raw in (text ?? "").Replace(';', '\n').Split('\n'))
		{
			string line = raw.Split('#')[0].Trim();
			if (line.Length == 0) continue;
			string[] p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (p.Length < 2 || !int.TryParse(p[0], out int frame)) throw new FormatException("Input script line: " + line);
			string[] args = new string[p.Length - 2];
			Array.Copy(p, 2, args, 0, args.Length);
			string what = p[1].ToLowerInvariant();
			if (what == "press")
			{
				events.Add((frame, "down", args));
				events.Add((frame + 1, "up", args));
			}
			else events.Add((frame, what, args));
		}
	}

	/// Sets the input for the frame about to run.
	public void Apply(int frame)
	{
		foreach (int id in new List<int>(touches.Keys))
		{
			Touch t = touches[id];
			if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) touches.Remove(id);
			else { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; touches[id] = t; }
		}
		foreach (var e in events)
		{
			if (e.frame != frame) continue;
			string[] a = e.args;
			switch (e.what)
			{
				case "down": UnityEngine.Input.Press(string.Join(" ", a)); break;
				case "up": UnityEngine.Input.Release(string.Join(" ", a)); break;
				case "axis": UnityEngine.Input.SetAxis(string.Join(" ", a, 0, a.Length - 1), F(a[a.Length - 1])); break;
				case "mouse": UnityEngine.Input.SetMousePosition(F(a[0]), F(a[1])); break;
				case "touch":
					int fid = int.Parse(a[0]);
					var pos = new Vector2(F(a[2]), F(a[3]));
					touches.TryGetValue(fid, out Touch old);
					touches[fid] = new Touch { fingerId = fid, phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), a[1], true), position = pos, deltaPosition = pos - old.position, tapCount = 1 };
					break;
				case "pad": Pad(int.Parse(a[0])).SetAxis(int.Parse(a[1]), F(a[2])); Pad(int.Parse(a[0])).SetButton(int.Parse(a[1]), F(a[2]) != 0); break;
				case "focus": Engine.SendApplicationFocus(bool.Parse(a[0])); break;
				case "pause": Engine.SendApplicationPause(bool.Parse(a[0])); break;
				default: throw new FormatException("Input script: unknown event " + e.what);
			}
		}
		var list = new List<Touch>(touches.Values);
		list.Sort((x, y) => x.fingerId.CompareTo(y.fingerId));
		UnityEngine.Input.SetTouches(list.ToArray());
	}

	/// The Rewired joystick of a player, connected on first use.
	static Rewired.Joystick Pad(int player)
	{
		var p = Rewired.ReInput.players.GetPlayer(player);
		if (p.controllers.joystickCount == 0) p.controllers.AddJoystick(new Rewired.Joystick("pad " + player));
		return p.controllers.Joysticks[0];
	}

	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
}
