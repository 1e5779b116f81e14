// Plain stand-in for the Unity engine's player loop: the one scene, frames, coroutines, Invoke timers,
// destroys, Instantiate and reported physics contacts. Not the real engine: it renders nothing and
// simulates no physics; the host (Player/) calls Frame and reports contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> behaviours = new List<Component>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static List<Invocation> invokes = new List<Invocation>();
        static List<(float due, int frame, Action action)> later = new List<(float, int, Action)>();

        /// <summary>Stand-in only: every object of the scene, inactive ones too, for the host.</summary>
        public static IEnumerable<GameObject> AllObjects => objects.ToList();

        /// <summary>The device's connection, as Application.internetReachability reports it.</summary>
        public static bool Online = true;

        internal class Invocation
        {
            public MonoBehaviour owner; public string method; public float due, repeat;
            public Invocation(MonoBehaviour o, string m, float t, float r) { owner = o; method = m; due = Time.time + t; repeat = r; }
        }

        /// <summary>Runs the action on a later frame, once that much game time has passed.</summary>
        public static void After(float seconds, Action action) => later.Add((Time.time + seconds, Time.frameCount, action));

        /// <summary>Empties the scene and the engine's state (tests start each from here).</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToList()) g.destroyed = true;
            foreach (var c in behaviours) c.destroyed = true;
            objects.Clear(); behaviours.Clear(); pendingDestroy.Clear(); invokes.Clear(); later.Clear();
            Time.Reset(); Input.Reset(); Resources.Reset(); PlayerPrefs.Reset();
            Online = true;
            Debug.Lines.Clear(); Application.OpenedUrls.Clear(); AndroidJavaObject.Calls.Clear();
            Advertisements.Advertisement.NextResult = Advertisements.ShowResult.Finished;
            SocialPlatforms.SocialRecord.Achievements.Clear(); SocialPlatforms.SocialRecord.Scores.Clear();
            StoreStandIn.Requests.Clear();
        }

        /// <summary>One frame of the player loop, dt seconds long.</summary>
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            foreach (var c in Live())
                if (!c.started) { c.started = true; Call(c, "Start"); }
            foreach (var c in Live()) Call(c, "FixedUpdate");
            foreach (var c in Live()) Call(c, "Update");
            foreach (var c in Live().OfType<MonoBehaviour>())
                foreach (var co in c.coroutines.ToList()) if (!co.done && co.Ready()) co.Step();
            foreach (var b in behaviours.OfType<MonoBehaviour>()) b.coroutines.RemoveAll(co => co.done);
            foreach (var c in Live()) Call(c, "LateUpdate");
            foreach (var i in invokes.ToList())
            {
                if (i.due > Time.time || !invokes.Contains(i)) continue;
                if (i.repeat < 0) invokes.Remove(i); else i.due += Math.Max(i.repeat, 1e-4f);
                if (i.owner) Call(i.owner, i.method);
            }
            invokes.RemoveAll(i => !i.owner);
            foreach (var l in later.ToList())
                if (l.due <= Time.time && l.frame < Time.frameCount) { later.Remove(l); l.action(); }
            GUILayout.BeginFrame();
            foreach (var c in Live()) Call(c, "OnGUI");
            foreach (var o in pendingDestroy.ToList()) DestroyNow(o);
            pendingDestroy.Clear();
        }

        static List<Component> Live() =>
            behaviours.Where(c => !c.destroyed && c.awoken && c is Behaviour b && b.enabled && c.gameObject.InScene).ToList();

        /// <summary>A physics contact reported by the host: both sides get OnCollisionEnter2D, and so does
        /// the GameObject holding the Rigidbody2D of each side, once, where that is another object.</summary>
        public static void Contact(GameObject a, GameObject b, string message = "OnCollisionEnter2D")
        {
            if (!HasCollider(a) || !HasCollider(b)) return;
            GameObject bodyA = Body(a), bodyB = Body(b);
            Deliver(a, b, message);
            Deliver(b, a, message);
            if (bodyA && bodyA != a && bodyA != b) Deliver(bodyA, b, message);
            if (bodyB && bodyB != a && bodyB != b && bodyB != bodyA) Deliver(bodyB, a, message);
        }
        static GameObject Body(GameObject g)
        {
            for (var t = g.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<Rigidbody2D>()) return t.gameObject;
            return null;
        }
        static bool HasCollider(GameObject g) => g && g.GetComponentsInChildren<Collider2D>().Any(c => c.enabled);
        static void Deliver(GameObject to, GameObject other, string message)
        {
            var hit = new Collision2D(other);
            foreach (var c in to.components.ToList())
                if (c is MonoBehaviour m && m.enabled && !c.destroyed && to.InScene) Call(c, message, hit, true);
        }

        internal static void Activate(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !c.destroyed) Call(c, "OnEnable");
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var x in g.Hierarchy().Reverse().ToList())
                {
                    foreach (var c in x.components.ToList()) { Call(c, "OnDestroy"); c.destroyed = true; behaviours.Remove(c); }
                    x.destroyed = true;
                    objects.Remove(x);
                }
                g.transform.SetParent(null);
            }
            else if (o is Component c)
            {
                if (c is Transform) return;
                Call(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                behaviours.Remove(c);
            }
            else o.destroyed = true;
            invokes.RemoveAll(i => i.owner == o || i.owner.destroyed);
        }

        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a script's method by name, as the engine and SendMessage do; false when there is none.</summary>
        internal static bool Call(Object target, string name, object arg = null, bool passArg = false)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg };
            if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))
                args[0] = Convert.ChangeType(arg, ps[0].ParameterType);
            object result;
            try { result = m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
            if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            return true;
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)so.ShallowCopy();
                copy.destroyed = false;
                return copy;
            }
            var root = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var created = new List<GameObject>();
            GameObject CopyTree(GameObject src, Transform newParent)
            {
                var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
                dst.components.Clear();
                map[src] = dst;
                created.Add(dst);
                foreach (var c in src.components)
                {
                    var nc = (Component)c.ShallowCopy();
                    nc.gameObject = dst; nc.awoken = false; nc.started = false; nc.destroyed = false;
                    if (nc is MonoBehaviour mb) mb.coroutines = new List<Coroutine>();
                    if (nc is Transform nt) nt.children = new List<Transform>();
                    dst.components.Add(nc);
                    map[c] = nc;
                }
                dst.transform.Detach();
                if (newParent != null) dst.transform.SetParent(newParent, false);
                foreach (var child in src.transform.children) CopyTree(child.gameObject, dst.transform);
                return dst;
            }
            var clone = CopyTree(root, null);
            clone.name = root.name + "(Clone)";
            foreach (var c in map.Values.OfType<Component>()) if (!(c is Transform)) Remap(c, map);
            if (parent != null) clone.transform.SetParent(parent, false);
            else { clone.transform.localPosition = root.transform.position; clone.transform.localEulerAngles = root.transform.eulerAngles; }
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            foreach (var g in created) foreach (var c in g.components) if (!(c is Transform)) behaviours.Add(c);
            foreach (var g in created)
                if (g.InScene) foreach (var c in g.components.ToList()) Activate(c);
            return map[original];
        }

        static void Remap(object target, Dictionary<Object, Object> map)
        {
            for (var t = target.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(target);
                    if (v is Object o && map.TryGetValue(o, out var n)) f.SetValue(target, n);
                    else if (v is Array a && !(v is byte[]))
                    {
                        var copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var ne)) copy.SetValue(ne, i);
                        f.SetValue(target, copy);
                    }
                    else if (v is IList list && v.GetType().IsGenericType)
                    {
                        var copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out var ne) ? ne : e);
                        f.SetValue(target, copy);
                    }
                }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal bool Ready()
        {
            if (!owner) { done = true; return false; }
            switch (waitingOn)
            {
                case WaitForSeconds _: return Time.time >= resumeAt;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.done;
                default: return true;
            }
        }

        internal void Step()
        {
            waitingOn = null;
            while (stack.Count > 0 && !done)
            {
                bool more;
                try { more = stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more) { stack.Pop(); continue; }
                var y = stack.Peek().Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitingOn = y;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                if (y is CustomYieldInstruction c && !c.keepWaiting) continue;
                return;
            }
            done = true;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        Transform _parent;
        Vector3 _localPosition;
        Vector3 _localEuler;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            var euler = eulerAngles;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = world; eulerAngles = euler; }
        }
        internal void Detach() => _parent = null;
        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Insert(Math.Min(Math.Max(index, 0), _parent.children.Count), this);
        }

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.position + _localPosition;
            set => _localPosition = _parent == null ? value : value - _parent.position;
        }
        public Vector3 localEulerAngles { get => Quaternion.Euler(_localEuler).eulerAngles; set => _localEuler = value; }
        public Vector3 eulerAngles
        {
            get => Quaternion.Euler(_parent == null ? _localEuler : _parent.eulerAngles + _localEuler).eulerAngles;
            set => _localEuler = _parent == null ? value : value - _parent.eulerAngles;
        }
        public Quaternion rotation { get => Quaternion.Euler(eulerAngles); set => eulerAngles = value.eulerAngles; }
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public void Rotate(Vector3 euler) => _localEuler += euler;
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Translate(Vector3 v) => position += v;

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string name) => Find(name);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
