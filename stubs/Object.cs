// Stand-in for Unity written for this project, not Unity's code: objects, components, transforms
// and scripts, with the lifetime rules that the scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o == null);

        public static void Destroy(Object o)
        {
            if (o != null) PlayerLoop.destroyQueue.Add(o);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        /// <summary>
        /// The rotation argument is ignored here, unlike Unity, which gives the copy that rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            PlayerLoop.Clone(source, position, out Dictionary<Object, Object> map);
            return (T)map[original];
        }

        public static T[] FindObjectsOfType<T>() where T : Component => PlayerLoop.Live<T>().ToArray();

        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfValue = true, keptOnLoad, isPrefab;
        private readonly Transform transformValue;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transformValue = new Transform { owner = this };
            components.Add(transformValue);
            PlayerLoop.objects.Add(this);
        }

        public Transform transform => transformValue;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy =>
            !destroyed && activeSelfValue && (transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Activating a tree awakes its scripts that are not yet awoken, but activating or
        /// deactivating sends no OnEnable or OnDisable here, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelfValue = value;
            if (value && !PlayerLoop.building) PlayerLoop.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour mb) PlayerLoop.behaviours.Add(mb);
            if (!PlayerLoop.building && activeInHierarchy) PlayerLoop.AwakeTree(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
                received |= PlayerLoop.Call(mb, methodName, value == null ? new object[0] : new[] { value });
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal static IEnumerable<GameObject> Live =>
            PlayerLoop.objects.Where(o => !o.isPrefab && o.activeInHierarchy);

        /// <summary>
        /// Only a whole name matches here, unlike Unity, which also accepts a path such as
        /// "parent/child".
        /// </summary>
        public static GameObject Find(string name) => Live.FirstOrDefault(o => o.name == name);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that is not defined gives null here, or an empty array from the call below, unlike
        /// Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Live.FirstOrDefault(o => o.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Live.Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public override string name { get => owner.name; set => owner.name = value; }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public void SendMessage(string methodName) => owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            PlayerLoop.coroutines.Add(c);
            c.Advance();
            return c;
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = PlayerLoop.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            return StartCoroutine((IEnumerator)method.Invoke(this, value == null ? null : new[] { value }));
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null) coroutine.stopped = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in PlayerLoop.coroutines.Where(c => c.owner == (object)this)) c.stopped = true;
        }

        public void Invoke(string methodName, float time) =>
            PlayerLoop.invokes.Add(new PlayerLoop.PendingInvoke { owner = this, method = methodName, time = Time.timeValue + time });
    }

    public class Transform : Component
    {
        [NonSerialized] internal Vector3 local;
        [NonSerialized] internal Transform parentValue;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = Vector3.one;

        public Vector3 localPosition { get => local; set => local = value; }
        public Vector3 lossyScale => parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale);
        public Transform root => parentValue == null ? this : parentValue.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// World position is the parent's position plus the local position scaled by the parent's
        /// lossy scale, with no rotation anywhere, unlike Unity, which also applies the parents'
        /// rotations.
        /// </summary>
        public Vector3 position
        {
            get => parentValue == null ? local : parentValue.position + Vector3.Scale(parentValue.lossyScale, local);
            set
            {
                if (parentValue == null) { local = value; return; }
                Vector3 s = parentValue.lossyScale, d = value - parentValue.position;
                local = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public Transform parent
        {
            get => parentValue;
            set
            {
                Vector3 world = position;
                parentValue?.children.Remove(this);
                parentValue = value;
                value?.children.Add(this);
                position = world;
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool stopped, finished;
        internal object waiting;
        internal double resumeAt;
        internal int lastFrame = -1;

        internal void Advance()
        {
            lastFrame = Time.frameCount;
            if (stopped || !routine.MoveNext()) { finished = true; return; }
            waiting = routine.Current;
            if (waiting is WaitForSeconds w) resumeAt = Time.timeValue + w.seconds;
        }

        /// <summary>
        /// Any other yielded value, a Coroutine included, resumes on the next frame here, unlike
        /// Unity, which waits for a yielded coroutine to finish.
        /// </summary>
        internal bool Ready() => waiting switch
        {
            WaitForSeconds _ => Time.timeValue >= resumeAt - 1e-6,
            WaitUntil u => u.predicate(),
            _ => true
        };
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
}
