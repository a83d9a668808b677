// Stand-in for the Unity engine: the host's render step, running the custom passes and custom post-processes each frame.
using System.Collections.Generic;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Host side only. Host.Step calls <see cref="RenderStep"/> once per frame after LateUpdate, and
    /// Host.Reset calls <see cref="ResetAll"/>. Nothing is drawn: each pass gets a fresh CommandBuffer
    /// that records its draws, kept on the pass (CustomPass.lastCommandBuffer,
    /// CustomPostProcessVolumeComponent.lastCommandBuffer).
    /// </summary>
    internal static class RenderHost
    {
        private static readonly List<CustomPass> SetUpPasses = new List<CustomPass>();
        private static readonly List<CustomPostProcessVolumeComponent> SetUpPostProcesses = new List<CustomPostProcessVolumeComponent>();

        private static RTHandle _cameraColor;
        private static RTHandle _postProcessDestination;

        /// <summary>The camera colour buffer given to custom post-processes as their source.</summary>
        internal static RTHandle cameraColor => _cameraColor ??= new RTHandle("CameraColor", new RenderTexture(Screen.width, Screen.height, 24) { name = "CameraColor" });

        /// <summary>The buffer custom post-processes write into.</summary>
        internal static RTHandle postProcessDestination => _postProcessDestination ??= new RTHandle("CustomPostProcessDestination", new RenderTexture(Screen.width, Screen.height, 0) { name = "CustomPostProcessDestination" });

        /// <summary>
        /// For each enabled CustomPassVolume on an active object, each enabled pass: Setup the first
        /// time, then Execute. Then for each active CustomPostProcessVolumeComponent in the profiles of
        /// enabled Volumes on active objects: Setup the first time, then Render when IsActive().
        /// Runs with the main camera (null when there is none).
        /// </summary>
        internal static void RenderStep()
        {
            var context = new ScriptableRenderContext();
            var culling = new CullingResults();
            var camera = new HDCamera(Camera.main);

            var passesRun = new HashSet<CustomPass>();
            foreach (var volume in Object.FindObjectsOfType<CustomPassVolume>())
            {
                if (!volume || !volume.enabled || !volume.gameObject.activeInHierarchy || volume.customPasses == null) continue;
                foreach (var pass in volume.customPasses.ToArray())
                {
                    if (pass == null || !pass.enabled || !passesRun.Add(pass)) continue;
                    if (!pass.hostSetUp)
                    {
                        pass.hostSetUp = true;
                        SetUpPasses.Add(pass);
                        pass.HostSetup(context, new CommandBuffer { name = pass.name });
                    }
                    var cmd = new CommandBuffer { name = pass.name };
                    pass.lastCommandBuffer = cmd;
                    pass.HostExecute(context, cmd, camera, culling);
                }
            }

            var effectsRun = new HashSet<CustomPostProcessVolumeComponent>();
            foreach (var volume in Object.FindObjectsOfType<Volume>())
            {
                if (!volume || !volume.enabled || !volume.gameObject.activeInHierarchy) continue;
                var profile = volume.profileInUse;
                if (profile == null || profile.components == null) continue;
                foreach (var component in profile.components.ToArray())
                {
                    if (!(component is CustomPostProcessVolumeComponent effect) || !effect || !effect.active || !effectsRun.Add(effect)) continue;
                    if (!effect.hostSetUp)
                    {
                        effect.hostSetUp = true;
                        SetUpPostProcesses.Add(effect);
                        effect.Setup();
                    }
                    if (effect is IPostProcessComponent post && !post.IsActive()) continue;
                    var cmd = new CommandBuffer { name = effect.name };
                    effect.lastCommandBuffer = cmd;
                    effect.Render(cmd, camera, cameraColor, postProcessDestination);
                }
            }
        }

        /// <summary>Cleans up every pass and post-process that was set up, and clears the render and UI statics.</summary>
        internal static void ResetAll()
        {
            foreach (var pass in SetUpPasses)
            {
                pass.hostSetUp = false;
                try { pass.HostCleanup(); } catch (System.Exception) { /* a reset must not fail */ }
            }
            SetUpPasses.Clear();
            foreach (var effect in SetUpPostProcesses)
            {
                effect.hostSetUp = false;
                try { effect.Cleanup(); } catch (System.Exception) { /* a reset must not fail */ }
            }
            SetUpPostProcesses.Clear();
            _cameraColor = null;
            _postProcessDestination = null;
            Gizmos.Reset();
            Graphic.ResetDefaults();
        }
    }
}
