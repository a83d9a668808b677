using System;
using System.Linq;
using Example;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Each test starts from an empty host and lays out the game scene's frame as the start does.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        protected const float Dt = 1f / 60f;
        protected readonly GameScene.Frame Frame;

        protected SceneTest(bool withFrame = true)
        {
            Host.Reset();
            if (withFrame) Frame = GameScene.BuildFrame();
        }

        public void Dispose() => Host.Reset();

        protected static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Host.Step(Dt);
        }

        protected static void Wait(float seconds) => Host.Wait(seconds, Dt);

        /// <summary>Holds the keys for that many seconds, then lets them go.</summary>
        protected static void Hold(float seconds, params KeyCode[] keys)
        {
            foreach (var key in keys) Host.Press(key);
            Wait(seconds);
            foreach (var key in keys) Host.Release(key);
        }

        /// <summary>One press and release of a key or mouse button.</summary>
        protected static void Click(KeyCode key = KeyCode.Mouse0)
        {
            Host.Press(key);
            Step();
            Host.Release(key);
            Step();
        }

        private float _yaw;

        /// <summary>Turns the player with the mouse to that yaw in degrees (10 pixels a degree).</summary>
        protected void Look(float yaw)
        {
            Host.MoveMouse((yaw - _yaw) * 10f, 0);
            _yaw = yaw;
            Step(2);
        }

        protected static string[] Posted => AkSoundEngine.PostedNames.ToArray();
    }
}
