// Stand-in for DPSF's DPSFHelper: the random helpers particle systems use, drawing on one shared
// random source.
using System;
using Microsoft.Xna.Framework;

namespace DPSF
{
    public static class DPSFHelper
    {
        internal static Random RandomNumber = new Random();

        /// <summary>
        /// A random point on the circle of radius fRadius in the XY plane (facing along Z)
        /// centred at (fCenterX, fCenterY, 0).
        /// </summary>
        public static Vector3 RandomPointOnVerticalCircle(float fRadius, float fCenterX, float fCenterY)
        {
            double angle = RandomNumber.NextDouble() * MathHelper.TwoPi;
            return new Vector3(fCenterX + fRadius * (float)Math.Cos(angle),
                fCenterY + fRadius * (float)Math.Sin(angle), 0);
        }

        /// <summary>
        /// Each component drawn uniformly between the same components of sMin and sMax.
        /// </summary>
        public static Vector3 RandomVectorBetweenTwoVectors(Vector3 sMin, Vector3 sMax)
        {
            return new Vector3(Between(sMin.X, sMax.X), Between(sMin.Y, sMax.Y), Between(sMin.Z, sMax.Z));
        }

        static float Between(float min, float max)
        {
            return min + (float)RandomNumber.NextDouble() * (max - min);
        }
    }
}
