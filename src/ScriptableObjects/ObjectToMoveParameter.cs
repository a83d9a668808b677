using UnityEngine;

namespace ScriptableObjects
{
    /// <summary>
    /// Asset holding one animation curve, created from the ScriptableObjects asset menu.
    /// </summary>
    [CreateAssetMenu(fileName = "ObjectToMoveParameter", menuName = "ScriptableObjects/ObjectToMoveParameter", order = 1)]
    public class ObjectToMoveParameter : ScriptableObject
    {
        public AnimationCurve curve;
    }
}
