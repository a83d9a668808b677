/*
 * On trigger, starts the radio's sound, enables its Selectable component and shakes the camera.
 * The object is kept, and the base flag stops any rerun.
 */
using Common;
using Spaceship.Props;
using UnityEngine;

namespace GameEvent
{
    public class RadioGameEvent : GameEvent
    {
        public SoundPlayer radio;
        protected override void Trigger()
        {
            radio.Play();
            radio.GetComponent<Selectable>().enabled = true;
            Util.CameraShake.Shake(0.4f, 0.2f, 0.2f, 0.2f);
        }
    }
}
