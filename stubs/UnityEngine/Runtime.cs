// Stand-in for the Unity player loop: calls the scripts' lifecycle methods by name (Awake, OnEnable,
// Start, FixedUpdate, Update, OnDisable, OnDestroy), runs coroutines, 2D physics (gravity, triggers,
// particles), mouse messages, deferred Destroy and scene switches. Engine (Engine.cs) is the host's
// handle on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    internal static class Runtime
    {
        internal const float ScreenWidth = 1920, ScreenHeight = 1080;

        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        internal static bool Building;
        internal static double Now;
        internal static int Frame;
        internal static string PendingScene;

        static readonly List<(Object obj, double at)> _destroys = new List<(Object, double)>();
        static readonly List<Routine> _routines = new List<Routine>();
        static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();
        static GameObject _pressed;
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator it;
            public double resumeAt;
            public int resumeFrame;
            public bool done;
        }

        // ---- objects and lifecycle ----

        internal static GameObject RootOf(Object o)
        {
            Transform t = o is GameObject go ? go.transform : ((Component)o).transform;
            while (t._parent != null) t = t._parent;
            return t.gameObject;
        }

        static bool InScene(GameObject go) { GameObject root = RootOf(go); return !root._prefab && !root._destroyed; }

        internal static bool IsLive(GameObject go) => !go._destroyed && go.activeInHierarchy && InScene(go);

        /// <summary>Every active object of the running scene, parents before children.</summary>
        internal static List<GameObject> LiveObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject root in Roots.ToArray()) AddLive(root, list);
            return list;
        }

        static void AddLive(GameObject go, List<GameObject> list)
        {
            if (go._destroyed || go._prefab || !go._activeSelf) return;
            list.Add(go);
            foreach (Transform child in go.transform._children.ToArray()) AddLive(child.gameObject, list);
        }

        internal static List<T> Live<T>() where T : Component
        {
            var list = new List<T>();
            foreach (GameObject go in LiveObjects())
                foreach (Component c in go._components.ToArray())
                    if (c is T t && !c._destroyed) list.Add(t);
            return list;
        }

        /// <summary>Brings the behaviours under go in line with their object's state: Awake the first time
        /// the object is live, OnEnable/OnDisable as live-and-enabled changes.</summary>
        internal static void Refresh(GameObject go)
        {
            if (Building || go == null) return;
            bool live = IsLive(go);
            foreach (Component c in go._components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb._destroyed) continue;
                if (live && !mb._awoken) { mb._awoken = true; Call(mb, "Awake"); }
                bool on = IsLive(go) && mb.enabled && !mb._destroyed;
                if (on && !mb._onEnabled) { mb._onEnabled = true; Call(mb, "OnEnable"); }
                else if (!on && mb._onEnabled) { mb._onEnabled = false; Call(mb, "OnDisable"); }
            }
            foreach (Transform child in go.transform._children.ToArray()) Refresh(child.gameObject);
        }

        internal static void Call(MonoBehaviour mb, string method, object arg = null)
        {
            MethodInfo m = Find(mb.GetType(), method, arg != null);
            if (m == null) return;
            try { m.Invoke(mb, arg != null ? new[] { arg } : null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        static MethodInfo Find(Type type, string name, bool withArg)
        {
            if (_methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == (withArg ? 1 : 0)) { found = m; goto done; }
            done:
            _methods[(type, name)] = found;
            return found;
        }

        /// <summary>Unity's SendMessage: the method on every script of an active object.</summary>
        internal static void Send(GameObject go, string method, object arg = null)
        {
            // Unity's SendMessage, with its default RequireReceiver option, logs an error when no
            // script on the object has the method; this stub calls nothing and says nothing in
            // that case.
            if (go == null || !go.activeInHierarchy) return;
            foreach (Component c in go._components.ToArray())
                if (c is MonoBehaviour mb && !mb._destroyed) Call(mb, method, arg);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null) _destroys.Add((obj, Now + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform._children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go._components.ToArray()) DestroyComponent(c);
                if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
                Roots.Remove(go);
                go._destroyed = true;
            }
            else if (obj is Component comp && !(comp is Transform))
            {
                DestroyComponent(comp);
                comp.gameObject._components.Remove(comp);
            }
            else obj._destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb._onEnabled) { mb._onEnabled = false; Call(mb, "OnDisable"); }
                if (mb._awoken) Call(mb, "OnDestroy");
                StopCoroutines(mb);
            }
            c._destroyed = true;
        }

        // ---- prefabs ----

        internal static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = Copy(source, map);
            clone.name = source.name + "(Clone)";
            clone.transform.localPosition = source.transform.position;
            clone.transform.localRotation = source.transform.rotation;
            foreach (Object copy in map.Values)
                if (copy is Component c && !(c is Transform)) Remap(c, map);
            Roots.Add(clone);
            Refresh(clone);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform)
            {
                tag = source.tag,
                _activeSelf = source._activeSelf
            };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rt) ((RectTransform)go.transform).sizeDelta = rt.sizeDelta;
            foreach (Component c in source._components)
            {
                if (c is Transform) continue;
                var copy = (Component)c.ShallowCopy();
                if (copy is MonoBehaviour mb) { mb._awoken = mb._started = mb._onEnabled = false; }
                if (copy is ParticleSystem ps) ps.ResetParticles();
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform._children)
            {
                GameObject childCopy = Copy(child.gameObject, map);
                childCopy.transform._parent = go.transform;
                go.transform._children.Add(childCopy.transform);
            }
            return go;
        }

        /// <summary>Fields that pointed inside the original point inside the copy, as Unity's serializer does.</summary>
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                    else if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
                        f.SetValue(c, copy);
                    }
                }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator it)
        {
            var r = new Routine { owner = owner, it = it };
            _routines.Add(r);
            Advance(r);
            return new Coroutine();
        }

        static void Advance(Routine r)
        {
            if (!r.it.MoveNext()) { r.done = true; return; }
            // Only WaitForSeconds delays a resume here: any other yielded value, a nested
            // IEnumerator or Coroutine included, resumes on the next frame, whereas Unity waits
            // for a nested coroutine to finish.
            r.resumeAt = Now + (r.it.Current is WaitForSeconds w ? w.seconds : 0);
            r.resumeFrame = Frame + 1;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine r in _routines) if (r.owner == (object)owner) r.done = true;
        }

        static void RunCoroutines()
        {
            foreach (Routine r in _routines.ToArray())
            {
                if (r.done) continue;
                if (r.owner._destroyed || !IsLive(r.owner.gameObject)) { r.done = true; continue; }
                if (Frame >= r.resumeFrame && Now + 1e-6 >= r.resumeAt) Advance(r);
            }
            _routines.RemoveAll(r => r.done);
        }

        // ---- the frame ----

        internal static void Step(float dt)
        {
            Time.deltaTime = dt;
            Now += dt;
            Frame++;
            Time.time = (float)Now;

            List<MonoBehaviour> behaviours = Live<MonoBehaviour>();
            foreach (MonoBehaviour mb in behaviours)
                if (mb._onEnabled && !mb._started && !mb._destroyed) { mb._started = true; Call(mb, "Start"); }
            // FixedUpdate runs exactly once per Step with the frame's own delta, whereas Unity
            // runs it zero or more times per frame on a fixed timestep.
            foreach (MonoBehaviour mb in behaviours)
                if (Running(mb)) Call(mb, "FixedUpdate");
            Physics();
            Mouse();
            foreach (MonoBehaviour mb in behaviours)
                if (Running(mb)) Call(mb, "Update");
            RunCoroutines();
            EndOfFrame();
            Input._down = Input._up = false;
        }

        static bool Running(MonoBehaviour mb) => mb._started && mb._onEnabled && !mb._destroyed;

        static void EndOfFrame()
        {
            foreach (var d in _destroys.ToArray())
                if (d.at <= Now + 1e-6) { _destroys.Remove(d); DestroyNow(d.obj); }
            LoadPending();
        }

        internal static void LoadPending()
        {
            if (PendingScene == null) return;
            string name = PendingScene;
            PendingScene = null;
            if (!Builders.TryGetValue(name, out Action build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject root in Roots.ToArray())
                if (!root._dontDestroy) DestroyNow(root);
            Build(build);
        }

        internal static void Build(Action build)
        {
            Building = true;
            try { build(); }
            finally { Building = false; }
            foreach (GameObject root in Roots.ToArray()) Refresh(root);
        }

        // ---- physics, particles and the mouse ----

        internal static Rigidbody2D BodyOf(Collider2D c)
        {
            for (Transform t = c.transform; t != null; t = t._parent)
            {
                var rb = t.gameObject.GetComponent<Rigidbody2D>();
                if (rb != null) return rb;
            }
            return null;
        }

        internal static List<Collider2D> Colliders() => Live<Collider2D>().FindAll(c => c.enabled);

        static void Physics()
        {
            float dt = Time.deltaTime;
            // Gravity is a fixed 9.81 downward times gravityScale, ignoring Physics2D.gravity.
            // Only Dynamic bodies move, and nothing is pushed apart. Unity also moves Kinematic
            // bodies by their velocity and resolves collisions.
            foreach (Rigidbody2D rb in Live<Rigidbody2D>())
                if (rb.simulated && rb.bodyType == RigidbodyType2D.Dynamic)
                {
                    rb.velocity = new Vector2(rb.velocity.x, rb.velocity.y - 9.81f * rb.gravityScale * dt);
                    rb.transform.position += (Vector3)(rb.velocity * dt);
                }

            List<Collider2D> colliders = Colliders();
            foreach (ParticleSystem ps in Live<ParticleSystem>()) ps.Simulate(dt, colliders);

            var touching = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = BodyOf(a), rb = BodyOf(b);
                    bool simulated = (ra != null && ra.simulated) || (rb != null && rb.simulated);
                    if (!simulated || a.gameObject == b.gameObject || (ra != null && ra == rb) || !a.Overlaps(b)) continue;
                    touching.Add((a, b));
                    if (!_touching.Contains((a, b)) && !_touching.Contains((b, a))) entered.Add((a, b));
                }
            _touching = touching;
            // Only OnTriggerEnter2D is sent, on the first step a pair overlaps; Unity also sends
            // OnTriggerStay2D while the pair stays and OnTriggerExit2D when it parts.
            foreach (var (a, b) in entered)
            {
                Send(a.gameObject, "OnTriggerEnter2D", b);
                Send(b.gameObject, "OnTriggerEnter2D", a);
            }
        }

        internal static Collider2D OverlapPoint(Vector2 point)
        {
            Collider2D best = null;
            foreach (Collider2D c in Colliders())
                if (c.OverlapPoint(point) && (best == null || c.transform.position.z < best.transform.position.z)) best = c;
            return best;
        }

        static void Mouse()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            if (Input._down)
            {
                Collider2D hit = OverlapPoint(cam.ScreenToWorldPoint(Input.mousePosition));
                _pressed = hit == null ? null : hit.gameObject;
                Send(_pressed, "OnMouseDown");
            }
            else if (Input._up)
            {
                if (_pressed != null) Send(_pressed, "OnMouseUp");
                _pressed = null;
            }
            else if (Input._held && _pressed != null) Send(_pressed, "OnMouseDrag");
        }

        internal static void Reset()
        {
            // An OnDestroy may make a new object (a singleton asked for): those go too.
            while (Roots.Count > 0)
                foreach (GameObject root in Roots.ToArray()) DestroyNow(root);
            Builders.Clear();
            _destroys.Clear();
            _routines.Clear();
            _touching.Clear();
            _pressed = null;
            PendingScene = null;
            Now = 0;
            Frame = 0;
            Time.time = 0;
            Input._down = Input._up = Input._held = false;
            Input.mousePosition = Vector3.zero;
            PlayerPrefs.DeleteAll();
            Random.Seed(0);
        }
    }
}
