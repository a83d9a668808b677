/*
 * Draws a yellow wire sphere gizmo in the editor, with its size and color set on the component.
 */
using UnityEngine;

namespace Data
{
    public class Gizmo : MonoBehaviour
    {
        public float gizmoSize = .75f;
        public Color gizmoColor = Color.yellow;

        private void OnDrawGizmos()
        {
            Gizmos.color = gizmoColor;
            Gizmos.DrawWireSphere(transform.position, gizmoSize);
        }
    }
}
