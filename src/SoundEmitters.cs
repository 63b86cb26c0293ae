/*
 * Two ISoundEmitter wrappers around one sound-bank cue each. StaticSoundEmitter also owns an
 * AudioEmitter at a set position and applies 3D placement when playing, while LocalSound has no
 * emitter and plays flat. SoundEngine reads GetCue, GetEmitter and EnginePaused to place them and
 * to pause or resume them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace telronix
{
    class StaticSoundEmitter : ISoundEmitter
    {
        private Cue cue;
        private AudioEmitter emitter;

        public Vector3 Position
        {
            set { emitter.Position = value; }
            get { return emitter.Position; }
        }

        public StaticSoundEmitter(string cueName, Vector3 position)
        {
            cue = EngineState.Instance.Sound.soundBank.GetCue(cueName);
            emitter = new AudioEmitter();
            emitter.Position = position;
        }

        public void Stop()
        {
            if (cue.IsPlaying || cue.IsPaused)
                cue.Stop(AudioStopOptions.AsAuthored);
        }

        public void Play()
        {
            // An XACT cue cannot be played again once it is no longer prepared, so a new cue with
            // the same name is fetched and replaces the stored one. Cues obtained earlier from
            // GetCue are not updated.
            if (!cue.IsPrepared)
            {
                cue = EngineState.Instance.Sound.soundBank.GetCue(cue.Name);
            }
            cue.Apply3D(EngineState.Instance.Sound.listener, emitter);
            cue.Play();
        }

        public Cue GetCue()
        {
            return cue;
        }

        public void Update(GameTime gameTime)
        {}

        public AudioEmitter GetEmitter()
        {
            return emitter;
        }

        public bool EnginePaused { get; set; }
    }

    class LocalSound : ISoundEmitter
    {
        private Cue cue;

        public LocalSound(string cueName)
        {
            cue = EngineState.Instance.Sound.soundBank.GetCue(cueName);
        }

        public void Play()
        {
            if (!cue.IsPrepared)
            {
                cue = EngineState.Instance.Sound.soundBank.GetCue(cue.Name);
            }
            cue.Play();
        }

        public void Stop()
        {
            if (cue.IsPlaying || cue.IsPaused)
                cue.Stop(AudioStopOptions.AsAuthored);
        }

        public Cue GetCue()
        {
            return cue;
        }

        public AudioEmitter GetEmitter()
        {
            // Null tells SoundEngine to skip 3D placement for this sound.
            return null;
        }

        public void Update(GameTime gameTime)
        {}

        public bool EnginePaused { get; set; }
    }
}
