/*
 * Posts the Reset_Music sound event from this object each time a Player-tagged collider leaves its
 * trigger.
 */
using UnityEngine;

public class Generator : MonoBehaviour
{
    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            AkSoundEngine.PostEvent("Reset_Music", gameObject);
        }
    }
}
