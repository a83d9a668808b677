/*
 * When triggered, posts the ambiance event named Ambiance_EnterRoom_ plus NamePisteAudio, then
 * destroys its own object.
 */
using UnityEngine;

namespace GameEvent
{
    public class EventEnterRoom : GameEvent
    {
        public string NamePisteAudio;

        protected override void Trigger()
        {
            AkSoundEngine.PostEvent("Ambiance_EnterRoom_" + NamePisteAudio, gameObject);
            Destroy(gameObject);
        }
    }
}
