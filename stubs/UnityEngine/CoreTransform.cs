// Stand-in for Unity's Transform: local values, with world values that follow the parent chain.
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// World position, rotation and lossy scale are worked out again on every read by walking up
    /// the parent chain, and the world setters convert back through the parent. A zero parent scale
    /// axis gives 0 in InverseTransformPoint and keeps that localScale axis in SetParent. Parenting
    /// under an asset makes the child an asset too.
    /// </summary>
    public class Transform : Component {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        public Vector3 position {
            get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }
        public Quaternion rotation {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);
        public Vector3 right => rotation * Vector3.right;
        public Transform root => parentTransform == null ? this : parentTransform.root;

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);
        public Vector3 InverseTransformPoint(Vector3 point) {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 s = lossyScale;
            return new Vector3(Divide(local.x, s.x), Divide(local.y, s.y), Divide(local.z, s.z));
        }
        static float Divide(float a, float b) => b == 0 ? 0 : a / b;

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public void SetParent(Transform newParent, bool worldPositionStays = true) {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (newParent != null && newParent.gameObject.isAsset) Engine.MakeAsset(gameObject);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            if (newParent != null) {
                Vector3 ps = newParent.lossyScale;
                localScl = new Vector3(ps.x == 0 ? localScl.x : scale.x / ps.x, ps.y == 0 ? localScl.y : scale.y / ps.y, ps.z == 0 ? localScl.z : scale.z / ps.z);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string path) {
            Transform current = this;
            foreach (string part in path.Split('/')) {
                current = current.children.Find(c => c.gameObject.name == part);
                if (current == null) return null;
            }
            return current;
        }
    }
}
