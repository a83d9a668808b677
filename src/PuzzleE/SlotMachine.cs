/*
 * Works like a single-piece slot that also reports to a Machine. A matching piece observed by the
 * player is placed and linked both ways, and machine.AddPiece is called. Picking it up unlinks it
 * and calls machine.RemovePiece. Every add follows a successful placement and every remove
 * requires an occupied slot, so the calls reaching the machine stay paired.
 */
using UnityEngine;

namespace PuzzleE
{
	public class SlotMachine : MonoBehaviour
	{
		Data.PlayerData playerData;

		public Machine machine;

		Spaceship.Props.Selectable selectable;

		public Signs sign;
        public Forms form;

        public PieceMachine associatedPiece;

		void Start()
		{
			playerData = Data.Toolbox.Instance.Get<Data.PlayerData>();
			selectable = gameObject.GetComponent<Spaceship.Props.Selectable>();
		}

		void Update()
		{
            // Green means an action is available: an empty slot with a matching held piece, or a
            // full slot while the player holds nothing.
            if (associatedPiece == null && playerData.CurrentObservable is PieceMachine piece && piece.form == this.form || associatedPiece!=null && playerData.CurrentObservable==null)
            {
                selectable.selectableData.hoverColor = Color.green;
            }
            else
            {
                selectable.selectableData.hoverColor = Color.red;
            }
        }

        bool CanPlacePiece()
        {
            if (playerData.CurrentObservable)
            {
                if (playerData.CurrentObservable is PieceMachine piece)
                {
                    return !associatedPiece ? form == piece.form : false;
                }
            }
            return false;
        }

        public void PlacePiece()
        {
            if (!CanPlacePiece())
            {
                return;
            }
            associatedPiece = playerData.CurrentObservable as PieceMachine;
            associatedPiece.slotMachine = this;
            // The drop point is measured from the parent's position: 0.8 units back along this
            // slot's forward axis and 0.05 up. The piece takes the slot's world rotation.
            associatedPiece.StopObserving(transform.parent.position + transform.forward * -0.8f + transform.up * 0.05f, transform.rotation, moveAnimation: true);
            AkSoundEngine.PostEvent("ClankZodiac", gameObject);
            // AddPiece is reached only after the early return has been passed, so a rejected
            // placement never changes the machine's count.
            machine.AddPiece();
            selectable.enabled = false;
        }

		public void PickupPiece()
		{
			if (!associatedPiece)
			{
				return;
			}
			associatedPiece.slotMachine = null;
			associatedPiece = null;
			// Runs only when a piece was present, so RemovePiece matches an earlier AddPiece.
			machine.RemovePiece();
            selectable.enabled = true;
		}

	}
}
