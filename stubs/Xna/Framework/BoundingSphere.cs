// Stand-in for XNA 3.1's BoundingSphere: a centre and a radius, for the game's catch tests.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Unlike XNA's BoundingSphere, this stub has no Contains, Intersects, Transform or
    /// CreateMerged; it keeps only the fields and equality.
    /// </summary>
    public struct BoundingSphere : IEquatable<BoundingSphere>
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius)
        {
            Center = center;
            Radius = radius;
        }

        public static bool operator ==(BoundingSphere a, BoundingSphere b)
        {
            return a.Center == b.Center && a.Radius == b.Radius;
        }

        public static bool operator !=(BoundingSphere a, BoundingSphere b)
        {
            return !(a == b);
        }

        public bool Equals(BoundingSphere other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is BoundingSphere && this == (BoundingSphere)obj;
        }

        public override int GetHashCode()
        {
            return Center.GetHashCode() + Radius.GetHashCode();
        }
    }
}
