// Stand-in for WiimoteLib's WiimoteNotFoundException, thrown by Connect when no remote is there.
using System;

namespace WiimoteLib
{
    public class WiimoteNotFoundException : Exception
    {
        public WiimoteNotFoundException(string message)
            : base(message)
        {
        }
    }
}
