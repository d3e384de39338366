// Stand-in for the engine's coroutines: a MonoBehaviour's routine runs at once to its first yield,
// then resumes after Update each frame: `yield return null` waits a frame, WaitForSeconds waits game
// time, a nested IEnumerator or Coroutine runs to its end first, AsyncOperation and WWW wait until done.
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
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Only isDone exists here; the engine's AsyncOperation also has progress, priority and
        /// allowSceneActivation.
        /// </summary>
        public bool isDone { get; private set; }

        internal void Complete()
        {
            isDone = true;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour _owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitingFor;
        private double _resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            Root = routine;
            _stack.Push(routine);
        }

        internal IEnumerator Root { get; private set; }

        internal bool IsFinished { get; private set; }

        internal void Stop()
        {
            IsFinished = true;
            _stack.Clear();
            _owner.Coroutines.Remove(this);
        }

        /// <summary>Called once a frame: resumes the routine if what it waits for is over.</summary>
        internal void Resume()
        {
            if (IsFinished)
            {
                return;
            }
            if (_waitingFor is WaitForSeconds && Time.TimeAsDouble < _resumeTime - 1e-6)
            {
                return;
            }
            var www = _waitingFor as WWW;
            if (www != null)
            {
                www.WaitUntilDone();
            }
            var operation = _waitingFor as AsyncOperation;
            if (operation != null && !operation.isDone)
            {
                return;
            }
            var nested = _waitingFor as Coroutine;
            if (nested != null && !nested.IsFinished)
            {
                return;
            }
            Step();
        }

        internal void Step()
        {
            _waitingFor = null;
            while (!IsFinished && _stack.Count > 0)
            {
                var current = _stack.Peek();
                bool moved;
                try
                {
                    moved = current.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (IsFinished)
                {
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    continue;
                }
                var yielded = current.Current;
                var enumerator = yielded as IEnumerator;
                if (enumerator != null)
                {
                    _stack.Push(enumerator);
                    continue;
                }
                var wait = yielded as WaitForSeconds;
                if (wait != null)
                {
                    _resumeTime = Time.TimeAsDouble + wait.Seconds;
                }
                _waitingFor = yielded;
                return;
            }
            if (!IsFinished)
            {
                Stop();
            }
        }
    }
}
