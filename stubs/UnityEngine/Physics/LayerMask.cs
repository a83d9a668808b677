// Stand-in for the Unity engine: LayerMask and the layer names of the project's settings.
namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>The mask of the named layers; unknown names add nothing.</summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            if (layerNames == null) return 0;
            foreach (var name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }

        /// <summary>The index of the named layer, or -1.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < 32; i++)
                if (LayerToName(i) == layerName) return i;
            return -1;
        }

        /// <summary>The name of a layer, "" where it has none.</summary>
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer > 31) return "";
            var layers = ProjectSettings.Layers;
            string name = layers != null && layer < layers.Length ? layers[layer] : null;
            if (string.IsNullOrEmpty(name)) name = BuiltinLayer(layer);
            return name ?? "";
        }

        // Unity's fixed layers, in case the settings file leaves them out.
        private static string BuiltinLayer(int layer) => layer switch
        {
            0 => "Default",
            1 => "TransparentFX",
            2 => "Ignore Raycast",
            4 => "Water",
            5 => "UI",
            _ => "",
        };
    }
}
