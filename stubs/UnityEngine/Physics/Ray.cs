// Stand-in for the Unity engine: Ray and RaycastHit.
namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 _origin;
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin { get => _origin; set => _origin = value; }

        /// <summary>Always of unit length (zero when set to zero).</summary>
        public Vector3 direction { get => _direction; set => _direction = value.normalized; }

        public override string ToString() => $"Origin: {_origin}, Dir: {_direction}";
    }

    /// <summary>What a Physics query hit; all default (collider null) when it hit nothing.</summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }
}
