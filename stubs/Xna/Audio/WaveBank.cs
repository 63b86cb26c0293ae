// Stand-in for XNA 3.1's XACT WaveBank: opens its (blank) .xwb placeholder; holds no waves, since nothing is heard.
namespace Microsoft.Xna.Framework.Audio
{
    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            AudioEngine.OpenFile(nonStreamingWaveBankFilename);
        }
    }
}
