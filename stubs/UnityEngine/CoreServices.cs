// Stand-in for Unity's Time, Input, coroutine yield types and physics components (no gravity: only
// trigger contacts are simulated).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Time is set from inside the engine, and Coroutine reads it. Ready refuses a second step in
    /// the same frameCount and otherwise waits on what was last yielded: a WaitForSeconds until
    /// Time.time reaches resumeAt, an AsyncOperation until isDone, or a Coroutine until done. Step
    /// runs a yielded IEnumerator inline on its own stack. Input holds this frame's pointer and the
    /// one set for the next frame, and NextFrame shifts them.
    /// </summary>
    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        internal static void Clear() {
            deltaTime = 0;
            fixedDeltaTime = 0.02f;
            time = 0;
            frameCount = 0;
        }
    }

    public static class Input {
        internal static bool down, wasDown, nextDown;
        internal static Vector3 position, nextPosition;
        public static Vector3 mousePosition => position;
        /// <summary>
        /// Only button 0 is ever reported; Unity also reports the right and middle buttons (1 and
        /// 2).
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && down;
        public static bool GetMouseButtonDown(int button) => button == 0 && down && !wasDown;
        internal static void NextFrame() {
            wasDown = down;
            down = nextDown;
            position = nextPosition;
        }
        internal static void Clear() {
            down = wasDown = nextDown = false;
            position = nextPosition = Vector3.zero;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction {
        public bool isDone { get; internal set; }
    }

    public class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeAt;
        internal int steppedFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready() {
            if (steppedFrame == Time.frameCount) return false;
            switch (waitingFor) {
                case WaitForSeconds _: return Time.time >= resumeAt;
                case AsyncOperation op: return op.isDone;
                case Coroutine co: return co.done;
                default: return true;
            }
        }

        internal void Step() {
            steppedFrame = Time.frameCount;
            while (stack.Count > 0 && !done) {
                IEnumerator top = stack.Peek();
                bool more;
                try {
                    more = top.MoveNext();
                }
                catch (System.Exception e) {
                    Debug.LogException(e);
                    break;
                }
                if (!more) {
                    stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested) {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = top.Current;
                if (waitingFor is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
                return;
            }
            done = true;
        }
    }

    public class Collider : Component {
        public bool isTrigger;
        public bool enabled = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal Rigidbody attachedRigidbody {
            get {
                for (Transform t = transform; t != null; t = t.parent) {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // the world axis-aligned box around the scaled and rotated box
        public override Bounds bounds {
            get {
                Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
                for (int i = 0; i < 8; i++) {
                    Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3(i % 2 == 0 ? -1 : 1, (i / 2) % 2 == 0 ? -1 : 1, i / 4 == 0 ? -1 : 1));
                    Vector3 p = transform.TransformPoint(corner);
                    min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                    max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class Rigidbody : Component {
        public bool isKinematic;
        public bool useGravity = true;
    }
}
