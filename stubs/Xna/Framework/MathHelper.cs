// Stand-in for XNA 3.1's MathHelper: the scalar constants and helpers the game and its stand-ins use.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Unlike XNA's MathHelper, this stub has no E, Max, Distance, SmoothStep, Hermite or
    /// ToDegrees.
    /// </summary>
    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float PiOver2 = (float)(Math.PI / 2);
        public const float PiOver4 = (float)(Math.PI / 4);
        public const float TwoPi = (float)(Math.PI * 2);

        public static float Clamp(float value, float min, float max)
        {
            value = value > max ? max : value;
            return value < min ? min : value;
        }

        public static float Lerp(float value1, float value2, float amount)
        {
            return value1 + (value2 - value1) * amount;
        }

        public static float Min(float value1, float value2)
        {
            return Math.Min(value1, value2);
        }

        public static float ToRadians(float degrees)
        {
            return degrees * (Pi / 180f);
        }
    }
}
