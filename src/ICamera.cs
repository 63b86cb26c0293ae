/*
 * Declares a free-moving 3D camera. It can be aimed with LookAt, moved, rotated and zoomed within
 * limits, and given a perspective projection. It exposes its orientation, position, view and
 * projection matrices, and the axes they imply.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace telronix
{
    public interface ICamera
    {
        // Free floating behaviors
        void LookAt(Vector3 target);
        void LookAt(Vector3 eye, Vector3 target, Vector3 up);
        void Move(float dx, float dy, float dz);
        void Move(Vector3 direction, Vector3 distance);
        void Perspective(float fovx, float aspect, float znear, float zfar);
        void Rotate(float headingDegrees, float pitchDegrees, float rollDegrees);
        /// <summary>
        /// The zoom is bounded by the minimum and maximum passed with it.
        /// </summary>
        void Zoom(float zoom, float minZoom, float maxZoom);

        // Camera properties
        Quaternion Orientation { get; set; }
        Vector3 Position { get; set; }
        Matrix ProjectionMatrix { get; }
        Vector3 ViewDirection { get; }
        Matrix ViewMatrix { get; }
        Matrix ViewProjectionMatrix { get; }
        Vector3 XAxis { get; }
        Vector3 YAxis { get; }
        Vector3 ZAxis { get; }
    }

}
