/*
 * An Item subtype; Emplacement.Place spawns it and sends it to its slot.
 */
using Spaceship.Props;
using UnityEngine;

namespace ElectricBox
{
    public class Fusible : Item
    {
    }
}
