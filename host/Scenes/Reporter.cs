using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prints "label: value" whenever one of its probes reads a new value at the end of a frame, so a
/// run shows which screen appeared, what has focus, and what the game now holds.
/// </summary>
public class Reporter : MonoBehaviour
{
	readonly List<KeyValuePair<string, Func<object>>> probes = new List<KeyValuePair<string, Func<object>>>();
	readonly Dictionary<string, string> last = new Dictionary<string, string>();

	public Reporter Watch(string label, Func<object> probe)
	{
		probes.Add(new KeyValuePair<string, Func<object>>(label, probe));
		return this;
	}

	void LateUpdate()
	{
		foreach (var p in probes) {
			string value;
			try {
				value = p.Value()?.ToString();
			} catch (Exception) {
				value = null;
			}
			last.TryGetValue(p.Key, out var before);
			if (value != before) {
				last[p.Key] = value;
				if (value != null) {
					GameHost.Print(p.Key + ": " + value);
				}
			}
		}
	}
}
