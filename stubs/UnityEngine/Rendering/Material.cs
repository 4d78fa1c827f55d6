// Stand-in for UnityEngine.Material and Shader: named shader properties (colours, textures) held by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        // Any name is found: the stand-in has no shader files.
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        // A new material starts white, as the standard shaders do.
        public Material(Shader shader) { colors["_Color"] = Color.white; }

        // A copy of the source's name and every property.
        public Material(Material source)
        {
            name = source.name;
            foreach (var p in source.colors) colors[p.Key] = p.Value;
            foreach (var p in source.textures) textures[p.Key] = p.Value;
        }

        public Color color
        {
            get { return colors["_Color"]; }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return textures.GetValueOrDefault("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetColor(string name, Color value) { colors[name] = value; }

        public void SetTexture(string name, Texture value) { textures[name] = value; }
    }
}
