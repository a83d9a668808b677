/*
 * Turns a set of lights on or off as one selectable switch and keeps its interaction label in step
 * with lightOn.
 */
using UnityEngine;
using Debug = Spaceship.Debug;
using Data;
using Spaceship.Props;

namespace PuzzleE
{
    public class SwitchLight : Selectable
    {
        public Light[] lightObjects;
        /// <summary>
        /// Starts true regardless of the lights' actual states. It is flipped once per use, so it
        /// follows the first state only if the lights are initially on.
        /// </summary>
        public bool lightOn=true;
        protected override void Update()
        {
            base.Update();
            selectableData.label = (lightOn ? "Eteindre Lumière" : "Allumer Lumière");
        }

        public void Utiliser()
        {
            foreach (Light lightObject in lightObjects)
            {
                // Each light's own active state is inverted, so lights that start in different
                // states stay opposite to each other.
                lightObject.gameObject.SetActive(!lightObject.gameObject.activeSelf);
            }
            lightOn = !lightOn;
        }
    }
}
