/*
 * An item type that adds no members beyond those of Item.
 */
using Spaceship.Props;

namespace Objects {
	public class Wrench : Item {}
}
