/*
 * Base for events fired by the player's collider. The first collider tagged Player that enters
 * calls the subclass's Trigger, and _triggered ignores every later entry.
 */
using UnityEngine;

namespace GameEvent
{
    public abstract class GameEvent : MonoBehaviour
    {
        private bool _triggered = false;

        protected abstract void Trigger();

        private void OnTriggerEnter(Collider other)
        {
            if(_triggered)
                return;

            if (!other.CompareTag("Player"))
                return;

            // trigger the event
            Trigger();
            _triggered = true;
        }
    }
}
