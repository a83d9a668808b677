/*
 * Marks an object as a USB item; it adds nothing to Item.
 */
using Spaceship.Props;
using UnityEngine;

namespace Objects
{
    public class USB : Item
    {    
    }
}
