/*
 * Slides a panel between two local positions as a selectable. Awake registers Ouvrir and Fermer
 * with the base class. Each starts a coroutine that plays a sound, moves localPosition from
 * wherever the panel is toward posOpened or posClosed, and then flips the boolean stored under
 * both names in DictionaryBoolFunctions.
 */
using System.Collections;
using Spaceship.Props;
using UnityEngine;

namespace ElectricBox
{
    public class Door : OldSelectable
    {
        private Vector3 posClosed = new Vector3(0f, 0.375f, -0.007f);
        private Vector3 posOpened = new Vector3(0f, -0.249f,-0.007f);
        private bool isOpened;
        
        public override void Awake()
        {
            base.Awake();
            AddFunctionSelectable(Ouvrir, true);
            AddFunctionSelectable(Fermer, false);
        }

        private void Ouvrir()
        {
            StartCoroutine(ChangePosition(posOpened));
        }
        private void Fermer()
        {
            StartCoroutine(ChangePosition(posClosed));
        }

        private IEnumerator ChangePosition(Vector3 _targetPosition)
        {
            var timer = 0f;
            
            AkSoundEngine.PostEvent("OpenPanel",gameObject);
            var startingPosition = transform.localPosition;
            while (timer < 1)
            {
                // timer grows by frame time, so the slide lasts about one second at any frame
                // rate; at timer 0.5 the panel is halfway.
                transform.localPosition = Vector3.Lerp(startingPosition, _targetPosition, timer);
                timer += Time.deltaTime;
                yield return null;
            }

            isOpened = !isOpened;
            DictionaryBoolFunctions["Ouvrir"] = !DictionaryBoolFunctions["Ouvrir"];
            DictionaryBoolFunctions["Fermer"] = !DictionaryBoolFunctions["Fermer"];
        }
    }
}
