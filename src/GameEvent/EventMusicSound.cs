/*
 * When triggered, posts Ambiance_Creepy plus NumPisteAudio, for example Ambiance_Creepy3 for 3,
 * then destroys itself.
 */
using UnityEngine;

namespace GameEvent
{
    public class EventMusicSound : GameEvent
    {
        public int NumPisteAudio;

        protected override void Trigger()
        {
            AkSoundEngine.PostEvent("Ambiance_Creepy"+ NumPisteAudio, gameObject);
            Destroy(gameObject);
        }
    }
}
