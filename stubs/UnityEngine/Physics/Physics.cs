// Stand-in for the Unity engine: Physics queries (Raycast, Linecast) and the trigger messages stepped each frame.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        #region Queries

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Cast(origin, direction, maxDistance, layerMask, out hitInfo);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Cast(ray.origin, ray.direction, maxDistance, layerMask, out hitInfo);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            Vector3 delta = end - start;
            return Cast(start, delta, delta.magnitude, layerMask, out hitInfo);
        }

        /// <summary>
        /// The nearest enabled collider on an active object in the mask (triggers included) along the
        /// ray, leaving out those the ray starts inside or on.
        /// </summary>
        private static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = default;
            if (!(maxDistance >= 0f)) return false;
            float length = direction.magnitude;
            if (length < 1e-12f || float.IsNaN(length)) return false;
            Vector3 dir = direction / length;

            bool found = false;
            float best = float.PositiveInfinity;
            foreach (var collider in LiveColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                if (!collider.TryGetBox(out var box)) continue;
                if (!box.Raycast(origin, dir, maxDistance, out float distance, out Vector3 normal)) continue;
                if (distance >= best) continue;
                best = distance;
                found = true;
                hitInfo = new RaycastHit
                {
                    collider = collider,
                    point = origin + dir * distance,
                    normal = normal,
                    distance = distance,
                };
            }
            return found;
        }

        private static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
                if (c.IsLive) list.Add(c);
            return list;
        }

        #endregion

        #region Triggers

        /// <summary>An unordered pair of colliders, compared by reference.</summary>
        private readonly struct Pair : IEquatable<Pair>
        {
            public readonly Collider A, B;

            public Pair(Collider a, Collider b) { A = a; B = b; }

            public bool Equals(Pair o) =>
                (ReferenceEquals(A, o.A) && ReferenceEquals(B, o.B)) || (ReferenceEquals(A, o.B) && ReferenceEquals(B, o.A));

            public override bool Equals(object obj) => obj is Pair p && Equals(p);

            public override int GetHashCode() => RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
        }

        // The overlapping pairs (one side a trigger) of the last step, in the order they began.
        private static List<Pair> _current = new List<Pair>();

        /// <summary>
        /// Once a frame, before Update: OnTriggerEnter(other) to both sides of each pair that began to
        /// overlap, OnTriggerExit(other) to both sides of each pair that stopped (moved apart, or one
        /// side disabled, deactivated or destroyed). A side whose object is destroyed or inactive gets
        /// nothing. A pair where neither side has a Rigidbody gets nothing, nor do colliders on the same
        /// object or the same Rigidbody.
        /// </summary>
        internal static void StepTriggers()
        {
            var colliders = new List<Collider>();
            var boxes = new List<OrientedBox>();
            var bodies = new List<Rigidbody>();
            foreach (var c in LiveColliders())
            {
                if (!c.TryGetBox(out var box)) continue;
                colliders.Add(c);
                boxes.Add(box);
                bodies.Add(c.AttachedBody);
            }

            var now = new List<Pair>();
            var nowSet = new HashSet<Pair>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (!bodies[i] && !bodies[j]) continue;
                    if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
                    if (bodies[i] && ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (!OrientedBox.Overlap(boxes[i], boxes[j])) continue;
                    var pair = new Pair(a, b);
                    now.Add(pair);
                    nowSet.Add(pair);
                }

            var before = _current;
            var beforeSet = new HashSet<Pair>(before);
            _current = now;

            foreach (var pair in before)
                if (!nowSet.Contains(pair))
                {
                    Send(pair.A, "OnTriggerExit", pair.B);
                    Send(pair.B, "OnTriggerExit", pair.A);
                }
            foreach (var pair in now)
                if (!beforeSet.Contains(pair))
                {
                    Send(pair.A, "OnTriggerEnter", pair.B);
                    Send(pair.B, "OnTriggerEnter", pair.A);
                }
        }

        /// <summary>To the collider's object, and to its Rigidbody's object when that is another one.</summary>
        private static void Send(Collider to, string message, Collider other)
        {
            if (!to) return;
            GameObject go = to.gameObject;
            if (go && go.activeInHierarchy) go.SendMessageToBehaviours(message, other);
            Rigidbody body = to.AttachedBody;
            if (body && !ReferenceEquals(body.gameObject, go) && body.gameObject.activeInHierarchy)
                body.gameObject.SendMessageToBehaviours(message, other);
        }

        /// <summary>Forgets the overlapping pairs (the host's reset).</summary>
        internal static void ResetAll() => _current = new List<Pair>();

        #endregion
    }
}
