// Stand-in for Unity's player loop: host-facing frame driver (one frame = starts, FixedUpdate, Update, invokes, coroutines, animators, LateUpdate, OnGUI, end-of-frame, destroys, scene loads).
using System;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static float fixedAccumulator;

        /// <summary>Runs one frame of 1/30 s (scaled by Time.timeScale).</summary>
        public static void Frame()
        {
            WWW.AwaitInFlight();
            Time.BeginFrame();
            World.RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.AdvanceFixed();
                Time.inFixedUpdate = true;
                try { World.CallAll("FixedUpdate"); }
                finally { Time.inFixedUpdate = false; }
                Coroutines.TickFixed();
            }
            World.RunStarts();
            World.CallAll("Update");
            Invokes.Tick();
            Coroutines.Tick();
            World.RaiseAfterUpdate();
            World.CallAll("LateUpdate");
            GUIScreen.Run();
            Coroutines.TickEndOfFrame();
            World.ProcessDestroys();
            SceneManagement.SceneManager.ProcessPending();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Runs frames until the condition holds (checked before each frame) or maxFrames ran; returns whether it holds.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        /// <summary>For tests: destroys every object (DontDestroyOnLoad ones too), clears coroutines, invokes, pending loads, time, the random seed and the quit flag.
        /// Kept: scene registrations, Animator.AnimationEvents, the data path.</summary>
        public static void Reset()
        {
            World.Reset();
            SceneManagement.SceneManager.ResetState();
            Resources.ResetState();
            Application.Reset();
            Time.Reset();
            Random.InitState(0);
            fixedAccumulator = 0f;
        }
    }
}
