// Stand-in for the Unity engine (UnityEngine): Transform (hierarchy, positions and scales, no rotation).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; }

        internal Transform()
        {
            localScale = new Vector3(1f, 1f, 1f);
        }

        // World position: the parent's position plus the parent's lossy scale times the local position.
        public Vector3 position
        {
            get
            {
                if (parentTransform == null) return localPosition;
                Vector3 p = parentTransform.position, s = parentTransform.lossyScale;
                return new Vector3(p.x + s.x * localPosition.x, p.y + s.y * localPosition.y, p.z + s.z * localPosition.z);
            }
            set
            {
                if (parentTransform == null) {
                    localPosition = value;
                    return;
                }
                Vector3 p = parentTransform.position, s = parentTransform.lossyScale;
                localPosition = new Vector3((value.x - p.x) / s.x, (value.y - p.y) / s.y, (value.z - p.z) / s.z);
            }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (parentTransform == null) return localScale;
                Vector3 s = parentTransform.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        // Setting the parent keeps the world position.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                Attach(value);
                position = world;
            }
        }

        internal void Attach(Transform newParent)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        // A direct child by name, active or not.
        public Transform Find(string name)
        {
            // Unity's Transform.Find also takes a path such as "a/b" to reach deeper children.
            // This stub compares only the names of direct children.
            foreach (Transform child in children) {
                if (child.name == name) return child;
            }
            return null;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }
    }
}
