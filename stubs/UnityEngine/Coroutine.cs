// Stand-in for Unity's coroutines and yield instructions: a coroutine runs to its first yield at
// once, then the Host resumes it each frame after Update once its wait is over.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
        internal virtual bool KeepWaiting() { return false; }
    }

    public class WaitForSeconds : YieldInstruction
    {
        private readonly float until;

        /// <summary>
        /// The deadline is fixed when the object is built, not when it is yielded, so a cached
        /// WaitForSeconds waits only once. Unity starts the wait at each yield.
        /// </summary>
        public WaitForSeconds(float seconds) { until = Time.time + seconds; }

        internal override bool KeepWaiting() { return Time.time < until; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }

        internal override bool KeepWaiting() { return !isDone; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingOn;
        internal readonly string methodName;
        internal bool finished;
        internal int lastFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            methodName = routine.GetType().Name;
            int lt = methodName.IndexOf('<'), gt = methodName.IndexOf('>');
            if (lt >= 0 && gt > lt) methodName = methodName.Substring(lt + 1, gt - lt - 1);
            stack.Push(routine);
        }

        internal override bool KeepWaiting() { return !finished; }

        internal void Stop()
        {
            finished = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready()
        {
            if (waitingOn is YieldInstruction y) return !y.KeepWaiting();
            return true;
        }

        // Runs the coroutine until its next real wait.
        internal void Step()
        {
            lastFrame = Time.frameCount;
            waitingOn = null;
            while (!finished && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (finished) return;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingOn = current;
                return;
            }
            Stop();
        }
    }
}
