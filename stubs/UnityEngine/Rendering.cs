// Stand-in for UnityEngine's rendering classes (Renderer, MeshFilter, Mesh, Material, textures, TextAsset): plain
// holders of what the scripts set, drawing nothing; it is not Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material sharedMaterial;
        Material m_material;

        /// <summary>A copy of sharedMaterial made once for this renderer and kept, as in Unity.</summary>
        public Material material
        {
            // sharedMaterial keeps the original afterwards; in Unity, the copy becomes the
            // renderer's sharedMaterial.
            get { return m_material ?? (m_material = new Material(sharedMaterial)); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        Mesh m_mesh;

        /// <summary>A copy of sharedMesh made once for this filter and kept, as in Unity.</summary>
        public Mesh mesh
        {
            get
            {
                if (m_mesh == null)
                {
                    m_mesh = new Mesh();
                    // Only the uv array is carried over, the same array and not a copy; Unity
                    // duplicates the whole mesh and makes it the sharedMesh.
                    if (sharedMesh != null)
                        m_mesh.uv = sharedMesh.uv;
                }
                return m_mesh;
            }
        }
    }

    public class Mesh : Object
    {
        public Vector2[] uv;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_properties = new Dictionary<string, object>();
        readonly HashSet<string> m_keywords = new HashSet<string>();

        public Material(Material source = null)
        {
            if (source == null)
                return;
            name = source.name;
            m_properties = new Dictionary<string, object>(source.m_properties);
            m_keywords = new HashSet<string>(source.m_keywords);
        }

        T Get<T>(string name)
        {
            return m_properties.TryGetValue(name, out object value) ? (T)value : default(T);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetColor(string name, Color value) { m_properties[name] = value; }
        public Color GetColor(string name) { return Get<Color>(name); }
        public void SetTexture(string name, Texture value) { m_properties[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name); }
        public void SetInt(string name, int value) { m_properties[name] = value; }
        public int GetInt(string name) { return Get<int>(name); }
        public void SetFloat(string name, float value) { m_properties[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public void EnableKeyword(string keyword) { m_keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_keywords.Contains(keyword); }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }
}
