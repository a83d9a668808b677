/*
 * Posts one configured Wwise event to start a sound and another to stop it, both on targetObject.
 */
using UnityEngine;

namespace Common
{
    public class SoundPlayer : MonoBehaviour
    {
        public AK.Wwise.Event startEvent;
        public AK.Wwise.Event stopEvent;
        public GameObject targetObject;

        public void Play()
        {
            startEvent.Post(targetObject);
        }

        public void Stop()
        {
            stopEvent.Post(targetObject);
        }
    }

}
