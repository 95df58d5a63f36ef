// Stand-in for Unity's renderers, materials and shaders. Nothing is drawn: a renderer keeps its
// materials and flags, a line renderer its points and colours, a material its colours, texture and
// shader. Reading Renderer.material gives the renderer its own copy of its shared material, as Unity
// does.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        internal Shader() { }

        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        // Shaders are art that is not shipped: a name gives a placeholder shader of that name, the
        // same one each time; no name gives null, as in Unity.
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (!shaders.TryGetValue(name, out Shader shader) || shader == null)
            {
                shader = new Shader { name = name };
                shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        internal Material() { }

        internal Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }

        // The main colour is the "_Color" property; a colour never set is white.
        public Color color
        {
            get { return colors.TryGetValue("_Color", out Color c) ? c : Color.white; }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string name, Color color) { colors[name] = color; }
    }

    public class Renderer : Component
    {
        Material sharedMaterialField;
        bool ownMaterial;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial { get { return sharedMaterialField; } }

        // The first read makes this renderer's own copy of the shared material (a new material if
        // it has none); later reads give that copy.
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    Material source = sharedMaterialField;
                    sharedMaterialField = source != null ? new Material(source) { name = source.name + " (Instance)" } : new Material();
                    ownMaterial = true;
                }
                return sharedMaterialField;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        Color startColor = Color.white;
        Color endColor = Color.white;

        public void SetVertexCount(int count)
        {
            var resized = new Vector3[count < 0 ? 0 : count];
            System.Array.Copy(positions, resized, System.Math.Min(positions.Length, resized.Length));
            positions = resized;
        }

        // An index outside the points is an error in Unity too.
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            // A new array each time, so a clone made by Instantiate does not share the points.
            var changed = (Vector3[])positions.Clone();
            changed[index] = position;
            positions = changed;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }

    public class RenderTexture : Texture { }

    public enum TextAnchor
    {
        MiddleCenter = 4
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }
    }
}
