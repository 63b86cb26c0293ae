using System;

namespace telronix
{
    /// <summary>
    /// Angle constants for building rotations.
    /// </summary>
    static class MathUtility
    {
        public const float Pi = (float)Math.PI;

        /// <summary>
        /// Multiply degrees by this to get radians.
        /// </summary>
        public const float DegreeToRadian = Pi / 180.0f;
    }
}
