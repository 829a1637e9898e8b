// Stand-in for the Unity engine's Transform: hierarchy, local and world poses.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform> ();

        Vector3 _localPosition;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localEulerAngles;
        Vector3 _localScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set
            {
                _localRotation = value.Normalized ();
                _localEulerAngles = _localRotation.eulerAngles;
            }
        }

        // Reads back what was set, as Unity's inspector values do.
        public Vector3 localEulerAngles
        {
            get { return _localEulerAngles; }
            set
            {
                _localEulerAngles = value;
                _localRotation = Quaternion.Euler (value);
            }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint (_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint (value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse (_parent.rotation) * value.Normalized (); }
        }

        /// <summary>
        /// This is read-only here, while Unity's Transform.forward can also be set to turn the
        /// transform toward a direction.
        /// </summary>
        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        // Setting the parent keeps the world pose.
        public Transform parent
        {
            get { return _parent; }
            set { SetParent (value, true); }
        }

        public void SetParent (Transform value, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            bool was = go.activeInHierarchy;
            if (_parent != null)
                _parent.children.Remove (this);
            _parent = value;
            if (value != null)
                value.children.Add (this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            Engine.ActiveChanged (go, was);
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild (int index)
        {
            return children[index];
        }

        // A child's name or a "child/grandchild" path; inactive children too.
        public Transform Find (string n)
        {
            Transform t = this;
            foreach (string part in n.Split ('/'))
            {
                t = t.children.Find (c => c.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        public Vector3 TransformPoint (Vector3 p)
        {
            Vector3 v = _localPosition + _localRotation * Vector3.Scale (_localScale, p);
            return _parent == null ? v : _parent.TransformPoint (v);
        }

        public Vector3 InverseTransformPoint (Vector3 p)
        {
            if (_parent != null)
                p = _parent.InverseTransformPoint (p);
            Vector3 v = Quaternion.Inverse (_localRotation) * (p - _localPosition);
            return new Vector3 (Divide (v.x, _localScale.x), Divide (v.y, _localScale.y), Divide (v.z, _localScale.z));
        }

        static float Divide (float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        public void LookAt (Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 0)
                rotation = Quaternion.LookRotation (direction, Vector3.up);
        }

        internal void CopyPose (Transform source)
        {
            _localPosition = source._localPosition;
            _localRotation = source._localRotation;
            _localEulerAngles = source._localEulerAngles;
            _localScale = source._localScale;
        }
    }
}
