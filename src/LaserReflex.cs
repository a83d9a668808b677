/*
 * Marks a mirror that LaserEmitter bounces off, and keeps it recoverable. It remembers its
 * starting pose and restores it, with velocity zeroed, when it falls to y = -10 or lower or enters
 * the respawn trigger. DisabledRigidbody and EnabledRigidbody remove and re-add the Rigidbody
 * component.
 */
using UnityEngine;

public class LaserReflex : MonoBehaviour
{
    [SerializeField]
    private GameObject respawnCollider;

    private Rigidbody rigidbody;

    private Vector3 position;
    private Quaternion rotation;

    // Start is called before the first frame update
    void Start()
    {
        rigidbody = GetComponent<Rigidbody>();

        position = transform.position;
        rotation = transform.rotation;

        if (respawnCollider == null)
        {
            Debug.LogError("Respawn Collider NULL");
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The fall reset requires a rigidbody; while it is removed, the object is left where it
        // is.
        if (rigidbody != null && transform.position.y <= -10.0f)
        {
            transform.position = position;
            transform.rotation = rotation;
            rigidbody.velocity = Vector3.zero;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == respawnCollider)
        {
            transform.position = position;
            transform.rotation = rotation;
            if (rigidbody != null) rigidbody.velocity = Vector3.zero;
        }
    }

    public void DisabledRigidbody()
    {
        // DestroyImmediate removes the component within this call rather than at the end of the
        // frame.
        DestroyImmediate(rigidbody);
        rigidbody = null;
    }

    public void EnabledRigidbody()
    {
        // The added Rigidbody has default settings, not those of the one removed.
        rigidbody = gameObject.AddComponent<Rigidbody>();
    }
}
