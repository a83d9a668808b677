/*
 * A selectable button that sends its configured value to the scene's EnigmeVapeur whenever it is
 * used.
 */
using Spaceship.Props;
using UnityEngine;

namespace Objects {
	public class ButtonSteam : OldSelectable {
		public int value;


		public override void Awake () {
			base.Awake ();
			AddFunctionSelectable (Utiliser, true);
		}

		void Utiliser ()
		{
			FindObjectOfType<EnigmeVapeur>().OnButtonPressed(value);
		}
	}
}
