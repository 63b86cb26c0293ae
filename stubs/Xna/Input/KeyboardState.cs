// Stand-in for XNA 3.1's KeyboardState: the set of keys down in one frame.
using System.Linq;

namespace Microsoft.Xna.Framework.Input
{
    public struct KeyboardState
    {
        // Ascending key values, as XNA reports them; null in a default state (no key down).
        private Keys[] pressed;

        internal KeyboardState(params Keys[] keys)
        {
            pressed = keys.Distinct().OrderBy(k => k).ToArray();
        }

        public bool IsKeyDown(Keys key)
        {
            return pressed != null && System.Array.IndexOf(pressed, key) >= 0;
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }

        public Keys[] GetPressedKeys()
        {
            return pressed == null ? new Keys[0] : (Keys[])pressed.Clone();
        }
    }
}
