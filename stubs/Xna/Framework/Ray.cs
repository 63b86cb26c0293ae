// Stand-in for XNA 3.1's Ray: a start point and a direction. Intersects gives the distance along
// the ray in units of Direction (a unit Direction gives world units), or null when it misses.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Ray : IEquatable<Ray>
    {
        public Vector3 Position;
        public Vector3 Direction;

        // 0 when the ray starts inside the sphere; null when the sphere lies behind or beside it.
        // As in XNA, Direction is taken to be of unit length.
        public float? Intersects(BoundingSphere sphere)
        {
            Vector3 toCenter = sphere.Center - Position;
            float distanceSquared = toCenter.LengthSquared();
            float radiusSquared = sphere.Radius * sphere.Radius;
            if (distanceSquared <= radiusSquared)
            {
                return 0f;
            }
            float along = Vector3.Dot(toCenter, Direction);
            if (along < 0f)
            {
                return null;
            }
            float missSquared = distanceSquared - along * along;
            if (missSquared > radiusSquared)
            {
                return null;
            }
            return along - (float)Math.Sqrt(radiusSquared - missSquared);
        }

        // null when the ray runs parallel to the plane or points away from it.
        public float? Intersects(Plane plane)
        {
            float facing = Vector3.Dot(plane.Normal, Direction);
            if (Math.Abs(facing) < 1e-5f)
            {
                return null;
            }
            float distance = -plane.DotCoordinate(Position) / facing;
            if (distance < 0f)
            {
                if (distance < -1e-5f)
                {
                    return null;
                }
                return 0f;
            }
            return distance;
        }

        public static bool operator ==(Ray a, Ray b)
        {
            return a.Position == b.Position && a.Direction == b.Direction;
        }

        public static bool operator !=(Ray a, Ray b)
        {
            return !(a == b);
        }

        public bool Equals(Ray other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Ray && this == (Ray)obj;
        }

        public override int GetHashCode()
        {
            return Position.GetHashCode() + Direction.GetHashCode();
        }
    }
}
