/*
 * Describes an object that plays a positioned sound cue, can be paused, updates each frame and
 * stops.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace telronix
{
    public interface ISoundEmitter
    {
        Cue GetCue();
        AudioEmitter GetEmitter();
        bool EnginePaused { get; set; }
        void Update(GameTime gameTime);
        void Stop();
    }
}
