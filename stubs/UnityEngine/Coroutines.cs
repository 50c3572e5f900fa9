// Stand-in for the Unity engine: coroutines and the things they can wait for
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal object wait;
		internal int yieldFrame;
		internal double resumeAt;
		internal List<Coroutine> waiters;
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> all = new List<Coroutine>();

		// Runs the routine at once up to its first yield, as Unity does.
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			all.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				bool more;
				try { more = c.routine.MoveNext(); }
				catch (Exception e) { Engine.Report(e); more = false; }
				if (c.done) return;
				if (!more) { Finish(c); return; }
				object y = c.routine.Current;
				if (y is IEnumerator nested) y = c.owner.StartCoroutine(nested);
				if (y is Coroutine child && child.done) continue;
				c.wait = y;
				c.yieldFrame = Engine.frame;
				if (y is WaitForSeconds w) c.resumeAt = Engine.now + w.seconds;
				if (y is Coroutine ch) (ch.waiters ?? (ch.waiters = new List<Coroutine>())).Add(c);
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			all.Remove(c);
			if (c.waiters == null) return;
			foreach (Coroutine w in c.waiters) if (!w.done && w.wait == c) Advance(w);
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is Coroutine child) return child.done;
			if (Engine.frame <= c.yieldFrame) return false;
			if (w is WaitForSeconds) return Engine.now >= c.resumeAt - 1e-6;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}

		// One pass of the frame: after Update (endOfFrame false) or after OnGUI (true).
		internal static void Run(bool endOfFrame)
		{
			foreach (Coroutine c in all.ToArray())
				if (!c.done && Ready(c, endOfFrame)) Advance(c);
		}

		internal static void Stop(Coroutine c)
		{
			if (c == null) return;
			c.done = true;
			all.Remove(c);
		}
		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in all.ToArray()) if (ReferenceEquals(c.owner, owner)) Stop(c);
		}
		internal static void Clear()
		{
			foreach (Coroutine c in all) c.done = true;
			all.Clear();
		}
	}
}
