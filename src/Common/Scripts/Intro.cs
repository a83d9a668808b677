/*
 * Stops the assigned smoke particle system, along with its children, and lets live particles fade
 * out; separately, posts the assigned Wwise event on this object.
 */
using AK.Wwise;

namespace Common.Scripts
{
    public class Intro : UnityEngine.MonoBehaviour
    {
        public UnityEngine.ParticleSystem smokeParticleSystem;

        public Event openSound;

        public void StopSmoke() {
            smokeParticleSystem.Stop(true, UnityEngine.ParticleSystemStopBehavior.StopEmitting);
        }

        public void PlayOpenSound()
        {
            openSound.Post(gameObject);
        }
    }
}
