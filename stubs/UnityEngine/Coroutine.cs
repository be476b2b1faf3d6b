// Stand-in for Unity's coroutine types: Coroutine and the yield instructions the game waits on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal bool Done;
        object _wait;
        int _waitFrame;
        float _resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Owner = owner;
            MethodName = methodName;
            Stack.Push(routine);
        }

        internal void WaitOn(object instruction)
        {
            _wait = instruction;
            _waitFrame = Time.frameCount;
            if (instruction is WaitForSeconds seconds)
                _resumeAt = Time.time + seconds.Seconds;
        }

        /// <summary>Whether the awaited instruction is over, in the fixed step or in the frame's update.</summary>
        internal bool Ready(bool fixedStep)
        {
            if (_wait is WaitForFixedUpdate)
                return fixedStep && Time.frameCount > _waitFrame;
            if (fixedStep || Time.frameCount <= _waitFrame)
                return false;
            switch (_wait)
            {
                case WaitForSeconds _:
                    return Time.time >= _resumeAt - 1e-4f;
                case Coroutine nested:
                    return nested.Done;
                default:
                    return true;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
