/*
 * HDRP custom post-process volume component that redraws the camera image through the hidden
 * ScreenShader material before HDRP's built-in post-processing. Setup creates the material and
 * Render binds the source buffer and noise texture, then draws a full-screen pass into
 * destination. Cleanup destroys the material. IsActive keeps the effect off until the material
 * exists and the volume's enabled toggle is set.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace Puzzles.Computer
{
    [Serializable, VolumeComponentMenu("Post-processing/Custom/ComputerScreen")]
    public class ScreenPostProcess : CustomPostProcessVolumeComponent, IPostProcessComponent
    {
        /// <summary>
        /// Defaults to false, so a volume must override it for the effect to run.
        /// </summary>
        public BoolParameter enabled = new(false);
        public TextureParameter noiseTexture = new(null);

        private Material _material;


        public override CustomPostProcessInjectionPoint injectionPoint =>
            CustomPostProcessInjectionPoint.BeforePostProcess;
        
        
        public override void Setup()
        {
            _material = new Material(Shader.Find("Hidden/ScreenShader"));
        }

        public override void Render(CommandBuffer cmd, HDCamera camera, RTHandle source, RTHandle destination)
        {
            _material.SetTexture("_InputTexture", source);
            _material.SetTexture("_NoiseTexture", noiseTexture.value);
            HDUtils.DrawFullScreen(cmd, _material, destination);
        }

        public override void Cleanup()
        {
            CoreUtils.Destroy(_material);
        }

        
        
        public bool IsActive() => _material != null && enabled.value;
    }
}
