/*
 * Holds player state read by other systems: the current selectable and observable, the object in
 * hand and whether it is grabbable, and a lazily found PlayerController. It also hides the
 * player's flashlight while observing and turns it back on afterwards only if it had been on.
 */
using UnityEngine;

namespace Data
{
    public class PlayerData : MonoBehaviour
    {
        public Spaceship.Props.Selectable CurrentSelectable { get; set; }
        public Spaceship.Props.Observable CurrentObservable { get; set; }
        public OldObservable ObjectInHand { get; private set; }

        private PlayerController player;
        public PlayerController Player
        {
            get
            {
                // Unity's null check also catches a destroyed controller, so the scene search runs
                // again after the player object is replaced.
                if (!player)
                    player = FindObjectOfType<PlayerController>();

                return player;
            }
            private set => player = value;
        }

        /// <summary>
        /// Holding left Shift multiplies walking speed by 1.5.
        /// </summary>
        public float WalkSpeed => Input.GetKey(KeyCode.LeftShift) ? 1.5f : 1f;

        public bool HaveGrabbableInHand { get; private set; }
        public bool TakingOrReleasingObject { get; set; }
        public void SetObjectInHand(OldObservable _observable, bool _isGrabbable = false)
        {
            ObjectInHand = _observable;
            HaveGrabbableInHand = _isGrabbable;
        }

        public void ReleaseObjectInHand()
        {
            ObjectInHand = null;
            HaveGrabbableInHand = false;
        }

        private bool flashLightActiveWhenObserving = false;
        public void ManageFlashLightWhenObserving()
        {
            // The flag is set only when the light was on, so the paired reactivation call never
            // turns on a light that was off.
            if (player.flashLight.activeSelf)
            {
                flashLightActiveWhenObserving = true;
                player.flashLight.SetActive(false);
            }
        }

        public void ReactiveFlashLightAfterObserving()
        {
            if (flashLightActiveWhenObserving)
            {
                flashLightActiveWhenObserving = false;
                player.flashLight.SetActive(true);
            }
        }
    }
}
