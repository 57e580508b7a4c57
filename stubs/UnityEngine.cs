// A plain stand-in for the Unity engine, which cannot run here: only the members that src/,
// the example and the tests call, doing the real math. The host (example/) runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString() => FormattableString.Invariant($"({x:0.####}, {y:0.####}, {z:0.####})");
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
    }

    public enum KeyCode
    {
        Q, W, E, A, S, D, LeftShift, LeftCommand
    }

    public static class Input
    {
        // the keys the host holds, and those it presses down in this frame
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key) || pressed.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
    }

    public class Object
    {
        public static T[] FindObjectsOfType<T>() => GameObject.all.SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string name;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            transform = AddComponent<Transform>();
        }
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public void SendMessage(string methodName)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>())
            {
                // A method that no behaviour has is skipped in silence; Unity's SendMessage by
                // default logs an error when nothing receives it.
                behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Vector3 position
        {
            // Only the parent's position is added; Unity's Transform also applies the parent's
            // rotation and scale.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[0];
        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }
        public void SetPositions(Vector3[] newPositions) => Array.Copy(newPositions, positions, Math.Min(newPositions.Length, positions.Length));
        public Vector3 GetPosition(int index) => positions[index];
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static string activeScene { get; private set; }
        public static event Action<string> sceneLoaded;

        // the current scene's objects go; the host builds the new scene's objects on sceneLoaded
        public static void LoadScene(string sceneName)
        {
            // The old objects go and the new scene is built inside this call, whereas Unity
            // finishes LoadScene in the next frame.
            GameObject.all.Clear();
            activeScene = sceneName;
            sceneLoaded?.Invoke(sceneName);
        }
    }
}
