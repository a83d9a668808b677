/*
 * Destroys any object carrying PuzzlePlayer that enters this trigger.
 */
using UnityEngine;

public class PuzzleObjectif : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<PuzzlePlayer>())
        {
            Destroy(other.gameObject);
        }
    }
}
