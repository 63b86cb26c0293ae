/*
 * Polls the keyboard once per frame and keeps the current and previous snapshots, so
 * KeyJustPressed can tell the single frame in which a key went down. During Initialize it tries
 * once to connect a Wiimote and then exposes that controller's buttons under a lock. Update runs
 * ProcessInput first, which moves the snapshots forward and handles the exit, pause and
 * full-screen keys. It then runs ProcessHandInput, which reads the same snapshots to make the hand
 * actor catch viruses through the shared EngineState. Screens call KeyJustPressed, IsAltDown and
 * WiiButtons and see the snapshots from the latest Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using WiimoteLib;
using ButtonState = WiimoteLib.ButtonState;

namespace telronix
{
    class InputEngine : GameComponent, IGamePart
    {
        public InputEngine(Game game) : base(game)
        {}

        Wiimote wiimote;
        /// <summary>
        /// Lock object for every read and write of the wiimote field.
        /// </summary>
        object mutex;
        ButtonState LastWiiState = new ButtonState { };

        public override void Initialize()
        {
            base.Initialize();
            // Seeds the current snapshot so the first Update has a real previous state, and keys
            // already held at startup do not count as just pressed.
            currentKeyboardState = Keyboard.GetState();
            mutex = new Object();

            // Bez pripojeneho ovladaca zostava wiimote null.
            Wiimote remote = new Wiimote();
            // If Connect throws, the exception is swallowed and wiimote stays null, so WiiButtons
            // returns an empty ButtonState instead of failing.
            try
            {
                remote.Connect();
                lock (mutex)
                    wiimote = remote;
            }
            catch (Exception)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // The order matters: ProcessInput moves the keyboard snapshots forward, and
            // ProcessHandInput must read those fresh snapshots.
            ProcessInput();
            ProcessHandInput();
        }

        /// <summary>
        /// Adds B to A one component at a time, in place; for example A=(1,2,3) and B=(4,5,6) leave
        /// A=(5,7,9).
        /// </summary>
        public static void AddPoints(ref Point3F A, Point3F B)
        {
            A.X += B.X;
            A.Y += B.Y;
            A.Z += B.Z;
        }

        KeyboardState currentKeyboardState;
        KeyboardState prevKeyboardState;

        public bool KeyJustPressed(Keys key)
        {
            // True only on the frame a key goes from up to down; holding the key returns false
            // from the second frame on.
            return currentKeyboardState.IsKeyDown(key) && prevKeyboardState.IsKeyUp(key);
        }

        public ButtonState WiiButtons()
        {
            ButtonState result;
            lock (mutex)
            {
                if (wiimote == null)
                    return new ButtonState { };

                result = wiimote.WiimoteState.ButtonState;
            }

            return result;
        }

        private void SetWiiSensitivity(int level, bool standing)
        {}
        private void ProcessInput()
        {
            EngineState state = EngineState.Instance;
            var mouse = state.Camera;
            var game = state.Game;

            prevKeyboardState = currentKeyboardState;
            currentKeyboardState = Keyboard.GetState();

            // Escape alone does not quit because Shift must also be held, which leaves plain
            // Escape free for screens to use as back.
            if (currentKeyboardState.IsKeyDown(Keys.LeftShift) && KeyJustPressed(Keys.Escape))
            {
                Game.Exit();
            }
            // P toggles pause only while a game runs and is not over.
            if ((state.PlayState != GamePlayState.NotInGame) && (!state.GameOver) && KeyJustPressed(Keys.P))
            {
                state.PlayState = state.PlayState == GamePlayState.Paused ?
                    GamePlayState.Playing :
                    GamePlayState.Paused;
            }
            // Alt+Enter toggles full screen; TutorialScreen checks IsAltDown so that the same
            // Enter press does not also advance it.
            if (currentKeyboardState.IsKeyDown(Keys.LeftAlt) || currentKeyboardState.IsKeyDown(Keys.RightAlt))
            {
                if (KeyJustPressed(Keys.Enter))
                {
                    game.ToggleFullScreen();
                }
            }
        }

        private void ProcessHandInput()
        {
            EngineState state = EngineState.Instance;
            PhysEngine physics = state.Physics;
            VirusStream virus = state.Virus;
            HandActor actor = state.Actor;

            // The physics engine is cleared every frame before any catch is issued.
            physics.Clear();

            // Catches are allowed only while the actor's height counts as ground.
            if (PhysUtility.IsGround(actor.Position.Y))
            {
                if (KeyJustPressed(Keys.K) || KeyJustPressed(Keys.Left))
                {
                    // A null RightHanded counts as right-handed: K or Left passes true for a
                    // right-handed player, while L or Right passes the opposite value. Because of
                    // the else-if, K wins when both keys go down in the same frame.
                    virus.Catch(actor, physics, state.RightHanded ?? true);
                }
                else if (KeyJustPressed(Keys.L) || KeyJustPressed(Keys.Right))
                {
                    virus.Catch(actor, physics, !(state.RightHanded ?? true));
                }
            }
        }
        #region gameparts

        public void NewGame()
        {
            // Only the current snapshot is refreshed; the next Update moves it into the previous
            // one, so keys held at game start are not seen as new presses.
            currentKeyboardState = Keyboard.GetState();
        }

        public void FinishGame()
        {}
        #endregion
        public bool IsAltDown()
        {
            return currentKeyboardState.IsKeyDown(Keys.LeftAlt) || currentKeyboardState.IsKeyDown(Keys.RightAlt);
        }
    }
}
