// Stand-in for the engine's MonoBehaviour and coroutines: StartCoroutine runs to the first yield at
// once; yield null waits a frame, WaitForSeconds waits scaled time, WaitForEndOfFrame the frame's end
// and a Coroutine until it ends. Coroutines stop when their object goes inactive or is destroyed.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine };
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because " + name + " is inactive!");
                c.done = true;
                return c;
            }
            routines.Add(c);
            c.Step();
            return c;
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.Method(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }

        public static void print(object message) { Debug.Log(message); }

        internal override void OnCloned()
        {
            awoken = started = false;
            routines = new List<Coroutine>();
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal bool done;
        object waitFor;
        Coroutine waiter;
        double until;
        int stepFrame;

        internal bool Ready(bool endOfFrame)
        {
            if (waitFor is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Engine.frame <= stepFrame) return false;
            if (waitFor is WaitForSeconds) return Time.timeD + 1e-6 >= until;
            return !(waitFor is Coroutine);
        }

        // A coroutine that waits for another resumes as soon as that one ends.
        internal void Step()
        {
            stepFrame = Engine.frame;
            do
            {
                if (!routine.MoveNext())
                {
                    done = true;
                    if (waiter != null && !waiter.done) waiter.Step();
                    return;
                }
                waitFor = routine.Current;
            }
            while (waitFor is Coroutine c && c.done);
            if (waitFor is Coroutine inner) inner.waiter = this;
            if (waitFor is WaitForSeconds w) until = Time.timeD + w.seconds;
        }
    }
}
