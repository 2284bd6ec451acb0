// Stand-in for UnityEngine.Coroutine, the yield instructions and AsyncOperation (the engine is not in the repository).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
		/// <summary>
		/// Progress is only 0 or 1 in this stub; Unity reports partial progress while the load
		/// runs.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public int priority { get; set; }
		/// <summary>
		/// Only stored in this stub: false does not hold a load back, whereas Unity keeps such a
		/// load unfinished until it is set true.
		/// </summary>
		public bool allowSceneActivation { get; set; } = true;
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle bundle;
		/// <summary>
		/// Null until done in this stub; in Unity, reading it first finishes the load.
		/// </summary>
		public AssetBundle assetBundle { get { return done ? bundle : null; } }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object result;
		// Read before the load is done, the asset is loaded at once (Unity stalls until it is).
		public Object asset { get { done = true; return result; } }
		public Object[] allAssets { get { return done && result != null ? new[] { result } : new Object[0]; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal string methodName;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waiting;
		int yieldFrame;
		bool yieldedAtEndOfFrame;
		float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		// Runs the routine up to its next yield that waits.
		internal void Advance()
		{
			// A routine that never waits is paused for a frame after many steps, so one frame always ends.
			for (int steps = 0; !done; steps++)
			{
				// Unity has no such limit and freezes on a routine that never waits.
				if (steps > 100000)
				{
					waiting = null;
					yieldFrame = Time.frameCount;
					return;
				}
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					EngineHost.HandleException(e);
					Stop();
					return;
				}
				if (done) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						Finish();
						return;
					}
					continue;
				}
				object y = top.Current;
				Coroutine c = y as Coroutine;
				if (c != null && c.done) continue;
				if (y is IEnumerator && !(y is CustomYieldInstruction))
				{
					stack.Push((IEnumerator)y);
					continue;
				}
				waiting = y;
				yieldFrame = Time.frameCount;
				yieldedAtEndOfFrame = EngineHost.inEndOfFrame;
				if (y is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		internal bool Ready(bool endOfFrame)
		{
			if (done) return false;
			if (waiting is WaitForEndOfFrame)
			{
				return endOfFrame && !(yieldedAtEndOfFrame && Time.frameCount <= yieldFrame);
			}
			if (endOfFrame || Time.frameCount <= yieldFrame) return false;
			if (waiting is WaitForSeconds) return Time.time >= resumeAt;
			if (waiting is Coroutine) return ((Coroutine)waiting).done;
			if (waiting is AsyncOperation) return ((AsyncOperation)waiting).isDone;
			if (waiting is CustomYieldInstruction) return !((CustomYieldInstruction)waiting).keepWaiting;
			return true;
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		void Finish()
		{
			Stop();
			// Those waiting on this one go on at once, as in Unity.
			foreach (Coroutine co in EngineHost.coroutines.ToArray())
			{
				if (co.waiting == this && !co.done) co.Advance();
			}
		}
	}
}
