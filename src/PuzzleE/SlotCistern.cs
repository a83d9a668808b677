/*
 * Holds at most one PieceMachine, linking slot and piece in both directions. PlacePiece accepts
 * the piece the player is currently observing only if the slot is empty and the forms match. It
 * then drops the piece at the slot and disables selection. PickupPiece clears both links and
 * re-enables selection. Each frame, Update colours the hover feedback to show whether an action is
 * possible.
 */
using UnityEngine;

namespace PuzzleE
{
	public class SlotCistern : MonoBehaviour
	{
		Data.PlayerData playerData;

		Spaceship.Props.Selectable selectable;

		public Forms form;

		public PieceMachine associatedPiece;

		void Start()
		{
			playerData = Data.Toolbox.Instance.Get<Data.PlayerData>();
			selectable = gameObject.GetComponent<Spaceship.Props.Selectable>();
		}

		void Update()
		{
            // && binds tighter than ||, so the colour is green either when the slot is empty and
            // the held piece matches this form, or when the slot is full and the player holds
            // nothing.
            if (associatedPiece == null && playerData.CurrentObservable is PieceMachine piece && piece.form == this.form || associatedPiece != null && playerData.CurrentObservable == null)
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
                    // An occupied slot rejects any piece, and an empty one accepts only a matching
                    // form.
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
            associatedPiece.slotCistern = this;
            // The piece lands 0.25 units along the slot's right axis. Its rotation depends on the
            // slot's local Y angle: above 90° it gets (90,0,0), otherwise (90,0,-180).
            associatedPiece.StopObserving(transform.position + transform.right * 0.25f, Quaternion.Euler(transform.localRotation.eulerAngles.y > 90f ? new Vector3(90, 0, 0) : new Vector3(90, 0, -180f)), moveAnimation: true);
            AkSoundEngine.PostEvent("ClankZodiac", gameObject);
            selectable.enabled = false;
        }

        public void PickupPiece()
        {
            if (!associatedPiece)
            {
                return;
            }
            // Both sides of the link are cleared, so the piece no longer points back at this slot.
            associatedPiece.slotCistern = null;
            associatedPiece = null;
            selectable.enabled = true;
        }

	}
}
