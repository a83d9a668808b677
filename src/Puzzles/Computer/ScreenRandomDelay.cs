/*
 * Gives the Image its own copy of its material with a brightness-noise delay between 0 and 2;
 * copying first keeps the value off the shared material.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Puzzles.Computer
{
    public class ScreenRandomDelay : MonoBehaviour
    {
        private static readonly int BrightnessNoiseDelay = Shader.PropertyToID("_BrightnessNoiseDelay");
        
        private void Start()
        {
            var image = GetComponent<Image>();
            var material = new Material(image.material);
            material.SetFloat(BrightnessNoiseDelay, Random.value * 2);
            image.material = material;
        }
    }
}
