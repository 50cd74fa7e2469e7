// A plain stand-in for the Unity engine: the members the scripts call, and a player loop the host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeFieldAttribute : Attribute { }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform;
    }

    public static class Screen
    {
        /// <summary>
        /// These can be set here, so that the host can pose as a device; in Unity, Screen's size
        /// and dpi and Application.platform are read-only.
        /// </summary>
        public static int width, height;
        public static float dpi;
    }

    public static class Time
    {
        /// <summary>
        /// Advances by a fixed 0.02 per frame in Frame, not by wall-clock time as in Unity, so
        /// Run(1) always means fifty frames however fast they execute.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale;
    }

    public static class Mathf
    {
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Pow(float f, float p) => MathF.Pow(f, p);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Sprite
    {
        public string name;
    }

    public class GameObject
    {
        public readonly string name;
        public bool activeSelf { get; private set; } = true;
        readonly List<Component> components = new List<Component>();

        public GameObject(string name) => this.name = name;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour) Player.behaviours.Add(behaviour);
            component.Send("Awake");
            if (activeSelf) component.Send("OnEnable");
            return component;
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            activeSelf = value;
            Console.WriteLine($"{name} {(value ? "shown" : "hidden")}");
            foreach (var component in components) component.Send(value ? "OnEnable" : "OnDisable");
        }
    }

    public class Component
    {
        public GameObject gameObject;

        // Unity calls its messages by name, private or not.
        internal void Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
    }

    public class SpriteRenderer : Component
    {
        Sprite shown;

        public Sprite sprite
        {
            get => shown;
            set { shown = value; Console.WriteLine($"{gameObject.name} shows the {value?.name} sprite"); }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Player.Resume(routine);
    }

    public static class Player
    {
        const float FrameTime = 0.02f;
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(float at, IEnumerator routine)> waiting = new List<(float, IEnumerator)>();
        static readonly List<Action> later = new List<Action>();

        // The player starts, on a desktop player unless the host sets the device after this.
        public static void Launch()
        {
            Time.timeScale = 1;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Screen.width = 1920;
            Screen.height = 1080;
            Screen.dpi = 96;
        }

        public static void Unload()
        {
            foreach (var behaviour in behaviours) behaviour.Send("OnDestroy");
            behaviours.Clear();
            waiting.Clear();
        }

        // An SDK's answer reaches the scripts at the start of the next frame.
        public static void Later(Action answer) => later.Add(answer);

        public static void Run(float seconds)
        {
            for (var end = Time.realtimeSinceStartup + seconds; Time.realtimeSinceStartup < end;) Frame();
        }

        static void Frame()
        {
            Time.realtimeSinceStartup += FrameTime;
            var answers = later.ToArray();
            later.Clear();
            foreach (var answer in answers) answer();
            foreach (var behaviour in behaviours.ToArray())
            {
                if (!behaviour.gameObject.activeSelf) continue;
                if (!behaviour.started) behaviour.Send("Start");
                behaviour.started = true;
                behaviour.Send("Update");
            }
            foreach (var entry in waiting.ToArray())
            {
                if (entry.at > Time.realtimeSinceStartup) continue;
                waiting.Remove(entry);
                Resume(entry.routine);
            }
        }

        // Runs a coroutine to its next yield; a WaitForSeconds holds it that much loop time.
        internal static void Resume(IEnumerator routine)
        {
            // The wait is measured against realtimeSinceStartup, so Time.timeScale has no effect
            // on it, unlike Unity, where WaitForSeconds uses scaled time.
            if (routine.MoveNext())
                waiting.Add((Time.realtimeSinceStartup + ((routine.Current as WaitForSeconds)?.seconds ?? 0), routine));
        }
    }
}
