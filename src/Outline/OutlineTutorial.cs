/*
 * Outline variant that, while blinking is set, pulses alpha between 0 and 1 along a sine wave with
 * a period of about 3.14 seconds.
 */
using UnityEngine;

namespace Outline
{
    public class OutlineTutorial : Outline
    {
        float timer;
        Color newColor;
        public bool blinking = false;
        private void Awake()
        {
            newColor = color;
            timer = 0f;
            base.Awake();
        }
        private void Update()
        {
            base.Update();
            timer += Time.deltaTime;
        }

        private void LateUpdate()
        {
            if (blinking)
            {
                // Runs after the base Update has written the color, so the pulse wins for the
                // frame. For example, timer 0 gives alpha 0.5 and timer 0.785 gives 1.
                newColor.a = alpha = Mathf.Sin(timer * 2f) * 0.5f + 0.5f;
                Material.color = newColor;
            }
        }
    }
}
