// Stand-in for UnityEngine.Transform (Unity engine, not rebuilt): parent and ordered
// children, local position, rotation and scale, and the world values worked out from them.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Transform : Component
    {
        private readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal IReadOnlyList<Transform> Children => _children;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, while Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => _children[index];

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        /// <summary>
        /// The point is scaled by lossyScale along this object's own axes and then rotated, so with
        /// a non-uniformly scaled parent and a rotated child the result differs from Unity's
        /// matrix, which scales along the parent's axes.
        /// </summary>
        public Vector3 TransformPoint(Vector3 position) => this.position + rotation * Vector3.Scale(lossyScale, position);

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(rotation) * (position - this.position);
            var scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>Moves the object under a new parent, or to the root of its scene, keeping its world pose if asked.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent) return;
            var worldPosition = position;
            var worldRotation = rotation;
            var wasActive = gameObject.activeInHierarchy;
            var scene = gameObject.scene;

            Detach();
            _parent = parent;
            if (parent != null) parent._children.Add(this);
            else SceneManager.AddRoot(gameObject, scene);

            if (worldPositionStays) SetPositionAndRotation(worldPosition, worldRotation);
            if (wasActive != gameObject.activeInHierarchy) Lifecycle.Propagate(gameObject, gameObject.activeInHierarchy);
        }

        internal void Detach()
        {
            if (_parent != null) _parent._children.Remove(this);
            else SceneManager.RemoveRoot(gameObject);
            _parent = null;
        }

        public int GetSiblingIndex() => Siblings.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            var siblings = Siblings;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(Siblings.Count);

        private List<Transform> Siblings => _parent != null ? _parent._children : SceneManager.RootTransforms(gameObject);

        internal virtual void CopyFrom(Transform p_other)
        {
            localPosition = p_other.localPosition;
            localRotation = p_other.localRotation;
            localScale = p_other.localScale;
            _parent = p_other._parent;
            if (_parent != null) _parent._children[_parent._children.IndexOf(p_other)] = this;
            _children.AddRange(p_other._children);
            foreach (var child in _children) child._parent = this;
        }
    }
}
