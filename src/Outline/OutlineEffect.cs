/*
 * Global registry of enabled outlines, filled and emptied by Outline's OnEnable and OnDisable and
 * read by the custom pass.
 */
using Common;
using UnityEngine;

namespace Outline
{
    public static class OutlineEffect
    {
        public static readonly LinkedSet<Outline> Outlines = new LinkedSet<Outline>();

        public static void AddOutline(Outline outline)
        {
            Outlines.Add(outline);
        }
        public static void RemoveOutline(Outline outline)
        {
            Outlines.Remove(outline);
        }
    }
}
