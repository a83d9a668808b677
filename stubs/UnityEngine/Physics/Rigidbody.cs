// Stand-in for the Unity engine: Rigidbody, which keeps its values (no simulation runs).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }
}
