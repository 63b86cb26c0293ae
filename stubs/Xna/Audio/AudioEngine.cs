// Stand-in for XNA 3.1's XACT AudioEngine: a silent device that opens its global settings (.xgs) placeholder.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEngine
    {
        public AudioEngine(string settingsFile)
        {
            OpenFile(settingsFile);
        }

        // Resolves a path like "Content\sfx\sfx.xgs" against the program's folder and checks the file is there.
        internal static string OpenFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, path.Replace('\\', Path.DirectorySeparatorChar));
            if (!File.Exists(full))
                throw new FileNotFoundException("Audio file not found.", full);
            return full;
        }
    }
}
