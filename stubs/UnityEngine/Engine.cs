// Stand-in for the Unity player loop: messages by name (Awake, OnEnable, Start, Update, OnGUI,
// OnDisable, OnDestroy), coroutines, deferred Destroy and the object registry (shared/ENGINE.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int resumeFrame;
        internal double resumeTime;
        internal Coroutine waitFor;
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object target, double time)> destroyQueue = new List<(Object, double)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int frame;
        internal static double time;

        internal static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            frame = 0;
            time = 0;
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                if (found != null) break;
            }
            return methods[(type, name, parameters)] = found;
        }

        internal static void Call(MonoBehaviour behaviour, string message, object argument = null, bool hasArgument = false)
        {
            var method = FindMethod(behaviour.GetType(), message, hasArgument ? 1 : 0);
            if (method == null) return;
            try
            {
                // The returned value is dropped, so a Start or other message declared as
                // IEnumerator runs only to its first yield, unlike Unity, which starts it as a
                // coroutine.
                method.Invoke(behaviour, hasArgument ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static IEnumerable<MonoBehaviour> Behaviours(GameObject root) =>
            root.transform.Walk().SelectMany(t => t.gameObject.components.OfType<MonoBehaviour>()).ToList();

        internal static void UpdateState(MonoBehaviour behaviour)
        {
            if (behaviour.destroyed) return;
            var active = behaviour.gameObject.activeInHierarchy;
            if (active && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            var shouldBeEnabled = active && behaviour.enabled && !behaviour.destroyed;
            if (shouldBeEnabled && !behaviour.onEnabled)
            {
                behaviour.onEnabled = true;
                Call(behaviour, "OnEnable");
            }
            else if (!shouldBeEnabled && behaviour.onEnabled)
            {
                behaviour.onEnabled = false;
                Call(behaviour, "OnDisable");
            }
        }

        internal static void HierarchyChanged(GameObject root)
        {
            foreach (var behaviour in Behaviours(root))
            {
                if (!behaviour.gameObject.activeInHierarchy) StopCoroutines(behaviour);
                UpdateState(behaviour);
            }
        }

        internal static void Added(Component component)
        {
            if (component is MonoBehaviour behaviour) UpdateState(behaviour);
        }

        internal static IEnumerable<T> FindObjectsOfType<T>() where T : Object =>
            objects.Where(o => !o.destroyed && o.activeInHierarchy)
                .SelectMany(o => o.components.Cast<Object>().Prepend(o)).OfType<T>();

        internal static void SendMessage(GameObject target, string message, object value)
        {
            foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToList())
            {
                // A target with no matching method is passed over silently here, unlike Unity's
                // default SendMessage, which logs an error when there is no receiver.
                Call(behaviour, message, value, FindMethod(behaviour.GetType(), message, 1) != null);
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (target is null) return;
            destroyQueue.Add((target, time + delay));
        }

        internal static void DestroyNow(Object target)
        {
            if (target is null || target.destroyed) return;
            if (target is Transform transform) target = transform.gameObject;
            if (target is GameObject go)
            {
                var all = go.transform.Walk().Select(t => t.gameObject).ToList();
                go.SetActive(false);
                foreach (var behaviour in all.SelectMany(o => o.components.OfType<MonoBehaviour>()))
                {
                    if (behaviour.awoken) Call(behaviour, "OnDestroy");
                }
                go.transform.SetParent(null, false);
                foreach (var o in all)
                {
                    foreach (var c in o.components) c.destroyed = true;
                    o.destroyed = true;
                    objects.Remove(o);
                }
                coroutines.RemoveAll(c => c.owner.destroyed);
            }
            else if (target is Component component)
            {
                if (component is MonoBehaviour behaviour)
                {
                    behaviour.enabled = false;
                    if (behaviour.awoken) Call(behaviour, "OnDestroy");
                    StopCoroutines(behaviour);
                }
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            else
            {
                target.destroyed = true;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                coroutine.done = true;
                return coroutine;
            }
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var coroutine in coroutines.Where(c => c.owner == (object)owner)) coroutine.done = true;
            coroutines.RemoveAll(c => c.done);
        }

        private static void Step(Coroutine coroutine)
        {
            coroutine.waitFor = null;
            while (!coroutine.done)
            {
                var top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                    coroutine.stack.Clear();
                }
                if (coroutine.done) break;
                if (!moved)
                {
                    if (coroutine.stack.Count > 0) coroutine.stack.Pop();
                    if (coroutine.stack.Count == 0) coroutine.done = true;
                    continue;
                }
                coroutine.resumeFrame = frame + 1;
                coroutine.resumeTime = 0;
                switch (top.Current)
                {
                    case IEnumerator nested:
                        coroutine.stack.Push(nested);
                        continue;
                    case WaitForSeconds wait:
                        coroutine.resumeTime = time + wait.seconds;
                        break;
                    case Coroutine other:
                        coroutine.waitFor = other;
                        break;
                }
                return;
            }
            coroutines.Remove(coroutine);
        }

        /// <summary>
        /// Each frame sends only Start, Update and OnGUI, unlike Unity, whose player loop also
        /// sends FixedUpdate, LateUpdate and other messages.
        /// </summary>
        internal static void Frame()
        {
            frame++;
            // Game time moves by the fixed deltaTime each frame, so WaitForSeconds(1) resumes
            // after 60 frames, unlike Unity, where it depends on real frame lengths.
            time += Time.deltaTime;
            GUI.BeginFrame();
            var behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                if (!behaviour.isActiveAndEnabled || behaviour.started) continue;
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours)
            {
                if (behaviour.isActiveAndEnabled && behaviour.started && !behaviour.destroyed) Call(behaviour, "Update");
            }
            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.done || coroutine.resumeFrame > frame || time + 1e-6 < coroutine.resumeTime) continue;
                if (coroutine.waitFor != null && !coroutine.waitFor.done) continue;
                Step(coroutine);
            }
            // OnGUI is called once per frame here, unlike Unity, which calls it once for each GUI
            // event, usually several times a frame.
            foreach (var behaviour in behaviours)
            {
                if (behaviour.isActiveAndEnabled && behaviour.started && !behaviour.destroyed) Call(behaviour, "OnGUI");
            }
            GUI.EndFrame();
            var due = destroyQueue.Where(d => d.time <= time + 1e-6).ToList();
            destroyQueue.RemoveAll(d => d.time <= time + 1e-6);
            foreach (var (target, _) in due) DestroyNow(target);
        }
    }
}
