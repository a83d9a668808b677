/*
 * Asset holding the shake rate and curves that CameraShake loads from Resources to shape fade-in,
 * fade-out and each shake.
 */
using UnityEngine;

namespace ScriptableObjects
{
    [CreateAssetMenu(fileName = "CameraShakeParameter", menuName = "ScriptableObjects/CameraShakeParameter")]
    public class CameraShakeParameter : ScriptableObject
    {
        public float shakesPerSecond;
        public AnimationCurve fadeInCurve;
        public AnimationCurve fadeOutCurve;
        public AnimationCurve shakeCurve;
    }
}
