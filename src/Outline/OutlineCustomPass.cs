/*
 * HDRP custom pass that redraws each registered outline's renderer with that outline's solid
 * material, once per submesh, skipping outlines whose alpha is zero or below.
 */
using Common;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace Outline
{
    public class OutlineCustomPass : CustomPass
    {
        protected override void Execute(ScriptableRenderContext renderContext, CommandBuffer cmd, HDCamera camera, CullingResults cullingResult)
        {
            LinkedSet<Outline> outlines = OutlineEffect.Outlines;
            
            foreach (Outline outline in outlines)
            {
                if(outline.alpha <= 0)
                    continue;
                Renderer renderer = outline.GetComponent<Renderer>();
                // Without a MeshFilter, as with a skinned renderer, only submesh 0 is drawn.
                int submeshCount = 1;
                if (outline.TryGetComponent(out MeshFilter meshFilter))
                {
                    // Uses the shared mesh, so its submesh count is read and no per-object mesh
                    // copy is made.
                    submeshCount = meshFilter.sharedMesh.subMeshCount;
                }

                for (int i = 0; i < submeshCount; i++)
                {
                    cmd.DrawRenderer(renderer, outline.Material, i);
                }
            }
        }
    }
}
