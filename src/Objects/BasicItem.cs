using Spaceship.Props;
using UnityEngine;

namespace Objects
{
	/// <summary>
	/// Empty subclass using only the OldItem behaviour.
	/// </summary>
	public class BasicItem : OldItem
	{
	}
}
