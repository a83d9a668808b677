/*
 * A grabbable object type that adds nothing to OldGrabbable's behaviour.
 */
using Spaceship.Props;
using UnityEngine;

namespace Objects {
	public class BasicGrabbable : OldGrabbable {}
}
