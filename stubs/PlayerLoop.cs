// Stand-in for Unity written for this project, not Unity's code: the frame loop that calls the
// scripts' messages in Unity's order, and the calls that the host (example/, tests/) uses to run it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cinemachine;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool building;
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public double time;
        }

        /// <summary>Destroys every object and clears time, input and physics settings: a new run.</summary>
        public static void Reset()
        {
            foreach (var o in objects) MarkDestroyed(o);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            Physics2D.Reset();
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            Application.quitRequested = false;
        }

        /// <summary>Marks an object and its children as a prefab: not part of the scene, only copied.</summary>
        public static void MakePrefab(GameObject prefab)
        {
            prefab.isPrefab = true;
            foreach (var child in prefab.transform.children) MakePrefab(child.gameObject);
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void RunFrame()
        {
            Time.BeginFrame();

            // Start of new scripts, also of those that other Starts create.
            for (bool any = true; any;)
            {
                any = false;
                foreach (var mb in Running(false).Where(m => !m.started))
                {
                    mb.started = true;
                    any = true;
                    Call(mb, "Start");
                }
            }

            // FixedUpdate runs exactly once a frame and physics steps by the frame's delta, unlike
            // Unity, which runs FixedUpdate zero or more times on a fixed timestep.
            foreach (var mb in Running()) Call(mb, "FixedUpdate");
            Physics2D.Step(Time.deltaTime);
            // No LateUpdate follows Update in this loop, unlike Unity.
            foreach (var mb in Running()) Call(mb, "Update");

            foreach (var c in coroutines.ToList())
            {
                if (c.finished) continue;
                if (c.stopped || !Alive(c.owner)) { c.finished = true; continue; }
                if (c.lastFrame != Time.frameCount && c.Ready()) Protect(c.Advance);
            }
            coroutines.RemoveAll(c => c.finished);
            foreach (var inv in invokes.Where(i => i.time <= Time.timeValue + 1e-6).OrderBy(i => i.time).ToList())
            {
                invokes.Remove(inv);
                if (Alive(inv.owner)) Call(inv.owner, inv.method);
            }

            foreach (var a in Live<Animator>()) a.Step(Time.deltaTime);
            CinemachineVirtualCamera.FollowTargets();
            Renderer.CheckVisibility();

            EndOfFrameDestroy();
            SceneManager.LoadPending();
            Input.EndFrame();
        }

        internal static void EndOfFrameDestroy()
        {
            foreach (var o in destroyQueue.ToList()) MarkDestroyed(o);
            destroyQueue.Clear();
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.owner.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        internal static bool Alive(Component c) => !c.destroyed && !c.owner.isPrefab && c.owner.activeInHierarchy;

        internal static IEnumerable<T> Live<T>() where T : Component =>
            GameObject.Live.SelectMany(o => o.components.OfType<T>()).ToList();

        private static List<MonoBehaviour> Running(bool onlyStarted = true) =>
            behaviours.Where(b => Alive(b) && b.enabled && b.awoken && (b.started || !onlyStarted)).ToList();

        internal static void AwakeTree(GameObject root)
        {
            if (root.isPrefab || !root.activeInHierarchy) return;
            foreach (var mb in root.components.OfType<MonoBehaviour>().ToList().Where(m => !m.awoken))
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            foreach (var child in root.transform.children.ToList()) AwakeTree(child.gameObject);
        }

        internal static void AwakeAll()
        {
            foreach (var o in objects.Where(o => o.transform.parent == null).ToList()) AwakeTree(o);
        }

        /// <summary>
        /// No OnDestroy is sent to destroyed scripts here, unlike Unity.
        /// </summary>
        private static void MarkDestroyed(Object o)
        {
            if (o is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) MarkDestroyed(child.gameObject);
                foreach (var c in go.components) c.destroyed = true;
                go.transform.parentValue?.children.Remove(go.transform);
            }
            else if (o is Component c) c.owner.components.Remove(c);
            o.destroyed = true;
        }

        internal static MethodInfo FindMethod(Type type, string name, int arguments)
        {
            if (methods.TryGetValue((type, name, arguments), out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == arguments)
                    ?? t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0);
            return methods[(type, name, arguments)] = found;
        }

        /// <summary>Calls a message on a script, if its class has it; an exception is logged, as Unity does.</summary>
        internal static bool Call(MonoBehaviour mb, string name, params object[] args)
        {
            var method = FindMethod(mb.GetType(), name, args.Length);
            if (method == null) return false;
            Protect(() => method.Invoke(mb, method.GetParameters().Length == 0 ? null : args));
            return true;
        }

        private static void Protect(Action action)
        {
            try { action(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Copies an object with its children and components; references into its own hierarchy point at the copies.</summary>
        internal static GameObject Clone(GameObject source, Vector3 position, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy = CloneTree(source, null, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            building = wasBuilding;
            copy.transform.local = position;
            if (!building) AwakeTree(copy);
            return copy;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelfValue = source.activeSelfValue };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.parentValue = parent;
            parent?.children.Add(copy.transform);
            copy.transform.local = source.transform.local;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Where(c => !(c is Transform)))
                map[c] = copy.AddComponent(c.GetType());
            foreach (var child in source.transform.children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>
        /// Every instance field that is neither NonSerialized nor readonly is copied, private ones
        /// included; lists and other class instances stay shared with the original, and only direct
        /// or array references into the copied hierarchy are remapped. Unity copies just serialized
        /// fields (public or SerializeField) and duplicates their contents.
        /// </summary>
        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(flags).Where(f => !f.IsNotSerialized && !f.IsInitOnly))
                    f.SetValue(copy, Remap(f.GetValue(source), map));
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var mapped)) return mapped;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }
}
