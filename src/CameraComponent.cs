using System;
using Microsoft.Xna.Framework;

namespace telronix
{
    /// <summary>
    /// Holds the camera behaviors the game chooses from.
    /// </summary>
    public static class Camera
    {
        public enum Behavior
        {
            /// <summary>
            /// The camera stays put; MainGame keeps it at the actor's eye height.
            /// </summary>
            Fixed,
        }
    }

    /// <summary>
    /// The shared game camera. Orientation turns the camera's own axes in the world; with the
    /// identity orientation it looks down -Z, into the tunnel. View and view direction follow every
    /// change of Position or Orientation.
    /// </summary>
    public class CameraComponent : GameComponent, ICamera
    {
        Vector3 position = Vector3.Zero;
        Quaternion orientation = Quaternion.Identity;
        Vector3 xAxis = Vector3.UnitX;
        Vector3 yAxis = Vector3.UnitY;
        Vector3 zAxis = Vector3.UnitZ;
        Matrix viewMatrix = Matrix.Identity;
        Matrix projectionMatrix = Matrix.Identity;

        float fovx;
        float aspectRatio;
        float znear;
        float zfar;

        public CameraComponent(Game game)
            : base(game)
        {
            UpdateViewMatrix();
        }

        // Values MainGame sets; the Fixed behavior moves nothing by them.
        public Vector3 Acceleration { get; set; }
        public Vector3 Velocity { get; set; }
        public float OrbitMinZoom { get; set; }
        public float OrbitMaxZoom { get; set; }
        public float OrbitOffsetDistance { get; set; }
        public Camera.Behavior CurrentBehavior { get; set; }

        public void LookAt(Vector3 target)
        {
            LookAt(position, target, yAxis);
        }

        public void LookAt(Vector3 eye, Vector3 target, Vector3 up)
        {
            // The look-at view holds the inverse (transposed) rotation, so its quaternion is the
            // conjugate of the camera's.
            Matrix view = Matrix.CreateLookAt(eye, target, up);
            position = eye;
            Orientation = Quaternion.Conjugate(Quaternion.CreateFromRotationMatrix(view));
        }

        /// <summary>
        /// Moves dx to the camera's right, dy up and dz forward (along ViewDirection).
        /// </summary>
        public void Move(float dx, float dy, float dz)
        {
            Position = position + xAxis * dx + yAxis * dy + ViewDirection * dz;
        }

        /// <summary>
        /// Moves by direction scaled component-wise by distance.
        /// </summary>
        public void Move(Vector3 direction, Vector3 distance)
        {
            Position = position + direction * distance;
        }

        /// <summary>
        /// Horizontal field of view in degrees; the vertical one follows from the aspect ratio.
        /// This also drops any mirroring made by FlipX.
        /// </summary>
        public void Perspective(float fovx, float aspect, float znear, float zfar)
        {
            this.fovx = fovx;
            this.aspectRatio = aspect;
            this.znear = znear;
            this.zfar = zfar;

            // For example 100 degrees across at 16:9 gives about 67.8 degrees up.
            float fovy = 2.0f * (float)Math.Atan(Math.Tan(MathHelper.ToRadians(fovx) / 2.0f) / aspect);
            projectionMatrix = Matrix.CreatePerspectiveFieldOfView(fovy, aspect, znear, zfar);
        }

        /// <summary>
        /// Mirrors the projection in X (left-handed play) until the next Perspective.
        /// </summary>
        public void FlipX()
        {
            projectionMatrix = projectionMatrix * Matrix.CreateScale(-1, 1, 1);
        }

        /// <summary>
        /// Heading turns about the world's up axis, pitch about the camera's X axis and roll about
        /// its view axis.
        /// </summary>
        public void Rotate(float headingDegrees, float pitchDegrees, float rollDegrees)
        {
            Quaternion q = orientation;
            if (headingDegrees != 0)
                q = Quaternion.CreateFromAxisAngle(Vector3.Up, MathHelper.ToRadians(headingDegrees)) * q;
            if (pitchDegrees != 0)
                q = q * Quaternion.CreateFromAxisAngle(Vector3.Right, MathHelper.ToRadians(pitchDegrees));
            if (rollDegrees != 0)
                q = q * Quaternion.CreateFromAxisAngle(Vector3.Backward, MathHelper.ToRadians(rollDegrees));
            Orientation = q;
        }

        /// <summary>
        /// Sets the horizontal field of view to zoom degrees, kept between minZoom and maxZoom.
        /// </summary>
        public void Zoom(float zoom, float minZoom, float maxZoom)
        {
            Perspective(MathHelper.Clamp(zoom, minZoom, maxZoom), aspectRatio, znear, zfar);
        }

        public Quaternion Orientation
        {
            get { return orientation; }
            set
            {
                orientation = Quaternion.Normalize(value);
                UpdateViewMatrix();
            }
        }

        public Vector3 Position
        {
            get { return position; }
            set
            {
                position = value;
                UpdateViewMatrix();
            }
        }

        public Matrix ProjectionMatrix
        {
            get { return projectionMatrix; }
        }

        public Vector3 ViewDirection
        {
            get { return -zAxis; }
        }

        public Matrix ViewMatrix
        {
            get { return viewMatrix; }
        }

        public Matrix ViewProjectionMatrix
        {
            get { return viewMatrix * projectionMatrix; }
        }

        public Vector3 XAxis
        {
            get { return xAxis; }
        }

        public Vector3 YAxis
        {
            get { return yAxis; }
        }

        public Vector3 ZAxis
        {
            get { return zAxis; }
        }

        /// <summary>
        /// The view is the inverse of the camera's world placement: the rotated axes go into its
        /// columns and the position, projected on them, into the translation row.
        /// </summary>
        private void UpdateViewMatrix()
        {
            Matrix rotation = Matrix.CreateFromQuaternion(orientation);
            xAxis = new Vector3(rotation.M11, rotation.M12, rotation.M13);
            yAxis = new Vector3(rotation.M21, rotation.M22, rotation.M23);
            zAxis = new Vector3(rotation.M31, rotation.M32, rotation.M33);

            viewMatrix = Matrix.Identity;
            viewMatrix.M11 = xAxis.X;
            viewMatrix.M21 = xAxis.Y;
            viewMatrix.M31 = xAxis.Z;
            viewMatrix.M12 = yAxis.X;
            viewMatrix.M22 = yAxis.Y;
            viewMatrix.M32 = yAxis.Z;
            viewMatrix.M13 = zAxis.X;
            viewMatrix.M23 = zAxis.Y;
            viewMatrix.M33 = zAxis.Z;
            viewMatrix.M41 = -Vector3.Dot(xAxis, position);
            viewMatrix.M42 = -Vector3.Dot(yAxis, position);
            viewMatrix.M43 = -Vector3.Dot(zAxis, position);
        }
    }
}
