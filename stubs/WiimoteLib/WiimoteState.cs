// Stand-in for WiimoteLib's WiimoteState, ButtonState and Point3F: plain values, of which the
// game reads only the buttons.
namespace WiimoteLib
{
    public class WiimoteState
    {
        public ButtonState ButtonState;
    }

    public struct ButtonState
    {
        public bool A, B, Plus, Home, Minus, One, Two, Up, Down, Left, Right;
    }

    public struct Point3F
    {
        public float X, Y, Z;
    }
}
