/*
 * When triggered, posts Ambiance_Creepy plus NumPisteAudio, for example Ambiance_Creepy2 for 2,
 * then destroys itself.
 */
using UnityEngine;

namespace GameEvent
{
    public class GameEventSound : GameEvent
    {
        public int NumPisteAudio;

        protected override void Trigger()
        {
            AkSoundEngine.PostEvent("Ambiance_Creepy"+ NumPisteAudio, gameObject);
            Destroy(gameObject);
        }
    }
}
