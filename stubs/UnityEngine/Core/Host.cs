// Stand-in for the Unity engine: the host side that the example and the tests drive (frames, keys, mouse, reset).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Plays the Unity player's part: steps frames and feeds the input that a person would give.
    /// </summary>
    public static class Host
    {
        /// <summary>Called on each frame after LateUpdate, before the end-of-frame destroys (sound callbacks hook here).</summary>
        public static event Action FrameEnded;

        /// <summary>Set once Application.Quit was called.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>One frame of the player loop.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            Engine.RunStarts();
            Physics.StepTriggers();
            Engine.RunMessage("Update");
            Engine.RunCoroutines();
            Engine.RunMessage("LateUpdate");
            Camera.StepVisibility();
            RenderHost.RenderStep();
            FrameEnded?.Invoke();
            Engine.RunDestroys();
            SceneManagement.SceneManager.RunPendingLoad();
            Input.EndFrame();
        }

        /// <summary>Steps frames of deltaTime until the given seconds have passed.</summary>
        public static void Wait(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / deltaTime));
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        public static void Press(KeyCode key) => Input.held.Add(key);

        public static void Release(KeyCode key) => Input.held.Remove(key);

        public static void ReleaseAll() => Input.held.Clear();

        /// <summary>Sends OnDrawGizmos to the running behaviours, as the editor's scene view does.</summary>
        public static void DrawGizmos() => Engine.RunMessage("OnDrawGizmos");

        /// <summary>Moves the mouse by this many pixels during the next frame.</summary>
        public static void MoveMouse(float dx, float dy) => Input.mouseDelta += new Vector2(dx, dy);

        /// <summary>Turns the wheel by this many notches during the next frame.</summary>
        public static void Scroll(float notches) => Input.scrollDelta += notches;

        /// <summary>Seeds UnityEngine.Random.</summary>
        public static void Seed(int seed) => Random.InitState(seed);

        /// <summary>Clears every object, the clock, the input and the engine's state between runs.</summary>
        public static void Reset()
        {
            foreach (var go in Engine.GameObjects.ToArray())
                if (go && go.transform.parent == null) Engine.DestroyNow(go);
            Engine.Clear();
            Physics.ResetAll();
            Camera.ResetAll();
            RenderHost.ResetAll();
            Time.Reset();
            Input.Reset();
            SceneManagement.SceneManager.Reset();
            QuitRequested = false;
            Debug.Messages.Clear();
            Random.InitState(0);
            ResetHooks?.Invoke();
        }

        /// <summary>Other stand-ins (the sound engine) clear their state here.</summary>
        public static event Action ResetHooks;
    }

    public static class Time
    {
        private static double _time;
        public static float deltaTime { get; private set; }
        public static float time => (float)_time;
        public static double timeAsDouble => _time;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            _time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            _time = 0;
            deltaTime = 0;
            frameCount = 0;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class Application
    {
        public static void Quit() => Host.QuitRequested = true;
    }

    public static class Debug
    {
        /// <summary>Every message logged, for the host to read.</summary>
        public static readonly List<string> Messages = new List<string>();

        private static void Write(string kind, object message)
        {
            var text = kind + message;
            Messages.Add(text);
            if (Messages.Count > 1000) Messages.RemoveAt(0);
            if (Environment.GetEnvironmentVariable("UNITY_STANDIN_LOG") == "1") Console.Error.WriteLine(text);
        }

        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
    }
}
