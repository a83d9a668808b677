// Stand-in for the Unity engine: the VFX Graph's VisualEffect (exposed properties and play state kept, nothing simulated).
using System.Collections.Generic;

namespace UnityEngine.VFX
{
    /// <summary>
    /// A visual effect: exposed properties set and read by name or by Shader.PropertyToID id; it plays
    /// from the start (as the graph's default play event does) until Stop.
    /// </summary>
    public class VisualEffect : Behaviour
    {
        private readonly Dictionary<int, object> _properties = new Dictionary<int, object>();

        public void SetFloat(string name, float f) => SetFloat(Shader.PropertyToID(name), f);
        public void SetFloat(int nameID, float f) => _properties[nameID] = f;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => _properties.TryGetValue(nameID, out var v) && v is float f ? f : 0f;

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>Host side: true from the start, false after Stop.</summary>
        public bool isPlaying { get; private set; } = true;
    }
}
