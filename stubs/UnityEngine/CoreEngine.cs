// Stand-in for the Unity engine's player loop: the world of live objects, lifecycle messages,
// Instantiate's hierarchy copy, invokes, coroutines, deferred destroys and trigger contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    internal static class Engine {
        internal const string DontDestroyScene = "DontDestroyOnLoad";

        internal class PendingInvoke {
            internal MonoBehaviour target;
            internal string method;
            internal float due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly List<string> loadedScenes = new List<string>();
        internal static readonly Stack<string> building = new Stack<string>();
        internal static string activeScene;
        internal static int suspended;
        static HashSet<(int, int)> contacts = new HashSet<(int, int)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static string SceneForNewObjects => building.Count > 0 ? building.Peek() : activeScene;
        internal static bool IsLoaded(string scene) => scene == DontDestroyScene || loadedScenes.Contains(scene);

        // ---- messages ----
        static MethodInfo FindMethod(Type type, string name) {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            return methods[(type, name)] = found;
        }

        // Calls a message by name; an exception is logged and the frame goes on, as Unity does.
        internal static object Send(MonoBehaviour target, string name, object value = null) {
            MethodInfo method = FindMethod(target.GetType(), name);
            if (method == null) return null;
            try {
                return method.Invoke(target, method.GetParameters().Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
                return e;
            }
        }

        internal static void Wake(MonoBehaviour mb) {
            if (!mb.awoken) {
                mb.awoken = true;
                // a behaviour whose Awake threw gets no further messages
                mb.failed = Send(mb, "Awake") is Exception;
            }
            if (mb.enabled && !mb.failed) Send(mb, "OnEnable");
        }

        internal static void Activate(GameObject go) {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray()) {
                if (go.live && go.activeInHierarchy && mb) Wake(mb);
            }
            foreach (Transform child in go.transform.children.ToArray()) {
                if (child.gameObject.activeSelf) Activate(child.gameObject);
            }
        }

        internal static void Deactivate(GameObject go) {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray()) {
                if (mb.awoken && mb.enabled && !mb.failed) Send(mb, "OnDisable");
                mb.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.children.ToArray()) {
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            }
        }

        // ---- assets and copies ----
        internal static void MakeAsset(GameObject go) {
            go.isAsset = true;
            objects.Remove(go);
            foreach (Component c in go.components) {
                if (c is MonoBehaviour mb) behaviours.Remove(mb);
            }
            foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (!source) throw new ArgumentException("Instantiate takes a GameObject or a Component");
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            foreach (var pair in map.ToArray()) {
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            foreach (Component c in map.Values.OfType<Component>()) c.OnCloned();
            if (suspended == 0 && copy.activeSelf) Activate(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map) {
            var copy = new GameObject(source.name) { tag = source.tag };
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components) {
                if (c is Transform || !c) continue;
                var made = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(made);
                map[c] = made;
            }
            foreach (Transform child in source.transform.children) {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        // Unity's rule: public and [SerializeField] fields of game classes, every field of the
        // stand-in's own components, when they hold values, strings, Objects or arrays of these.
        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map) {
            Assembly engine = typeof(Object).Assembly;
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    bool serialized = t.Assembly == engine || f.IsPublic || f.IsDefined(typeof(SerializeField));
                    if (!serialized || f.IsInitOnly || f.IsNotSerialized || !Copyable(f.FieldType)) continue;
                    f.SetValue(target, Remap(f.GetValue(source), map));
                }
            }
            if (source is Behaviour b) ((Behaviour)target).enabled = b.enabled;
        }

        static bool Copyable(Type type) => type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
            || (type.IsArray && Copyable(type.GetElementType()));

        static object Remap(object value, Dictionary<Object, Object> map) {
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is Array array) {
                var result = (Array)array.Clone();
                for (int i = 0; i < result.Length; i++) result.SetValue(Remap(result.GetValue(i), map), i);
                return result;
            }
            return value;
        }

        // ---- destroying ----
        internal static void DestroyNow(Object obj) {
            if (obj.destroyed) return;
            if (obj is GameObject go) {
                if (go.live && go.activeInHierarchy) Deactivate(go);
                go.transform.parent?.children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (obj is Component c) {
                if (c is MonoBehaviour mb) {
                    if (mb.awoken && mb.enabled && !mb.failed && c.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                    mb.StopAllCoroutines();
                    behaviours.Remove(mb);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go) {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) {
                c.destroyed = true;
                if (c is MonoBehaviour mb) behaviours.Remove(mb);
            }
            foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
        }

        // ---- scenes ----
        internal static bool LoadScene(string name) {
            if (!sceneBuilders.TryGetValue(name, out Action build)) {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered");
                return false;
            }
            building.Push(name);
            suspended++;
            try {
                build();
            }
            finally {
                suspended--;
                building.Pop();
            }
            loadedScenes.Add(name);
            if (activeScene == null) activeScene = name;
            // the whole scene is laid out before anything in it wakes up
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && g.sceneName == name).ToArray()) {
                if (go.live && go.activeSelf) Activate(go);
            }
            return true;
        }

        internal static bool UnloadScene(string name) {
            if (!loadedScenes.Remove(name)) return false;
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && g.sceneName == name).ToArray()) DestroyNow(go);
            if (activeScene == name) activeScene = loadedScenes.FirstOrDefault();
            return true;
        }

        // ---- the frame ----
        internal static void RunFrame(float seconds) {
            Time.frameCount++;
            Time.time += seconds;
            Time.deltaTime = seconds;
            Input.NextFrame();

            foreach (MonoBehaviour mb in behaviours.ToArray()) {
                if (!mb.started && Runs(mb, false)) {
                    mb.started = true;
                    if (Send(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
                }
            }

            // Nothing caps the number of fixed steps in one frame or how far Time.time jumps,
            // unlike Unity, whose Time.maximumDeltaTime limits how much time a single frame can
            // advance.
            int steps = (int)((Time.time - stepTime) / Time.fixedDeltaTime + 1e-4f);
            for (int i = 0; i < steps; i++) {
                stepTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in behaviours.ToArray()) {
                    if (Runs(mb, true)) Send(mb, "FixedUpdate");
                }
                CheckTriggers();
            }
            Time.deltaTime = seconds;

            // Unity follows this pass with a LateUpdate pass each frame, but this frame loop never
            // sends LateUpdate.
            foreach (MonoBehaviour mb in behaviours.ToArray()) {
                if (Runs(mb, true)) Send(mb, "Update");
            }

            foreach (PendingInvoke invoke in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToArray()) {
                invokes.Remove(invoke);
                if (invoke.target) Send(invoke.target, invoke.method);
            }

            foreach (Coroutine co in coroutines.ToArray()) {
                if (co.done || !co.owner) coroutines.Remove(co);
                else if (co.Ready()) co.Step();
            }
            coroutines.RemoveAll(c => c.done);

            while (pendingDestroy.Count > 0) {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object obj in batch) DestroyNow(obj);
            }
        }

        static float stepTime;

        static bool Runs(MonoBehaviour mb, bool mustHaveStarted) =>
            mb && mb.awoken && !mb.failed && (mb.started || !mustHaveStarted) && mb.enabled && mb.gameObject.live && mb.gameObject.activeInHierarchy;

        // OnTriggerEnter goes to both objects when a trigger starts to overlap another collider and
        // one of the two has a Rigidbody.
        static void CheckTriggers() {
            Collider[] colliders = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().Where(c => c && c.enabled).ToArray();
            var now = new HashSet<(int, int)>();
            foreach (Collider trigger in colliders.Where(c => c.isTrigger)) {
                foreach (Collider other in colliders) {
                    if (other.gameObject == trigger.gameObject || (other.isTrigger && other.id < trigger.id)) continue;
                    if (!trigger.attachedRigidbody && !other.attachedRigidbody) continue;
                    // Overlap is tested on axis-aligned bounds, not on the colliders' real shapes
                    // as Unity's physics does, so corners of rotated or round colliders can count
                    // as touching.
                    if (!trigger.bounds.Intersects(other.bounds)) continue;
                    var key = (Math.Min(trigger.id, other.id), Math.Max(trigger.id, other.id));
                    now.Add(key);
                    // A pair already in contact is skipped, and a pair that stops overlapping
                    // simply drops out of the set, so no OnTriggerStay or OnTriggerExit is sent as
                    // Unity would.
                    if (contacts.Contains(key)) continue;
                    trigger.gameObject.SendMessage("OnTriggerEnter", other);
                    other.gameObject.SendMessage("OnTriggerEnter", trigger);
                }
            }
            contacts = now;
        }

        internal static void Clear() {
            objects.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            invokes.Clear();
            coroutines.Clear();
            sceneBuilders.Clear();
            loadedScenes.Clear();
            building.Clear();
            activeScene = null;
            suspended = 0;
            stepTime = 0;
            contacts.Clear();
        }
    }
}
