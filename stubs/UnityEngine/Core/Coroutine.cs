// Engine stand-in: coroutines and the instructions they yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public class WaitForEndOfFrame : YieldInstruction { }
	public class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Update, EndOfFrame, Fixed }
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		float resumeAt = -1;
		Coroutine waitingFor;
		CustomYieldInstruction custom;
		internal Phase phase;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }
		internal void Stop() { done = true; owner.coroutines.Remove(this); }

		internal bool Ready(Phase now)
		{
			if (done || phase != now) return false;
			if (waitingFor != null && !waitingFor.done) return false;
			if (custom != null && custom.keepWaiting) return false;
			if (resumeAt >= 0 && Time.time < resumeAt) return false;
			return true;
		}

		internal void Step()
		{
			waitingFor = null; custom = null; resumeAt = -1; phase = Phase.Update;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (done) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				object y = top.Current;
				switch (y)
				{
					case WaitForSeconds w: resumeAt = Time.time + w.seconds; return;
					case WaitForEndOfFrame _: phase = Phase.EndOfFrame; return;
					case WaitForFixedUpdate _: phase = Phase.Fixed; return;
					case Coroutine c: waitingFor = c; return;
					case CustomYieldInstruction ci: custom = ci; return;
					case IEnumerator nested: stack.Push(nested); continue;
					default: return;
				}
			}
		}
	}
}
