/*
 * A door button that refuses with a red Bloqué label and the invalid-card sound until the selected
 * puzzle raises CompleteEvent. The handler then turns it green and rebinds the click to Open,
 * which plays the valid-card sound and opens the doors.
 */
using Data;
using Puzzle;
using Spaceship.Props;
using UnityEngine;

namespace Objects
{
	public class PuzzleButtonDoor : ButtonDoor
	{
		public Puzzle.Puzzle.Type puzzleType;

		protected override void Start ()
		{
			base.Start ();
			selectableData.label = "Bloqué";
			selectableData.hoverColor = Color.red;
			selectableData.onLeftClick.RemoveAllListeners();
			selectableData.onLeftClick.AddListener(Blocked);
			Singleton <Toolbox>.Instance.Get <GameData> ().GetPuzzle (puzzleType).CompleteEvent += delegate
			{
				selectableData.label = "Ouvrir";
				selectableData.hoverColor = Color.green;
				selectableData.sprite = null;
				selectableData.onLeftClick.RemoveAllListeners();
				selectableData.onLeftClick.AddListener(Open);
			};
		}

		public virtual void Open()
		{
			AkSoundEngine.PostEvent("Carte_Magn_Valide", gameObject);
			OpenObjects();
		}

		public virtual void Blocked()
		{
			AkSoundEngine.PostEvent("Carte_Magn_NonValide", gameObject);
		}
	}
}
