/*
 * Lets the player choose the left or right hand before play. Update swings the arm model gently
 * away from the rest pose built in LoadContent. Draw renders the background and labels with
 * SpriteBatch, then draws the arm twice: unmirrored for the right hand and mirrored for the left,
 * with the current choice lit and opaque. Menu up picks the left hand and menu down the right.
 * Select writes the choice to EngineState.Instance.RightHanded and calls LoadGamePlay, and cancel
 * calls LoadPreviousScreen; subclasses override those two methods to change where the screen
 * leads.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

using WiimoteLib;

namespace telronix.Screens
{
    class HandSelectScreen : GameScreen
    {
        ContentManager content;
        Texture2D backgroundTexture; 

        /// <summary>
        /// Absolute bone transforms, one per bone, indexed by each mesh's ParentBone.
        /// </summary>
        Matrix[] ModelTransforms;
        static string ModelPath = "models\\android_arm";

        const float Scale = 0.0125f;
        /// <summary>
        /// This is applied before the scale, so in world units it becomes (30, -137, -32) × 0.0125
        /// = (0.375, -1.7125, -0.4).
        /// </summary>
        Vector3 Translation = new Vector3(30, -137, -32);
        /// <summary>
        /// X offset of each copy from the center; the mirrored copy lands at -0.12.
        /// </summary>
        Vector3 Origin = new Vector3(0.12f, 0, 0);
        /// <summary>
        /// WorldOrig holds the rest pose. ModelWorld and ForeArmWorld are rebuilt from it on every
        /// Update, so rotations don't accumulate.
        /// </summary>
        Matrix View, Projection, ModelWorld, ForeArmWorld, WorldOrig;

        /// <summary>
        /// Ambient color added to the selected hand, with red and green only.
        /// </summary>
        Vector3 SelEmission = new Vector3(0.2f, 0.2f, 0);

        Model HandModel;
        private bool RightHand=true;

        public HandSelectScreen()
        {

            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(2.0);
        }

        public override void LoadContent()
        {
            // The manager is created once and reused if content is loaded again.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            backgroundTexture = content.Load<Texture2D>("sprites\\darkbg");

            HandModel = content.Load<Model>(ModelPath);

            ModelTransforms = new Matrix[HandModel.Bones.Count];
            HandModel.CopyAbsoluteBoneTransformsTo(ModelTransforms);

            Quaternion rotation = Quaternion.CreateFromAxisAngle(new Vector3(0, 1, 0), -MathUtility.Pi);
            rotation *= Quaternion.CreateFromAxisAngle(new Vector3(1, 0, 0), -MathUtility.DegreeToRadian * 15);

            // Row-vector order: translate, then scale, then rotate about Y, followed by the X
            // tilt.
            WorldOrig =ModelWorld = Matrix.CreateTranslation(Translation) *
                Matrix.CreateScale(Scale, Scale, Scale) * Matrix.CreateFromQuaternion(rotation);


            foreach (ModelMesh mesh in HandModel.Meshes)
            {
                // Every mesh effect is cast to BasicEffect, so a model using another effect type
                // throws here.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    GraphUtility.SetupFog(effect);
                }
            }

            View = Matrix.CreateLookAt(new Vector3(0, 0.15f, 0.4f),
                new Vector3(0, 0.05f, 0), Vector3.Up);
            // Matrix is a struct, so this is a snapshot; later camera changes don't reach this
            // screen.
            Projection = EngineState.Instance.Camera.ProjectionMatrix;
        }

        public override void UnloadContent()
        {
            HandModel = null;
            backgroundTexture = null;
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            double time = gameTime.TotalGameTime.TotalSeconds;
            // The arm swings by up to 0.05 radians with a period of π ≈ 3.14 s. The forearm
            // follows at 15%, for example 0.0075 rad when the arm is at its peak.
            float rot = (float)Math.Sin(time * 2) * 0.05f;

            Quaternion rotation = Quaternion.CreateFromAxisAngle(new Vector3(1, 0, 0), rot);
            Quaternion rotationF = Quaternion.CreateFromAxisAngle(new Vector3(1, 0, 0), 
                rot *0.15f);

            // The rotation is multiplied after the world matrix, so the arm turns about the world
            // X axis rather than its own.
            ModelWorld = WorldOrig * Matrix.CreateFromQuaternion(rotation);
            ForeArmWorld = WorldOrig * Matrix.CreateFromQuaternion(rotationF);
           
        }

        //goBack
        public virtual void LoadPreviousScreen()
        {
            ScreenManager.SfxSelect();
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
        }

        //loadGameplay
        public virtual void LoadGamePlay()
        {
            ScreenManager.SfxSelect();
            // This screen exits and GameplayScreen is added directly, without the LoadingScreen
            // that LoadPreviousScreen uses.
            IsOnTop = true;
            ExitScreen();
            ScreenManager.AddScreen(new GameplayScreen(), null);
        }

        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Only the first matching action is handled per call, and cancel is tested before
            // select.
            if (input.IsMenuCancel())
            {
                //fade away, return to main menu
                LoadPreviousScreen();
                return;
            } 
            else if (input.IsMenuSelect())
            {
                // Written before LoadGamePlay so the next screen sees the choice;
                // JetParticleSystem reads it to choose its cull mode.
                EngineState.Instance.RightHanded = RightHand;
                LoadGamePlay();
                return;
            }
            else if (input.IsMenuUp())
            {
                // Up picks the left hand and down the right; both keep the screen open.
                ScreenManager.SfxMove();
                RightHand = false;
                return;
            }
            else if(input.IsMenuDown())
            {
                ScreenManager.SfxMove();
                RightHand = true;
                return;
            }

        }


        /// <summary>
        /// Draws one copy of the arm. mirrored flips X, selected chooses lit and opaque over dim
        /// and faint, and alpha scales the transparency.
        /// </summary>
        public void DrawHand(bool mirrored, bool selected, float alpha)
        {
            RenderState rs = ScreenManager.GraphicsDevice.RenderState;

            Matrix translation = Matrix.CreateTranslation(Origin);

            if (mirrored)
            {
                // Scaling X by -1 reverses triangle winding, so the culled face must flip; it is
                // restored at the end.
                rs.CullMode = CullMode.CullClockwiseFace;
                // The translation comes before the mirror, so the +0.12 offset ends up at -0.12.
                translation *= Matrix.CreateScale(-1, 1, 1);
            }

            rs.AlphaBlendEnable = true;
            rs.SourceBlend = Blend.SourceAlpha;
            rs.DestinationBlend = Blend.InverseSourceAlpha;

            Matrix modelWorld = ModelWorld * translation;
            Matrix fearmWorld = ForeArmWorld * translation;

            // An element-wise halfway blend of the hand and forearm matrices, used to bridge the
            // wrist meshes between them.
            Matrix midWorld = Matrix.Lerp(modelWorld, fearmWorld, 0.5f);

            Vector3 startPos = new Vector3(Origin.X, Origin.Y, 0);
            // The left light points from SceneTunel.LightHigh toward the arm's start point; the
            // right light mirrors that source in X, with Z set to 0.
            Vector3 dirL = Vector3.Normalize(startPos - SceneTunel.LightHigh);
            Vector3 dirR = Vector3.Normalize(startPos 
                - new Vector3(-SceneTunel.LightHigh.X, SceneTunel.LightHigh.Y,0));

            foreach (ModelMesh mesh in HandModel.Meshes)
            {

                Matrix world;

                // The forearm panel follows the damped forearm swing, the wrist muscle meshes
                // follow the blend, and every other mesh follows the full swing.
                if (mesh.Name == "right_forearm_panel_geo1")
                {
                    world = ModelTransforms[mesh.ParentBone.Index] * fearmWorld;
                }
                else if (mesh.Name == "right_muscles_outside_wrist1" ||
                    mesh.Name.Contains("right_wrist_muscleatt") || mesh.Name.Contains("right_thoumb_muscleatt"))
                {
                    world = ModelTransforms[mesh.ParentBone.Index] * midWorld;
                }
                else
                {
                    world = ModelTransforms[mesh.ParentBone.Index] * modelWorld;
                }

                foreach (BasicEffect effect in mesh.Effects)
                {
                    // Both copies share these effect objects, so every property is set on each
                    // call before Draw.
                    effect.DirectionalLight0.Direction = dirL;
                    effect.DirectionalLight1.Direction = dirR;

                    if (selected)
                    {
                        effect.AmbientLightColor = SelEmission;
                        effect.Alpha = alpha;
                    }
                    else
                    {
                        effect.AmbientLightColor = Vector3.Zero;
                        // The unselected copy is drawn at a fifth of the opacity with no added
                        // ambient.
                        effect.Alpha = 0.2f * alpha;
                    }

                    effect.View = View;
                    effect.Projection = Projection;
                    effect.World = world;
                }

                mesh.Draw();

            }

            if (mirrored)
            {
                // Back to counterclockwise culling, XNA's default.
                rs.CullMode = CullMode.CullCounterClockwiseFace;
            }
        }


        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont fontNarrow = ScreenManager.FontNarrow;
            SpriteFont fontMedium = ScreenManager.FontMedium;

            byte fade = TransitionAlpha;

            // The layout uses a 1920-wide virtual canvas mapped by ScreenManager.SpriteScale.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None,
                ScreenManager.SpriteScale);
            spriteBatch.Draw(backgroundTexture, new Rectangle(0, 0, 1920, (int)ScreenManager.FullSize.Y),
                new Color(255, 255, 255, fade));

            string header = "Vyberte si";

            Vector2 size = fontNarrow.MeasureString(header);
            // Centered horizontally: x = (1920 - width) / 2.
            Vector2 pos = new Vector2((1920 - size.X) * 0.5f, 200);

            spriteBatch.DrawString(fontNarrow, header, pos, new Color(255, 255, 255, fade),
                    0, Vector2.Zero, 1f, SpriteEffects.None, 1);

            header = "Ľavák";

            pos = new Vector2(760, 785);

            // The unselected label gets half the fade; for example, 255 becomes 127.
            spriteBatch.DrawString(fontMedium, header, pos, 
                new Color(255, 0, 0, RightHand? (byte)(fade / 2):fade));

            header = "Pravák";

            size = fontMedium.MeasureString(header);
            // Setting the origin at the text's full width, with Y zeroed, right-aligns this label
            // so it ends at x = 1160.
            size.Y = 0;

            pos = new Vector2(1160, 785);

            spriteBatch.DrawString(fontMedium, header, pos,
                new Color(255, 0, 0, RightHand ? fade : (byte)(fade / 2)),
                    0, size, 1f, SpriteEffects.None, 1);

            spriteBatch.End();

            // The remaining transition, squared: 1 when the screen is fully shown, 0.25 halfway
            // through a transition.
            float alphaColor = (float)Math.Pow(((1 - TransitionPosition)),2);

            // SpriteBatch was begun with SaveStateMode.None, so the render states it changed are
            // reset before the 3D draws.
            ScreenManager.ResetRenderState();

            // The right-hand copy is unmirrored and the left-hand copy mirrored; each is selected
            // when RightHand matches it.
            DrawHand(false, RightHand, alphaColor);
            DrawHand(true, !RightHand, alphaColor);
        }


    }
}
