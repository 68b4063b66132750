// Stand-in for UnityEngine's coroutine handles and yield instructions (WaitForSeconds, WaitUntil, AsyncOperation...), and Time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int yieldFrame;
        internal double resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            this.owner = owner;
            this.root = root;
            this.methodName = methodName;
            stack.Push(root);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    /// <summary>
    /// In Unity this class derives from CustomYieldInstruction and counts real time itself. Here it
    /// is a plain YieldInstruction that the engine times against its own frame-count clock.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => m_Predicate();
    }

    // Done when the work it stands for ends (a scene load on the next frame, a web request...).
    public class AsyncOperation : YieldInstruction
    {
        bool m_Done;
        float m_Progress;

        public bool isDone => m_Done;
        public float progress => m_Done ? 1f : m_Progress;

        public event Action<AsyncOperation> completed;

        internal void SetProgress(float p) => m_Progress = p;

        // Marks the operation done and raises completed (other stand-ins call this when their work ends).
        internal void Finish()
        {
            if (m_Done) return;
            m_Done = true;
            completed?.Invoke(this);
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime => Engine.deltaTime;
        public static float unscaledDeltaTime => Engine.unscaledDeltaTime;

        public static float timeScale
        {
            get => Engine.timeScale;
            set => Engine.timeScale = value < 0 ? 0 : value;
        }
    }
}
