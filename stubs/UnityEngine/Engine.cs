// Stand-in for the Unity engine's player loop and mouse input, which the start drives.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject> Destroyed = new List<GameObject>();

        public static void Reset() {
            Behaviours.Clear();
            Destroyed.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
        }

        public static void RunFrame(float deltaTime) {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<MonoBehaviour> running = Behaviours.FindAll(behaviour => behaviour.gameObject.activeInHierarchy);
            foreach (MonoBehaviour behaviour in running) {
                if (!behaviour._started) {
                    behaviour._started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in running) {
                Call(behaviour, "Update");
            }
            foreach (GameObject obj in Destroyed) {
                obj.transform.parent = null;
                obj.MarkDestroyed();
            }
            Destroyed.Clear();
        }

        /// <summary>
        /// Unlike Unity, where OnMouseEnter needs a collider under the pointer, this calls it
        /// directly on every behaviour of the target.
        /// </summary>
        public static void MouseEnter(GameObject target) {
            foreach (Component component in target._components) {
                if (component is MonoBehaviour behaviour) {
                    Call(behaviour, "OnMouseEnter");
                }
            }
        }

        private static void Call(MonoBehaviour behaviour, string method) {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info?.Invoke(behaviour, null);
        }
    }
}
