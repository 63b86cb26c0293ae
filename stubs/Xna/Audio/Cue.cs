// Stand-in for XNA 3.1's XACT Cue: silent, but keeps XACT's states and the cue's variables. A new cue is prepared,
// it plays until it is stopped, and a cue that was played or stopped cannot be played again.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Audio
{
    public class Cue
    {
        private enum State { Prepared, Playing, Paused, Stopped }

        private State state = State.Prepared;
        private readonly Dictionary<string, float> variables = new Dictionary<string, float>();

        internal Cue(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public bool IsPrepared { get { return state == State.Prepared; } }
        public bool IsPlaying { get { return state == State.Playing; } }
        public bool IsPaused { get { return state == State.Paused; } }
        // The stand-in stops at once, so a cue never lingers in XACT's stopping state.
        public bool IsStopping { get { return false; } }
        public bool IsStopped { get { return state == State.Stopped; } }

        public void Play()
        {
            if (state != State.Prepared)
                throw new InvalidOperationException("Cue \"" + Name + "\" is not prepared: a cue plays only once.");
            state = State.Playing;
        }

        public void Pause()
        {
            if (state == State.Playing)
                state = State.Paused;
        }

        public void Resume()
        {
            if (state == State.Paused)
                state = State.Playing;
        }

        public void Stop(AudioStopOptions options)
        {
            state = State.Stopped;
        }

        public void SetVariable(string name, float value)
        {
            variables[name] = value;
        }

        // A variable never set reads 0.
        public float GetVariable(string name)
        {
            float value;
            variables.TryGetValue(name, out value);
            return value;
        }

        // Nothing is heard, so there is nothing to place.
        public void Apply3D(AudioListener listener, AudioEmitter emitter)
        {
        }
    }
}
