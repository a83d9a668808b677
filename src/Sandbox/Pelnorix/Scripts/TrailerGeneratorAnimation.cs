/*
 * Plays this object's Animation component each time Space is pressed; the component must be
 * attached.
 */
using UnityEngine;

namespace Sandbox.Pelnorix.Scripts
{
    public class TrailerGeneratorAnimation : MonoBehaviour
    {
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                GetComponent<Animation>().Play();
            }
        }
    }
}
