/*
 * Traces a laser from this object's forward axis each frame. It raycasts, bounces off colliders
 * that have a LaserReflex, and stops at anything else or after maxReflectionCount segments. Each
 * segment is shown by an instance of prefabsLaser, kept in a list and reused across frames, and
 * instances left over from a longer earlier path are destroyed. A hit on a LaserReceiver marks
 * that receiver complete.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class LaserEmitter : MonoBehaviour
{
    [SerializeField]
    private uint maxReflectionCount = 5;

    [SerializeField]
    private float maxStepDistance = 200;

    [SerializeField]
    private GameObject prefabsLaser;

    [SerializeField]
    private Color laserColor;

    private LaserReceiver currentReceiver;

    /// <summary>
    /// Entry i holds the effect object for segment i of the current path.
    /// </summary>
    private List<GameObject> lasers;

    // Start is called before the first frame update
    void Start()
    {
        lasers = new List<GameObject>();
    }

    // Update is called once per frame
    void Update()
    {
        LightReflection(transform.position, transform.forward);
    }

    private void OnDrawGizmos()
    {
    }

    void LightReflection(Vector3 _position, Vector3 _direction)
    {
        int i = 0;
        for (; i < maxReflectionCount; i++)
        {
            Vector3 start = _position + _direction;
            // After a hit, start holds the hit point and end the reflected direction; on a miss,
            // start lies one unit along the ray, so the segment still points along it.
            Vector3 end = _direction;
            // Length handed to the effect when the ray misses.
            float hitDistance = 15f;

            if (Physics.Raycast(_position, _direction, out var hit, maxStepDistance))
            {
                end = Vector3.Reflect(_direction, hit.normal);
                start = hit.point;
                hitDistance = hit.distance;
            }

            // The list grows only when the path is longer than any earlier one.
            if (lasers.Count <= i)
            {
                lasers.Add(Instantiate(prefabsLaser));
            }

            lasers[i].transform.parent = null;
            // Placed at the segment origin and aimed at start, which is the hit point or one unit
            // along the ray on a miss; the effect's Distance float gets the segment length.
            lasers[i].transform.position = _position;
            lasers[i].GetComponent<UnityEngine.VFX.VisualEffect>().SetFloat("Distance", hitDistance);
            lasers[i].transform.LookAt(start);
            lasers[i].transform.parent = transform;

            // A miss ends the path here, so this segment is the last one kept.
            if (hit.collider == null)
                break;
            
            // Called every frame the beam touches the receiver; the receiver's state only ever
            // moves to complete.
            if (hit.collider.GetComponent<LaserReceiver>() != null)
            {
                hit.collider.GetComponent<LaserReceiver>().IsCompleted();
            }

            // Only LaserReflex surfaces carry the beam on, with the next segment starting at the
            // hit point along the reflected direction.
            if (hit.collider.GetComponent<LaserReflex>())
            {
                _position = start;
                _direction = end;
            }
            else
                break;
        }

        // i is the last segment index used this frame, or maxReflectionCount if the loop ran out,
        // and every object after it is destroyed; with 5 objects and a path ending at i=2, entries
        // 4 and 3 go.
        for (int j = lasers.Count - 1; j > i; j--)
        {
            DestroyImmediate(lasers[j]);
            lasers.RemoveAt(j);
        }
    }

    /// <summary>
    /// Draws the predicted bounce path as yellow gizmo lines, following LaserReflex hits for at
    /// most _reflectionRemaining segments; a miss draws the full maxStepDistance line and stops.
    /// </summary>
    void DrawPredictedReflectionPattern(Vector3 _position, Vector3 _direction, uint _reflectionRemaining)
    {
        while (_reflectionRemaining != 0)
        {
            Vector3 start = _position + _direction.normalized * maxStepDistance;

            if (Physics.Raycast(_position, _direction, out var hit, maxStepDistance))
            {
                _direction = Vector3.Reflect(_direction, hit.normal);
                start = hit.point;
            }

            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(_position, start);

            if (hit.transform == null || hit.collider.GetComponent<LaserReflex>() == null)
                return;

            _position = start;
            _reflectionRemaining--;
        }
    }
}
