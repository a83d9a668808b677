// Stand-in for the Unity engine: Object, with Unity's null rules, Destroy, Instantiate and the Find calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;
        private string _name = "";
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value ?? ""; }

        public int GetInstanceID() => _id;

        public override string ToString() => $"{name} ({GetType().FullName})";

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => _id;

        #region Destroy

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        /// <summary>Deferred to the end of the frame (or t seconds later).</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        /// <summary>
        /// The allowDestroyingAssets argument is ignored here; Unity refuses to destroy assets
        /// unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>Objects on active GameObjects only; disabled components are found too, as in Unity.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        public static Object[] FindObjectsOfType(Type type)
        {
            var result = new List<Object>();
            foreach (var go in Engine.GameObjects.ToArray())
            {
                if (!go || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (var c in go.components)
                {
                    if (!type.IsInstanceOfType(c) || !c) continue;
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        #endregion

        #region Instantiate

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, true);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false);

        private static Object Clone(Object original, Transform parent, bool worldSpace)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                var plainMap = new Dictionary<Object, Object>();
                CopySerialized(original, copy, plainMap);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneHierarchy(sourceGo, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component src && !(src is Transform))
                    CopySerialized(src, pair.Value, map);
            foreach (var pair in map)
                if (pair.Key is Transform st)
                {
                    var ct = (Transform)pair.Value;
                    ct.SetLocal(st.localPosition, st.localRotation, st.localScale);
                    if (st is RectTransform sr && ct is RectTransform cr) cr.CopyRect(sr);
                }
            clone.name = sourceGo.name + "(Clone)";

            if (parent == null || worldSpace)
                clone.transform.SetLocal(sourceGo.transform.position, sourceGo.transform.rotation, sourceGo.transform.localScale);
            if (parent != null) clone.transform.SetParent(parent, worldSpace);

            clone.holdLifecycle = false;
            Engine.Activate(clone);
            return map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, true);
            clone.holdLifecycle = true;
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.SetActiveSilently(source.activeSelf);
            map[source] = clone;
            if (source.transform is RectTransform) clone.AddComponent<RectTransform>();
            map[source.transform] = clone.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || !c) continue;
                var cc = clone.AddComponentRaw(c.GetType());
                if (c is Behaviour b) ((Behaviour)cc).SetEnabledSilently(b.enabled);
                map[c] = cc;
            }
            foreach (Transform child in source.transform)
            {
                var childClone = CloneHierarchy(child.gameObject, map);
                childClone.holdLifecycle = false;
                childClone.transform.SetParentRaw(clone.transform);
            }
            return clone;
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
            if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (f.IsPublic) return true;
            return f.IsDefined(typeof(SerializeField), false);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type, Type stopAt)
        {
            for (var t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerializedField(f))
                        yield return f;
        }

        private static void CopySerialized(object src, object dst, Dictionary<Object, Object> map)
        {
            Type stop = src is MonoBehaviour ? typeof(MonoBehaviour) : src is ScriptableObject ? typeof(ScriptableObject) : typeof(Object);
            var fields = src is MonoBehaviour || src is ScriptableObject
                ? SerializedFields(src.GetType(), stop)
                : AllFields(src.GetType());
            foreach (var f in fields)
                f.SetValue(dst, DeepCopy(f.GetValue(src), map, 0));
        }

        private static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && f.Name != "<gameObject>k__BackingField")
                        yield return f;
        }

        private static object DeepCopy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || depth > 8) return value;
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string) return value;
            // Delegate fields are copied, with any target that is in the map swapped for its
            // clone; Unity does not serialize delegate fields, so its copies do not carry them
            // over.
            if (value is Delegate d)
            {
                Delegate result = null;
                foreach (var inner in d.GetInvocationList())
                {
                    var target = inner.Target is Object to && map.TryGetValue(to, out var mt) ? mt : inner.Target;
                    var copy = target == inner.Target ? inner : Delegate.CreateDelegate(inner.GetType(), target, inner.Method);
                    result = Delegate.Combine(result, copy);
                }
                return result;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(DeepCopy(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(DeepCopy(item, map, depth + 1));
                return copy;
            }
            // Values of types without [Serializable] are shared by reference with the original;
            // Unity does not serialize such fields, so its copy keeps the value its constructor
            // gave.
            if (!type.IsDefined(typeof(SerializableAttribute), false)) return value;
            var clone = type.IsValueType ? value : Activator.CreateInstance(type, true);
            if (type.IsValueType) clone = RuntimeHelpersCopy(value);
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(clone, DeepCopy(f.GetValue(value), map, depth + 1));
            return clone;
        }

        private static object RuntimeHelpersCopy(object boxedStruct)
        {
            var m = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return m.Invoke(boxedStruct, null);
        }

        #endregion
    }
}
