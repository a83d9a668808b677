/*
 * An observable object type with no members beyond those of OldObservable.
 */
using Spaceship.Props;
using UnityEngine;

namespace Objects
{
	public class BasicObservable : OldObservable
	{
	}
}
