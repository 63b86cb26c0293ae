/*
 * Holds shared gravity and friction constants and a ground test that treats any value under 0.1 as
 * ground.
 */
using Microsoft.Xna.Framework;
using DPSF;

namespace telronix
{    
    static class PhysUtility
    {
        // uses SI
        // 9.80665
        public static float Gravity = 9f;
        public static float XFriction = 8f;


        internal static bool IsGround(float p)
        {
            return p < 0.1f;
        }        
    }
}
