/*
 * Marks a renderer to be redrawn in one solid color by the outline pass. While enabled it sits in
 * OutlineEffect.Outlines; each frame color and alpha are copied into a lazily created unlit
 * material. That material is destroyed with the component. Awake caches the renderer and the
 * optional skinned renderer and mesh filter.
 */
using UnityEngine;

namespace Outline
{
    [RequireComponent(typeof(Renderer))]
    public class Outline : MonoBehaviour
    {
        public Renderer Renderer { get; private set; }
        public SkinnedMeshRenderer SkinnedMeshRenderer { get; private set; }
        public MeshFilter MeshFilter { get; private set; }

        public Color color = Color.white;
        /// <summary>
        /// Overrides color's own alpha whenever the material color is written.
        /// </summary>
        public float alpha = 1;

        private Material _material;

        public Material Material
        {
            get
            {
                if (_material == null)
                {
                    _material = new Material(Shader.Find("Unlit/UnlitSolidColor"));
                    Color tmp = color;
                    tmp.a = alpha;
                    _material.color = tmp;
                }
                return _material;
            }
        }

        /// <summary>
        /// Protected so subclasses that declare their own Awake or Update can chain to these
        /// through base.
        /// </summary>
        protected void Awake()
        {
            Renderer = GetComponent<Renderer>();
            SkinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
            MeshFilter = GetComponent<MeshFilter>();
        }

        protected void Update()
        {
            Color tmp = color;
            tmp.a = alpha;
            Material.color = tmp;
        }

        private void OnEnable()
        {
            OutlineEffect.AddOutline(this);
        }

        private void OnDisable()
        {
            OutlineEffect.RemoveOutline(this);
        }

        // The material made at runtime goes with the outline.
        private void OnDestroy()
        {
            if (_material != null) Destroy(_material);
        }
    }
}
