// Stand-in for UnityEngine's rendering classes (Renderer, MeshRenderer, SpriteRenderer, Material, Shader,
// Texture, Texture2D, Sprite, ParticleSystem, RenderSettings, QualitySettings, LayerMask): plain objects that
// keep the values set on them; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        private static HashSet<string> keywords = new HashSet<string>();

        // one shader asset per name
        public static Shader Find(string name)
        {
            Shader s;
            if (!shaders.TryGetValue(name, out s))
            {
                s = new Shader();
                s.name = name;
                shaders[name] = s;
            }
            return s;
        }

        // global shader keywords
        public static void EnableKeyword(string keyword)
        {
            keywords.Add(keyword);
        }

        public static void DisableKeyword(string keyword)
        {
            keywords.Remove(keyword);
        }

        public static bool IsKeywordEnabled(string keyword)
        {
            return keywords.Contains(keyword);
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public int width;
        public int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
    }

    // A material keeps a shader and named properties. "_Color" (white) and "_MainTex" exist on every material;
    // color, mainTexture and mainTextureOffset are those properties.
    public class Material : Object
    {
        public Shader shader;
        private Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        internal Renderer owner;

        public Material(Shader shader)
        {
            this.shader = shader;
            vectors["_Color"] = Color.white;
            textures["_MainTex"] = null;
        }

        // a copy of every property of source
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            vectors = new Dictionary<string, Vector4>(source.vectors);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
        }

        public Color color
        {
            get { return GetVector("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get
            {
                Texture t;
                textures.TryGetValue("_MainTex", out t);
                return t;
            }
            set { textures["_MainTex"] = value; }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public bool HasProperty(string name)
        {
            return vectors.ContainsKey(name) || textures.ContainsKey(name);
        }

        public void SetColor(string name, Color value)
        {
            vectors[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            vectors[name] = value;
        }

        public Vector4 GetVector(string name)
        {
            Vector4 v;
            vectors.TryGetValue(name, out v);
            return v;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 v;
            offsets.TryGetValue(name, out v);
            return v;
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            scales[name] = value;
        }

        public Vector2 GetTextureScale(string name)
        {
            Vector2 v;
            if (!scales.TryGetValue(name, out v))
                v = Vector2.one;
            return v;
        }
    }

    // Starts with one shared material ("Default-Material", shader "Standard"), as a new mesh object in Unity.
    // Reading material gives the renderer its own copy of the shared material, once; later reads return it.
    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public bool castShadows = true;
        public bool receiveShadows = true;
        private Material[] sharedMaterialsField;

        public Renderer()
        {
            Material m = new Material(Shader.Find("Standard"));
            m.name = "Default-Material";
            sharedMaterialsField = new Material[] { m };
        }

        public Material sharedMaterial
        {
            get { return sharedMaterialsField.Length > 0 ? sharedMaterialsField[0] : null; }
            set
            {
                if (sharedMaterialsField.Length == 0)
                    sharedMaterialsField = new Material[1];
                sharedMaterialsField[0] = value;
            }
        }

        // a copy of the array, as in Unity: changing its items does not change the renderer
        public Material[] sharedMaterials
        {
            get { return (Material[])sharedMaterialsField.Clone(); }
            set { sharedMaterialsField = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material material
        {
            get
            {
                Material m = sharedMaterial;
                if (m == null)
                    return null;
                if (m.owner != this)
                {
                    m = new Material(m);
                    m.name = m.name + " (Instance)";
                    m.owner = this;
                    sharedMaterial = m;
                }
                return m;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class ParticleSystem : Component
    {
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    // six levels, 0 (lowest) to 5, as in a new Unity project
    public static class QualitySettings
    {
        private const int LevelCount = 6;
        private static int level = LevelCount - 1;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index)
        {
            level = Math.Max(0, Math.Min(LevelCount - 1, index));
        }

        public static void IncreaseLevel()
        {
            SetQualityLevel(level + 1);
        }

        public static void DecreaseLevel()
        {
            SetQualityLevel(level - 1);
        }
    }

    // layers are plain ints; the project's named layers
    public struct LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            if (layerName == "Default")
                return 0;
            if (layerName == "Floor")
                return 8;
            return -1;
        }
    }
}
