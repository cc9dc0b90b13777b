// Stand-in for Unity's Transform (UnityEngine): local pose, parent and ordered children, world
// pose derived through the parents; setting parent keeps the world pose.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Transform parent
        {
            get { return parentTransform; }
            // Keeps world position and rotation but leaves localScale unchanged, whereas Unity's
            // parent setter also keeps the world scale.
            set
            {
                if (value == parentTransform) return;
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                bool wasActive = gameObject.activeInHierarchy;
                SetParentRaw(value);
                position = worldPosition;
                rotation = worldRotation;
                bool isActive = gameObject.activeInHierarchy;
                if (wasActive != isActive) Engine.ActivationChanged(gameObject, isActive);
            }
        }

        internal void SetParentRaw(Transform value)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = value;
            if (value != null) value.children.Add(this);
        }

        public Transform GetChild(int index) { return children[index]; }
        internal List<Transform> Children() { return new List<Transform>(children); }
        public IEnumerator GetEnumerator() { return Children().GetEnumerator(); }

        /// <summary>Finds a descendant by a path of child names ("a/b").</summary>
        public Transform FindChild(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part) { next = child; break; }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        /// <summary>
        /// Scales by lossyScale, then rotates and offsets; Unity applies the full local-to-world
        /// matrix, which gives a different result once a rotated child sits under a non-uniformly
        /// scaled parent.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x != 0 ? local.x / s.x : 0, s.y != 0 ? local.y / s.y : 0, s.z != 0 ? local.z / s.z : 0);
        }

        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(direction, worldUp);
        }
    }
}
