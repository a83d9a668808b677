/*
 * Flips a lever between two states with a one-second rotation. Use ignores calls while a swing is
 * running, keeps the hover color red during the swing and green afterwards, and toggles _setOn
 * only when the coroutine ends.
 */
using System.Collections;
using Data;
using Spaceship.Props;
using UnityEngine;

namespace ElectricBox
{
    public class Lever : Selectable
    {
        private bool _setOn;
        
        private bool _moving;
        public void Use()
        {
            if (_moving) return;
            
            _moving = true;
            selectableData.hoverColor = Color.red;
            var angle = _setOn ? -60 : 50;
            AkSoundEngine.PostEvent("LittleLever", gameObject);
            StartCoroutine(Use(angle));
        }

        private IEnumerator Use(float angle)
        {
            var timer = 0f;
            var angleX = transform.localRotation.eulerAngles.x;
            while (timer < 1)
            {
                // At 120 degrees per second for about one second, the lever turns roughly 120
                // degrees: toward positive X when off and back when on.
                angleX += (_setOn ? -120 : 120) * Time.deltaTime;
                transform.localRotation = Quaternion.Euler(angleX, 0, 0);
                timer += Time.deltaTime;
                yield return null;
            }

            _moving = false;
            _setOn = !_setOn;
            selectableData.hoverColor = Color.green;
        }
    }
}
