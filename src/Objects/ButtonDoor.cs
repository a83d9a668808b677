/*
 * A door opener subclass that adds nothing to DoorOpener's behaviour.
 */
using Data;
using Spaceship.Props;
using UnityEngine;

namespace Objects {
	public class ButtonDoor : DoorOpener {}
}
