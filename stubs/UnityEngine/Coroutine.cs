// Stand-in for the engine's yield instructions: Coroutine, WaitForSeconds (scaled time),
// WaitForSecondsRealtime, WaitForEndOfFrame, CustomYieldInstruction and AsyncOperation.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal object wait;
        internal float resumeAt;
        internal int started;
        internal bool done;

        internal void Stop()
        {
            done = true;
            Engine.routines.Remove(this);
            if (wait is Coroutine child && child.owner == owner) child.Stop();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
        public WaitForEndOfFrame() { }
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
        internal bool allow = true;
        internal System.Action onAllowed;

        public bool isDone { get { return done; } }
        /// <summary>
        /// A fixed 0.9 until done, whereas Unity's value climbs from 0 while loading and holds at
        /// 0.9 only while activation waits.
        /// </summary>
        public float progress { get { return done ? 1f : 0.9f; } }

        public bool allowSceneActivation
        {
            get { return allow; }
            set { allow = value; if (value && onAllowed != null) { var a = onAllowed; onAllowed = null; a(); } }
        }
    }
}
