// Stands in for Steamworks.NET's callback machinery (SteamAPI.RunCallbacks, Callback<T>): results
// queued in one frame reach every created Callback<T> of their type when RunCallbacks runs in a
// later frame (SteamManager's Update runs it each frame).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public static class SteamAPI
	{
		private static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

		static SteamAPI() {
			Engine.Resetting += () => pending.Clear();
		}

		internal static void Queue<T>(T result) {
			pending.Add(new KeyValuePair<int, Action>(Time.frameCount, () => Callback<T>.Dispatch(result)));
		}

		public static void RunCallbacks() {
			int frame = Time.frameCount;
			List<KeyValuePair<int, Action>> due = pending.FindAll(p => p.Key < frame);
			pending.RemoveAll(p => p.Key < frame);
			foreach (KeyValuePair<int, Action> p in due) {
				p.Value();
			}
		}
	}

	public class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		private static readonly List<Callback<T>> created = new List<Callback<T>>();

		static Callback() {
			Engine.Resetting += () => created.Clear();
		}
		private readonly DispatchDelegate func;

		private Callback(DispatchDelegate func) {
			this.func = func;
		}

		/// <summary>A new callback for the same method of the same object replaces the old one.</summary>
		public static Callback<T> Create(DispatchDelegate func) {
			created.RemoveAll(c => c.func.Target == func.Target && c.func.Method == func.Method);
			Callback<T> callback = new Callback<T>(func);
			created.Add(callback);
			return callback;
		}

		internal static void Dispatch(T result) {
			foreach (Callback<T> callback in created.ToArray()) {
				callback.func(result);
			}
		}
	}
}
