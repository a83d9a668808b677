using UnityEngine;

namespace ScriptableObjects
{
    /// <summary>
    /// Asset holding one animation curve, created from the ScriptableObjects asset menu.
    /// </summary>
    [CreateAssetMenu(fileName = "FieldOfViewParameter", menuName = "ScriptableObjects/FieldOfViewParameter", order = 1)]
    public class FieldOfViewParameter : ScriptableObject
    {
        public AnimationCurve curve;
    }
}
