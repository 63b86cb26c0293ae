// Stand-in for XNA 3.1's GameTime: a snapshot of game time (fixed steps) and real time.
using System;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        internal GameTime()
        {
        }

        public TimeSpan ElapsedGameTime { get; internal set; }
        public TimeSpan TotalGameTime { get; internal set; }
        public TimeSpan ElapsedRealTime { get; internal set; }
    }
}
