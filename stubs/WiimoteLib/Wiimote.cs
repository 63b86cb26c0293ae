// Stand-in for WiimoteLib's Wiimote: no Bluetooth, no HID. Connect attaches the virtual remote
// that a test puts in Wiimote.Virtual; with none there, it fails as WiimoteLib does when no
// remote is paired.
namespace WiimoteLib
{
    public class Wiimote
    {
        /// <summary>
        /// Test hook: the state of the virtual remote on this machine, null when there is none.
        /// Every connected Wiimote reports this object, so setting Virtual.ButtonState presses
        /// its buttons.
        /// </summary>
        public static WiimoteState Virtual;

        WiimoteState state = new WiimoteState();

        public WiimoteState WiimoteState
        {
            get { return state; }
        }

        public void Connect()
        {
            if (Virtual == null)
                throw new WiimoteNotFoundException("No Wiimotes found in HID device list.");
            state = Virtual;
        }
    }
}
