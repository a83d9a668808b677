/*
 * A puzzle door whose opening also turns off the player's UI and starts the ending cinematic
 * through BeginEndRight.
 */
using Data;
using Spaceship.Props;
using UnityEngine;

namespace Objects {
	public class EndButtonDoor : PuzzleButtonDoor {
		protected override void Start () {
			base.Start ();
			selectableData.label = "  Bloqué";
		}

		public override void Open () {
			base.Open();
			
			Singleton <Data.Toolbox>.Instance.Get <PlayerData> ().Player.DesactivateUI ();

			FindObjectOfType <EndCinematic> ().BeginEndRight ();
		}
	}
}
