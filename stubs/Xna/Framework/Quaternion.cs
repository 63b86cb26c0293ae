// Stand-in for XNA 3.1's Quaternion: a rotation (X, Y, Z the vector part, W the scalar);
// the work is handed to System.Numerics.Quaternion, which follows the same conventions.
using System;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Unlike XNA's Quaternion, this stub has no Slerp, Lerp, Inverse, Length, Dot or Concatenate,
    /// and no addition, subtraction or negation operators.
    /// </summary>
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        internal N.Quaternion ToNumerics()
        {
            return new N.Quaternion(X, Y, Z, W);
        }

        internal static Quaternion From(N.Quaternion q)
        {
            return new Quaternion(q.X, q.Y, q.Z, q.W);
        }

        public static Quaternion Identity
        {
            get { return new Quaternion(0f, 0f, 0f, 1f); }
        }

        public static Quaternion Normalize(Quaternion quaternion)
        {
            return From(N.Quaternion.Normalize(quaternion.ToNumerics()));
        }

        public static Quaternion Conjugate(Quaternion value)
        {
            return From(N.Quaternion.Conjugate(value.ToNumerics()));
        }

        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle)
        {
            return From(N.Quaternion.CreateFromAxisAngle(axis.ToNumerics(), angle));
        }

        // Yaw about Y, pitch about X, roll about Z (roll applied first).
        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            return From(N.Quaternion.CreateFromYawPitchRoll(yaw, pitch, roll));
        }

        public static Quaternion CreateFromRotationMatrix(Matrix matrix)
        {
            return From(N.Quaternion.CreateFromRotationMatrix(matrix.ToNumerics()));
        }

        public static Quaternion operator *(Quaternion quaternion1, Quaternion quaternion2)
        {
            return From(quaternion1.ToNumerics() * quaternion2.ToNumerics());
        }

        public static bool operator ==(Quaternion quaternion1, Quaternion quaternion2)
        {
            return quaternion1.X == quaternion2.X && quaternion1.Y == quaternion2.Y &&
                   quaternion1.Z == quaternion2.Z && quaternion1.W == quaternion2.W;
        }

        public static bool operator !=(Quaternion quaternion1, Quaternion quaternion2)
        {
            return !(quaternion1 == quaternion2);
        }

        public bool Equals(Quaternion other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Quaternion && this == (Quaternion)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() + Y.GetHashCode() + Z.GetHashCode() + W.GetHashCode();
        }
    }
}
