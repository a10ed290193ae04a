// Stand-in for Unity's coroutine types (Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate).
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

    public sealed class Coroutine : YieldInstruction
    {
        internal const int UpdatePhase = 0, FixedPhase = 1, EndOfFramePhase = 2;
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        int phase;
        float resumeAt;
        int resumeFrame;
        Coroutine waitFor;

        internal void Wait(object y)
        {
            phase = UpdatePhase;
            resumeAt = 0f;
            waitFor = null;
            resumeFrame = Time.frameCount + 1;
            if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
            else if (y is WaitForEndOfFrame) { phase = EndOfFramePhase; resumeFrame = Time.frameCount; }
            else if (y is WaitForFixedUpdate) { phase = FixedPhase; resumeFrame = 0; }
            else if (y is Coroutine c && !c.done) waitFor = c;
        }

        internal bool Ready(int currentPhase)
        {
            if (currentPhase != phase || Time.frameCount < resumeFrame) return false;
            if (waitFor != null) return waitFor.done;
            return Time.time >= resumeAt - 1e-5f;
        }
    }
}
