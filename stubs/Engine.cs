// Stand-in for the Unity engine's objects, scripts, scene loading and player loop (plain replacement so the game runs without Unity).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && !this;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Gives the bare name; Unity's ToString adds the type in parentheses, as in Cube
        /// (UnityEngine.GameObject).
        /// </summary>
        public override string ToString() => name;

        /// <summary>
        /// Destroys at once, so OnDisable and OnDestroy have run and the object is gone before the
        /// next line; Unity's Destroy waits until after the current Update loop.
        /// </summary>
        public static void Destroy(Object o) => DestroyImmediate(o);
        public static void DestroyImmediate(Object o)
        {
            if (!o) return;
            if (o is GameObject go) EngineHost.DestroyObject(go);
            else if (o is Component c) EngineHost.DestroyComponent(c);
            else o.destroyed = true;
        }
        /// <summary>
        /// Does nothing here, and EndScene destroys every root object, so nothing survives a scene
        /// change; in Unity the object is carried into the next scene.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }
        public static T Instantiate<T>(T original) where T : Object => EngineHost.Clone(original);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = EngineHost.Clone(original);
            Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t) { t.position = position; t.rotation = rotation; }
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, prefab;
        public string tag = "Untagged";
        public Transform transform { get; internal set; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            EngineHost.objects.Add(this);
        }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            EngineHost.Sync(this);
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            if (c is Transform t)
            {
                // A RectTransform takes the place of the plain Transform, as in Unity.
                Transform old = transform;
                t.lp = old.lp; t.lr = old.lr; t.ls = old.ls;
                t.SetParent(old.parent, false);
                foreach (Transform child in old.children.ToList()) child.SetParent(t, false);
                old.SetParent(null, false);
                components[components.IndexOf(old)] = t;
                transform = t;
                return t;
            }
            components.Add(c);
            EngineHost.Sync(this);
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        /// <summary>
        /// A method name that no script on the object defines is skipped without a word here;
        /// Unity's SendMessage, with its default options, logs an error when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null) => EngineHost.Send(this, methodName, value);
        /// <summary>
        /// Matches the exact name only; Unity's GameObject.Find also accepts a path through the
        /// hierarchy separated by '/'.
        /// </summary>
        public static GameObject Find(string name) => EngineHost.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy && !g.prefab);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public new string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set { if (isEnabled == value) return; isEnabled = value; if (gameObject != null) EngineHost.Sync(gameObject); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
        public void Invoke(string methodName, float time) => EngineHost.After(time, this, () => EngineHost.Call(this, methodName, null));
    }

    public class Coroutine { internal IEnumerator routine; internal MonoBehaviour owner; internal float wakeAt; }
    public class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => parentT ? parentT.TransformPoint(lp) : lp;
            set => lp = parentT ? parentT.InverseTransformPoint(value) : value;
        }
        public Quaternion rotation
        {
            get => parentT ? parentT.rotation * lr : lr;
            set => lr = parentT ? Quaternion.Inverse(parentT.rotation) * value : value;
        }
        public Vector3 lossyScale => parentT ? Vector3.Scale(parentT.lossyScale, ls) : ls;
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = lp + lr * Vector3.Scale(ls, p);
            return parentT ? parentT.TransformPoint(q) : q;
        }
        public Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 q = Quaternion.Inverse(lr) * ((parentT ? parentT.InverseTransformPoint(w) : w) - lp);
            return new Vector3(ls.x == 0 ? 0 : q.x / ls.x, ls.y == 0 ? 0 : q.y / ls.y, ls.z == 0 ? 0 : q.z / ls.z);
        }
        public Transform parent { get => parentT; set => SetParent(value); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p ? p.lossyScale : Vector3.one;
                ls = new Vector3(ps.x == 0 ? scale.x : scale.x / ps.x, ps.y == 0 ? scale.y : scale.y / ps.y, ps.z == 0 ? scale.z : scale.z / ps.z);
            }
            if (gameObject != null) EngineHost.Sync(gameObject);
        }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (!t) return null;
            }
            return t;
        }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) { var o = (ScriptableObject)Activator.CreateInstance(type); o.name = type.Name; return o; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Time
    {
        static float scale = 1;
        public static float timeScale { get => scale; set => scale = value < 0 ? 0 : value; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        internal static void Reset() { scale = 1; fixedDeltaTime = 0.02f; deltaTime = unscaledDeltaTime = time = 0; frameCount = 0; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception e) { EngineHost.exceptions++; Console.WriteLine("Exception: " + e); }
    }

    public static class Application
    {
        /// <summary>
        /// Nothing reads this, and every frame advances by FrameTime; in Unity it sets the pace of
        /// frames.
        /// </summary>
        public static int targetFrameRate = -1;
    }

    /// <summary>Host side of the engine: builds scenes, runs frames and delivers messages the way Unity's player loop does.</summary>
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(float at, MonoBehaviour owner, Action act)> timers = new List<(float, MonoBehaviour, Action)>();
        static readonly List<Action> posted = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        static float fixedTime;
        /// <summary>Exceptions thrown by scripts and logged, as Unity logs and goes on.</summary>
        public static int exceptions;

        public static void LoadScene(Action build)
        {
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) Sync(go);
        }

        public static void MakePrefab(GameObject go)
        {
            go.prefab = true;
            foreach (Transform child in go.transform) MakePrefab(child.gameObject);
        }

        public static IEnumerable<T> All<T>() where T : Component =>
            objects.Where(g => !g.prefab && g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        /// <summary>Runs on the next frame, as messages from the Android side arrive.</summary>
        public static void Post(Action action) => posted.Add(action);

        public static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.Max(1, (int)System.Math.Round(seconds / FrameTime)); i++) Frame();
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (Action a in posted.ToList()) { posted.Remove(a); Guard(a); }
            foreach (MonoBehaviour mb in Live())
                if (!mb.started && mb.onEnabled) { mb.started = true; Call(mb, "Start", null); }
            fixedTime += Time.deltaTime;
            for (int steps = 0; fixedTime >= Time.fixedDeltaTime && steps < 40; steps++)
            {
                fixedTime -= Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in Live()) if (mb.started && mb.onEnabled) Call(mb, "FixedUpdate", null);
                Guard(() => Physics2D.Simulate(Time.fixedDeltaTime));
            }
            foreach (MonoBehaviour mb in Live()) if (mb.started && mb.onEnabled) Call(mb, "Update", null);
            foreach (var t in timers.ToList())
                if (t.at <= Time.time) { timers.Remove(t); if (t.owner && t.owner.gameObject.activeInHierarchy) Guard(t.act); }
            foreach (Coroutine c in coroutines.ToList())
                if (c.wakeAt <= Time.time) Step(c);
            Guard(() => DG.Tweening.DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime));
            foreach (Animator a in All<Animator>()) Guard(() => a.Tick(Time.deltaTime));
            // OnGUI runs only in frames where Input.began is set, and then once with a MouseDown
            // event; Unity calls OnGUI every frame, several times, with layout and repaint events
            // as well.
            if (Input.began)
            {
                Event.current = new Event { type = EventType.MouseDown };
                foreach (MonoBehaviour mb in Live()) if (mb.onEnabled) Call(mb, "OnGUI", null);
                Event.current = null;
            }
            Input.EndFrame();
        }

        /// <summary>The app goes to the background (false) or comes back (true).</summary>
        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour mb in Live()) if (mb.onEnabled) Call(mb, "OnApplicationFocus", focus);
        }

        public static void EndScene()
        {
            foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) DestroyObject(go);
            objects.Clear();
            coroutines.Clear();
            timers.Clear();
            posted.Clear();
            DG.Tweening.DOTween.KillAll();
            // Puts timeScale back to 1 and time back to 0; in Unity both carry over from one scene
            // to the next.
            Time.Reset();
            fixedTime = 0;
            Input.Reset();
            EventSystems.EventSystem.current.pointerOverUI = false;
            PlayerPrefs.Save();
        }

        static List<MonoBehaviour> Live() =>
            objects.Where(g => !g.prefab && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>Brings Awake, OnEnable and OnDisable up to date with the activation of go and its children.</summary>
        internal static void Sync(GameObject go)
        {
            if (loading || go.prefab || go.destroyed) return;
            bool live = go.activeInHierarchy;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (go.destroyed) return;
                if (live && !mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
                bool want = go.activeInHierarchy && mb.enabled && !mb.destroyed;
                if (want && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable", null); }
                else if (!want && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable", null); }
            }
            foreach (Transform child in go.transform) Sync(child.gameObject);
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform) DestroyObject(child.gameObject);
            foreach (Component c in go.components.ToList()) DestroyComponent(c);
            go.destroyed = true;
            go.transform.parent?.children.Remove(go.transform);
            objects.Remove(go);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable", null); }
                if (mb.awoken) Call(mb, "OnDestroy", null);
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        internal static void Send(GameObject go, string name, object arg)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed) Call(mb, name, arg);
        }

        internal static void Call(MonoBehaviour mb, string name, object arg)
        {
            var key = (mb.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = mb.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[key] = m;
            }
            if (m == null) return;
            object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
            try { object r = m.Invoke(mb, args); if (r is IEnumerator e) StartCoroutine(mb, e); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
        }

        internal static void After(float seconds, MonoBehaviour owner, Action act) => timers.Add((Time.time + seconds, owner, act));

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (!c.owner || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); return; }
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            if (!more) { coroutines.Remove(c); return; }
            c.wakeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
        }

        internal static T Clone<T>(T original) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            bool was = loading;
            loading = true;
            GameObject copy;
            try
            {
                copy = CloneTree(src, null, map);
                copy.name = src.name + "(Clone)";
                foreach (var pair in map.ToList()) if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            finally { loading = was; }
            Sync(copy);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, active = src.active };
            map[src] = go;
            foreach (Component c in src.components)
            {
                Component n = c is Transform && !(c is RectTransform) ? go.transform : go.AddComponent(c.GetType());
                if (c is Transform t)
                {
                    var nt = (Transform)n;
                    nt.lp = t.lp; nt.lr = t.lr; nt.ls = t.ls;
                    if (t is RectTransform r) ((RectTransform)nt).sizeDelta = r.sizeDelta;
                }
                map[c] = n;
            }
            if (parent) go.transform.SetParent(parent, false);
            foreach (Transform child in src.transform) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        // Copies what Unity serializes: public or [SerializeField] fields of scripts, all fields of the engine's own components.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(EngineHost).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly) continue;
                    object v = f.GetValue(from);
                    if (TryCopy(f.FieldType, v, map, out object nv)) f.SetValue(to, nv);
                }
            }
        }

        static bool TryCopy(Type type, object v, Dictionary<Object, Object> map, out object result)
        {
            result = v;
            if (type.IsValueType || type == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (v is Object o && map.TryGetValue(o, out Object m)) result = m;
                return true;
            }
            // A field holding a plain class, or a list of such, keeps what the clone's own
            // initializer gave it; Unity copies the contents of a [Serializable] class field on
            // Instantiate.
            if (v == null) return false;
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element == null || !(element.IsValueType || element == typeof(string) || typeof(Object).IsAssignableFrom(element))) return false;
            var items = new List<object>();
            foreach (object item in (IEnumerable)v) { TryCopy(element, item, map, out object ni); items.Add(ni); }
            if (type.IsArray)
            {
                Array a = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                result = a;
            }
            else
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(item);
                result = list;
            }
            return true;
        }
    }
}
