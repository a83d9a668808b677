// Stand-in for the Unity engine: Animator (parameters and a host-driven current state), Animation and ParticleSystem.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An animator without a controller: parameters are kept, <see cref="Play(string,int,float)"/>
    /// sets the current state, and the host (standing for the game's animator controller) moves the
    /// state with <see cref="SetCurrentState"/> and reads the triggers that were set.
    /// </summary>
    public class Animator : Behaviour
    {
        private const string BaseLayerName = "Base Layer";

        private static readonly Dictionary<int, string> HashNames = new Dictionary<int, string>();
        private static readonly object HashLock = new object();

        private readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
        private readonly Dictionary<int, string> _stateNames = new Dictionary<int, string>();
        private readonly List<string> _triggersSet = new List<string>();
        private readonly List<string> _statesPlayed = new List<string>();

        /// <summary>A stable hash of a name (FNV-1a), the same for the same name.</summary>
        public static int StringToHash(string name)
        {
            if (name == null) return 0;
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name)
                {
                    hash ^= c;
                    hash *= 16777619;
                }
                int result = (int)hash;
                lock (HashLock) HashNames[result] = name;
                return result;
            }
        }

        private static string NameOf(int hash)
        {
            lock (HashLock) return HashNames.TryGetValue(hash, out var n) ? n : hash.ToString();
        }

        #region Parameters

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => _parameters[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => _parameters.TryGetValue(id, out var v) && v is bool b && b;

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => _parameters[id] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => _parameters.TryGetValue(id, out var v) && v is float f ? f : 0f;


        public void SetTrigger(int id)
        {
            _parameters[id] = true;
            _triggersSet.Add(NameOf(id));
        }


        #endregion

        #region States

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (stateName == null) return;
            int index = layer < 0 ? 0 : layer;
            _stateNames[index] = stateName;
            _statesPlayed.Add(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            _stateNames.TryGetValue(layerIndex, out var state);
            string layerName = layerIndex == 0 ? BaseLayerName : "Layer " + layerIndex;
            return new AnimatorStateInfo(state, layerName);
        }

        #endregion

        #region Host side (the test standing for the animator controller)

        /// <summary>Host side: moves layer <paramref name="layer"/> to the named state.</summary>
        public void SetCurrentState(string name, int layer = 0)
        {
            _stateNames[layer] = name;
        }

        /// <summary>Host side: whether SetTrigger was called with this name.</summary>
        public bool WasTriggered(string name) => _triggersSet.Contains(name);

        /// <summary>Host side: every state passed to Play, in order.</summary>
        public IReadOnlyList<string> statesPlayed => _statesPlayed;

        #endregion
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;
        private readonly string _layerName;

        internal AnimatorStateInfo(string name, string layerName)
        {
            _name = name;
            _layerName = layerName;
        }

        /// <summary>True for the state's name, or its "Layer.State" path.</summary>
        public bool IsName(string name)
        {
            if (_name == null || name == null) return false;
            return name == _name || name == _layerName + "." + _name;
        }
    }

    /// <summary>The legacy Animation component: Play is kept as state.</summary>
    public class Animation : Behaviour
    {
        private readonly List<string> _played = new List<string>();

        public bool isPlaying { get; private set; }

        /// <summary>Plays the default clip.</summary>
        public bool Play() => Play("");

        public bool Play(string animation)
        {
            _played.Add(animation ?? "");
            isPlaying = true;
            return true;
        }

        /// <summary>Host side: how many times Play was called.</summary>
        public int playCount => _played.Count;
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    /// <summary>
    /// A particle system without particles: it plays when its object is active unless stopped
    /// (play on awake), and Play/Stop switch it, with its child systems when asked.
    /// </summary>
    public class ParticleSystem : Component
    {
        private enum State { Untouched, Playing, Stopped }

        private State _state;

        public bool playOnAwake { get; set; } = true;

        public bool isPlaying => _state == State.Playing
                                 || (_state == State.Untouched && playOnAwake && gameObject.activeInHierarchy);
        public bool isEmitting => isPlaying;

        public void Play(bool withChildren)
        {
            foreach (var system in Systems(withChildren))
            {
                system._state = State.Playing;
                system.playCount++;
            }
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var system in Systems(withChildren))
            {
                system._state = State.Stopped;
                system.lastStopBehavior = stopBehavior;
            }
        }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
            => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        /// <summary>Host side: Play calls that reached this system (directly or from a parent).</summary>
        public int playCount { get; private set; }

        /// <summary>Host side: the behaviour of the last Stop.</summary>
        public ParticleSystemStopBehavior lastStopBehavior { get; private set; }
    }
}
