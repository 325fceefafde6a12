// Stand-in for UnityEngine's Renderer, MeshRenderer, SpriteRenderer, Material, Shader,
// Texture2D and Sprite (Unity engine is not available here). Nothing is drawn; they hold the data.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material shared;

        public Material sharedMaterial { get => shared; set => shared = value; }

        /// <summary>First read makes a per-renderer copy of sharedMaterial ("name (Instance)") and uses it.</summary>
        public Material material
        {
            get
            {
                if (shared == null) return null;
                if (!ReferenceEquals(shared.owner, this))
                    shared = new Material(shared) { name = shared.name + " (Instance)", owner = this };
                return shared;
            }
            set => shared = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        /// <summary>Every name is a known shader here; the same name gives the same Shader.</summary>
        public static Shader Find(string name)
        {
            if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        internal Renderer owner; // the renderer whose .material made this copy

        public Material(Shader shader)
        {
            name = shader != null ? shader.name : "";
            colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
        }

        /// <summary>The "_Color" property.</summary>
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetColor(string name, Color value) => colors[name] = value;
        /// <summary>An unset property reads as clear black.</summary>
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : default(Color);
    }

    public class Texture2D : Object
    {
        private readonly int w, h;
        private readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            if (width <= 0 || height <= 0) throw new ArgumentException("Texture2D size must be positive");
            w = width; h = height;
            pixels = new Color[width * height];
        }

        public int width => w;
        public int height => h;

        // Out-of-range coordinates clamp to the edge.
        private int Index(int x, int y) => Math.Clamp(y, 0, h - 1) * w + Math.Clamp(x, 0, w - 1);
        public void SetPixel(int x, int y, Color color) => pixels[Index(x, y)] = color;
        public Color GetPixel(int x, int y) => pixels[Index(x, y)];
        /// <summary>Uploads to the GPU in Unity; pixels are already readable here.</summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { name = texture != null ? texture.name : "" };
    }
}
