/*
 * Owns the audio engine, wave bank, sound bank and listener, which Initialize loads from the sfx
 * folder under the content root, and keeps a list of registered emitters. Each Update moves the
 * listener to the camera and re-applies 3D placement to emitters while playing. It also compares
 * the play state with the previous frame's, pausing playing cues when play pauses and resuming
 * only those it paused when play resumes. NewGame and FinishGame stop every registered emitter.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;

namespace telronix
{
    class SoundEngine : GameComponent, IGamePart
    {
        public AudioEngine audioEngine;
        public WaveBank waveBank;
        public SoundBank soundBank;
        public AudioListener listener;

        /// <summary>
        /// Play state seen on the previous Update; it is set at the end of each Update so the
        /// switch can detect a change between frames.
        /// </summary>
        public GamePlayState prev;

        private List<ISoundEmitter> registeredEmitters = new List<ISoundEmitter>(10);

        public void RegisterEmitter(ISoundEmitter se)
        {
            registeredEmitters.Add(se);
        }

        public void UnregisterEmitter(ISoundEmitter se)
        {
            // Unregistering an emitter that is not in the list does nothing.
            if (registeredEmitters.IndexOf(se) >= 0)
                registeredEmitters.Remove(se);
        }

        public SoundEngine(Game game)
            :
            base(game)
        {}

        public override void Initialize()
        {
            var content = Game.Content.RootDirectory;

            audioEngine = new AudioEngine(content + @"\sfx\sfx.xgs");
            waveBank = new WaveBank(audioEngine, content + @"\sfx\mainWaveBank.xwb");
            soundBank = new SoundBank(audioEngine, content + @"\sfx\mainSoundBank.xsb");
            listener = new AudioListener();

            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            var state = EngineState.Instance.PlayState;

            var camera = EngineState.Instance.Camera;
            listener.Position = camera.Position;
            listener.Forward = camera.ViewDirection;

            switch (state)
            {
                case GamePlayState.Playing:
                    foreach (var emitter in registeredEmitters)
                    {
                        emitter.Update(gameTime);
                        var audio = emitter.GetEmitter();
                        if (audio != null)
                            emitter.GetCue().Apply3D(listener, audio);
                    }

                    // This runs only on the first Playing frame after a pause. Cues the engine
                    // paused are resumed, and cues that were stopped or paused some other way are
                    // left alone.
                    if (prev == GamePlayState.Paused)
                    {
                        foreach (var emitter in registeredEmitters)
                        {
                            if (emitter.EnginePaused)
                            {
                                var cue = emitter.GetCue();
                                if (cue.IsPaused)
                                    cue.Resume();
                            }
                        }
                    }

                    break;
                case GamePlayState.Paused:
                    if (prev == GamePlayState.Playing)
                    {
                        foreach (var emitter in registeredEmitters)
                        {
                            var cue = emitter.GetCue();
                            // EnginePaused records whether this engine paused the cue, so the
                            // resume step does not restart a cue that was not playing.
                            if (cue.IsPlaying)
                            {
                                cue.Pause();
                                emitter.EnginePaused = true;
                            }
                            else
                            {
                                emitter.EnginePaused = false;
                            }
                        }
                    }
                    break;
            }
            prev = state;
        }

        public void NewGame()
        {
            foreach (var emitter in registeredEmitters)
            {
                emitter.Stop();
            }
        }

        public void FinishGame()
        {
            foreach (var emitter in registeredEmitters)
            {
                emitter.Stop();
            }
        }
    }
}
