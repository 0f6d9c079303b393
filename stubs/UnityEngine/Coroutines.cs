// Stand-in for the Unity engine (UnityEngine): coroutines and what they wait on (YieldInstruction, WaitForSeconds,
// WaitForEndOfFrame, WWW).
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A web request; this stand-in makes only finished ones (no network).
    public class WWW
    {
        public string error;
        public bool isDone;
        public string text;

        internal WWW(string text, string error)
        {
            this.text = text;
            this.error = error;
            isDone = true;
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal bool done;
        private object waitingOn;
        private int waitFrame;
        private double resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool atEndOfFrame
        {
            get { return waitingOn is WaitForEndOfFrame; }
        }

        // Whether it goes on in this frame's coroutine pass: never in the frame it yielded in.
        internal bool Ready()
        {
            if (atEndOfFrame || waitFrame >= Time.frameCount) return false;
            if (waitingOn is WaitForSeconds) return Time.now >= resumeAt - 1e-6;
            if (waitingOn is Coroutine c) return c.done;
            if (waitingOn is WWW w) return w.isDone;
            return true;
        }

        // Runs the routine up to its next yield; what it throws is logged and ends it.
        internal void Step()
        {
            bool more;
            try {
                more = routine.MoveNext();
            } catch (Exception e) {
                Debug.LogException(e);
                more = false;
            }
            if (done) return;
            if (!more) {
                Stop();
                return;
            }
            waitingOn = routine.Current;
            waitFrame = Time.frameCount;
            if (waitingOn is WaitForSeconds w) resumeAt = Time.now + w.seconds;
        }

        internal void Stop()
        {
            done = true;
            Engine.coroutines.Remove(this);
        }
    }
}
