// Stand-in for UnityEngine.Behaviour, MonoBehaviour (coroutines, Invoke), ScriptableObject and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabled0 = true;
        internal bool awoken, enabledState, started;

        public bool enabled
        {
            get => enabled0;
            set
            {
                if (enabled0 == value) return;
                enabled0 = value;
                if (go == null || !go.live || destroyed || !go.activeInHierarchy) return;
                if (value && awoken && !enabledState) { enabledState = true; Messages.Call(this, "OnEnable"); }
                else if (!value && enabledState) { enabledState = false; Messages.Call(this, "OnDisable"); }
            }
        }
        public bool isActiveAndEnabled => enabledState;
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; } = true;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (go == null || !go.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, null);
            EngineHost.coroutines.Add(c);
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Methods(GetType(), methodName).FirstOrDefault(x => typeof(IEnumerator).IsAssignableFrom(x.ReturnType));
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var c = StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null));
            if (c != null) c.methodName = methodName;
            return c;
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
        public void StopCoroutine(IEnumerator routine) => StopWhere(c => c.root == routine);
        public void StopCoroutine(Coroutine routine) => StopWhere(c => c == routine);
        public void StopCoroutine(string methodName) => StopWhere(c => c.methodName == methodName);
        public void StopAllCoroutines() => StopWhere(c => true);
        void StopWhere(Func<Coroutine, bool> which)
        {
            foreach (var c in EngineHost.coroutines.ToArray()) if (c.owner == this && which(c)) c.Stop();
        }

        public void Invoke(string methodName, float time) => EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate });
        public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        public bool IsInvoking() => EngineHost.invokes.Any(i => i.owner == this);
        public bool IsInvoking(string methodName) => EngineHost.invokes.Any(i => i.owner == this && i.method == methodName);
    }

    public class ScriptableObject : Object
    {
        internal void Created()
        {
            EngineHost.scriptables.Add(this);
            CallMessage("Awake");
            CallMessage("OnEnable");
        }
        internal void CallMessage(string msg)
        {
            var m = Messages.Methods(GetType(), msg).FirstOrDefault(x => x.GetParameters().Length == 0);
            try { m?.Invoke(this, null); }
            catch (System.Reflection.TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
        }
        public static ScriptableObject CreateInstance(string className) =>
            CreateInstance(Prefab.FindType(className) ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return Type.EmptyTypes; } })
                .FirstOrDefault(t => t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t)));
        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            so.Created();
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public class YieldInstruction { }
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
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> done = () => true;
        public bool isDone => done();
        /// <summary>
        /// Jumps straight from 0 to 1 when done, whereas Unity reports intermediate progress while
        /// loading.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    /// A running coroutine: a stack of nested enumerators and what the top one waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitFor;
        float resumeAt;
        int steppedFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner; root = routine; this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop() { done = true; stack.Clear(); EngineHost.coroutines.Remove(this); }

        internal bool Ready(bool endOfFrame)
        {
            if (done || steppedFrame == Time.frameCount && !(waitFor is WaitForEndOfFrame)) return false;
            switch (waitFor)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= resumeAt;
                case Coroutine c: return c.done;
                case WWW w: return w.isDone;
                case AsyncOperation a: return a.isDone;
                // A null yield, a WaitForFixedUpdate and any other value not listed above all
                // resume on the next regular step. Unity instead resumes WaitForFixedUpdate after
                // the physics step.
                default: return !endOfFrame;
            }
        }

        internal void Step()
        {
            steppedFrame = Time.frameCount;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
                if (done) return;
                if (!moved) { stack.Pop(); continue; }
                var cur = top.Current;
                if (cur is IEnumerator nested) { stack.Push(nested); continue; }
                waitFor = cur;
                if (cur is WaitForSeconds ws) resumeAt = Time.time + ws.seconds;
                return;
            }
            done = true;
            EngineHost.coroutines.Remove(this);
        }
    }
}
