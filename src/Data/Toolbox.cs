/*
 * Type-keyed registry of singleton managers, each on its own child GameObject named "@" plus the
 * type name, with at most one per type. Awake registers PlayerData, GameData and InventoryData.
 * Get returns null for an unregistered type, while GetOrAdd creates the manager on demand. Because
 * managers are children, destroying the Toolbox destroys them all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Data
{
    public class Toolbox : Singleton<Toolbox>
    {
        private readonly Dictionary<Type, MonoBehaviour> _managers = new Dictionary<Type, MonoBehaviour>();

        private void Awake()
        {
            AddManager<PlayerData>();
            AddManager<GameData>();
            AddManager<InventoryData>();
        }

        public void AddManager<T>() where T : MonoBehaviour
        {
            if (_managers.ContainsKey(typeof(T)))
                return;

            GameObject managerGameObject = new GameObject("@" + typeof(T).Name);
            managerGameObject.transform.parent = transform;
            _managers[typeof(T)] = managerGameObject.AddComponent<T>();
        }

        public void RemoveManager<T>() where T : MonoBehaviour
        {
            if (!_managers.ContainsKey(typeof(T)))
                return;

            // Destroy takes effect at the end of the frame, but the entry is removed at once, so
            // Get returns null immediately.
            Destroy(_managers[typeof(T)].gameObject);
            _managers.Remove(typeof(T));
        }

        public T Get<T>() where T : MonoBehaviour
        {
            return _managers.ContainsKey(typeof(T)) ? _managers[typeof(T)] as T : null;
        }

        public T GetOrAdd<T>() where T : MonoBehaviour
        {
            if (!_managers.ContainsKey(typeof(T)))
                AddManager<T>();

            return Get<T>();
        }
    }
}
