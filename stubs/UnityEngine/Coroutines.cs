// Plain stand-in for the Unity engine: coroutines and the things they yield.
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

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    // Run as a nested enumerator: keepWaiting is checked when yielded, then once a frame.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float seconds;
        float until = -1f;

        /// <summary>
        /// The time is kept only privately here; Unity also exposes it as the read-write waitTime
        /// property.
        /// </summary>
        public WaitForSecondsRealtime(float time) => seconds = time;

        public override bool keepWaiting
        {
            get
            {
                if (until < 0f)
                    until = Time.realtimeSinceStartup + seconds;
                bool wait = Time.realtimeSinceStartup < until;
                if (!wait)
                    Reset();
                return wait;
            }
        }

        public override void Reset() => until = -1f;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;

        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;

        public override bool keepWaiting => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;

        // What the coroutine waits for now.
        int resumeFrame;
        double resumeTime = double.NaN;
        bool waitFixed;
        Coroutine waitCoroutine;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal bool ReadyInFrame(int frame)
        {
            if (done || waitFixed || frame < resumeFrame)
                return false;
            if (!double.IsNaN(resumeTime) && Time.scaledTime < resumeTime)
                return false;
            return waitCoroutine == null || waitCoroutine.done;
        }

        internal bool WaitsForFixedStep => !done && waitFixed;

        /// <summary>
        /// Runs up to the next yield; nested enumerators run at once, and a finished nested one
        /// hands back to its parent in the same step.
        /// </summary>
        internal void Step()
        {
            waitFixed = false;
            waitCoroutine = null;
            resumeTime = double.NaN;
            while (!done)
            {
                if (Object.IsNull(owner))
                {
                    done = true;
                    return;
                }
                if (stack.Count == 0)
                {
                    done = true;
                    return;
                }
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (done)
                    return;
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                resumeFrame = Time.frameCount + 1;
                if (current is WaitForSeconds wait)
                    resumeTime = Time.scaledTime + wait.seconds;
                else if (current is WaitForFixedUpdate)
                    waitFixed = true;
                else if (current is Coroutine other)
                {
                    waitCoroutine = other;
                    resumeFrame = 0;
                }
                return;
            }
        }
    }
}
