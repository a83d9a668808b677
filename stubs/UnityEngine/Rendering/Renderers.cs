// Stand-in for the Unity engine: lights, renderers, meshes, materials, shaders, textures, sprites and gizmos (state only, nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A light: its settings are kept so scripts and tests can read them.</summary>
    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
    }

    /// <summary>
    /// Base of every renderer. Holds one material slot array. Reading <see cref="material"/> gives
    /// this renderer its own copy of the shared material, made on first access and kept after.
    /// </summary>
    public class Renderer : Component
    {
        private Material[] _sharedMaterials = new Material[1];

        public bool enabled { get; set; } = true;

        /// <summary>Set by the host's camera code when the renderer is seen by a camera.</summary>
        public bool isVisible { get; internal set; }

        public Material sharedMaterial
        {
            get => _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null;
            set
            {
                if (_sharedMaterials.Length == 0) _sharedMaterials = new Material[1];
                _sharedMaterials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])_sharedMaterials.Clone();
            set => _sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        /// <summary>
        /// This renderer's own material: the shared one is copied (named "X (Instance)") the first time,
        /// and with no material at all a default one is made. A material assigned here that no renderer
        /// owns yet becomes this renderer's own.
        /// </summary>
        public Material material
        {
            get
            {
                if (_sharedMaterials.Length == 0) _sharedMaterials = new Material[1];
                return OwnSlot(0);
            }
            set
            {
                sharedMaterial = value;
                if (value is object && value.instanceOwner == null) value.instanceOwner = this;
            }
        }

        private Material OwnSlot(int index)
        {
            Material shared = _sharedMaterials[index];
            if (shared != null && ReferenceEquals(shared.instanceOwner, this)) return shared;
            Material instance = shared != null
                ? new Material(shared) { name = shared.name + " (Instance)" }
                : new Material(Shader.Find("HDRP/Lit")) { name = "Default-Material (Instance)" };
            instance.instanceOwner = this;
            _sharedMaterials[index] = instance;
            return instance;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    /// <summary>Holds a mesh. Reading <see cref="mesh"/> gives this filter its own copy, made on first access.</summary>
    public class MeshFilter : Component
    {
        private Mesh _sharedMesh;

        public Mesh sharedMesh
        {
            get => _sharedMesh;
            set => _sharedMesh = value;
        }

        public Mesh mesh
        {
            get
            {
                if (_sharedMesh != null && ReferenceEquals(_sharedMesh.instanceOwner, this)) return _sharedMesh;
                Mesh instance = _sharedMesh != null
                    ? new Mesh { name = _sharedMesh.name + " Instance", subMeshCount = _sharedMesh.subMeshCount }
                    : new Mesh();
                instance.instanceOwner = this;
                _sharedMesh = instance;
                return instance;
            }
            set
            {
                _sharedMesh = value;
                if (value is object && value.instanceOwner == null) value.instanceOwner = this;
            }
        }
    }

    public sealed class Mesh : Object
    {
        /// <summary>The filter whose own copy this is (see MeshFilter.mesh).</summary>
        internal object instanceOwner;

        private int _subMeshCount = 1;

        public int subMeshCount
        {
            get => _subMeshCount;
            set
            {
                if (value < 0) throw new ArgumentException("subMeshCount can't be negative.");
                _subMeshCount = value;
            }
        }
    }

    /// <summary>A shader is only a name here; <see cref="Find"/> gives the same Shader for the same name.</summary>
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();
        private static readonly object Lock = new object();

        private Shader(string name) { this.name = name; }

        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (Lock)
            {
                if (!Shaders.TryGetValue(name, out var shader) || shader == null)
                    Shaders[name] = shader = new Shader(name);
                return shader;
            }
        }

        /// <summary>A stable id per property name (the same name always gives the same id).</summary>
        public static int PropertyToID(string name)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            lock (Lock)
            {
                if (!Ids.TryGetValue(name, out int id))
                    Ids[name] = id = Ids.Count + 1;
                return id;
            }
        }
    }

    /// <summary>A material: its shader and its properties, set and read by name or by Shader.PropertyToID id.</summary>
    public class Material : Object
    {
        private static readonly int ColorId = Shader.PropertyToID("_Color");

        private readonly Dictionary<int, object> _properties = new Dictionary<int, object>();

        /// <summary>The renderer whose own copy this is (see Renderer.material).</summary>
        internal object instanceOwner;

        public Material(Shader shader)
        {
            this.shader = shader;
            _properties[ColorId] = Color.white;
        }

        public Material(Material source)
        {
            if (source is null) throw new ArgumentNullException(nameof(source));
            shader = source.shader;
            name = source.name;
            foreach (var pair in source._properties) _properties[pair.Key] = pair.Value;
        }

        public Shader shader { get; set; }

        public Color color
        {
            get => GetColor(ColorId);
            set => SetColor(ColorId, value);
        }

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => _properties[nameID] = value;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => _properties.TryGetValue(nameID, out var v) && v is float f ? f : 0f;

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => _properties[nameID] = value;
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int nameID)
        {
            if (!_properties.TryGetValue(nameID, out var v)) return default;
            if (v is Color c) return c;
            if (v is Vector4 vec) return vec;
            return default;
        }

        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
        public void SetVector(int nameID, Vector4 value) => _properties[nameID] = value;
        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));
        public Vector4 GetVector(int nameID)
        {
            if (!_properties.TryGetValue(nameID, out var v)) return default;
            if (v is Vector4 vec) return vec;
            if (v is Color c) return c;
            return default;
        }

        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
        public void SetTexture(int nameID, Texture value) => _properties[nameID] = value;
        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
        public Texture GetTexture(int nameID) => _properties.TryGetValue(nameID, out var v) ? v as Texture : null;
    }

    public class Texture : Object
    {
        private int _width;
        private int _height;

        protected Texture() { }

        public virtual int width { get => _width; set => _width = value; }
        public virtual int height { get => _height; set => _height = value; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>A sprite: a rectangle of a texture.</summary>
    public sealed class Sprite : Object
    {
        private Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture is null) throw new ArgumentNullException(nameof(texture));
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
            };
        }
    }

    /// <summary>Editor drawing aids: nothing is drawn, the calls are only counted.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        /// <summary>Host side: how many gizmo shapes were asked for since the last reset.</summary>
        public static int drawCount { get; private set; }

        public static void DrawLine(Vector3 from, Vector3 to) => drawCount++;
        public static void DrawWireSphere(Vector3 center, float radius) => drawCount++;

        internal static void Reset()
        {
            drawCount = 0;
            color = Color.white;
        }
    }
}
