// Stand-in for the Unity engine's player loop. Frame and Clear are stand-in-only calls for the
// host's part (the start and the tests); the rest is the lifecycle that Unity runs by itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
            public float repeat;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float _fixedTime;

        /// <summary>Runs one frame of the given length: Start, FixedUpdate, Update, coroutines, invokes, destroys.</summary>
        public static void Frame(float deltaTime)
        {
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += deltaTime;
            Time.frameCount++;

            List<Behaviour> unstarted;
            while ((unstarted = Running().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (var b in unstarted)
                {
                    b.started = true;
                    // A Start that returns IEnumerator is only called here, and the routine it
                    // returns is dropped, whereas Unity runs such a Start as a coroutine.
                    Call(b, "Start");
                }
            }
            while (_fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                _fixedTime += Time.fixedDeltaTime;
                foreach (var b in Running().Where(b => b.started)) Call(b, "FixedUpdate");
            }
            foreach (var b in Running().Where(b => b.started)) Call(b, "Update");
            foreach (var c in coroutines.ToArray())
            {
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (!c.Waiting()) c.Advance();
            }
            Invocation due;
            while ((due = invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).FirstOrDefault()) != null)
            {
                if (due.repeat > 0) due.at += due.repeat;
                else invokes.Remove(due);
                Call(due.owner, due.method);
            }
            Input.mouseButtonPressed = false;
            foreach (var obj in pendingDestroys.ToArray()) DestroyNow(obj);
            pendingDestroys.Clear();
        }

        /// <summary>Destroys every object at once and resets time, so a new scene starts from nothing.</summary>
        public static void Clear()
        {
            foreach (var root in roots.ToArray()) DestroyNow(root);
            roots.Clear();
            pendingDestroys.Clear();
            invokes.Clear();
            coroutines.Clear();
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = _fixedTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            Input.mousePosition = Vector3.zero;
            Input.mouseButtonPressed = false;
            Physics2D.alwaysShowColliders = false;
        }

        internal static IEnumerable<GameObject> Tree(GameObject root, bool includeInactive)
        {
            if (!includeInactive && !root.activeInHierarchy) yield break;
            yield return root;
            foreach (var child in root.transform.children.ToArray())
            {
                foreach (var go in Tree(child.gameObject, includeInactive)) yield return go;
            }
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            return roots.ToArray().SelectMany(r => Tree(r, false));
        }

        static IEnumerable<Behaviour> Running()
        {
            return ActiveObjects().SelectMany(go => go.components.OfType<Behaviour>()).Where(b => b.enabled).ToList();
        }

        /// <summary>Calls a lifecycle or message method by name, public or not, the most derived one.</summary>
        internal static object Call(Component target, string name)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var type = target.GetType(); type != null && method == null; type = type.BaseType)
                {
                    method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[key] = method;
            }
            if (method == null || target.destroyed) return null;
            try
            {
                return method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + target.GetType().Name + "." + name + ")\n" + e.InnerException.StackTrace);
                return null;
            }
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
        }

        internal static void Activate(GameObject go, bool root)
        {
            if (!root && !go.activeSelf) return;
            foreach (var c in go.components.ToArray())
            {
                if (go.activeInHierarchy) Wake(c);
            }
            foreach (var child in go.transform.children.ToArray()) Activate(child.gameObject, false);
        }

        internal static void Deactivate(GameObject go, bool root)
        {
            if (!root && !go.activeSelf) return;
            foreach (var c in go.components.ToArray())
            {
                StopCoroutines(c);
                if (c is Behaviour b && b.enabled && b.awoken) Call(c, "OnDisable");
            }
            foreach (var child in go.transform.children.ToArray()) Deactivate(child.gameObject, false);
        }

        internal static void StopCoroutines(Component owner)
        {
            coroutines.RemoveAll(c => c.owner == (object)owner);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go, true);
                go.activeSelf = false;
                foreach (var c in go.components.ToArray()) DestroyNow(c);
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                go.transform.SetParent(null, false);
                roots.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enabled && b.awoken && c.gameObject.activeInHierarchy)
                {
                    Call(c, "OnDisable");
                }
                if (c.awoken) Call(c, "OnDestroy");
                StopCoroutines(c);
                invokes.RemoveAll(i => i.owner == (object)c);
                // Destroying a Transform on its own marks it destroyed but leaves it as the
                // object's first component. Unity refuses to destroy a Transform and logs an error
                // instead.
                if (!(c is Transform)) c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }
    }
}
