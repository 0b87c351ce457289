// Stand-in for the Unity engine's value types, time, maths, randomness, logging and the components that the scripts use.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public static readonly Vector3 zero = new Vector3(0, 0, 0);

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d) {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }
    }

    public struct Quaternion
    {
        /// <summary>
        /// This identity is all zeros, unlike Unity's, whose w is 1.
        /// </summary>
        public static readonly Quaternion identity = new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Mathf
    {
        public static float Clamp01(float value) {
            return Math.Clamp(value, 0f, 1f);
        }

        public static int Abs(int value) {
            return Math.Abs(value);
        }
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        public static int Range(int min, int max) {
            return _random.Next(min, max);
        }

        /// <summary>
        /// Unity's float Range can return max, but NextDouble stays below 1, so here max is never
        /// reached.
        /// </summary>
        public static float Range(float min, float max) {
            return min + (float)_random.NextDouble() * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object message) {
            Console.WriteLine(message);
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class AudioSource : Component
    {
        public float pitch = 1;

        /// <summary>
        /// Unlike Unity, no sound plays: the stub prints the object name and pitch, which the tests
        /// read.
        /// </summary>
        public void Play() {
            Console.WriteLine(gameObject.name + " plays at pitch " + pitch);
        }
    }
}
