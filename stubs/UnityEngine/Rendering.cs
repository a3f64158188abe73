// Stand-in for the Unity engine (not Unity's code): meshes, materials, textures, lights and cameras as plain
// data, with no renderer, and only what the project's scripts, the example and the tests use.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private readonly List<int[]> _submeshes = new List<int[]>();
        public Vector3[] vertices { get; private set; } = new Vector3[0];
        public Vector2[] uv { get; private set; } = new Vector2[0];

        public int subMeshCount
        {
            get => _submeshes.Count;
            set
            {
                _submeshes.Clear();
                for (int i = 0; i < value; i++) _submeshes.Add(new int[0]);
            }
        }

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        /// <summary>
        /// The channel is ignored, so each call replaces uv; Unity keeps one set of coordinates per
        /// channel.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs) => uv = uvs.ToArray();
        public void SetTriangles(List<int> triangles, int submesh) => _submeshes[submesh] = triangles.ToArray();
        public int[] GetTriangles(int submesh) => _submeshes[submesh];

        // Normals are only used for drawing, and nothing is drawn.
        public void RecalculateNormals() { }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Never null here, unlike Unity, which gives null for a shader name it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader {name = name};
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) => (this.width, this.height) = (width, height);
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        public Material(Shader shader) => this.shader = shader;
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public void SetColor(string propertyName, Color color) => _colors[propertyName] = color;
        public Color GetColor(string propertyName) => _colors[propertyName];
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            // Gives the shared mesh itself; Unity's getter returns a copy that belongs to this
            // filter.
            get => sharedMesh;
            set => sharedMesh = value;
        }
    }

    public class MeshRenderer : Component
    {
        public Material[] sharedMaterials { get; set; } = new Material[0];

        public Material material
        {
            get => sharedMaterials[0];
            set => sharedMaterials = new[] {value};
        }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; }
        public float intensity { get; set; } = 1;
    }

    public class Camera : Behaviour { }
}
