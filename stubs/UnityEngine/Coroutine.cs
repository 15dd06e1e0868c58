// Stand-in for Unity's coroutines and yield instructions: null (next frame), WaitForSeconds
// (scaled time), WaitForEndOfFrame, WaitForFixedUpdate, a nested IEnumerator or Coroutine, WWW (until done).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// Resumes in the next frame, after its FixedUpdate.
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object waitingOn;
		float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }

		internal bool Ready(bool endOfFrame) {
			if (waitingOn is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (waitingOn is WaitForSeconds) return Time.time >= resumeAt;
			if (waitingOn is Coroutine inner) return inner.done;
			if (waitingOn is WWW www) return www.isDone;
			return true;
		}

		/// Runs the routine up to its next yield.
		internal void Advance() {
			while (!done) {
				IEnumerator top = stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (System.Exception e) {
					Debug.LogException(e);
					done = true;
					return;
				}
				if (!more) {
					stack.Pop();
					if (stack.Count == 0) { done = true; return; }
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested) {
					stack.Push(nested);
					continue;
				}
				waitingOn = current;
				if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				return;
			}
		}
	}
}
