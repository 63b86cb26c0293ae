/*
 * Draws a full-screen colour fade over the game and provides shared lighting and fog setup for
 * effects. Fade or the Fading setter starts a fade at 0. Update stamps the start time on its first
 * Playing frame, then sets fading to elapsed time divided by FadeDelay. Draw turns that value into
 * the alpha of a viewport-sized quad tinted FadeTo. A value of -1 means no fade, and NewGame and
 * FinishGame reset to it. Initialize also builds a red line lattice that DrawLineList renders from
 * the point and index arrays.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace telronix
{
    class GraphUtility : Microsoft.Xna.Framework.DrawableGameComponent, IGamePart
    {
        const int gridPoints = 10;
        /// <summary>
        /// Must equal gridPoints * gridPoints * 6, one vertex per case of the inner switch: 10 * 10
        /// * 6 = 600.
        /// </summary>
        const int points = 600;
        Texture2D blankTexture;
        SpriteBatch spriteBatch;

        BasicEffect basicEffect;
        VertexDeclaration vertexDeclaration;
        VertexPositionColor[] pointList;
        VertexBuffer vertexBuffer;
        short[] lineListIndices;
        public Color FadeTo { get; set; }
        /// <summary>
        /// Setting true restarts the fade from 0 and clears the start time, so Update stamps a
        /// fresh start. Setting false returns to the -1 sentinel.
        /// </summary>
        public Boolean Fading { get { return fading!=-1; } set { fading = value ? 0 : -1; FadeStarted = null; } }
        public double FadeDelay { get; set; }
        /// <summary>
        /// -1 means idle. Otherwise it is the fade progress, where 0 draws the quad fully opaque
        /// and 1 or more draws it fully transparent.
        /// </summary>
        double fading = -1;
        double? FadeStarted = null;
        float blocksize = 0.5f;
        public GraphUtility(Game game)
            : base(game)
        {

        }
        public void Fade(Color fadeTo, double time)
        {
            FadeTo = fadeTo;
            Fading = true;
            // Scales time by 0.001, so Fade(c, 2000) gives FadeDelay 2, and fading reaches 1 after
            // 2 units of TotalElapsedSeconds.
            FadeDelay = time*0.001;
        }
        public override void Initialize()
        {
            base.Initialize();
            InitializeEffect();
                  InitializePointList();
            InitializeLineList();
            
        }
        public static void SetupFog( BasicEffect effect)
        {
            // Fog runs from distance 0 to 80 toward a 0.6 grey. SetupFogEffect sets the same
            // colour, so custom shaders match.
            effect.FogEnabled = true;
            effect.FogStart = 0;
            effect.FogEnd = 80;
            effect.FogColor = new Vector3(0.6f);
            
            effect.LightingEnabled = true;
            // Default lighting is switched on first and then its three directional lights are
            // overridden below.
            effect.EnableDefaultLighting();
            effect.PreferPerPixelLighting = true;
            effect.DirectionalLight1.Direction = Vector3.Normalize( new Vector3(-4f, -9.5f, 0));
            effect.DirectionalLight1.DiffuseColor = new Vector3(0.35f, 0.35f, 0.35f);
            effect.DirectionalLight1.SpecularColor = new Vector3(0.35f, 0.35f, 0.35f);
           
            // Light0 nearly mirrors Light1 across the x axis and copies its 0.35 grey colours.
            // Light2 adds a warmer tint from the side.
            effect.DirectionalLight0.Direction = Vector3.Normalize(new Vector3(4f, -10f, -0f));
		    effect.DirectionalLight0.DiffuseColor = effect.DirectionalLight1.DiffuseColor;
		    effect.DirectionalLight0.SpecularColor = effect.DirectionalLight1.SpecularColor;

            
		    effect.DirectionalLight2.Direction = Vector3.Normalize(new Vector3(0.2f, 0f, -1f));
		    effect.DirectionalLight2.DiffuseColor = new Vector3(.5f, 0.45f, 0.4f);
		    effect.DirectionalLight2.SpecularColor = new Vector3(0.32f, 0.30f, 0.25f);
        
        }

        public static void CopyEffect(Effect effect, BasicEffect from)
        {
            // Commits the BasicEffect so the values read below are current. The target effect must
            // declare DiffuseColor, EmissiveColor, SpecularColor and Alpha.
            from.CommitChanges();
            effect.Parameters["DiffuseColor"].SetValue(from.Parameters["DiffuseColor"].GetValueVector3());
            effect.Parameters["EmissiveColor"].SetValue(from.Parameters["EmissiveColor"].GetValueVector3());
            // Packs specular colour and power into one Vector4, with the power in w.
            effect.Parameters["SpecularColor"].SetValue(new Vector4( from.Parameters["SpecularColor"].GetValueVector3(), from.Parameters["SpecularPower"].GetValueSingle()));
            effect.Parameters["Alpha"].SetValue(from.Parameters["Alpha"].GetValueSingle());
            effect.CommitChanges();
        }

        public static void SetupFogEffect(Effect effect)
        {
            effect.Parameters["FogColor"].SetValue(new Vector3(0.6f));
        }
        void InitializeEffect()
        {
            vertexDeclaration = new VertexDeclaration(GraphicsDevice, VertexPositionColor.VertexElements);
   
            this.basicEffect = new BasicEffect(GraphicsDevice, null);
       

            basicEffect.VertexColorEnabled = true;
        }
        /// <summary>
        /// Builds 10 x 10 grid positions with 6 vertices each, so gridPoints * gridPoints * 6 must
        /// equal points (600).
        /// </summary>
        void InitializePointList()
        {
            vertexDeclaration = new VertexDeclaration(GraphicsDevice, VertexPositionColor.VertexElements);
            pointList = new VertexPositionColor[points];
            int vi = 0;
            // s is the lattice edge length, 10 * 0.5 = 5.
            float s = gridPoints*blocksize;
            for (int x=0; x < gridPoints; x++)
                for (int y = 0; y < gridPoints; y++)
                {
                    for ( int i=0; i < 6 ; i++ )
                    {
                        Vector3 pos= new Vector3();
                        // Each pair of cases is one line segment spanning the full edge s. Cases
                        // 0-1 run along z, 2-3 along x, and 4-5 along y. For x=2, y=3, cases 0-1
                        // give (1,1.5,0) to (1,1.5,-5).
                        switch ( i )
                        {
                            case 0 : pos= new Vector3(x*blocksize, y*blocksize, 0); break;
                            case 1 : pos= new Vector3(x*blocksize, y*blocksize, -s); break;
                            case 2 : pos= new Vector3(0, y*blocksize, -x*blocksize); break;
                            case 3 : pos= new Vector3(s, y*blocksize, -x*blocksize); break;
                            case 4 : pos= new Vector3(x*blocksize, 0, -y*blocksize); break;
                            case 5 : pos= new Vector3(x*blocksize,s, -y*blocksize); break;
                        }
                       
                        pointList[vi] = new VertexPositionColor(pos, Color.Red);
                        vi++;
                    }
                }
          
            // create and populate the buffer object
            vertexBuffer = new VertexBuffer(GraphicsDevice, VertexPositionColor.SizeInBytes * pointList.Length, BufferUsage.None);
            vertexBuffer.SetData(pointList);
        }
        void InitializeLineList()
        {
            this.lineListIndices = new short[points];
            // Identity indices: pair i joins vertices 2i and 2i+1, matching the segment pairs
            // written by InitializePointList, giving 300 lines.
            for (int i = 0; i < points/2; i++)
            {
                lineListIndices[i * 2] = (short)(i * 2);
                lineListIndices[i * 2 + 1] = (short)(i * 2 + 1);
            }
        }
        void DrawLineList()
        {
            
            GraphicsDevice.DrawUserIndexedPrimitives(
                PrimitiveType.LineList, 
                pointList, 0, // vertex buffer offset to add to each element of the index buffer
                points,                                           // number of vertices in pointList
                lineListIndices,                        // the index buffer
                0,                                      // first index element to read
                points/2          // number of primitives to draw
            );
        }
        public override void Draw(GameTime gameTime)
        {
            spriteBatch = ((MainGame)Game).spriteBatch;
            if (fading != -1) {
                Viewport viewport = GraphicsDevice.Viewport;
                // SaveState restores the device render states after End, so the additive quad does
                // not leak blend settings into later drawing.
                spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Immediate, SaveStateMode.SaveState);
                Microsoft.Xna.Framework.Graphics.Color col = FadeTo;
                // The alpha falls as the fade advances. fading 0 gives 255, 0.5 gives 127, and
                // anything at or above 1 gives 0.
                col.A = (byte)(255-Math.Min(Math.Max(fading * 255,0),255));
                spriteBatch.Draw(blankTexture, new Microsoft.Xna.Framework.Rectangle(0, 0, viewport.Width, viewport.Height), col);
                spriteBatch.End();
            }
        }

        protected override void LoadContent()
        {
             this.blankTexture = Game.Content.Load<Texture2D>("textures\\blank");
        }
            
        public override void Update(GameTime gameTime)
        {
            EngineState e = EngineState.Instance;

            // While not Playing, the fade neither advances nor ends, and Draw keeps showing the
            // last value.
            if (e.PlayState != GamePlayState.Playing)
                return;

            if (fading != -1)
            {
                // The reset happens on the Update after fading reaches 1, so one frame is drawn at
                // alpha 0 first.
                if (fading >= 1)
                {
                    this.fading = -1;
                    this.FadeStarted = null;
                }
                else
                    if (FadeStarted.HasValue)
                        fading = (e.TotalElapsedSeconds - FadeStarted.Value) / FadeDelay;
                    else
                    {
                        FadeStarted = e.TotalElapsedSeconds;
                        fading = 0;
                    }
            }
        }
       
        public void NewGame()
        {
            this.fading = -1;
            this.FadeStarted = null;
        }

        public void FinishGame()
        {
            this.fading = -1;
            this.FadeStarted = null;
        }
    }
}
