// Stand-in for Unity's textures, sprites, materials, renderers and particle systems (not the real engine): plain data, no drawing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>A texture of the size in a PNG's IHDR; other data gives Unity's 8x8 "?" image.</summary>
        internal static Texture2D FromImage(byte[] d)
        {
            if (d == null || d.Length < 24 || d[0] != 0x89 || d[1] != 'P' || d[2] != 'N' || d[3] != 'G' || d[12] != 'I' || d[13] != 'H' || d[14] != 'D' || d[15] != 'R')
                return new Texture2D(8, 8);
            return new Texture2D(BigEndian(d, 16), BigEndian(d, 20));
        }
        static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>In pixels from the rect's corner, as Unity's.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
                throw new ArgumentException($"Could not create sprite ({rect.x:F6}, {rect.y:F6}, {rect.width:F6}, {rect.height:F6}) from a {texture.width}x{texture.height} texture.");
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Material : Object
    {
        public Material() { }
        /// <summary>
        /// Copies only the name, color and mainTexture, whereas Unity's copy constructor also takes
        /// the source's shader and all its other properties.
        /// </summary>
        public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        Material[] m_Materials = new Material[0];
        /// <summary>The copies this renderer made on a get of material(s); Unity makes them once per renderer.</summary>
        [NonSerialized] HashSet<Material> m_Instances;

        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }
        public Material material
        {
            get { return m_Materials.Length == 0 ? null : Instance(0); }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] materials { get { for (int i = 0; i < m_Materials.Length; i++) Instance(i); return sharedMaterials; } }

        Material Instance(int i)
        {
            var m = m_Materials[i];
            m_Instances ??= new HashSet<Material>();
            if (m == null || m_Instances.Contains(m)) return m;
            m = new Material(m) { name = m.name + " (Instance)" };
            m_Instances.Add(m);
            return m_Materials[i] = m;
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public sealed class ParticleSystem : Component
    {
        /// <summary>Seconds of one cycle (Unity's default 5); the host sets it per effect.</summary>
        public float duration { get; internal set; } = 5f;
    }
}
