// Stand-in for the Unity engine, not the engine: Color, Vector3, Quaternion and Matrix4x4, with the
// matrix work handed on to System.Numerics.
namespace UnityEngine {
    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) {
            this.r = r; this.g = g; this.b = b; this.a = a;
        }

        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f); } }

        public static Color Lerp(Color a, Color b, float t) {
            t = Mathf.Clamp(t, 0f, 1f);

            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static bool operator ==(Color x, Color y) {
            // Compares each channel exactly, whereas Unity treats colors within a small tolerance
            // of each other as equal.
            return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        }

        public static bool operator !=(Color x, Color y) {
            return !(x == y);
        }

        public override string ToString() {
            return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x; this.y = y; this.z = z;
        }

        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

        public static Vector3 operator *(Vector3 v, float d) {
            return new Vector3(v.x * d, v.y * d, v.z * d);
        }

        internal System.Numerics.Vector3 n { get { return new System.Numerics.Vector3(x, y, z); } }
    }

    public struct Quaternion {
        public float x, y, z, w;

        public static Quaternion identity { get { return new Quaternion { w = 1f }; } }

        internal System.Numerics.Quaternion n { get { return new System.Numerics.Quaternion(x, y, z, w); } }
    }

    public struct Matrix4x4 {
        // System.Numerics transforms row vectors (p * m), so a * b here is b.m * a.m there.
        internal System.Numerics.Matrix4x4 m;

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
            return new Matrix4x4 { m = b.m * a.m };
        }

        public Vector3 MultiplyPoint3x4(Vector3 point) {
            System.Numerics.Vector3 p = System.Numerics.Vector3.Transform(point.n, m);

            return new Vector3(p.X, p.Y, p.Z);
        }
    }
}
