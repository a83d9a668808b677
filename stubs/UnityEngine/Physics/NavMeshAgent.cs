// Stand-in for the Unity engine: NavMeshAgent (no navigation mesh; Move shifts the object).
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        /// <summary>Moves the object by offset while the agent is enabled on an active object.</summary>
        public void Move(Vector3 offset)
        {
            if (!enabled || !gameObject || !gameObject.activeInHierarchy) return;
            transform.position += offset;
        }
    }
}
