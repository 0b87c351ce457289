// Stand-in for the Unity engine: its objects, components and behaviours, written from what the scripts and the start call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool _destroyed;

        public static implicit operator bool(Object obj) {
            return obj is not null && !obj._destroyed;
        }

        public static GameObject Instantiate(GameObject original, Transform parent) {
            return original.Copy(parent);
        }

        /// <summary>
        /// The rotation is ignored here, unlike Unity, which gives the copy that rotation.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent) {
            GameObject copy = original.Copy(parent);
            copy.transform.position = position;
            return copy;
        }

        public static void Destroy(GameObject obj) {
            Engine.Destroyed.Add(obj);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public void SetActive(bool value) {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new() {
            return (T)Add(new T());
        }

        public T GetComponent<T>() {
            foreach (Component component in _components) {
                if (component is T found) {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Inactive children are searched too, unlike Unity's default, which skips inactive
        /// objects.
        /// </summary>
        public T GetComponentInChildren<T>() {
            T found = GetComponent<T>();
            if (found != null) {
                return found;
            }
            foreach (Transform child in transform) {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) {
                    return found;
                }
            }
            return default(T);
        }

        private Component Add(Component component) {
            component.gameObject = this;
            _components.Add(component);
            if (component is MonoBehaviour behaviour) {
                Engine.Behaviours.Add(behaviour);
            }
            return component;
        }

        /// <summary>
        /// Component fields are copied as they stand, so a field that refers to the original's own
        /// components or children still points there; Unity's Instantiate redirects such references
        /// to the copy.
        /// </summary>
        internal GameObject Copy(Transform parent) {
            GameObject copy = new GameObject(name);
            copy.activeSelf = activeSelf;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in _components) {
                if (component is Transform) {
                    continue;
                }
                Component clone = (Component)Activator.CreateInstance(component.GetType());
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType) {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        field.SetValue(clone, field.GetValue(component));
                    }
                }
                copy.Add(clone);
            }
            foreach (Transform child in transform) {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }

        internal void MarkDestroyed() {
            _destroyed = true;
            foreach (Component component in _components) {
                component._destroyed = true;
                if (component is MonoBehaviour behaviour) {
                    Engine.Behaviours.Remove(behaviour);
                }
            }
            foreach (Transform child in transform) {
                child.gameObject.MarkDestroyed();
            }
        }
    }

    public class Component : Object
    {
        internal bool _started;

        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
    }
}
