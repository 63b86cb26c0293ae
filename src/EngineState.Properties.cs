/*
 * Holds the state the whole game shares on one EngineState object: whether a game is playing,
 * paused or not running, the play clock, and references to the game, camera, actor, virus stream
 * and engines. Components reach each other through it instead of holding direct references.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using telronix.Screens;

namespace telronix
{
    enum GamePlayState { Playing, Paused, NotInGame };
    /// <summary>
    /// Predstavuje stav hernej aplikacie
    /// </summary>
    partial class EngineState
    {
        /// <summary>
        /// Backing field for the shared object; other code reaches it through EngineState.Instance.
        /// </summary>
        static private EngineState instance = null;

        // novy na stopovanie postupu v hre
        public double TotalElapsedSeconds { get; set; }
        /// <summary>
        /// MainGame.Update sets this to the last frame's length and adds the same amount to
        /// TotalElapsedSeconds, but only while PlayState is Playing.
        /// </summary>
        public double ElapsedSeconds { get; set; }

        // nove
        public GamePlayState PlayState { get; set; } = GamePlayState.NotInGame;
        /// <summary>
        /// NewGame resets this to false at the start of each game.
        /// </summary>
        public bool GameOver { get; set; }
        
        // pre splash screen hladanie jamky zlate a dalsie
        public bool? RightHanded { get; set; } = true;

        public MainGame Game { get; set; }

        public CameraComponent Camera { get; set; }

        public HandActor Actor { get; set; }

        public VirusStream Virus { get; set; }

        public GraphUtility Utility { get; set; }

        public PhysEngine Physics { get; set; }
        public SoundEngine Sound { get; set; }
        public InputEngine Input { get; set; }

        public SpriteFont Font { get; set; }
        public ScreenManager ScreenManager { get; set; }
    }
}
