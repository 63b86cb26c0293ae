/*
 * Keeps game-wide flags and timers in one shared EngineState, created lazily through Instance.
 */
using Microsoft.Xna.Framework;

namespace telronix
{
    partial class EngineState
    {
        public double GameOverTime = 0;

        public bool DemoMode = false;

        public float StartHoldup = 0.0f;

        private EngineState()
        {
        }

        public static EngineState Instance
        {
            get
            {
                // Built on first read; every later read returns that same object.
                if (instance == null)
                {
                    instance = new EngineState();
                }
                return instance;
            }
        }
    }
}
