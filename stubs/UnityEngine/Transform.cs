// Stand-in for the Unity engine's Transform: translation only, with children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        private readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent {
            get { return _parent; }
            set {
                Vector3 world = position;
                _parent?._children.Remove(this);
                _parent = value;
                _parent?._children.Add(this);
                position = world;
            }
        }

        /// <summary>
        /// World position is simply the parents' positions summed; unlike Unity, parent scale and
        /// rotation play no part.
        /// </summary>
        public Vector3 position {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Transform Find(string name) {
            return _children.Find(child => child.gameObject.name == name);
        }

        public IEnumerator GetEnumerator() {
            return _children.GetEnumerator();
        }
    }
}
