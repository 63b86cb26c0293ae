// Stand-in for XNA 3.1's Plane: the points p with Dot(Normal, p) + D = 0.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Plane : IEquatable<Plane>
    {
        public Vector3 Normal;
        public float D;

        public Plane(Vector3 normal, float d)
        {
            Normal = normal;
            D = d;
        }

        public Plane(float a, float b, float c, float d)
            : this(new Vector3(a, b, c), d)
        {
        }

        public Plane(Vector4 value)
            : this(new Vector3(value.X, value.Y, value.Z), value.W)
        {
        }

        // The plane through three points, facing the side from which they run counter-clockwise.
        public Plane(Vector3 point1, Vector3 point2, Vector3 point3)
        {
            Normal = Vector3.Normalize(Vector3.Cross(point2 - point1, point3 - point1));
            D = -Vector3.Dot(Normal, point1);
        }

        public float DotCoordinate(Vector3 value)
        {
            return Vector3.Dot(Normal, value) + D;
        }

        public float DotNormal(Vector3 value)
        {
            return Vector3.Dot(Normal, value);
        }

        public float? Intersects(Ray ray)
        {
            return ray.Intersects(this);
        }

        public void Normalize()
        {
            this = Normalize(this);
        }

        public static Plane Normalize(Plane value)
        {
            float length = value.Normal.Length();
            return new Plane(value.Normal / length, value.D / length);
        }

        public static bool operator ==(Plane a, Plane b)
        {
            return a.Normal == b.Normal && a.D == b.D;
        }

        public static bool operator !=(Plane a, Plane b)
        {
            return !(a == b);
        }

        public bool Equals(Plane other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Plane && this == (Plane)obj;
        }

        public override int GetHashCode()
        {
            return Normal.GetHashCode() + D.GetHashCode();
        }

        public override string ToString()
        {
            return "{Normal:" + Normal + " D:" + D + "}";
        }
    }
}
