// Engine stand-in: the yield instructions a coroutine can wait on, and the Coroutine handle.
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

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>A wait the scheduler checks every frame until keepWaiting is false.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		/// <summary>
		/// Reset does nothing, so a reused WaitForSecondsRealtime whose time has passed doesn't
		/// wait again, whereas Unity's Reset restarts that wait.
		/// </summary>
		public void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float seconds;
		float waitUntil = -1f;

		public WaitForSecondsRealtime(float time) { seconds = time; }

		public override bool keepWaiting
		{
			get
			{
				if (waitUntil < 0f)
					waitUntil = Time.realtimeSinceStartup + seconds;
				return Time.realtimeSinceStartup < waitUntil;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	/// <summary>A running coroutine: a stack of enumerators (nested ones on top) and what the top one waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
		internal object waitingOn;
		internal float resumeTime;
		internal int yieldTick, yieldFixedStep;
		internal bool finished;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		internal float progressValue;
		bool allowActivation = true;

		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : progressValue; } }
		public int priority { get; set; }

		public bool allowSceneActivation
		{
			get { return allowActivation; }
			set { allowActivation = value; }
		}

		/// <summary>
		/// A handler added after Complete has run is never called here, whereas Unity calls it at
		/// once when the operation is already done.
		/// </summary>
		public event Action<AsyncOperation> completed;

		internal void Complete()
		{
			done = true;
			completed?.Invoke(this);
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}
