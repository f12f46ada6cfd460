// Plain stand-in for the Unity player's frame loop and its per-frame services (Time, Application, Input, Screen,
// Debug). The host (the start) sets the input and screen and calls FrameLoop.Step once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class FrameLoop
    {
        internal static List<Object> destroyed = new List<Object>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>One frame: Awake and OnEnable of new components, then Start, then Update and coroutines on
        /// enabled components of active objects, then the sounds' playing time, then OnGUI, then the destroys.</summary>
        public static void Step()
        {
            Time.BeginFrame();
            GUI.draws.Clear();
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.all.ToArray())
                foreach (Component component in go.components)
                    if (component is MonoBehaviour behaviour) behaviours.Add(behaviour);

            foreach (MonoBehaviour b in behaviours)
                if (!b.awake && b.gameObject.activeInHierarchy) Wake(b);
            foreach (MonoBehaviour b in behaviours)
                if (b.awake && !b.started && Running(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (MonoBehaviour b in behaviours)
                if (b.started && Running(b)) Send(b, "Update");
            foreach (MonoBehaviour b in behaviours)
                if (b.started && Running(b))
                    foreach (IEnumerator routine in b.coroutines.ToArray())
                        if (!(routine.Current is WWW www && !www.isDone) && !routine.MoveNext())
                            b.coroutines.Remove(routine);
            foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
                source.Advance(1f / Time.FrameRate);
            foreach (MonoBehaviour b in behaviours)
                if (b.started && Running(b)) Send(b, "OnGUI");

            // Destroyed objects are dropped without OnDisable or OnDestroy being sent, which Unity
            // does send.
            foreach (Object obj in destroyed)
            {
                if (obj is GameObject go) Remove(go);
                else if (obj is Component component) component.gameObject.components.Remove(component);
            }
            destroyed.Clear();
            Input.EndFrame();
        }

        /// <summary>Sends a message, such as OnApplicationPause, to every woken component of the active objects.</summary>
        public static void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
                if (b.awake) Send(b, message, args);
        }

        internal static void Wake(MonoBehaviour b)
        {
            b.awake = true;
            Send(b, "Awake");
            if (b.enabled) Send(b, "OnEnable");
        }

        static bool Running(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        static void Remove(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) Remove(child.gameObject);
            go.transform.parent?.children.Remove(go.transform);
            GameObject.all.Remove(go);
        }

        /// <summary>Unity calls a message whether it is public or private.</summary>
        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            Type type = b.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == message && m.GetParameters().Length == args.Length) method = m;
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float timeSinceLevelLoad { get; private set; }

        internal static int FrameRate => Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;

        /// <summary>A frame lasts 1 / targetFrameRate seconds, scaled by timeScale.</summary>
        internal static void BeginFrame()
        {
            // deltaTime here is a fixed timeScale / frame rate, 1/60 second by default, whereas
            // Unity measures the real time between frames.
            deltaTime = timeScale / FrameRate;
            timeSinceLevelLoad += deltaTime;
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 720 by 1280 that the host may set, whereas Unity's Screen.width
        /// and height are read-only and report the real display.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }

    public enum KeyCode { Escape }

    /// <summary>The host sets the mouse button and position of this frame and the keys pressed in it.</summary>
    public static class Input
    {
        static bool heldLastFrame;
        static HashSet<string> keys = new HashSet<string>();

        public static Vector3 mousePosition { get; set; }
        public static bool mouseButtonHeld { get; set; }

        /// <summary>
        /// Only button 0 is tracked here; any other button reads as never pressed, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseButtonHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseButtonHeld && !heldLastFrame;
        public static bool GetKeyDown(string name) => keys.Contains(name);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key.ToString().ToLowerInvariant());

        public static void PressKey(string name) { keys.Add(name); }

        internal static void EndFrame()
        {
            heldLastFrame = mouseButtonHeld;
            keys.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }
}
