// Stand-in for the Unity engine: the UI (Canvas, CanvasGroup, Font, UnityEngine.UI graphics, layout and effects), state only.
using System;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [Flags]
    public enum AdditionalCanvasShaderChannels
    {
        None = 0,
        TexCoord1 = 1,
        TexCoord2 = 2,
        TexCoord3 = 4,
        Normal = 8,
        Tangent = 16,
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        LowerLeft, LowerCenter, LowerRight,
    }

    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }

    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Kept plain, as for a screen-space-overlay canvas: the local point is the screen point minus
        /// the rectangle's position on the screen (its world position). Rotation and scale are ignored.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            if (rect == null)
            {
                localPoint = Vector2.zero;
                return false;
            }
            Vector3 position = rect.position;
            localPoint = new Vector2(screenPoint.x - position.x, screenPoint.y - position.y);
            return true;
        }
    }

    public struct CharacterInfo
    {
        public int advance { get; set; }
    }

    /// <summary>A font whose every glyph has the same advance (<see cref="glyphAdvance"/>, 7 by default).</summary>
    public sealed class Font : Object
    {
        public Font(string name) { this.name = name; }

        /// <summary>Host side: the advance every character gets, in pixels at the font's size.</summary>
        public int glyphAdvance { get; set; } = 7;

        public void RequestCharactersInTexture(string characters) { }

        public bool GetCharacterInfo(char ch, out CharacterInfo info)
        {
            info = new CharacterInfo { advance = glyphAdvance };
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Base of the UI graphics: colour, material, raycast target; always on a RectTransform.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : Behaviour
    {
        private static Material _defaultGraphicMaterial;

        private Material _material;

        /// <summary>The material every graphic uses when none is set.</summary>
        public static Material defaultGraphicMaterial
        {
            get
            {
                if (_defaultGraphicMaterial == null)
                    _defaultGraphicMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
                return _defaultGraphicMaterial;
            }
        }

        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;

        public virtual Material material
        {
            get => _material != null ? _material : defaultGraphicMaterial;
            set => _material = value;
        }

        public RectTransform rectTransform => transform as RectTransform ?? GetComponent<RectTransform>();

        internal static void ResetDefaults() => _defaultGraphicMaterial = null;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        /// <summary>Sizes the RectTransform to the sprite's size in pixels.</summary>
        public void SetNativeSize()
        {
            if (sprite == null) return;
            RectTransform rt = rectTransform;
            if (rt == null) return;
            rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        private string _text = "";

        public string text
        {
            get => _text;
            set => _text = value ?? "";
        }

        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public HorizontalWrapMode horizontalOverflow { get; set; } = HorizontalWrapMode.Wrap;
        public VerticalWrapMode verticalOverflow { get; set; } = VerticalWrapMode.Truncate;
    }

    /// <summary>The UI drop-shadow effect.</summary>
    public class Shadow : Behaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
    }

    /// <summary>The UI outline effect (not the game's Outline namespace).</summary>
    public class Outline : Shadow { }

    public abstract class LayoutGroup : Behaviour
    {
        private RectOffset _padding = new RectOffset();

        public RectOffset padding
        {
            get => _padding;
            set => _padding = value ?? new RectOffset();
        }
    }

    public class HorizontalLayoutGroup : LayoutGroup { }

    public static class LayoutRebuilder
    {
        /// <summary>Nothing is laid out.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) throw new ArgumentNullException(nameof(layoutRoot));
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : Behaviour { }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : Behaviour { }
}
