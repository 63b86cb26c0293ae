/*
 * Tracks the current and previous keyboard and Wii button snapshots, and maps them to menu and
 * pause actions. Update must run once per frame before any query. It shifts the current state to
 * last, reads new state, and derives Wii presses that are true only on the frame a button goes
 * down. The Is* methods combine those one-frame presses from both devices, so a held key or button
 * triggers an action once.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace telronix
{
    public class InputState
    {
        public KeyboardState CurrentKeyboardState;
        public KeyboardState LastKeyboardState;

        public WiimoteLib.ButtonState CurrentWiiState;
        public WiimoteLib.ButtonState LastWiiState;
        public WiimoteLib.ButtonState PressedWiiState;

        public InputState()
        {
            CurrentWiiState = new WiimoteLib.ButtonState();
            CurrentKeyboardState = new KeyboardState();
        }

        public void Update()
        {
            InputEngine input = EngineState.Instance.Input;

            // Shifting current to last before reading the new state is what makes the edge tests
            // compare consecutive frames.
            LastKeyboardState = CurrentKeyboardState;
            LastWiiState = CurrentWiiState;
            CurrentKeyboardState = Keyboard.GetState();
            CurrentWiiState = input.WiiButtons();

            // Each flag is true only on the first frame the button is down, and false again on the
            // next Update even if the button is held.
            PressedWiiState.A = CurrentWiiState.A && !LastWiiState.A;
            PressedWiiState.B = CurrentWiiState.B && !LastWiiState.B;
            PressedWiiState.Down = CurrentWiiState.Down && !LastWiiState.Down;
            PressedWiiState.Home = CurrentWiiState.Home && !LastWiiState.Home;
            PressedWiiState.Minus = CurrentWiiState.Minus && !LastWiiState.Minus;
            PressedWiiState.Left = CurrentWiiState.Left && !LastWiiState.Left;
            PressedWiiState.One = CurrentWiiState.One && !LastWiiState.One;
            PressedWiiState.Plus = CurrentWiiState.Plus && !LastWiiState.Plus;
            PressedWiiState.Right = CurrentWiiState.Right && !LastWiiState.Right;
            PressedWiiState.Two = CurrentWiiState.Two && !LastWiiState.Two;
            PressedWiiState.Up = CurrentWiiState.Up && !LastWiiState.Up;
        }

        public bool IsNewKeyPress(Keys key)
        {
            // Keyboard equivalent of the Wii edge flags: down now and up last frame.
            return CurrentKeyboardState.IsKeyDown(key) &&
                    LastKeyboardState.IsKeyUp(key);
        }

        public bool IsMenuSelect()
        {
            // Enter does not count while either Alt key is down; Space and Wii A always count.
            return IsNewKeyPress(Keys.Space) ||
            (IsNewKeyPress(Keys.Enter) &&
            CurrentKeyboardState.IsKeyUp(Keys.LeftAlt) &&
            CurrentKeyboardState.IsKeyUp(Keys.RightAlt)) ||
                    PressedWiiState.A;
        }

        public bool IsMenuCancel()
        {
            // Escape also satisfies IsPauseGame, so a caller checking both sees the same press
            // twice.
            return IsNewKeyPress(Keys.Escape) ||
                    PressedWiiState.B;
        }

        public bool IsMenuUp()
        {
            // Left is treated as up and Right as down, so horizontal input also moves through a
            // vertical menu.
            return IsNewKeyPress(Keys.Up) ||
                    IsNewKeyPress(Keys.Left) ||
                    PressedWiiState.Up ||
                    PressedWiiState.Left;
        }

        public bool IsMenuDown()
        {
            return IsNewKeyPress(Keys.Down) ||
                    IsNewKeyPress(Keys.Right) ||
                    PressedWiiState.Down ||
                    PressedWiiState.Right;
        }

        public bool IsPauseGame()
        {
            return IsNewKeyPress(Keys.Escape) ||
                    PressedWiiState.Home;
        }

        internal bool WiiIsPressed()
        {
            // Level test rather than edge test: true on every frame any listed button is held.
            return CurrentWiiState.A ||
                    CurrentWiiState.B ||
                    CurrentWiiState.Down ||
                    CurrentWiiState.Home ||
                    CurrentWiiState.Left ||
                    CurrentWiiState.Minus ||
                    CurrentWiiState.One ||
                    CurrentWiiState.Plus ||
                    CurrentWiiState.Right ||
                    CurrentWiiState.Two ||
                    CurrentWiiState.Up;
        }
    }
}
