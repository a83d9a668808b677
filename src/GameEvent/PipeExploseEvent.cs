/*
 * On trigger, activates the smoke and sound objects and posts the BoomPipeline and JumpScare
 * events. It then shakes the camera briefly and destroys its own object.
 */
using UnityEngine;

namespace GameEvent
{
    public class PipeExploseEvent : GameEvent
    {
        [SerializeField] GameObject smoke;
        [SerializeField] GameObject sound;

        protected override void Trigger()
        {
            smoke.SetActive(true);
            sound.SetActive(true);

            AkSoundEngine.PostEvent("BoomPipeline", gameObject);
            AkSoundEngine.PostEvent("JumpScare", gameObject);

            Util.CameraShake.Shake(0.8f, 0.4f, 0.2f, 0.2f);

            Destroy(gameObject);
        }
    }

}
