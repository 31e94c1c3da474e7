// Stand-in for UnityEngine.LayerMask (not the real LayerMask): a 32-bit layer mask plus the project's layer-name table.
namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        // Layer names as in a new Unity project; the host adds the game's own layers with SetLayerName.
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        static readonly string[] table = Init();
        static string[] Init() { var t = new string[32]; for (int i = 0; i < 32; i++) t[i] = i < names.Length ? names[i] : ""; return t; }

        internal static void SetLayerName(int layer, string name) => table[layer] = name ?? "";

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? table[layer] : "";
        public static int NameToLayer(string layerName)
        {
            if (!string.IsNullOrEmpty(layerName))
                for (int i = 0; i < 32; i++) if (table[i] == layerName) return i;
            return -1;
        }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l != -1) mask |= 1 << l; }
            return mask;
        }
    }
}
