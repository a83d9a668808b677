/*
 * On trigger, shakes the camera through Util.CameraShake and plays the lights animation. It also
 * defines a coroutine that jitters the main camera for 100 steps of 0.05 seconds each with
 * shrinking amplitude. Each step's offset is undone before the next one, and the rotation's z is
 * reset at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameEvent
{
    public class FirstGameEvent : GameEvent
    {
        public Animation lightsAnimation;

        IEnumerator CameraShakeCoroutine()
        {
            Camera camera = Camera.main;
            // Without a main camera the coroutine stops at once.
            if (camera == null)
            {
                yield break;
            }

            Transform shakeTransform = camera.transform;
            for (int i = 0; i < 100; ++i)
            {
                // Amplitude decays with the step index: step 0 allows 0.2 units, step 99 allows
                // 0.2 / 1.99, about 0.1.
                float maxMove = 0.2f / (1 + i * 0.01f);
                float maxDegree = 0.04f / (1 + i * 0.01f);
                // Each axis gets a random offset centred on zero, within half the amplitude either
                // way.
                Vector2 movementVec = new Vector2(Random.value * maxMove - maxMove * 0.5f, Random.value * maxMove - maxMove * 0.5f);
                Vector3 shakePos = shakeTransform.localPosition;
                shakePos.x += movementVec.x;
                shakePos.y += movementVec.y;

                Quaternion shakeRot = shakeTransform.localRotation;
                // This writes the quaternion's z component directly rather than an Euler angle.
                shakeRot.z = Random.value * maxDegree - maxDegree * 0.5f;

                shakeTransform.localPosition = shakePos;
                shakeTransform.localRotation = shakeRot;

                yield return new WaitForSeconds(0.05f);

                // The offset is removed after the wait, so the camera does not drift across steps.
                shakePos.x -= movementVec.x;
                shakePos.y -= movementVec.y;

                shakeTransform.localPosition = shakePos;
            }

            Quaternion rot = shakeTransform.localRotation;
            rot.z = 0;
            shakeTransform.localRotation = rot;
        }

        protected override void Trigger()
        {
            Util.CameraShake.Shake(5, 0.5f, 1f, 1f);
            lightsAnimation.Play();
        }
    }
}
