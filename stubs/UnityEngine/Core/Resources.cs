// Stand-in for the Unity engine: Resources (Load from the copied Resources/ folder), ScriptableObject and TextAsset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            // Awake and OnEnable are not called here, unlike Unity's CreateInstance, which runs
            // both.
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public override string ToString() => text;
    }

    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> Cache = new Dictionary<(string, Type), Object>();

        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The file at that path under Resources/, whatever its extension; null when there is none.</summary>
        private static string FindFile(string path)
        {
            var full = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var fileName = Path.GetFileName(full);
            // The requested type plays no part in choosing among files with the same name, whereas
            // Unity returns only an asset of the requested type.
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == fileName && !f.EndsWith(".meta"))
                .OrderBy(f => f).FirstOrDefault();
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (Cache.TryGetValue((path, type), out var cached) && cached) return cached;
            var file = FindFile(path);
            if (file == null) return null;
            Object result = null;
            string name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(TextAsset))
                result = new TextAsset(File.ReadAllText(file));
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
                result = LoadScriptable(file, type);
            else if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture))
            {
                var (w, h) = PngSize(file);
                var texture = new Texture2D(w, h) { name = name };
                result = type == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f)) : (Object)texture;
            }
            else if (type == typeof(Font))
                result = new Font(name);
            // Types not handled above give null, whereas Unity also loads prefabs, audio clips and
            // other asset types.
            if (result == null) return null;
            result.name = name;
            Cache[(path, type)] = result;
            return result;
        }

        private static (int, int) PngSize(string file)
        {
            var header = new byte[24];
            using (var stream = File.OpenRead(file)) stream.ReadExactly(header);
            int Read(int at) => (header[at] << 24) | (header[at + 1] << 16) | (header[at + 2] << 8) | header[at + 3];
            return (Read(16), Read(20));
        }

        /// <summary>A ScriptableObject asset kept as JSON of its fields; curves are lists of keys.</summary>
        private static ScriptableObject LoadScriptable(string file, Type type)
        {
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            var so = ScriptableObject.CreateInstance(type);
            foreach (var prop in doc.RootElement.EnumerateObject())
            {
                var field = type.GetField(prop.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null) field.SetValue(so, ReadValue(prop.Value, field.FieldType));
            }
            return so;
        }

        private static object ReadValue(JsonElement e, Type type)
        {
            if (type == typeof(float)) return e.GetSingle();
            if (type == typeof(AnimationCurve))
                return new AnimationCurve(e.GetProperty("keys").EnumerateArray().Select(k => new Keyframe(
                    k.GetProperty("time").GetSingle(), k.GetProperty("value").GetSingle(),
                    k.TryGetProperty("inTangent", out var i) ? i.GetSingle() : 0f,
                    k.TryGetProperty("outTangent", out var o) ? o.GetSingle() : 0f)).ToArray());
            throw new NotSupportedException($"Resources: field type {type.Name} is not read from JSON.");
        }

        /// <summary>
        /// Only scene GameObjects and their components are searched; Unity's version also returns
        /// loaded assets.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray();

        /// <summary>Inactive objects and disabled components too.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var result = new List<Object>();
            foreach (var go in Engine.GameObjects.ToArray())
            {
                if (!go) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                result.AddRange(go.components.Where(c => c && type.IsInstanceOfType(c)));
            }
            return result.ToArray();
        }
    }
}
