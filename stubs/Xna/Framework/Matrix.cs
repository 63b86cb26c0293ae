// Stand-in for XNA 3.1's Matrix: 4x4, row vectors (v * M), right-handed, M41-M43 the translation.
// System.Numerics.Matrix4x4 has the same layout and conventions, so the work is handed to it.
using System;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Unlike XNA's Matrix, this stub has no Invert, Transpose, Decompose, CreateRotationX,
    /// CreateRotationY or CreateWorld, and no Up, Forward or Right properties. It also has no
    /// addition, subtraction, negation or scalar multiplication operators.
    /// </summary>
    public struct Matrix : IEquatable<Matrix>
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public Matrix(float m11, float m12, float m13, float m14,
                      float m21, float m22, float m23, float m24,
                      float m31, float m32, float m33, float m34,
                      float m41, float m42, float m43, float m44)
        {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14;
            M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34;
            M41 = m41; M42 = m42; M43 = m43; M44 = m44;
        }

        internal N.Matrix4x4 ToNumerics()
        {
            return new N.Matrix4x4(M11, M12, M13, M14, M21, M22, M23, M24,
                                   M31, M32, M33, M34, M41, M42, M43, M44);
        }

        internal static Matrix From(N.Matrix4x4 m)
        {
            return new Matrix(m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24,
                              m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44);
        }

        public static Matrix Identity
        {
            get { return From(N.Matrix4x4.Identity); }
        }

        public Vector3 Translation
        {
            get { return new Vector3(M41, M42, M43); }
            set { M41 = value.X; M42 = value.Y; M43 = value.Z; }
        }

        public static Matrix CreateTranslation(Vector3 position)
        {
            return From(N.Matrix4x4.CreateTranslation(position.ToNumerics()));
        }

        public static Matrix CreateScale(float scale)
        {
            return From(N.Matrix4x4.CreateScale(scale));
        }

        public static Matrix CreateScale(float xScale, float yScale, float zScale)
        {
            return From(N.Matrix4x4.CreateScale(xScale, yScale, zScale));
        }

        public static Matrix CreateRotationZ(float radians)
        {
            return From(N.Matrix4x4.CreateRotationZ(radians));
        }

        public static Matrix CreateFromQuaternion(Quaternion quaternion)
        {
            return From(N.Matrix4x4.CreateFromQuaternion(quaternion.ToNumerics()));
        }

        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            return From(N.Matrix4x4.CreateLookAt(cameraPosition.ToNumerics(), cameraTarget.ToNumerics(),
                                                 cameraUpVector.ToNumerics()));
        }

        // fieldOfView is vertical, in radians; throws as XNA does outside 0..Pi or for bad planes.
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio,
                                                          float nearPlaneDistance, float farPlaneDistance)
        {
            return From(N.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio,
                                                                 nearPlaneDistance, farPlaneDistance));
        }

        public static Matrix Lerp(Matrix matrix1, Matrix matrix2, float amount)
        {
            return From(N.Matrix4x4.Lerp(matrix1.ToNumerics(), matrix2.ToNumerics(), amount));
        }

        public static Matrix operator *(Matrix matrix1, Matrix matrix2)
        {
            return From(matrix1.ToNumerics() * matrix2.ToNumerics());
        }

        public static bool operator ==(Matrix matrix1, Matrix matrix2)
        {
            return matrix1.ToNumerics() == matrix2.ToNumerics();
        }

        public static bool operator !=(Matrix matrix1, Matrix matrix2)
        {
            return !(matrix1 == matrix2);
        }

        public bool Equals(Matrix other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Matrix && this == (Matrix)obj;
        }

        public override int GetHashCode()
        {
            return ToNumerics().GetHashCode();
        }
    }
}
