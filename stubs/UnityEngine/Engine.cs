// Host API of the engine stand-in, for the example and the tests: it does what the Unity editor and
// player do around the scripts (scenes built by name, prefabs kept out of the scene, frames, the
// mouse, UI clicks) and keeps a record of the scenes asked for and the log.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Every scene name the game asked SceneManager.LoadScene for, in order.</summary>
        public static readonly List<string> Scenes = new List<string>();
        /// <summary>Every line the game wrote with Debug.Log, LogWarning or LogError.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Registers the code that builds a scene's objects, as the scene file would hold them.</summary>
        public static void RegisterScene(string name, Action build) => Runtime.Builders[name] = build;

        /// <summary>Opens a registered scene now, as the player opens its first scene.</summary>
        public static void LoadScene(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
            Runtime.LoadPending();
        }

        /// <summary>Adds objects to the running scene as a scene holds them: their Awake and OnEnable run once
        /// the builder returns, so their serialized fields are set first.</summary>
        public static void Build(Action build) => Runtime.Build(build);

        /// <summary>Keeps a template object out of the running scene, for Instantiate.</summary>
        public static GameObject Prefab(GameObject template)
        {
            template._prefab = true;
            Runtime.Roots.Remove(template);
            return template;
        }

        public static void Step(float dt = 1 / 60f) => Runtime.Step(dt);

        public static void Run(float seconds, float dt = 1 / 60f)
        {
            for (double end = Runtime.Now + seconds - 1e-6; Runtime.Now < end;) Runtime.Step(dt);
        }

        /// <summary>Runs frames until the condition holds; false if it did not within the time given.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds, float dt = 1 / 60f)
        {
            for (double end = Runtime.Now + maxSeconds; !condition(); Runtime.Step(dt))
                if (Runtime.Now >= end) return false;
            return true;
        }

        public static Vector3 WorldToScreen(Vector2 world)
        {
            Camera cam = Camera.main;
            float perUnit = Runtime.ScreenHeight / (2 * cam.orthographicSize);
            Vector3 c = cam.transform.position;
            return new Vector3((world.x - c.x) * perUnit + Runtime.ScreenWidth / 2, (world.y - c.y) * perUnit + Runtime.ScreenHeight / 2, 0);
        }

        public static void MouseToScreen(Vector2 pixels) => Input.mousePosition = pixels;
        public static void MouseTo(Vector2 world) => Input.mousePosition = WorldToScreen(world);
        public static void MouseDown() { Input._held = Input._down = true; }
        public static void MouseUp() { Input._held = false; Input._up = true; }

        /// <summary>A tap at a world point: press for one frame, release the next.</summary>
        public static void Click(Vector2 world)
        {
            MouseTo(world);
            MouseDown();
            Step();
            MouseUp();
            Step();
        }

        /// <summary>Presses at from, moves to to over the given time frame by frame, and lets go unless told not to.</summary>
        public static void Drag(Vector2 from, Vector2 to, float seconds = 0.5f, bool release = true)
        {
            MouseTo(from);
            MouseDown();
            Step();
            int frames = Math.Max(1, (int)(seconds * 60));
            for (int i = 1; i <= frames; i++)
            {
                MouseTo((Vector2)Vector3.LerpUnclamped(from, to, (float)i / frames));
                Step();
            }
            if (!release) return;
            MouseUp();
            Step();
        }

        /// <summary>A tap on a UI button, as the EventSystem passes it on: only an active, enabled one.</summary>
        public static void Click(Button button)
        {
            if (button.gameObject.activeInHierarchy && button.enabled) button.onClick.Invoke();
        }

        /// <summary>Drops every object, prefab, wait, scene and saved value: a new run of the game.</summary>
        public static void Reset()
        {
            Runtime.Reset();
            Scenes.Clear();
            Log.Clear();
        }
    }
}
