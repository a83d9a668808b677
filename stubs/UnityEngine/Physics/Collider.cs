// Stand-in for the Unity engine: Collider and BoxCollider (boxes oriented with their object's transform).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        /// <summary>A disabled collider is not hit by queries and takes no part in triggers.</summary>
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        /// <summary>The world axis-aligned box around the collider.</summary>
        public Bounds bounds => TryGetBox(out var box) ? box.WorldBounds() : new Bounds(transform.position, Vector3.zero);

        /// <summary>The collider's shape in world space; false for a collider without one.</summary>
        internal virtual bool TryGetBox(out OrientedBox box)
        {
            box = default;
            return false;
        }

        /// <summary>Enabled, alive and on an active object.</summary>
        internal bool IsLive => this && enabled && gameObject && gameObject.activeInHierarchy;

        /// <summary>The Rigidbody on this object or its nearest parent with one, as Unity's attachedRigidbody.</summary>
        internal Rigidbody AttachedBody => GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        /// <summary>The box's centre in the object's local space.</summary>
        public Vector3 center { get; set; } = Vector3.zero;

        /// <summary>The box's size in the object's local space.</summary>
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool TryGetBox(out OrientedBox box)
        {
            Transform t = transform;
            Vector3 scale = t.lossyScale;
            box = new OrientedBox
            {
                Center = t.TransformPoint(center),
                AxisX = t.right,
                AxisY = t.up,
                AxisZ = t.forward,
                Half = new Vector3(
                    Math.Abs(size.x * scale.x) * 0.5f,
                    Math.Abs(size.y * scale.y) * 0.5f,
                    Math.Abs(size.z * scale.z) * 0.5f),
            };
            return true;
        }
    }
}
