// Stand-in for Unity's coroutines: resumed once a frame after Update; yield null, WaitForSeconds, a nested IEnumerator or Coroutine.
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

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour _owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitingFor;
        private double _resumeAt;
        private int _yieldFrame;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            Done = true;
            _owner.Coroutines.Remove(this);
            Host.Coroutines.Remove(this);
        }

        /// Called once a frame: goes on if what it waits for has come.
        internal void Resume()
        {
            if (Done || Host.Frame <= _yieldFrame) return;
            if (_waitingFor is WaitForSeconds && Host.Now + 1e-6 < _resumeAt) return;
            if (_waitingFor is Coroutine inner && !inner.Done) return;
            Run();
        }

        /// Runs until the next yield.
        internal void Run()
        {
            Host.Depth++;
            try
            {
                while (_stack.Count > 0)
                {
                    IEnumerator top = _stack.Peek();
                    if (!top.MoveNext())
                    {
                        _stack.Pop();
                        continue;
                    }
                    if (top.Current is IEnumerator nested)
                    {
                        _stack.Push(nested);
                        continue;
                    }
                    _waitingFor = top.Current;
                    _yieldFrame = Host.Frame;
                    if (_waitingFor is WaitForSeconds wait) _resumeAt = Host.Now + wait.Seconds;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Host.Depth--;
            }
            Stop();
        }
    }
}
