// Stand-in for the Unity engine: reads the project's tags, layers and input axes from ProjectSettings/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    internal static class ProjectSettings
    {
        internal struct AxisSettings
        {
            public string source;
            public KeyCode positive, negative;
            public float sensitivity;
        }

        private static readonly string[] BuiltinTags = { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };
        private static string[] _layers;
        private static HashSet<string> _tags;
        private static Dictionary<string, AxisSettings> _axes;

        private static string Folder()
        {
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    var candidate = Path.Combine(dir.FullName, "ProjectSettings");
                    if (File.Exists(Path.Combine(candidate, "TagManager.asset"))) return candidate;
                }
            throw new FileNotFoundException("ProjectSettings/TagManager.asset not found beside the build.");
        }

        /// <summary>The items of a "name:" list in the asset's plain YAML.</summary>
        private static List<string> ReadList(string[] lines, string key)
        {
            var items = new List<string>();
            int i = Array.FindIndex(lines, l => l.Trim() == key + ":");
            if (i < 0) return items;
            for (i++; i < lines.Length && lines[i].TrimStart().StartsWith("-"); i++)
                items.Add(lines[i].TrimStart().Substring(1).Trim());
            return items;
        }

        internal static string[] Layers
        {
            get
            {
                if (_layers != null) return _layers;
                var lines = File.ReadAllLines(Path.Combine(Folder(), "TagManager.asset"));
                var layers = ReadList(lines, "layers");
                _layers = Enumerable.Range(0, 32).Select(i => i < layers.Count ? layers[i] : "").ToArray();
                _tags = new HashSet<string>(BuiltinTags.Concat(ReadList(lines, "tags")));
                return _layers;
            }
        }

        internal static bool IsTag(string tag)
        {
            if (_tags == null) _ = Layers;
            return _tags.Contains(tag);
        }

        internal static AxisSettings Axis(string name)
        {
            if (_axes == null)
            {
                _axes = new Dictionary<string, AxisSettings>();
                var lines = File.ReadAllLines(Path.Combine(Folder(), "InputManager.asset"));
                AxisSettings current = default;
                string currentName = null;
                foreach (var raw in lines.Append("- end:"))
                {
                    var line = raw.Trim();
                    if (line.StartsWith("- ")) { if (currentName != null) _axes[currentName] = current; current = new AxisSettings { sensitivity = 1 }; currentName = null; line = line.Substring(2); }
                    int colon = line.IndexOf(':');
                    if (colon < 0) continue;
                    string key = line.Substring(0, colon).Trim(), value = line.Substring(colon + 1).Trim();
                    // Keys other than those listed, such as alternate buttons, invert, dead zone
                    // and gravity, are ignored here; Unity's input manager applies them.
                    switch (key)
                    {
                        case "name": currentName = value; break;
                        case "source": current.source = value; break;
                        case "positiveButton": current.positive = KeyFor(value); break;
                        case "negativeButton": current.negative = KeyFor(value); break;
                        case "sensitivity": current.sensitivity = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
                    }
                }
            }
            if (!_axes.TryGetValue(name, out var axis)) throw new ArgumentException($"Input Axis {name} is not setup.");
            return axis;
        }

        /// <summary>
        /// Button names are parsed as KeyCode member names, ignoring case, and an unknown name
        /// makes Enum.Parse throw; Unity's input manager uses its own key names, such as "left
        /// shift".
        /// </summary>
        private static KeyCode KeyFor(string button)
            => string.IsNullOrEmpty(button) ? KeyCode.None : (KeyCode)Enum.Parse(typeof(KeyCode), button, true);
    }
}
