// Stand-in for Unity's engine: what a coroutine can yield (WaitForSeconds, WaitForEndOfFrame, Coroutine, AsyncOperation, CustomYieldInstruction).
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

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method_name;
        internal bool done, nested;
        internal Wait wait;
        internal object wait_on;
        internal double wait_until;
        internal int wait_frame;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal enum Wait { None, NextFrame, Seconds, EndOfFrame, Routine, Operation, Custom }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float progress_value;
        internal bool done;
        internal bool unload;
        internal string scene_name;
        internal SceneManagement.LoadSceneMode mode;

        public float progress => progress_value;
        public bool isDone => done;
        public bool allowSceneActivation { get; set; } = true;
    }
}
