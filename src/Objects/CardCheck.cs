/*
 * A door opener that opens only when the card object named by cardTarget is in the player's
 * inventory and, when cardMustBeEncoded is set, the access card is encoded. OpenObjects plays a
 * valid or invalid card sound and calls the base opening only on success.
 */
using Data;
using Spaceship.Props;
using UnityEngine;

namespace Objects
{
	public class CardCheck : DoorOpener
	{
		[SerializeField]
		private Transform cardTarget;

		[SerializeField]
		private bool cardMustBeEncoded;

		private InventoryData _inventoryData;

		private int _idTarget;

		protected override void Start()
		{
			base.Start();
			_inventoryData = Singleton <Toolbox>.Instance.Get <InventoryData>();
			_idTarget = cardTarget.gameObject.GetInstanceID();
		}

		protected override void Update()
		{
			base.Update();
			// Runs after base.Update, so on each frame this label and colour replace the ones
			// DoorOpener sets.
			if (_inventoryData.CheckItem(_idTarget))
			{
				if (!cardMustBeEncoded || _inventoryData.IsAccessCardEncoded())
				{
					selectableData.hoverColor = Color.green;
					selectableData.label = "Ouvrir";
				}
				else
				{
					selectableData.hoverColor = Color.red;
					selectableData.label = "Carte Non Encodée";
				}
			}
			else
			{
				selectableData.hoverColor = Color.red;
				selectableData.label = "Bloqué";
			}
		}

		public override void OpenObjects()
		{
			if (_inventoryData.CheckItem(_idTarget))
			{
				if (!cardMustBeEncoded || _inventoryData.IsAccessCardEncoded())
				{
					AkSoundEngine.PostEvent("Carte_Magn_Valide", gameObject);
					base.OpenObjects();
					return;
				}
			}

			AkSoundEngine.PostEvent("Carte_Magn_NonValide", gameObject);
		}
	}
}
