// Stand-in for Unity: the player loop. Runs frames of a fixed length, in Unity's order, and schedules destroys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameLength = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object target, float time)> pendingDestroys = new List<(Object, float)>();
        static float fixedAccumulator;
        static readonly List<Action> updateEvents = new List<Action>();
        static Action<float> physicsStep;
        static Action physicsReset;

        /// <summary>Exceptions thrown by game code during lifecycle calls, logged like Unity's console does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static bool QuitRequested { get; internal set; }

        internal static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Every live object that is active in the hierarchy, in creation order.</summary>
        public static IEnumerable<GameObject> ActiveObjects => objects.Where(go => go && go.activeInHierarchy).ToArray();

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Unregister(GameObject go) => objects.Remove(go);

        internal static void ReportException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        /// <summary>Destroys every object and restores the engine's start state: time, input, prefs, scene, random seed.</summary>
        public static void Reset(string persistentDataPath = null, int seed = 0)
        {
            for (int pass = 0; pass < 4 && objects.Count > 0; pass++)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (go && go.transformField.parentField == null) Lifecycle.DestroyGameObject(go);
                }
            }
            objects.Clear();
            pendingDestroys.Clear();
            updateEvents.Clear();
            Lifecycle.Reset();
            Coroutines.Reset();
            Invokes.Reset();
            Resources.ClearCache();
            SceneManagement.SceneManager.ResetScenes();
            Input.ResetKeys();
            Time.ResetTime();
            Exceptions.Clear();
            QuitRequested = false;
            fixedAccumulator = 0f;
            Screen.ResetScreen();
            Application.persistentDataPath = persistentDataPath ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin-data");
            PlayerPrefs.Reload();
            Random.InitState(seed);
            ResolvePhysics();
            physicsReset?.Invoke();
        }

        static void ResolvePhysics()
        {
            if (physicsStep != null) return;
            Type physics = typeof(Engine).Assembly.GetType("UnityEngine.Physics");
            MethodInfo simulate = physics?.GetMethod("Simulate", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            MethodInfo reset = physics?.GetMethod("ResetAll", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            if (simulate != null) physicsStep = (Action<float>)simulate.CreateDelegate(typeof(Action<float>));
            if (reset != null) physicsReset = (Action)reset.CreateDelegate(typeof(Action));
        }

        /// <summary>Runs one frame: starts, fixed steps with physics, Update, invokes, coroutines, LateUpdate, destroys.</summary>
        public static void Step()
        {
            ResolvePhysics();
            Time.BeginFrame(FrameLength);
            Input.BeginFrame();
            SceneManagement.SceneManager.Tick();
            Lifecycle.RunStarts();
            if (Time.timeScale > 0f)
            {
                fixedAccumulator += Time.deltaTime;
                while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.inFixedStep = true;
                    Lifecycle.CallAll("FixedUpdate");
                    physicsStep?.Invoke(Time.fixedDeltaTime);
                    Time.inFixedStep = false;
                }
            }
            Lifecycle.RunStarts();
            Lifecycle.CallAll("Update");
            foreach (Action handler in updateEvents.ToArray()) handler();
            updateEvents.Clear();
            Invokes.Tick();
            Coroutines.Tick();
            Lifecycle.CallAll("LateUpdate");
            EndOfFrame();
            Input.EndFrame();
        }

        /// <summary>Runs frames for the given seconds of unscaled time, stopping early when the game quits.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameLength));
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        /// <summary>Runs the action in the next frame's Update phase, where Unity's EventSystem sends pointer events.</summary>
        public static void PostEvent(Action handler) => updateEvents.Add(handler);

        /// <summary>Presses a key for the next frame only (GetKeyDown and GetKey are true in that frame).</summary>
        public static void Press(KeyCode key) => Input.Tap(key);

        /// <summary>Holds or releases a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool held) => Input.SetHeld(key, held);

        /// <summary>Presses a key for one frame and runs that frame; a key still down from the frame before is released first.</summary>
        public static void Tap(KeyCode key)
        {
            if (Input.WasDown(key)) Step();
            Press(key);
            Step();
        }

        public static void Hold(KeyCode key, float seconds)
        {
            SetKey(key, true);
            Run(seconds);
            SetKey(key, false);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!obj) return;
            pendingDestroys.Add((obj, Time.time + Mathf.Max(0f, delay)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            switch (obj)
            {
                case GameObject go:
                    Lifecycle.DestroyGameObject(go);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not permitted: " + t.name);
                    break;
                case Component c:
                    Lifecycle.DestroyComponent(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void EndOfFrame()
        {
            if (pendingDestroys.Count == 0) return;
            var due = pendingDestroys.Where(p => p.time <= Time.time + 1e-4f).ToList();
            pendingDestroys.RemoveAll(p => p.time <= Time.time + 1e-4f);
            foreach (var (target, _) in due) DestroyNow(target);
        }

        /// <summary>Unloads the scene: destroys every root object not kept by DontDestroyOnLoad, including those
        /// that OnDestroy calls create while the scene closes.</summary>
        internal static void DestroySceneObjects()
        {
            for (int pass = 0; pass < 4; pass++)
            {
                GameObject[] roots = objects.Where(go => go && go.transformField.parentField == null && !go.dontDestroyOnLoad).ToArray();
                if (roots.Length == 0) return;
                foreach (GameObject go in roots) Lifecycle.DestroyGameObject(go);
            }
        }
    }
}
