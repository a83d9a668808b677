/*
 * A grabbable puzzle piece that shows its sign's sprite. On pickup it hands itself back to
 * whichever slot holds it, and the machine slot takes priority over the cistern slot.
 */
using AK.Wwise;
using Spaceship.Props;
using UnityEngine;

namespace PuzzleE
{
    public class PieceMachine : Grabbable
    {
        public Signs sign;
        public Forms form;
        public SlotMachine slotMachine;
        public SlotCistern slotCistern;
        [HideInInspector] public Transform originalParent;

        
        protected override void Start()
        {
            base.Start();
            // The Resources path comes from the sign's enum name, so a sprite must exist for each
            // Signs value.
            transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/"+sign);
            originalParent = transform.parent;
        }

        public void Pickup()
        {
            if (!slotMachine && !slotCistern) return;
            if (slotMachine)
                slotMachine.PickupPiece();
            else
                slotCistern.PickupPiece();
        }
    }
}
