// Stand-in for the Unity engine: the render pipeline parts (volumes, volume parameters, custom passes, custom post-processes, command buffers, HDRP overrides).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Rendering
{
    #region Volumes

    /// <summary>
    /// A volume holding a profile of overrides. Reading <see cref="profile"/> with none set gives the
    /// shared profile itself (no copy is made here) or, with no shared profile either, a new empty one.
    /// </summary>
    public class Volume : Behaviour
    {
        private VolumeProfile _profile;

        public VolumeProfile sharedProfile;

        public VolumeProfile profile
        {
            get
            {
                if (_profile == null)
                    _profile = sharedProfile != null ? sharedProfile : ScriptableObject.CreateInstance<VolumeProfile>();
                return _profile;
            }
            set => _profile = value;
        }

        /// <summary>The profile in use, without making one: the profile set, or else the shared one.</summary>
        internal VolumeProfile profileInUse => _profile != null ? _profile : sharedProfile;
    }

    public sealed class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public bool TryGet<T>(out T component) where T : VolumeComponent => TryGet(typeof(T), out component);

        public bool TryGet<T>(Type type, out T component) where T : VolumeComponent
        {
            foreach (var c in components)
            {
                if (c != null && c.GetType() == type)
                {
                    component = (T)c;
                    return true;
                }
            }
            component = null;
            return false;
        }

        /// <summary>Host side: adds a new override of type T.</summary>
        public T Add<T>() where T : VolumeComponent => (T)Add(typeof(T));

        public VolumeComponent Add(Type type)
        {
            if (components.Any(c => c != null && c.GetType() == type)) throw new InvalidOperationException("Component already exists in the volume");
            var component = (VolumeComponent)ScriptableObject.CreateInstance(type);
            component.name = type.Name;
            components.Add(component);
            return component;
        }
    }

    /// <summary>One override in a volume profile; its VolumeParameter fields are its settings.</summary>
    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class VolumeComponentMenu : Attribute
    {
        public readonly string menu;

        public VolumeComponentMenu(string menu) { this.menu = menu; }
    }

    public interface IPostProcessComponent
    {
        bool IsActive();
    }

    #endregion

    #region Volume parameters

    [Serializable]
    public abstract class VolumeParameter
    {
        protected bool m_OverrideState;

        public virtual bool overrideState
        {
            get => m_OverrideState;
            set => m_OverrideState = value;
        }
    }

    [Serializable]
    public class VolumeParameter<T> : VolumeParameter
    {
        protected T m_Value;

        public VolumeParameter() { }

        protected VolumeParameter(T value, bool overrideState)
        {
            m_Value = value;
            m_OverrideState = overrideState;
        }

        public virtual T value
        {
            get => m_Value;
            set => m_Value = value;
        }

        public override string ToString() => $"{value} ({overrideState})";
    }

    [Serializable]
    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value, bool overrideState = false) : base(value, overrideState) { }
    }

    [Serializable]
    public class MinFloatParameter : FloatParameter
    {
        public float min;

        public MinFloatParameter(float value, float min, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min;
        }

        public override float value
        {
            get => m_Value;
            set => m_Value = Mathf.Max(value, min);
        }
    }

    [Serializable]
    public class BoolParameter : VolumeParameter<bool>
    {
        public BoolParameter(bool value, bool overrideState = false) : base(value, overrideState) { }
    }

    [Serializable]
    public class TextureParameter : VolumeParameter<Texture>
    {
        public TextureParameter(Texture value, bool overrideState = false) : base(value, overrideState) { }
    }

    #endregion

    #region Command buffers and render handles

    /// <summary>
    /// Records its draws instead of drawing: <see cref="draws"/> lists each call with its renderer or
    /// target, material and submesh index.
    /// </summary>
    public class CommandBuffer
    {
        public CommandBuffer() { }

        public string name { get; set; } = "";

        /// <summary>Host side: the draws recorded, in order.</summary>
        public readonly List<RecordedDraw> draws = new List<RecordedDraw>();

        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex = 0, int shaderPass = -1)
        {
            if (renderer is null) throw new ArgumentNullException(nameof(renderer));
            if (material is null) throw new ArgumentNullException(nameof(material));
            draws.Add(new RecordedDraw(RecordedDraw.Kind.Renderer, renderer, material, submeshIndex, shaderPass, null));
        }

        internal void RecordFullScreen(Material material, RTHandle destination, int shaderPass)
            => draws.Add(new RecordedDraw(RecordedDraw.Kind.FullScreen, null, material, 0, shaderPass, destination));
    }

    /// <summary>Host side: one draw recorded by a CommandBuffer.</summary>
    public sealed class RecordedDraw
    {
        public enum Kind { Renderer, FullScreen }

        internal RecordedDraw(Kind kind, Renderer renderer, Material material, int submeshIndex, int shaderPass, RTHandle destination)
        {
            this.kind = kind;
            this.renderer = renderer;
            this.material = material;
            this.submeshIndex = submeshIndex;
            this.shaderPass = shaderPass;
            this.destination = destination;
            materialColor = material != null ? material.color : default;
        }

        public Kind kind { get; }
        /// <summary>The renderer drawn (Kind.Renderer).</summary>
        public Renderer renderer { get; }
        public Material material { get; }
        /// <summary>The material's colour when the draw was recorded.</summary>
        public Color materialColor { get; }
        public int submeshIndex { get; }
        public int shaderPass { get; }
        /// <summary>The target of a full-screen draw (Kind.FullScreen).</summary>
        public RTHandle destination { get; }
    }

    /// <summary>A handle on a render texture.</summary>
    public class RTHandle
    {
        internal RTHandle(string name, RenderTexture rt)
        {
            this.name = name;
            this.rt = rt;
        }

        public string name { get; }
        public RenderTexture rt { get; }

        public static implicit operator RenderTexture(RTHandle handle) => handle?.rt;
        public static implicit operator Texture(RTHandle handle) => handle?.rt;
    }

    public struct ScriptableRenderContext { }

    public struct CullingResults { }

    public static class CoreUtils
    {
        /// <summary>Destroys the object at once.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.DestroyImmediate(obj);
        }
    }

    #endregion
}

namespace UnityEngine.Rendering.HighDefinition
{
    #region Overrides

    [Serializable, VolumeComponentMenu("Post-processing/Depth Of Field")]
    public sealed class DepthOfField : VolumeComponent
    {
        public MinFloatParameter focusDistance = new MinFloatParameter(10f, 0.1f);
    }

    [Serializable, VolumeComponentMenu("Post-processing/Motion Blur")]
    public sealed class MotionBlur : VolumeComponent
    {
        public MinFloatParameter intensity = new MinFloatParameter(0f, 0f);
    }

    #endregion

    #region Custom post-processes

    public enum CustomPostProcessInjectionPoint
    {
        AfterOpaqueAndSky = 0,
        BeforeTAA = 3,
        BeforePostProcess = 1,
        AfterPostProcessBlurs = 4,
        AfterPostProcess = 2,
    }

    /// <summary>
    /// A full-screen effect in a volume profile. The host's render step calls Setup once, then Render
    /// every frame the component is active and IsActive() (when it is an IPostProcessComponent) is true.
    /// </summary>
    public abstract class CustomPostProcessVolumeComponent : VolumeComponent
    {
        [NonSerialized] internal bool hostSetUp;

        public virtual CustomPostProcessInjectionPoint injectionPoint => CustomPostProcessInjectionPoint.AfterPostProcess;

        public virtual void Setup() { }

        public abstract void Render(CommandBuffer cmd, HDCamera camera, RTHandle source, RTHandle destination);

        public virtual void Cleanup() { }

        /// <summary>Host side: the command buffer of the last Render, null before any.</summary>
        public CommandBuffer lastCommandBuffer { get; internal set; }
    }

    #endregion

    #region Custom passes

    /// <summary>
    /// A pass run by a CustomPassVolume. The host's render step calls Setup the first time, then
    /// Execute every frame with a fresh CommandBuffer, kept in <see cref="lastCommandBuffer"/>.
    /// </summary>
    [Serializable]
    public abstract class CustomPass
    {
        [NonSerialized] internal bool hostSetUp;

        public string name = "Custom Pass";
        public bool enabled = true;

        protected virtual void Setup(ScriptableRenderContext renderContext, CommandBuffer cmd) { }

        protected virtual void Execute(ScriptableRenderContext renderContext, CommandBuffer cmd, HDCamera hdCamera, CullingResults cullingResult) { }

        protected virtual void Cleanup() { }

        /// <summary>Host side: the command buffer of the last Execute, null before any.</summary>
        public CommandBuffer lastCommandBuffer { get; internal set; }

        internal void HostSetup(ScriptableRenderContext context, CommandBuffer cmd) => Setup(context, cmd);
        internal void HostExecute(ScriptableRenderContext context, CommandBuffer cmd, HDCamera camera, CullingResults culling) => Execute(context, cmd, camera, culling);
        internal void HostCleanup() => Cleanup();
    }

    /// <summary>Holds custom passes; the host's render step runs them while it is enabled on an active object.</summary>
    public class CustomPassVolume : Behaviour
    {
        public List<CustomPass> customPasses = new List<CustomPass>();

        public CustomPass AddPassOfType<T>() where T : CustomPass => AddPassOfType(typeof(T));

        public CustomPass AddPassOfType(Type passType)
        {
            if (!typeof(CustomPass).IsAssignableFrom(passType) || passType.IsAbstract) return null;
            var pass = (CustomPass)Activator.CreateInstance(passType, true);
            customPasses.Add(pass);
            return pass;
        }
    }

    #endregion

    /// <summary>The camera being rendered.</summary>
    public class HDCamera
    {
        internal HDCamera(Camera camera) { this.camera = camera; }

        public Camera camera;
    }

    public static class HDUtils
    {
        /// <summary>Records a full-screen draw with the material into the destination.</summary>
        public static void DrawFullScreen(CommandBuffer commandBuffer, Material material, RTHandle colorBuffer, int shaderPassId = 0)
        {
            if (commandBuffer is null) throw new ArgumentNullException(nameof(commandBuffer));
            if (material is null) throw new ArgumentNullException(nameof(material));
            commandBuffer.RecordFullScreen(material, colorBuffer, shaderPassId);
        }
    }
}
