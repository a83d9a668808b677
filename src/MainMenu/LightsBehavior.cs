/*
 * Plays the required Animation component after startDelay seconds, using a coroutine started from
 * Start. It also offers a method that posts the FailingLight sound on this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MainMenu
{
    [RequireComponent(typeof(Animation))]
    public class LightsBehavior : MonoBehaviour
    {
        public float startDelay;

        private void Start()
        {
            // The coroutine is started by name, so this string must match the method name exactly.
            StartCoroutine("StartAnimationCoroutine");
        }

        private IEnumerator StartAnimationCoroutine()
        {
            yield return new WaitForSeconds(startDelay);
            GetComponent<Animation>().Play();
        }

        public void PlayFailingLightSound()
        {
            AkSoundEngine.PostEvent("FailingLight", gameObject);
        }
    }
}
