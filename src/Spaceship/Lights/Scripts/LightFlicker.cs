/*
 * Flickers a light, also in edit mode. Every 1/speed seconds it picks a random target intensity
 * between minIntensity and maxIntensity and blends to it from the previous target.
 */
using UnityEngine;

namespace Spaceship.Lights.Scripts
{
    [RequireComponent(typeof(Light))]
    [ExecuteInEditMode]
    public class LightFlicker : MonoBehaviour
    {
        public float minIntensity;
        public float maxIntensity;
        public float speed;

        private Light _light;

        private float _state;
        private float _lastIntensity;
        private float _targetIntensity;
        
        void Start()
        {
            _light = GetComponent<Light>();
            _lastIntensity = _targetIntensity = _light.intensity;
        }

        void Update()
        {
            _state += Time.deltaTime;
            if (_state >= 1 / speed)
            {
                _lastIntensity = _targetIntensity;
                _targetIntensity = Random.Range(minIntensity, maxIntensity);
                // Subtracting the period keeps the leftover time. With speed 4 the period is 0.25
                // s, and 0.125 s into it the blend is halfway.
                _state -= 1 / speed;
            }

            _light.intensity = Mathf.Lerp(_lastIntensity, _targetIntensity, _state * speed);
        }
    }
}
