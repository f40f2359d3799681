// Stands in for the Unity engine's player loop, clock, input and application: the host feeds the
// time and input and calls Engine.Step once a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // The running scene's root objects; a prefab is an object kept out of them.
        public static List<Transform> roots = new();

        // One frame of one fixed step: Start where due, FixedUpdate, physics, Update, LateUpdate.
        public static void Step(float deltaTime = 0.02f)
        {
            Time.time += deltaTime;
            Time.deltaTime = Time.fixedDeltaTime = deltaTime;
            Broadcast("FixedUpdate");
            Physics.Simulate(deltaTime);
            Broadcast("Update");
            Broadcast("LateUpdate");
            Input.before = new HashSet<string>(Input.held);
        }

        // The components of type T on the active objects of the scene.
        internal static List<T> Active<T>()
        {
            var found = new List<T>();
            void Walk(List<Transform> level)
            {
                foreach (var transform in level.Where(t => t.gameObject.activeSelf))
                {
                    found.AddRange(transform.gameObject.components.OfType<T>());
                    Walk(transform.children);
                }
            }
            Walk(roots);
            return found;
        }

        static void Broadcast(string message)
        {
            foreach (var behaviour in Active<MonoBehaviour>())
            {
                Call(behaviour, message);
            }
        }

        internal static void Send(GameObject target, string message, object argument)
        {
            foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToList())
            {
                Call(behaviour, message, argument);
            }
        }

        // Calls the script's message method, private or not, after its Start on first use.
        static void Call(MonoBehaviour behaviour, string message, object argument = null)
        {
            if (behaviour.destroyed || !behaviour.isActiveAndEnabled)
                return;
            if (!behaviour.started)
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            var method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, argument == null ? null : new[] { argument }, null);
        }
    }

    public static class Time
    {
        public static float time, deltaTime, fixedDeltaTime = 0.02f;
    }

    public enum KeyCode
    {
        Return,
        R
    }

    // Axes and held buttons or keys by name, set by the host for each frame.
    public static class Input
    {
        public static Dictionary<string, float> axes = new();
        public static HashSet<string> held = new();
        internal static HashSet<string> before = new();

        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !before.Contains(buttonName);
        public static bool GetKey(KeyCode key) => GetButton(key.ToString());
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static event Action quitting;

        // The host ends the program when it hears of this.
        public static void Quit() => quitting?.Invoke();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The host registers the code that builds each scene.
        public static Dictionary<int, Action> builders = new();

        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (var root in Engine.roots.ToList())
            {
                Object.Destroy(root.gameObject);
            }
            builders[sceneBuildIndex]();
        }
    }
}
