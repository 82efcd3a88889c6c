// Stand-in for the Unity engine (UnityEngine): rendering, texture, particle and animation types that only hold their values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        /// <summary>
        /// Returns a new shader for any name, where Unity returns null when no shader of that name
        /// exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, Color> p in source.m_Colors) m_Colors[p.Key] = p.Value;
            foreach (KeyValuePair<string, float> p in source.m_Floats) m_Floats[p.Key] = p.Value;
            foreach (KeyValuePair<string, Texture> p in source.m_Textures) m_Textures[p.Key] = p.Value;
        }

        // A property exists once it has been set on this material (or the one it was copied from).
        public bool HasProperty(string nameID)
        {
            return m_Colors.ContainsKey(nameID) || m_Floats.ContainsKey(nameID) || m_Textures.ContainsKey(nameID);
        }

        public void SetColor(string nameID, Color value) { m_Colors[nameID] = value; }

        public Color GetColor(string nameID)
        {
            Color c;
            return m_Colors.TryGetValue(nameID, out c) ? c : new Color(0f, 0f, 0f, 0f);
        }

    }

    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        bool m_Instanced;
        public bool enabled = true;

        // Like Unity, the first read gives this renderer its own copies of its materials.
        public Material[] materials
        {
            get
            {
                if (!m_Instanced)
                {
                    for (int i = 0; i < m_Materials.Length; i++)
                        if (m_Materials[i] != null)
                        {
                            Material copy = new Material(m_Materials[i]);
                            copy.name = m_Materials[i].name + " (Instance)";
                            m_Materials[i] = copy;
                        }
                    m_Instanced = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
                m_Instanced = true;
            }
        }

        public Material material
        {
            get
            {
                Material[] all = materials;
                return all.Length > 0 ? all[0] : null;
            }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

    public sealed class Light : Behaviour
    {
        public LightShadows shadows;
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public sealed class Texture2D : Texture
    {

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// The format, mip-chain and linear arguments are ignored here, while Unity's texture keeps
        /// them.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height) { }

        /// <summary>
        /// The bytes are discarded, and Apply below does nothing; Unity copies the data into the
        /// texture, and Apply uploads it to the GPU.
        /// </summary>
        public void LoadRawTextureData(byte[] data) { }

        public void Apply() { }
    }

    public sealed class Cubemap : Texture { }

    public sealed class Sprite : Object
    {
        /// <summary>
        /// Keeps only the rect, while Unity's sprite also holds the texture and the pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { rect = rect }; }

        public Rect rect { get; private set; }

        public void OverrideGeometry(Vector2[] vertices, ushort[] triangles) { }
    }

    public sealed class ParticleSystem : Component
    {
        [SerializeField] Color m_StartColor = Color.white;

        public MainModule main { get { return new MainModule(this); } }

        public struct MainModule
        {
            readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system) { m_System = system; }

            public MinMaxGradient startColor
            {
                get { return new MinMaxGradient(m_System.m_StartColor); }
                set { m_System.m_StartColor = value.color; }
            }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color) { this.color = color; }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }

    // Records the parameters set on it; a trigger reads back through GetBool until reset.
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();

        public void SetTrigger(string name) { m_Params[name] = true; }
        public void ResetTrigger(string name) { m_Params[name] = false; }
        public void SetFloat(string name, float value) { m_Params[name] = value; }

        public bool GetBool(string name)
        {
            object v;
            return m_Params.TryGetValue(name, out v) && v is bool b && b;
        }
    }
}
