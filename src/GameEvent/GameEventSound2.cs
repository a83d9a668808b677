/*
 * When triggered, posts JumpScare plus NumPisteAudio, for example JumpScare2 for 2, then destroys
 * itself.
 */
using UnityEngine;

namespace GameEvent
{
    public class GameEventSound2 : GameEvent
    {
        public int NumPisteAudio;

        protected override void Trigger()
        {
            AkSoundEngine.PostEvent("JumpScare"+ NumPisteAudio, gameObject);
            Destroy(gameObject);
        }
    }
}
