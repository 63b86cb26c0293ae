using Microsoft.Xna.Framework;

namespace telronix
{
    class EngineState
    {
        private static EngineState instance;
        public CameraComponent Camera { get; set; }
        public HandActor Actor { get; set; }
        public SoundEngine Sound { get; set; }

        public MainGame Game { get; set; }
        public VirusStream Virus { get; set; }
        public PhysEngine Physics { get; set; }
        public ScreenManager ScreenManager { get; set; }
        public InputEngine Input { get; set; }

        public double TotalElapsedSeconds = 0;
        public double ElapsedSeconds = 0;

        public bool? RightHanded = true;

        public GraphUtility Utility { get; set; }

        public GamePlayState PlayState = GamePlayState.TUTORIAL1;

        public bool GameOver = false;
        public double GameOverTime = 0;

        public bool DemoMode = false;

        public float StartHoldup = 0.0f;

        /// <summary>
        /// Private, so Instance is the only way to obtain an EngineState.
        /// </summary>
        private EngineState()
        {
        }

        public static EngineState Instance
        {
            get
            {
                // Created on first access, and every later call returns that same object; its
                // component properties stay null until code assigns them.
                if (instance == null)
                {
                    instance = new EngineState();
                }
                return instance;
            }
        }
    }
}
