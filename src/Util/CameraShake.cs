/*
 * Shakes the main camera's local position around a resting height of 0.8 on y. The static Shake,
 * SmoothStop and Stop calls act on one instance that is fetched or created through the Toolbox. A
 * shake runs through fade-in, duration and fade-out, tracked by _state. Every 1/shakesPerSecond
 * seconds a new random target is picked and scaled by the fade curves, and shakeCurve moves the
 * camera toward it within that interval. Overlapping Shake calls add their durations and keep the
 * largest strength and fades.
 */
using Data;
using ScriptableObjects;
using Spaceship.Props;
using UnityEngine;

namespace Util
{
    public class CameraShake : MonoBehaviour
    {
        private float _duration;
        private float _strength;
        private float _fadeIn;
        private float _fadeOut;
        private float _state = 0f;

        private Vector2 _shakeTarget;
        private float _shakeState = 0f;

        private ScriptableObjects.CameraShakeParameter _parameter;

        private static CameraShake Instance => Singleton<Toolbox>.Instance.GetOrAdd<CameraShake>();

        private Camera _camera;

        private void RefreshCamera()
        {
            if (!_camera)
                _camera = Camera.main;
        }

        private void Start()
        {
            _parameter = Resources.Load<CameraShakeParameter>("ScriptableObjects/CameraShakeParameter");
            _camera = Camera.main;
        }

        private void Update()
        {
            // Zero duration means idle, so the camera is left alone until Shake is called.
            if (_duration <= 0f)
                return;

            RefreshCamera();

            // The -1 that Stop leaves in _shakeState forces a fresh target on the first frame of
            // the next shake.
            if (_shakeState < 0f || _shakeState >= 1f / _parameter.shakesPerSecond)
            {
                _shakeState = 0f;
                float strength = _strength;
                if (_fadeIn > 0f && _state <= _fadeIn)
                {
                    // For example, with a 0.5 s fade-in at _state 0.25, the fade-in curve is read
                    // at 0.5.
                    float inStrength = _state / _fadeIn;
                    strength *= _parameter.fadeInCurve.Evaluate(inStrength);
                }
                else if (_fadeOut > 0f && _state >= _fadeIn + _duration)
                {
                    float outStrength = (_state - _fadeIn - _duration) / _fadeOut;
                    strength *= _parameter.fadeOutCurve.Evaluate(outStrength);
                }

                // Each axis is uniform in [-strength/2, strength/2]; a strength of 2 gives offsets
                // between -1 and 1.
                _shakeTarget = new Vector2(Random.value * strength - (strength * 0.5f), Random.value * strength - (strength * 0.5f));
            }

            // The curve input runs from 0 to 1 over one shake interval; 0.8 restores the resting
            // height on y.
            _camera.transform.localPosition = new Vector3(_parameter.shakeCurve.Evaluate(_shakeState * _parameter.shakesPerSecond) * _shakeTarget.x, _parameter.shakeCurve.Evaluate(_shakeState * _parameter.shakesPerSecond) * _shakeTarget.y + 0.8f, 0f);

            if (_state >= _fadeIn + _duration + _fadeOut)
                Stop();

            _state += Time.deltaTime;
            _shakeState += Time.deltaTime;
        }

        public static void SmoothStop(float newFadeOut = -1f)
        {
            var instance = Instance;
            // Moving the state to the end of the main duration starts the fade-out at once,
            // optionally with a new fade-out length.
            instance._state = instance._fadeIn + instance._duration;
            if (newFadeOut >= 0f)
                instance._fadeOut = newFadeOut;
        }

        public static void Stop()
        {
            CameraShake instance = Instance;
            instance._duration = 0f;
            instance._strength = 0f;
            instance._fadeIn = 0f;
            instance._fadeOut = 0f;
            instance._state = 0f;
            instance._shakeState = -1f;
            // Puts the camera back at its resting position of (0, 0.8, 0).
            instance._camera.transform.localPosition = new Vector3(0, 0.8f);
        }

        public static void Shake(float duration, float strength, float fadeIn = 0.5f, float fadeOut = 0.5f)
        {
            var instance = Instance;
            // Durations add up, so Shake(3) followed by Shake(2) before the first ends runs for 5
            // seconds plus fades.
            instance._duration += duration;
            instance._strength = Mathf.Max(instance._strength, strength);
            instance._fadeIn = Mathf.Max(instance._fadeIn, fadeIn);
            instance._fadeOut = Mathf.Max(instance._fadeOut, fadeOut);
        }
    }
}
