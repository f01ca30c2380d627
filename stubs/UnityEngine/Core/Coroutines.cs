// Stand-in for Unity's coroutine types: YieldInstruction, WaitForSeconds, WaitForEndOfFrame,
// WaitForFixedUpdate, Coroutine and AsyncOperation. Runtime resumes them once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Every operation here is already done, with progress 1, from the moment it exists, and
		/// nothing reads allowSceneActivation. Unity's isDone and progress are read-only and follow
		/// the real load, and a false allowSceneActivation holds a scene load at 0.9.
		/// </summary>
		public bool isDone = true;
		public float progress = 1f;
		public bool allowSceneActivation = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal float resumeTime;
		internal bool done;

		internal bool Owns(IEnumerator routine) { return stack.Contains(routine); }
		internal void Stop() { done = true; stack.Clear(); owner.coroutines.Remove(this); }

		// Runs the routine until it yields something that must be waited for, or ends.
		internal void Step(string phase)
		{
			while (!done && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Runtime.ReportException(e); Stop(); return; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
				waitingFor = y;
				if (y is WaitForSeconds w) resumeTime = Time.time + w.seconds;
				return;
			}
			if (!done) { done = true; owner.coroutines.Remove(this); }
		}

		// Whether a coroutine waiting on its current yield may resume in this phase.
		internal bool Ready(string phase)
		{
			object y = waitingFor;
			if (y is WaitForSeconds) return phase == "update" && Time.time >= resumeTime;
			if (y is WaitForEndOfFrame) return phase == "endofframe";
			if (y is WaitForFixedUpdate) return phase == "fixed";
			if (y is Coroutine c) return phase == "update" && c.done;
			if (y is CustomYieldInstruction cy) return phase == "update" && !cy.keepWaiting;
			if (y is AsyncOperation op) return phase == "update" && op.isDone;
			return phase == "update";
		}
	}
}
