/*
 * Observable subtype with no members of its own; PieceMachine builds on it.
 */
using AK.Wwise;
using UnityEngine;

namespace Spaceship.Props
{
    public class Grabbable : Observable
    {
    }
}
