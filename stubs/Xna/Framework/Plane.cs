// Stand-in for XNA 3.1's Plane: the points p with Dot(Normal, p) + D = 0.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Unlike XNA's Plane, this stub has no Normalize, Dot, DotNormal, Intersects or Transform, nor
    /// a constructor from three points.
    /// </summary>
    public struct Plane : IEquatable<Plane>
    {
        public Vector3 Normal;
        public float D;

        public Plane(Vector3 normal, float d)
        {
            Normal = normal;
            D = d;
        }

        public float DotCoordinate(Vector3 value)
        {
            return Vector3.Dot(Normal, value) + D;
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
    }
}
