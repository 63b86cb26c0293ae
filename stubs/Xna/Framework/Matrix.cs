// Stand-in for XNA 3.1's Matrix: 4x4, row vectors (v * M), right-handed, M41-M43 the translation.
// System.Numerics.Matrix4x4 has the same layout and conventions, so the work is handed to it.
using System;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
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

        public Vector3 Right
        {
            get { return new Vector3(M11, M12, M13); }
            set { M11 = value.X; M12 = value.Y; M13 = value.Z; }
        }

        public Vector3 Left
        {
            get { return -Right; }
            set { Right = -value; }
        }

        public Vector3 Up
        {
            get { return new Vector3(M21, M22, M23); }
            set { M21 = value.X; M22 = value.Y; M23 = value.Z; }
        }

        public Vector3 Down
        {
            get { return -Up; }
            set { Up = -value; }
        }

        public Vector3 Backward
        {
            get { return new Vector3(M31, M32, M33); }
            set { M31 = value.X; M32 = value.Y; M33 = value.Z; }
        }

        public Vector3 Forward
        {
            get { return -Backward; }
            set { Backward = -value; }
        }

        public static Matrix CreateTranslation(Vector3 position)
        {
            return From(N.Matrix4x4.CreateTranslation(position.ToNumerics()));
        }

        public static Matrix CreateTranslation(float xPosition, float yPosition, float zPosition)
        {
            return From(N.Matrix4x4.CreateTranslation(xPosition, yPosition, zPosition));
        }

        public static Matrix CreateScale(float scale)
        {
            return From(N.Matrix4x4.CreateScale(scale));
        }

        public static Matrix CreateScale(float xScale, float yScale, float zScale)
        {
            return From(N.Matrix4x4.CreateScale(xScale, yScale, zScale));
        }

        public static Matrix CreateScale(Vector3 scales)
        {
            return From(N.Matrix4x4.CreateScale(scales.ToNumerics()));
        }

        public static Matrix CreateRotationX(float radians)
        {
            return From(N.Matrix4x4.CreateRotationX(radians));
        }

        public static Matrix CreateRotationY(float radians)
        {
            return From(N.Matrix4x4.CreateRotationY(radians));
        }

        public static Matrix CreateRotationZ(float radians)
        {
            return From(N.Matrix4x4.CreateRotationZ(radians));
        }

        public static Matrix CreateFromAxisAngle(Vector3 axis, float angle)
        {
            return From(N.Matrix4x4.CreateFromAxisAngle(axis.ToNumerics(), angle));
        }

        public static Matrix CreateFromQuaternion(Quaternion quaternion)
        {
            return From(N.Matrix4x4.CreateFromQuaternion(quaternion.ToNumerics()));
        }

        public static Matrix CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            return From(N.Matrix4x4.CreateFromYawPitchRoll(yaw, pitch, roll));
        }

        public static Matrix CreateWorld(Vector3 position, Vector3 forward, Vector3 up)
        {
            return From(N.Matrix4x4.CreateWorld(position.ToNumerics(), forward.ToNumerics(), up.ToNumerics()));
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

        public static Matrix CreatePerspective(float width, float height, float nearPlaneDistance, float farPlaneDistance)
        {
            return From(N.Matrix4x4.CreatePerspective(width, height, nearPlaneDistance, farPlaneDistance));
        }

        public static Matrix CreateOrthographic(float width, float height, float zNearPlane, float zFarPlane)
        {
            return From(N.Matrix4x4.CreateOrthographic(width, height, zNearPlane, zFarPlane));
        }

        public static Matrix CreateOrthographicOffCenter(float left, float right, float bottom, float top,
                                                         float zNearPlane, float zFarPlane)
        {
            return From(N.Matrix4x4.CreateOrthographicOffCenter(left, right, bottom, top, zNearPlane, zFarPlane));
        }

        // A singular matrix gives NaNs, as XNA's does.
        public static Matrix Invert(Matrix matrix)
        {
            N.Matrix4x4 result;
            N.Matrix4x4.Invert(matrix.ToNumerics(), out result);
            return From(result);
        }

        public static Matrix Transpose(Matrix matrix)
        {
            return From(N.Matrix4x4.Transpose(matrix.ToNumerics()));
        }

        public float Determinant()
        {
            return ToNumerics().GetDeterminant();
        }

        public bool Decompose(out Vector3 scale, out Quaternion rotation, out Vector3 translation)
        {
            N.Vector3 s, t;
            N.Quaternion r;
            bool ok = N.Matrix4x4.Decompose(ToNumerics(), out s, out r, out t);
            scale = Vector3.From(s);
            rotation = Quaternion.From(r);
            translation = Vector3.From(t);
            return ok;
        }

        public static Matrix Lerp(Matrix matrix1, Matrix matrix2, float amount)
        {
            return From(N.Matrix4x4.Lerp(matrix1.ToNumerics(), matrix2.ToNumerics(), amount));
        }

        public static Matrix Multiply(Matrix matrix1, Matrix matrix2)
        {
            return matrix1 * matrix2;
        }

        public static Matrix operator *(Matrix matrix1, Matrix matrix2)
        {
            return From(matrix1.ToNumerics() * matrix2.ToNumerics());
        }

        public static Matrix operator *(Matrix matrix, float scaleFactor)
        {
            return From(matrix.ToNumerics() * scaleFactor);
        }

        public static Matrix operator *(float scaleFactor, Matrix matrix)
        {
            return matrix * scaleFactor;
        }

        public static Matrix operator +(Matrix matrix1, Matrix matrix2)
        {
            return From(matrix1.ToNumerics() + matrix2.ToNumerics());
        }

        public static Matrix operator -(Matrix matrix1, Matrix matrix2)
        {
            return From(matrix1.ToNumerics() - matrix2.ToNumerics());
        }

        public static Matrix operator -(Matrix matrix)
        {
            return From(-matrix.ToNumerics());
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

        public override string ToString()
        {
            return "{ {M11:" + M11 + " M12:" + M12 + " M13:" + M13 + " M14:" + M14 + "} " +
                   "{M21:" + M21 + " M22:" + M22 + " M23:" + M23 + " M24:" + M24 + "} " +
                   "{M31:" + M31 + " M32:" + M32 + " M33:" + M33 + " M34:" + M34 + "} " +
                   "{M41:" + M41 + " M42:" + M42 + " M43:" + M43 + " M44:" + M44 + "} }";
        }
    }
}
