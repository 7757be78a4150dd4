// Stand-in for Unity's engine API (UnityEngine): just enough of it for the mod and the game stand-in to run
// headless; not the engine. Frames (stand-in only) steps frames: Start, FixedUpdate, Update, coroutines,
// LateUpdate, then the destroys of that frame, on active and enabled components in creation order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal string objName = "";
        internal bool destroyed;
        private static readonly List<Object> doomed = new List<Object>();
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        public HideFlags hideFlags { get; set; }

        public string name
        {
            get { return this is Component c ? c.go.objName : objName; }
            set { if (this is Component c) c.go.objName = value; else objName = value; }
        }

        // A component dies with its GameObject; one never attached to a GameObject is no engine object.
        internal bool Alive => !destroyed && !(this is Component c && (c.go is null || c.go.destroyed));

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.Alive, bNull = b is null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// This does nothing in this stub, which has no scenes to load. In Unity it keeps the
        /// object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>Destroyed at the end of the frame: OnDisable, OnDestroy, then it reads as null.</summary>
        public static void Destroy(Object obj)
        {
            if (!(obj is null) && !obj.destroyed && !doomed.Exists(o => ReferenceEquals(o, obj)))
                doomed.Add(obj);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Copy(original, false, Vector3.zero, Quaternion.identity);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Copy(original, true, position, rotation);

        /// <summary>The active components of that type on every active object.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component
            => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();

        internal static void FlushDestroys()
        {
            for (int i = 0; i < doomed.Count; i++)
                Kill(doomed[i]);
            doomed.Clear();
        }

        private static void Kill(Object obj)
        {
            // A Transform is skipped silently here, whereas Unity refuses to destroy a Transform
            // component and logs an error.
            if (obj.destroyed || obj is Transform)
                return;
            if (obj is GameObject go)
            {
                List<GameObject> objs = go.Hierarchy(true);
                objs.ForEach(o => Array.ForEach(o.Behaviours(), mb => mb.EngineSleep(true)));
                objs.ForEach(o => Array.ForEach(o.Behaviours(), mb => { if (mb.awoken) mb.EngineSend(MonoBehaviour.MsgOnDestroy); }));
                foreach (GameObject o in objs)
                {
                    RemoveRef(GameObject.all, o);
                    o.destroyed = true;
                    o.comps.ForEach(c => c.destroyed = true);
                }
                go.transform.Detach();
                return;
            }
            if (obj is MonoBehaviour behaviour)
            {
                behaviour.EngineSleep(true);
                if (behaviour.awoken)
                    behaviour.EngineSend(MonoBehaviour.MsgOnDestroy);
            }
            if (obj is Component component && !(component.go is null))
                RemoveRef(component.go.comps, component);
            obj.destroyed = true;
        }

        // By reference: a dead Object equals every other dead one.
        internal static void RemoveRef<T>(List<T> list, T item) where T : Object
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0)
                list.RemoveAt(i);
        }

        // Copies the GameObject with its children and components; references into the copied hierarchy are
        // remapped to the copies, everything else is shared. Awake and OnEnable run on the active copies.
        private static Object Copy(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject root = original as GameObject ?? (original as Component)?.go;
            if (root is null)
            {
                Object plain = (Object)original.MemberwiseClone();
                plain.objName = original.objName + "(Clone)";
                plain.destroyed = false;
                return plain;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> objs = root.Hierarchy(true);
            foreach (GameObject go in objs)
            {
                var copy = new GameObject(go.objName, go.activeSelf, go.hideFlags);
                map[go] = copy;
                foreach (Component c in go.comps)
                {
                    // Every field is copied, and references to anything but engine Objects stay
                    // shared with the original, such as a list of plain values or a serializable
                    // class. Unity's Instantiate copies through serialization instead, so
                    // serialized data gets its own copy and non-serialized fields start at their
                    // defaults.
                    var cc = (Component)c.MemberwiseClone();
                    cc.go = copy;
                    cc.destroyed = false;
                    (cc as MonoBehaviour)?.EngineFresh();
                    copy.comps.Add(cc);
                    map[c] = cc;
                }
                copy.transform = (Transform)map[go.transform];
            }
            foreach (object value in map.Values)
                if (value is Component)
                    Remap(value, map);
            var newRoot = (GameObject)map[root];
            newRoot.objName += "(Clone)";
            newRoot.transform.parentT = null;
            newRoot.transform.localPosition = place ? position : root.transform.position;
            newRoot.transform.localRotation = place ? rotation : root.transform.rotation;
            objs.ForEach(go => ((GameObject)map[go]).Activate());
            return (Object)map[original];
        }

        private static void Remap(object target, Dictionary<object, object> map)
        {
            if (!fieldCache.TryGetValue(target.GetType(), out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = target.GetType(); t != null; t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                fieldCache[target.GetType()] = fields = list.ToArray();
            }
            foreach (FieldInfo f in fields)
            {
                object v = f.GetValue(target);
                Type vt = v?.GetType();
                if (v is Object && map.TryGetValue(v, out object mapped))
                {
                    f.SetValue(target, mapped);
                }
                else if (v is Array array && typeof(Object).IsAssignableFrom(vt.GetElementType()))
                {
                    var copy = (Array)array.Clone();
                    for (int i = 0; i < copy.Length; i++)
                        if (copy.GetValue(i) is object e && map.TryGetValue(e, out object m))
                            copy.SetValue(m, i);
                    f.SetValue(target, copy);
                }
                else if (v is IList list && vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)
                    && typeof(Object).IsAssignableFrom(vt.GetGenericArguments()[0]))
                {
                    var copy = (IList)Activator.CreateInstance(vt);
                    foreach (object e in list)
                        copy.Add(e != null && map.TryGetValue(e, out object m) ? m : e);
                    f.SetValue(target, copy);
                }
            }
        }
    }

    [Flags]
    public enum HideFlags
    {
        HideAndDontSave = 61,
    }

    public sealed class GameObject : Object
    {
        // Every live GameObject in creation order: the order the frames update them in.
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> comps = new List<Component>();
        private bool active = true;

        public GameObject(string name, params Type[] components)
        {
            objName = name;
            all.Add(this);
            Type transformType = Array.Find(components, t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            transform = (Transform)Activator.CreateInstance(transformType, true);
            transform.go = this;
            comps.Add(transform);
            foreach (Type t in components)
                AddComponent(t);
        }

        internal GameObject(string name, bool active, HideFlags flags)
        {
            objName = name;
            this.active = active;
            hideFlags = flags;
            all.Add(this);
        }

        public Transform transform { get; internal set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT is null || transform.parentT.go.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Awake (and OnEnable) run at once when the object is active in the hierarchy.</summary>
        public Component AddComponent(Type componentType)
        {
            // Asking for a RectTransform on an object whose transform is a plain Transform returns
            // that Transform, so AddComponent<RectTransform>() fails its cast here. Unity instead
            // replaces the Transform with a RectTransform.
            if (typeof(Transform).IsAssignableFrom(componentType))
                return transform;
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            comps.Add(c);
            if (activeInHierarchy && c is MonoBehaviour mb)
                mb.EngineWake();
            return c;
        }

        public void SetActive(bool value)
        {
            if (active != value)
                Transition(() => active = value);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps)
                if (c is T found)
                    return found;
            return default;
        }

        public T[] GetComponents<T>() => comps.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default;
        }

        /// <summary>This object and its descendants, depth first; inactive ones only with includeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            foreach (GameObject go in Hierarchy(includeInactive))
                found.AddRange(go.GetComponents<T>());
            return found.ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transform; !(t is null); t = t.parentT)
            {
                T found = includeInactive || t.go.activeInHierarchy ? t.go.GetComponent<T>() : default;
                if (found != null)
                    return found;
            }
            return default;
        }

        internal List<GameObject> Hierarchy(bool includeInactive)
        {
            var list = new List<GameObject>();
            Collect(list, includeInactive);
            return list;
        }

        private void Collect(List<GameObject> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            list.Add(this);
            foreach (Transform child in transform.kids)
                child.go.Collect(list, includeInactive);
        }

        internal MonoBehaviour[] Behaviours() => GetComponents<MonoBehaviour>();

        // Runs a change of activeSelf or parent, then wakes what became active and puts to sleep what didn't stay.
        internal void Transition(Action change)
        {
            List<GameObject> objs = Hierarchy(true);
            bool[] before = objs.ConvertAll(o => o.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < objs.Count; i++)
            {
                bool now = objs[i].activeInHierarchy;
                if (now && !before[i])
                    objs[i].Activate();
                else if (!now && before[i])
                    Array.ForEach(objs[i].Behaviours(), mb => mb.EngineSleep(true));
            }
        }

        internal void Activate()
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.destroyed && activeInHierarchy)
                    mb.EngineWake();
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        private bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                on = value;
                if (this is MonoBehaviour mb && !value)
                    mb.EngineSleep(false);
                else if (this is MonoBehaviour woken && !(go is null) && go.activeInHierarchy)
                    woken.EngineWake();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal const int MsgAwake = 0, MsgOnEnable = 1, MsgStart = 2, MsgFixedUpdate = 3, MsgUpdate = 4,
            MsgLateUpdate = 5, MsgOnDisable = 6, MsgOnDestroy = 7;
        private static readonly string[] messages = { "Awake", "OnEnable", "Start", "FixedUpdate", "Update", "LateUpdate", "OnDisable", "OnDestroy" };
        private static readonly Dictionary<Type, MethodInfo[]> lookup = new Dictionary<Type, MethodInfo[]>();
        internal bool awoken, started, onEnabled;
        internal List<Coroutine> routines = new List<Coroutine>();

        /// <summary>Runs the routine up to its first yield now; it goes on after Update each frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(routine);
            routines.Add(c);
            c.Advance();
            return c;
        }

        public void StopAllCoroutines()
        {
            routines.ForEach(c => c.done = true);
            routines = new List<Coroutine>();
        }

        internal void EngineRunRoutines()
        {
            foreach (Coroutine c in routines.ToArray())
                if (c.Ready)
                    c.Advance();
            routines.RemoveAll(c => c.done);
        }

        internal void EngineFresh()
        {
            awoken = started = onEnabled = false;
            routines = new List<Coroutine>();
        }

        internal void EngineWake()
        {
            if (!awoken)
            {
                awoken = true;
                EngineSend(MsgAwake);
            }
            if (enabled && !onEnabled && !destroyed && go.activeInHierarchy)
            {
                onEnabled = true;
                EngineSend(MsgOnEnable);
            }
        }

        internal void EngineSleep(bool stopRoutines)
        {
            if (onEnabled)
            {
                onEnabled = false;
                EngineSend(MsgOnDisable);
            }
            if (stopRoutines)
                StopAllCoroutines();
        }

        // Unity calls the most derived method of a message's name, of any access level; an IEnumerator one
        // (Start) runs as a coroutine. An exception is logged, as Unity does, and the frame goes on.
        internal void EngineSend(int message)
        {
            if (!lookup.TryGetValue(GetType(), out MethodInfo[] found))
            {
                found = new MethodInfo[messages.Length];
                for (int i = 0; i < messages.Length; i++)
                {
                    for (Type t = GetType(); t != typeof(MonoBehaviour) && found[i] == null; t = t.BaseType)
                        found[i] = t.GetMethod(messages[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                            null, Type.EmptyTypes, null);
                }
                lookup[GetType()] = found;
            }
            try
            {
                // Any message that returns an IEnumerator is started as a coroutine here, while
                // Unity accepts this only for some messages such as Start and refuses a coroutine
                // Update.
                if (found[message]?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null) is IEnumerator routine)
                    StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        private float wakeAt;
        private Coroutine waitFor;
        private int frame;

        internal Coroutine(IEnumerator routine) => stack.Push(routine);

        internal bool Ready => !done && frame != Time.frameCount && Time.time >= wakeAt - 0.0001f && (waitFor == null || waitFor.done);

        // Steps to the next yield; a yielded IEnumerator runs nested, a yielded Coroutine is waited for.
        internal void Advance()
        {
            frame = Time.frameCount;
            try
            {
                while (!done && stack.Count > 0)
                {
                    IEnumerator top = stack.Peek();
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                    if (top.Current is IEnumerator inner)
                    {
                        stack.Push(inner);
                        continue;
                    }
                    wakeAt = top.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
                    waitFor = top.Current as Coroutine;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            done = true;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 0.02 s here, fixedDeltaTime can't be set, and FixedUpdate runs
        /// once per frame. In Unity, deltaTime varies from frame to frame and FixedUpdate may run
        /// zero or several times in one.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>Stand-in only: the host's frame loop. One frame is 0.02 s.</summary>
    public static class Frames
    {
        public static void Step()
        {
            Time.frameCount++;
            Time.time = (float)(Time.frameCount * 0.02);
            Phase(MonoBehaviour.MsgStart);
            Phase(MonoBehaviour.MsgFixedUpdate);
            Phase(MonoBehaviour.MsgUpdate);
            Phase(-1);
            Phase(MonoBehaviour.MsgLateUpdate);
            Object.FlushDestroys();
        }

        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 0.0001f)
                Step();
        }

        /// <summary>Steps until done() holds; false if maxSeconds passed first.</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            float end = Time.time + maxSeconds;
            while (!done())
            {
                if (Time.time >= end - 0.0001f)
                    return false;
                Step();
            }
            return true;
        }

        // Message -1 runs the coroutines, which go on while their behaviour is disabled.
        private static void Phase(int message)
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                foreach (MonoBehaviour mb in go.activeInHierarchy ? go.Behaviours() : Array.Empty<MonoBehaviour>())
                {
                    if (mb.destroyed || !go.activeInHierarchy)
                        continue;
                    if (message < 0)
                    {
                        mb.EngineRunRoutines();
                    }
                    else if (mb.onEnabled && message == MonoBehaviour.MsgStart && !mb.started)
                    {
                        mb.started = true;
                        mb.EngineSend(message);
                    }
                    else if (mb.onEnabled && message != MonoBehaviour.MsgStart && mb.started)
                    {
                        mb.EngineSend(message);
                    }
                }
            }
        }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> kids = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return parentT is null ? localPosition : parentT.ToWorld(localPosition); }
            set { localPosition = parentT is null ? value : parentT.ToLocal(value); }
        }

        public Quaternion rotation
        {
            get { return parentT is null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            go.Transition(() =>
            {
                Detach();
                parentT = parent;
                parent?.kids.Add(this);
            });
            // Only position and rotation are restored; localScale is kept, so a parent scaled
            // other than one changes the world scale. Unity also adjusts the scale to keep it the
            // same in world space.
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
            }
        }

        internal void Detach()
        {
            if (!(parentT is null))
                RemoveRef(parentT.kids, this);
            parentT = null;
        }

        private Vector3 ToWorld(Vector3 p)
        {
            Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentT is null ? q : parentT.ToWorld(q);
        }

        private Vector3 ToLocal(Vector3 w)
        {
            Vector3 q = Quaternion.Inverse(localRotation) * ((parentT is null ? w : parentT.ToLocal(w)) - localPosition);
            return new Vector3(Div(q.x, localScale.x), Div(q.y, localScale.y), Div(q.z, localScale.z));
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// These values are only stored: nothing derives a rect, position or size from them here.
        /// In Unity, changing anchors and offsets moves and resizes the transform.
        /// </summary>
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;

        /// <summary>
        /// The body is empty, so the position is ignored, whereas Unity's AddPosition adds a point
        /// to the trail.
        /// </summary>
        public void AddPosition(Vector3 position)
        {
        }
    }

    public class Light : Behaviour
    {
    }

    /// <summary>A box: bounds centred on the transform, `size` (stand-in only) times its localScale.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// The box uses the transform's world position and its own localScale only, so rotation,
        /// parent scale and any collider offset are ignored. Unity's Collider2D.bounds encloses the
        /// collider's shape in world space.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, new Vector3(size.x * transform.localScale.x, size.y * transform.localScale.y, 0f));
    }

    public enum ForceMode2D
    {
        Force, Impulse,
    }

    public enum TextureFormat
    {
        RGBA32 = 4,
    }

    public enum TextureWrapMode
    {
        Clamp = 1,
    }

    public class Texture2D : Object
    {
        /// <summary>
        /// The format and mipChain arguments are ignored; only the size is kept.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) => (this.width, this.height) = (width, height);

        public int width { get; private set; }
        public int height { get; private set; }
        public TextureWrapMode wrapMode { get; set; }

        /// <summary>Takes the size from a PNG (IHDR) or JPEG (SOFn) header; false for anything else.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only the header is read and no pixels are decoded, unlike Unity, which decodes the
            // PNG or JPEG into the texture's pixels.
            byte[] d = data ?? Array.Empty<byte>();
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G' && d[12] == 'I' && d[13] == 'H' && d[14] == 'D' && d[15] == 'R')
                return Take(d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19], d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23]);
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
                return false;
            for (int i = 2; i + 3 < d.Length;)
            {
                byte m = d[i + 1];
                if (d[i] != 0xFF || m == 0xD9 || m == 0xDA)
                    return false;
                if (m == 0xFF || m == 0x01 || (m >= 0xD0 && m <= 0xD8))
                    i += m == 0xFF ? 1 : 2;
                else if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    return i + 8 < d.Length && Take(d[i + 7] << 8 | d[i + 8], d[i + 5] << 8 | d[i + 6]);
                else
                    i += 2 + (d[i + 2] << 8 | d[i + 3]);
            }
            return false;
        }

        private bool Take(int w, int h)
        {
            if (w <= 0 || h <= 0)
                return false;
            (width, height) = (w, h);
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect and pivot are ignored here, while Unity's sprite takes its area and pivot from
        /// them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }
}
