// Stand-in for Unity's rendering assets and components: they hold what is set on them and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// The format and mipmap arguments are ignored, unlike Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        /// <summary>
        /// Nothing is decoded and the size is left unchanged: any non-empty array counts as
        /// success, whereas Unity decodes PNG or JPG data, resizes the texture and returns false on
        /// invalid data.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            return data != null && data.Length > 0;
        }

        public void Apply()
        {
        }
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture == null ? "" : texture.name };
        }
    }

    public class Shader : Object
    {
        public static int globalMaximumLOD { get; set; }
        public int maximumLOD { get; set; }

        /// <summary>
        /// Always returns a new shader, whereas Unity returns null for a name it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>
        /// Only these four values are copied and not the named properties, whereas Unity copies
        /// every property.
        /// </summary>
        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            renderQueue = source.renderQueue;
            mainTexture = source.mainTexture;
        }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public int renderQueue { get; set; }
        public Texture mainTexture { get; set; }

        public void SetColor(string propertyName, Color value)
        {
            properties[propertyName] = value;
        }

        public Color GetColor(string propertyName)
        {
            object v;
            return properties.TryGetValue(propertyName, out v) ? (Color)v : Color.white;
        }

        public void SetFloat(string propertyName, float value)
        {
            properties[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            object v;
            return properties.TryGetValue(propertyName, out v) ? (float)v : 0f;
        }

        public void SetInt(string propertyName, int value)
        {
            properties[propertyName] = (float)value;
        }

        public void SetTexture(string propertyName, Texture value)
        {
            properties[propertyName] = value;
        }

        /// <summary>
        /// Only properties set on this material count here, whereas Unity asks the shader.
        /// </summary>
        public bool HasProperty(string propertyName)
        {
            return properties.ContainsKey(propertyName);
        }
    }

    public class Renderer : Component
    {
        Material[] materialList = new Material[0];

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }

        public Bounds bounds
        {
            // A zero-size box at the transform's position, whereas Unity gives the world bounds of
            // what is drawn.
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public Material material
        {
            // The same object is returned for material and sharedMaterial, whereas Unity's
            // material gives a per-renderer copy of the shared material.
            get
            {
                if (materialList.Length == 0)
                {
                    materialList = new[] { new Material((Shader)null) };
                }
                return materialList[0];
            }
            set { materialList = new[] { value }; }
        }

        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }

        public Material[] materials
        {
            get { return materialList; }
            set { materialList = value ?? new Material[0]; }
        }

        public Material[] sharedMaterials
        {
            get { return materialList; }
            set { materials = value; }
        }

        public bool isVisible
        {
            // Unity's is true only while some camera renders the object; here it is just enabled
            // and active.
            get { return enabled && gameObject.activeInHierarchy; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 1f);
            if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#')
            {
                return false;
            }
            string hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                string expanded = "";
                foreach (char c in hex)
                {
                    expanded += new string(c, 2);
                }
                hex = expanded;
            }
            if (hex.Length != 6 && hex.Length != 8)
            {
                return false;
            }
            uint value;
            if (!uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out value))
            {
                return false;
            }
            if (hex.Length == 6)
            {
                value = (value << 8) | 0xFF;
            }
            color = new Color32((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
            return true;
        }

        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return string.Format("{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
        }

        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
        }
    }
}
