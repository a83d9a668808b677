// Stand-in for the Unity engine: the player loop's bookkeeping (lifecycle messages, destroys, serialization defaults).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        private static readonly HashSet<Component> Awoken = new HashSet<Component>();
        private static readonly HashSet<Component> Started = new HashSet<Component>();
        private static readonly List<(Object obj, double at)> PendingDestroys = new List<(Object, double)>();

        internal static void Register(GameObject go) => GameObjects.Add(go);

        internal static void RegisterComponent(Component c) => Components.Add(c);

        internal static void Clear()
        {
            GameObjects.Clear();
            Components.Clear();
            Awoken.Clear();
            Started.Clear();
            PendingDestroys.Clear();
            MethodCache.Clear();
        }

        #region Messages

        private static readonly Dictionary<(Type, string, int), MethodInfo> MethodCache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The method declared by the most derived class, private or hiding a base one.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (MethodCache.TryGetValue(key, out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsAbstract);
            MethodCache[key] = found;
            return found;
        }

        internal static object Invoke(MonoBehaviour target, string name, object arg = null)
        {
            var m = FindMethod(target.GetType(), name, 0);
            object[] args = null;
            if (arg != null || m == null)
            {
                var m1 = FindMethod(target.GetType(), name, 1);
                if (m1 != null) { m = m1; args = new[] { arg }; }
            }
            if (m == null) return null;
            try
            {
                var result = m.Invoke(target, args);
                if (result is IEnumerator routine && m.ReturnType == typeof(IEnumerator) && target.gameObject.activeInHierarchy)
                    target.StartCoroutine(routine);
                return result;
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        #endregion

        #region Lifecycle

        /// <summary>A component just added: Awake and OnEnable when its object is active.</summary>
        internal static void OnAdded(Component c)
        {
            if (!c.gameObject.activeInHierarchy) return;
            Wake(c);
        }

        private static void Wake(Component c)
        {
            if (c.destroyed || !Awoken.Add(c)) return;
            if (c is MonoBehaviour mb)
            {
                Invoke(mb, "Awake");
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Invoke(mb, "OnEnable");
            }
        }

        /// <summary>An instantiated hierarchy: wake all its components once the copy is complete.</summary>
        internal static void Activate(GameObject root)
        {
            if (!root.activeInHierarchy) return;
            foreach (var c in root.HierarchyComponents(false).ToArray()) Wake(c);
        }

        internal static List<(Component c, bool wasActive)> ActiveSnapshot(GameObject go)
            => go.HierarchyComponents(true).Select(c => (c, c.gameObject.activeInHierarchy)).ToList();

        internal static void ApplyActivation(List<(Component c, bool wasActive)> before)
        {
            foreach (var (c, wasActive) in before)
            {
                if (c.destroyed || c.gameObject.holdLifecycle) continue;
                bool now = c.gameObject.activeInHierarchy;
                if (now == wasActive) continue;
                if (now)
                {
                    if (!Awoken.Contains(c)) Wake(c);
                    else if (c is MonoBehaviour mb && mb.enabled) Invoke(mb, "OnEnable");
                }
                else if (c is MonoBehaviour mb && Awoken.Contains(c))
                {
                    mb.StopAllCoroutines();
                    if (mb.enabled) Invoke(mb, "OnDisable");
                }
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || b.destroyed || !b.gameObject.activeInHierarchy || !Awoken.Contains(b)) return;
            Invoke(mb, b.enabled ? "OnEnable" : "OnDisable");
        }

        private static bool Runs(Component c) => c is MonoBehaviour mb && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        internal static void RunStarts()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                var pending = Components.Where(c => Runs(c) && Awoken.Contains(c) && !Started.Contains(c)).ToArray();
                if (pending.Length == 0) return;
                foreach (var c in pending)
                    if (Runs(c) && Started.Add(c)) Invoke((MonoBehaviour)c, "Start");
            }
        }

        internal static void RunMessage(string name)
        {
            foreach (var c in Components.ToArray())
                if (Runs(c) && Started.Contains(c)) Invoke((MonoBehaviour)c, name);
        }

        internal static void RunCoroutines()
        {
            foreach (var c in Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                foreach (var co in mb.coroutines.ToArray())
                {
                    if (co.Finished) { mb.coroutines.Remove(co); continue; }
                    if (!mb.gameObject.activeInHierarchy || !co.Ready()) continue;
                    co.Advance();
                    if (co.Finished) mb.coroutines.Remove(co);
                }
            }
        }

        #endregion

        #region Destroy

        internal static void ScheduleDestroy(Object obj, float t) => PendingDestroys.Add((obj, Time.timeAsDouble + t));

        internal static void RunDestroys()
        {
            foreach (var item in PendingDestroys.ToArray())
            {
                if (Time.timeAsDouble + 1e-6 < item.at) continue;
                PendingDestroys.Remove(item);
                if (item.obj) DestroyNow(item.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    go.transform.SetParentRaw(null);
                    DestroyHierarchy(go);
                    break;
                case Transform _:
                    throw new UnityException("Destroying the transform component is not permitted.");
                case Component c:
                    DestroyComponent(c, true);
                    c.gameObject.RemoveComponent(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void DestroyHierarchy(GameObject go)
        {
            foreach (var c in go.components.ToArray()) DestroyComponent(c, go.activeInHierarchy);
            foreach (var child in go.transform.Children.ToArray()) DestroyHierarchy(child.gameObject);
            go.destroyed = true;
            GameObjects.Remove(go);
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (Awoken.Contains(c))
                {
                    if (active && mb.enabled) Invoke(mb, "OnDisable");
                    Invoke(mb, "OnDestroy");
                }
            }
            c.destroyed = true;
            Components.Remove(c);
            Awoken.Remove(c);
            Started.Remove(c);
        }

        #endregion

        #region Serialization defaults

        /// <summary>As the scene loader leaves them: empty strings, arrays, lists and serializable classes.</summary>
        internal static void FillSerializable(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            foreach (var f in Object.SerializedFields(c.GetType(), typeof(MonoBehaviour)))
            {
                var value = f.GetValue(c);
                var filled = Fill(f.FieldType, value, 0);
                if (!ReferenceEquals(filled, value) || f.FieldType.IsValueType) f.SetValue(c, filled);
            }
        }

        private static object Fill(Type type, object value, int depth)
        {
            if (depth > 6 || typeof(Object).IsAssignableFrom(type) || type.IsPrimitive || type.IsEnum || typeof(Delegate).IsAssignableFrom(type)) return value;
            if (type == typeof(string)) return value ?? "";
            if (type.IsArray) return value ?? Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return value ?? Activator.CreateInstance(type);
            if (!type.IsDefined(typeof(SerializableAttribute), false) || type.IsAbstract || type.IsInterface) return value;
            if (type.Namespace == "UnityEngine" && type.IsValueType) return value;
            if (value == null)
            {
                if (type.IsValueType) value = Activator.CreateInstance(type);
                else if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    value = Activator.CreateInstance(type, true);
                else return null;
            }
            foreach (var f in Object.SerializedFields(type, typeof(object)))
            {
                var inner = f.GetValue(value);
                var filled = Fill(f.FieldType, inner, depth + 1);
                if (!ReferenceEquals(filled, inner) || f.FieldType.IsValueType) f.SetValue(value, filled);
            }
            return value;
        }

        #endregion
    }
}
