/*
 * On trigger, sets the linked machine's state string to Started, activates the Sound object, then
 * destroys itself.
 */
using PuzzleE;
using UnityEngine;

namespace GameEvent
{
    public class SoundAlert : GameEvent
    {
        public GameObject Sound;
        public Machine machine;

        protected override void Trigger()
        {
            machine.state = "Started";
            Sound.SetActive(true);
            Destroy(gameObject);
        }
    }
}
