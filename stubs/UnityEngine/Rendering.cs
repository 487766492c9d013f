// Stand-in for the Unity engine, not the engine: renderers, materials, textures and meshes as plain
// data with nothing drawn, and the physics components as the values the scripts set.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Shader : Object {
        public static Shader Find(string name) {
            // Any name gives a new shader here, whereas Unity returns null for a shader it cannot
            // find.
            return new Shader { name = name };
        }
    }

    public class Material : Object {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        // The renderer that owns this copy, if any.
        internal Renderer owner;

        public Material(Shader shader) {
        }

        public Material(Material source) {
            name     = source.name;
            colors   = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string propertyName, Color value) {
            colors[propertyName] = value;
        }

        public Color GetColor(string propertyName) {
            colors.TryGetValue(propertyName, out Color c);

            return c;
        }

        public void SetTexture(string propertyName, Texture value) {
            textures[propertyName] = value;
        }

        public Texture GetTexture(string propertyName) {
            textures.TryGetValue(propertyName, out Texture t);

            return t;
        }
    }

    public class Renderer : Component {
        private Material[] mats = new Material[0];

        public bool enabled { get; set; } = true;

        /// <summary>
        /// The first read gives this renderer its own copies of its materials; each read returns a new
        /// array, so storing into it changes nothing.
        /// </summary>
        public Material[] materials {
            get {
                for (int i = 0; i < mats.Length; i++) {
                    if (mats[i].owner != this) mats[i] = new Material(mats[i]) { owner = this };
                }

                return (Material[])mats.Clone();
            }
            set { mats = (Material[])value.Clone(); }
        }

        public Material sharedMaterial {
            get { return mats[0]; }
        }
    }

    public class MeshRenderer : Renderer {
    }

    public class Texture : Object {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture {
        private readonly Color[] pixels;

        public Texture2D(int width, int height) {
            this.width  = width;
            this.height = height;
            pixels      = new Color[width * height];
        }

        public Color GetPixel(int x, int y) {
            // Coordinates are not clamped or wrapped here: an x past the width reads into the next
            // row, and other out-of-range values throw. Unity clamps or repeats them according to
            // the wrap mode.
            return pixels[y * width + x];
        }

        public Color[] GetPixels() {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) {
            for (int j = 0; j < blockHeight; j++) {
                for (int i = 0; i < blockWidth; i++) pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
            }
        }

        // Nothing is uploaded to a graphics card here.
        public void Apply() {
        }
    }

    public class Mesh : Object {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public void CombineMeshes(CombineInstance[] combine) {
            // Only vertices are combined here, whereas Unity also joins the triangles, normals and
            // other vertex data.
            vertices = combine.SelectMany(c => c.mesh.vertices.Select(c.transform.MultiplyPoint3x4)).ToArray();
        }
    }

    public struct CombineInstance {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component {
        public Mesh sharedMesh { get; set; }
    }

    public class Rigidbody : Component {
        public float mass = 1f;
    }

    public struct WheelFrictionCurve {
        public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
    }

    public class WheelCollider : Component {
        public float radius = .5f;
        public float forceAppPointDistance;
        public WheelFrictionCurve forwardFriction, sidewaysFriction;
    }
}
