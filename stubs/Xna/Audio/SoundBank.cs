// Stand-in for XNA 3.1's XACT SoundBank: its .xsb placeholder lists the bank's cue names, one a line; GetCue makes
// a new silent cue of a listed name.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public class SoundBank
    {
        private readonly HashSet<string> cueNames = new HashSet<string>();

        public SoundBank(AudioEngine audioEngine, string filename)
        {
            foreach (string line in File.ReadAllLines(AudioEngine.OpenFile(filename)))
            {
                if (line.Trim().Length > 0)
                    cueNames.Add(line.Trim());
            }
        }

        // Test hook: every cue this bank created, in order.
        public IList<Cue> Cues { get; } = new List<Cue>();

        public Cue GetCue(string name)
        {
            if (!cueNames.Contains(name))
                throw new ArgumentException("The sound bank has no cue named \"" + name + "\".", "name");
            var cue = new Cue(name);
            Cues.Add(cue);
            return cue;
        }
    }
}
