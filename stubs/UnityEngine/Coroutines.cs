// Stand-in for Unity's coroutines and yield instructions (YieldInstruction, Coroutine, WaitForSeconds...), and MonoBehaviour.Invoke scheduling.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator Root;
        internal string MethodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Coroutines.Wait wait;
        internal int resumeFrame;
        internal float resumeTime;
        internal object waitFor;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    /// <summary>Runs coroutines: stepped after Update (frames, seconds, conditions), after FixedUpdate and at the end of the frame.</summary>
    internal static class Coroutines
    {
        internal enum Wait { NextFrame, Seconds, Fixed, EndOfFrame, Condition }
        static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, Root = routine, MethodName = methodName };
            co.stack.Push(routine);
            all.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in all.Where(c => c.owner == owner && !c.done && which(c)).ToList()) Finish(co);
        }
        internal static void StopAll(MonoBehaviour owner) { Stop(owner, c => true); }

        static void Finish(Coroutine co)
        {
            co.done = true;
            all.Remove(co);
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e, co.owner);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                co.waitFor = null;
                if (y is WaitForSeconds)
                {
                    co.wait = Wait.Seconds;
                    co.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
                    co.resumeFrame = Time.frameCount + 1;
                }
                else if (y is WaitForFixedUpdate) co.wait = Wait.Fixed;
                else if (y is WaitForEndOfFrame) { co.wait = Wait.EndOfFrame; co.resumeFrame = Time.frameCount; }
                else if (y is Coroutine || y is AsyncOperation || y is CustomYieldInstruction)
                {
                    co.wait = Wait.Condition;
                    co.waitFor = y;
                    co.resumeFrame = Time.frameCount + 1;
                    if (y is Coroutine && ((Coroutine)y).done) co.resumeFrame = Time.frameCount + 1;
                }
                else if (y is IEnumerator)
                {
                    co.stack.Push((IEnumerator)y);
                    continue;
                }
                else { co.wait = Wait.NextFrame; co.resumeFrame = Time.frameCount + 1; }
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case Wait.NextFrame: return Time.frameCount >= co.resumeFrame;
                case Wait.Seconds: return Time.frameCount >= co.resumeFrame && Time.time >= co.resumeTime - 1e-5f;
                case Wait.Condition:
                    if (Time.frameCount < co.resumeFrame) return false;
                    var c = co.waitFor as Coroutine;
                    if (c != null) return c.done;
                    var op = co.waitFor as AsyncOperation;
                    if (op != null) return op.isDone;
                    var cy = co.waitFor as CustomYieldInstruction;
                    return cy == null || !cy.keepWaiting;
                default: return false;
            }
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var co in all.ToList())
            {
                if (co.done || !ready(co)) continue;
                // A coroutine ends only if its object is inactive at the moment it would resume.
                // If the object is deactivated and reactivated in between, the coroutine carries
                // on. Unity stops an object's coroutines as soon as it is deactivated.
                if (co.owner == null || co.owner.destroyed || !co.owner.gameObjectInternal.activeInHierarchy) { Finish(co); continue; }
                Step(co);
            }
        }

        /// <summary>After Update: frames, seconds and conditions.</summary>
        internal static void Tick() { Resume(Ready); }
        internal static void TickFixed() { Resume(c => c.wait == Wait.Fixed); }
        internal static void TickEndOfFrame() { Resume(c => c.wait == Wait.EndOfFrame && Time.frameCount >= c.resumeFrame); }
        internal static void Reset() { all.Clear(); }
    }

    /// <summary>MonoBehaviour.Invoke / InvokeRepeating schedule, run after Update.</summary>
    internal static class Invokes
    {
        class Entry { public MonoBehaviour mb; public string method; public float at; public float rate; }
        static readonly List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour mb, string method, float delay, float rate)
        {
            entries.Add(new Entry { mb = mb, method = method, at = Time.time + Math.Max(0f, delay), rate = rate });
        }
        internal static void Cancel(MonoBehaviour mb, string method)
        {
            entries.RemoveAll(e => e.mb == mb && (method == null || e.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return entries.Any(e => e.mb == mb && (method == null || e.method == method));
        }
        internal static void Tick()
        {
            foreach (var e in entries.OrderBy(x => x.at).ToList())
            {
                if (!entries.Contains(e) || e.at > Time.time + 1e-5f) continue;
                if (e.mb.destroyed) { entries.Remove(e); continue; }
                if (e.rate >= 0f) e.at += Math.Max(e.rate, Time.fixedDeltaTime);
                else entries.Remove(e);
                if (e.mb.gameObjectInternal.activeInHierarchy || e.rate < 0f)
                    Messages.Call(e.mb, e.method);
            }
        }
        internal static void Reset() { entries.Clear(); }
    }
}
