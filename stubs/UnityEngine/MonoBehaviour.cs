// Stand-in for UnityEngine.MonoBehaviour and its coroutines (Unity engine, not rebuilt). A coroutine
// runs at once up to its first yield; the frame step resumes it: null waits one frame, WaitForSeconds
// counts scaled time, a nested IEnumerator runs inside its parent, a Coroutine or an AsyncOperation is
// waited for. Coroutines stop when their object is deactivated or destroyed.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private readonly List<Coroutine> _coroutines = new List<Coroutine>();

        internal static readonly List<Coroutine> Running = new List<Coroutine>();

        /// <summary>
        /// Starts and runs the routine even when the game object is inactive, unlike Unity, which
        /// logs an error and does not start a coroutine on an inactive object.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            _coroutines.Add(coroutine);
            Running.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.Finish();
        }

        public void StopCoroutine(IEnumerator routine) =>
            _coroutines.FirstOrDefault(c => c.Routine == routine)?.Finish();

        public void StopAllCoroutines()
        {
            foreach (var coroutine in _coroutines.ToArray()) coroutine.Finish();
        }

        internal void Forget(Coroutine p_coroutine) => _coroutines.Remove(p_coroutine);
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour _owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitingFor;
        private float _waitLeft;

        internal readonly IEnumerator Routine;
        internal bool IsDone { get; private set; }

        internal Coroutine(MonoBehaviour p_owner, IEnumerator p_routine)
        {
            _owner = p_owner;
            Routine = p_routine;
            _stack.Push(p_routine);
        }

        internal void Finish()
        {
            IsDone = true;
            _owner.Forget(this);
            MonoBehaviour.Running.Remove(this);
        }

        /// <summary>Called by the frame step: resumes the routine once what it waits for is over.</summary>
        internal void Step()
        {
            if (IsDone) return;
            switch (_waitingFor)
            {
                case WaitForSeconds _:
                    _waitLeft -= Time.deltaTime;
                    if (_waitLeft > 0f) return;
                    break;
                case Coroutine inner when !inner.IsDone:
                    return;
                case AsyncOperation operation when !operation.isDone:
                    return;
            }

            Resume();
        }

        internal void Resume()
        {
            while (!IsDone)
            {
                bool moved;
                try
                {
                    moved = _stack.Peek().MoveNext();
                }
                catch (System.Exception exception)
                {
                    Debug.LogException(exception, _owner);
                    Finish();
                    return;
                }

                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) Finish();
                    continue;
                }

                var current = _stack.Peek().Current;
                if (current is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }

                _waitingFor = current;
                if (current is WaitForSeconds wait) _waitLeft = wait.Seconds;
                return;
            }
        }
    }
}
