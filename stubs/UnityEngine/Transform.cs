// Stand-in for the engine's Transform and RectTransform: parent and children, sibling order,
// positions and scale (rotation is kept but not applied), and the UI rectangle fields.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        private readonly List<Transform> _children = new List<Transform>();

        [SerializeField]
        private Vector3 m_LocalPosition;

        [SerializeField]
        private Vector3 m_LocalScale = Vector3.one;

        [SerializeField]
        private Quaternion m_LocalRotation = Quaternion.identity;

        internal virtual void CopyFrom(Transform other)
        {
            m_LocalPosition = other.m_LocalPosition;
            m_LocalScale = other.m_LocalScale;
            m_LocalRotation = other.m_LocalRotation;
            _parent = other._parent;
            _children.AddRange(other._children);
            foreach (var child in _children)
            {
                child._parent = this;
            }
            if (_parent != null)
            {
                _parent._children[_parent._children.IndexOf(other)] = this;
            }
            Attach(other.gameObject);
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public IEnumerator GetEnumerator()
        {
            return _children.ToList().GetEnumerator();
        }

        /// <summary>This transform and all below it, depth first.</summary>
        internal IEnumerable<Transform> Walk()
        {
            yield return this;
            foreach (var child in _children.ToArray())
            {
                foreach (var t in child.Walk())
                {
                    yield return t;
                }
            }
        }

        public Transform Find(string childName)
        {
            // Matches only a direct child's exact name, whereas Unity also accepts a
            // slash-separated path to descendants further down.
            return _children.FirstOrDefault(c => c.name == childName);
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var world = position;
            var wasActive = gameObject.activeInHierarchy;
            SetParentSilently(parent);
            if (worldPositionStays)
            {
                position = world;
            }
            Engine.HierarchyActivationChanged(gameObject, wasActive);
        }

        internal void SetParentSilently(Transform parent)
        {
            if (_parent != null)
            {
                _parent._children.Remove(this);
            }
            else
            {
                Engine.RemoveRoot(gameObject);
            }
            _parent = parent;
            if (_parent != null)
            {
                _parent._children.Add(this);
            }
            else
            {
                Engine.AddRoot(gameObject);
            }
        }

        internal void DetachFromParent()
        {
            if (_parent != null)
            {
                _parent._children.Remove(this);
                _parent = null;
            }
        }

        public int GetSiblingIndex()
        {
            // A root reports 0 here, while Unity gives its index among the scene's root objects.
            return _parent == null ? 0 : _parent._children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // Reordering a root does nothing here, unlike Unity, which reorders the scene's root
            // objects.
            if (_parent == null)
            {
                return;
            }
            _parent._children.Remove(this);
            index = Mathf.Clamp(index, 0, _parent._children.Count);
            _parent._children.Insert(index, this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        /// <summary>
        /// Returns and sets only the local rotation, so parents' rotations are ignored, unlike
        /// Unity, where rotation is the world rotation combining every parent's.
        /// </summary>
        public Quaternion rotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? m_LocalScale : Vector3.Scale(_parent.lossyScale, m_LocalScale); }
        }

        public Vector3 position
        {
            // Composes parents' positions and scales but no rotation, so a child of a rotated
            // parent ends up where Unity would not place it.
            get { return _parent == null ? m_LocalPosition : _parent.position + Vector3.Scale(_parent.lossyScale, m_LocalPosition); }
            set
            {
                if (_parent == null)
                {
                    m_LocalPosition = value;
                    return;
                }
                var scale = _parent.lossyScale;
                var offset = value - _parent.position;
                m_LocalPosition = new Vector3(
                    scale.x == 0 ? 0 : offset.x / scale.x,
                    scale.y == 0 ? 0 : offset.y / scale.y,
                    scale.z == 0 ? 0 : offset.z / scale.z);
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField]
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);

        [SerializeField]
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);

        [SerializeField]
        private Vector2 m_AnchoredPosition;

        [SerializeField]
        private Vector2 m_SizeDelta = new Vector2(100, 100);

        [SerializeField]
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 offsetMin
        {
            get { return m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                var offset = value - offsetMin;
                m_SizeDelta -= offset;
                m_AnchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                var offset = value - offsetMax;
                m_SizeDelta += offset;
                m_AnchoredPosition += Vector2.Scale(offset, m_Pivot);
            }
        }

        /// <summary>The rectangle in local space: the parent's size between the anchors plus sizeDelta.</summary>
        public Rect rect
        {
            get
            {
                var parentRect = parent as RectTransform;
                var parentSize = parentRect != null ? parentRect.rect.size : new Vector2(Screen.width, Screen.height);
                var size = Vector2.Scale(parentSize, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
                return new Rect(-size.x * m_Pivot.x, -size.y * m_Pivot.y, size.x, size.y);
            }
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
        }
    }
}
