/*
 * Tilts this object from the keyboard: Z and S turn it about x, Q and D turn it about z, and R
 * levels it. The stored angles are applied as an absolute rotation each frame.
 */
using UnityEngine;

public class PuzzleController : MonoBehaviour
{
    [SerializeField]
    private GameObject m_playeSphere = null;
    [SerializeField]
    private GameObject m_objectif = null;

    private Vector3 m_rotation;
    private float m_rotationSpeed;
    private float maxAngle;

    void Start()
    {
        m_rotation = Vector3.zero;
        m_rotationSpeed = 75f;
        maxAngle = 45f;
    }

    void Update()
    {
        // At 75° per second, holding Z for one second would reach 75°, which the clamp below cuts
        // to 45°.
        float m_frameRotationSpeed = Time.deltaTime * m_rotationSpeed;
        // Because of the else-if, Z wins over S, and Q over D, when both are held.
        if (Input.GetKey(KeyCode.Z))
        {
            m_rotation.x += m_frameRotationSpeed;
        }
        else if (Input.GetKey(KeyCode.S))
        {
            m_rotation.x -= m_frameRotationSpeed;
        }
        if (Input.GetKey(KeyCode.Q))
        {
            m_rotation.z += m_frameRotationSpeed;
        }
        else if (Input.GetKey(KeyCode.D))
        {
            m_rotation.z -= m_frameRotationSpeed;
        }
        if (Input.GetKey(KeyCode.R))
        {
            m_rotation = Vector3.zero;
        }

        m_rotation.x = m_rotation.x > maxAngle ? maxAngle : m_rotation.x < -maxAngle ? -maxAngle : m_rotation.x;
        m_rotation.z = m_rotation.z > maxAngle ? maxAngle : m_rotation.z < -maxAngle ? -maxAngle : m_rotation.z;

        transform.rotation = Quaternion.Euler(m_rotation);
    }
}
