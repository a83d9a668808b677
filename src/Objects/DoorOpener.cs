/*
 * A selectable control that opens or closes its doors and keeps its left-click action in step with
 * them. On each frame the state of doors[0] alone decides whether clicking opens or closes, and
 * the hover colour turns red when that door starts moving and green when it stops.
 */
using Spaceship.Props;
using UnityEngine;
using UnityEngine.Events;

namespace Objects {
	public class DoorOpener : Selectable {

		[SerializeField]
		protected Door[] doors;
		
		private bool _wasOpened = false;
		private bool _wasMoving = false;
		
		protected override void Start()
		{
			base.Start();
			selectableData.label = "Ouvrir";
			selectableData.onLeftClick.AddListener(OpenObjects);
		}
		
		public virtual void OpenObjects()
		{
			foreach (var door in doors)
			{
				// Stops at the first door that is not Closed; doors before it in the array have
				// already been set to Opening.
				if (door.state != Door.State.Closed) return;
					door.state = Door.State.Opening;
			}
		}
		
		public virtual void CloseObjects()
		{
			foreach (var door in doors)
			{
				if (door.state != Door.State.Opened) return;
				door.state = Door.State.Closing;
			}
		}
		protected override void Update()
		{
			base.Update();
			UpdateOpenState();
			UpdateMoveState();
		}

		void UpdateOpenState()
		{
			// doors must hold at least one door, and its state stands for the whole group.
			bool isOpened = doors[0].state == Door.State.Opened || doors[0].state == Door.State.Opening;
    
			if (isOpened == _wasOpened) return;

			if (isOpened)
			{
				selectableData.label = "Fermer"; 
				selectableData.onLeftClick.RemoveAllListeners();
				selectableData.onLeftClick.AddListener(CloseObjects);
			}
			else
			{
				selectableData.label = "Ouvrir"; 
				selectableData.onLeftClick.RemoveAllListeners();
				selectableData.onLeftClick.AddListener(OpenObjects);
			}
    
			_wasOpened = isOpened;
		}

		void UpdateMoveState()
		{
			bool isMoving = doors[0].state == Door.State.Opening || doors[0].state == Door.State.Closing;
    
			if (isMoving == _wasMoving) return;

			selectableData.hoverColor =  isMoving ? Color.red : Color.green;
    
			_wasMoving = isMoving;
		}

	}
}
