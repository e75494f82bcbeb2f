// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and
// ScriptableObject, with the lifecycle messages that the engine would send.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        static int nextId;
        internal readonly int id = ++nextId;
        internal bool destroyed;
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) {
            bool an = !a, bn = !b;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, position, rotation);

        public static void Destroy(Object obj) {
            if (obj) Engine.pendingDestroy.Add(obj);
        }
        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // For a child object this marks its whole root hierarchy, whereas Unity only warns
            // that DontDestroyOnLoad works on root objects and keeps nothing.
            if (go) go.transform.root.gameObject.sceneName = Engine.DontDestroyScene;
        }
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.live && g.activeInHierarchy && Engine.IsLoaded(g.scene))
                .SelectMany(g => g.components).OfType<T>().Where(c => c).ToArray();
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal string sceneName;
        internal bool isAsset;
        bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) {
            this.name = name;
            sceneName = Engine.SceneForNewObjects;
            Engine.objects.Add(this);
            transform = new Transform();
            Attach(transform);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public string scene => transform.root.gameObject.sceneName;
        internal bool live => !destroyed && !isAsset;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal void Attach(Component c) {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb && !isAsset) Engine.behaviours.Add(mb);
        }

        public void SetActive(bool value) {
            if (value == active) return;
            bool wasActive = activeInHierarchy;
            active = value;
            if (!live || Engine.suspended > 0) return;
            if (wasActive && !value) Engine.Deactivate(this);
            else if (!wasActive && activeInHierarchy) Engine.Activate(this);
        }

        public T AddComponent<T>() where T : Component, new() {
            T c = new T();
            Attach(c);
            if (c is MonoBehaviour mb && live && Engine.suspended == 0 && activeInHierarchy) Engine.Wake(mb);
            return c;
        }

        public T GetComponent<T>() => components.Where(c => c).OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.Where(c => c).OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> found) {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, found);
        }

        /// <summary>
        /// A name that no behaviour defines is silently ignored here, whereas Unity's default
        /// RequireReceiver option logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null) {
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) Engine.Send(mb, methodName, value);
        }

        public static GameObject Find(string path) {
            string[] parts = path.Split('/');
            foreach (GameObject root in Engine.objects.ToArray()) {
                if (!root.live || root.transform.parent != null || root.name != parts[0] || !Engine.IsLoaded(root.scene)) continue;
                Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);

        // Called on a clone made by Instantiate after its fields were copied.
        protected internal virtual void OnCloned() { }
    }

    public class Behaviour : Component {
        bool isEnabled = true;
        public bool enabled {
            get => isEnabled;
            set {
                if (value == isEnabled) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && mb.awoken && !mb.failed && gameObject.live && gameObject.activeInHierarchy) {
                    Engine.Send(mb, value ? "OnEnable" : "OnDisable");
                    // Disabling stops the behaviour's coroutines here; in Unity a disabled
                    // MonoBehaviour keeps its coroutines running, and only deactivating its
                    // GameObject or destroying it stops them.
                    if (!value) mb.StopAllCoroutines();
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started, failed;

        public void Invoke(string methodName, float time) {
            Engine.invokes.Add(new Engine.PendingInvoke { target = this, method = methodName, due = Time.time + time });
        }

        /// <summary>
        /// The coroutine starts here even on an inactive object, where Unity refuses with an error
        /// that the game object is inactive.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) {
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopAllCoroutines() {
            foreach (Coroutine co in Engine.coroutines.Where(c => c.owner == this)) co.done = true;
        }
    }

    public class ScriptableObject : Object {
        /// <summary>
        /// No Awake or OnEnable is sent to the new instance, whereas Unity calls both on a
        /// ScriptableObject when CreateInstance makes it.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }
}
