#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace telronix.Screens {
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    abstract class MenuScreen : GameScreen {
        #region Fields
        int selectedEntry = 0;
        string menuTitle;
        /// <summary>
        /// Each menu screen owns its content manager, so Unload frees only this screen's textures.
        /// </summary>
        ContentManager content;

        Texture2D overlayTexture;
        Texture2D logoTexture;
        #endregion

        #region Properties



        /// <summary>
        /// Gets the list of menu entries, so derived classes can add
        /// or change the menu contents.
        /// </summary>
        protected IList<MenuEntry> MenuEntries {
            get { return menuEntries; }
        }

        #endregion

        #region Initialization

        List<MenuEntry> menuEntries = new List<MenuEntry>();

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle) {
            this.menuTitle = menuTitle;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent() {
            // Created once and reused if the screen reloads content.
            if (content == null) {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            overlayTexture = content.Load<Texture2D>("sprites\\mainmenu_bg");
            logoTexture = content.Load<Texture2D>("sprites\\logo");
        }
        public override void UnloadContent() {
            overlayTexture = null;
            logoTexture = null;
            content.Unload();
        }

        #endregion

        #region Handle Input


        public override void HandleInput(InputState input) {
            if (input.IsMenuUp()) {
                // Selection wraps at both ends: up from 0 goes to the last entry, down from the
                // last goes to 0.
                selectedEntry--;
                if (selectedEntry < 0) {
                    selectedEntry = menuEntries.Count - 1;
                }
                DoChangeActive();
            }

            if (input.IsMenuDown()) {
                selectedEntry++;
                if (selectedEntry >= menuEntries.Count) {
                    selectedEntry = 0;
                }
                DoChangeActive();
            }

            // Select takes priority; cancel is ignored in a frame where select was pressed.
            if (input.IsMenuSelect()) {
                OnSelectEntry(selectedEntry);
            }
            else if (input.IsMenuCancel()) {
                OnCancel();
            }
        }
        protected virtual void DoChangeActive() {
            ScreenManager.SfxMove();
        }
        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex) {
            // Uses the current selectedEntry; HandleInput passes the same value.
            menuEntries[selectedEntry].OnSelectEntry();
        }

        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel() {
            ExitScreen();
        }


        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e) {
            OnCancel();
        }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++) {
                // Only an active screen shows a highlighted entry.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }

        public virtual void DoAdditionalDrawing( SpriteBatch spriteBatch ) {

            }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime) {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                // Make the menu slide into place during transitions, using a
                // power curve to make things look more interesting (this makes
                // the movement slow down as it nears the end).
                Vector2 position = new Vector2(200, 660);

                float normalized = NormalizedTransitionPosition;
                
                
                // Squaring makes the slide fast at first and slow at the end; normalized 0.5 gives
                // t = 0.25.
                float t = (float)Math.Pow(normalized, 2);

               

                float offset = 0;
                
                // Transitioning on starts up to 256 units left, off moves up to 512 right; t =
                // 0.25 gives -64 or +128.
                if (ScreenState == ScreenState.TransitionOn) 
                    offset -= t * 256;
                else 
                    offset += t * 512;
                
                position.X += offset;

                // calculate alpha
                float alpha =  MathHelper.Clamp( 255.0f * (float)Math.Pow( 1.0f- normalized, 2), 0, 255);
                

                
                // All positions below are in the 1920-wide virtual space scaled by SpriteScale.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, ScreenManager.SpriteScale);


                Rectangle destinationRectangle = new Rectangle(132 + (int)offset, 580, 960+144, 370);
                Color col = new Color(255, 255, 255, (byte)alpha);
                spriteBatch.Draw(overlayTexture, destinationRectangle, col);


                // The logo rises with the transition: y = 420 at t = 0 and 120 at t = 1.
                destinationRectangle = new Rectangle(145, (int)(420 - t * 300), 914, 200);

                spriteBatch.Draw(logoTexture, destinationRectangle, col);
                SpriteFont font = ScreenManager.FontMedium;

                // Draw the menu entries in this screen.
                for (int i = 0; i < menuEntries.Count; i++) {
                    MenuEntry menuEntry = menuEntries[i];

                    bool isSelected = IsActive && (i == selectedEntry);

                    menuEntry.Draw(this, position, isSelected, gameTime);


                    // Entries stack downward from y 660, each moved by its own height.
                    position.Y += menuEntry.GetHeight(this);
                }

                // Called inside Begin/End, so overrides draw into this batch and must not begin or
                // end it.
                DoAdditionalDrawing(spriteBatch);
               
                // The credit line sinks by up to 50 units and fades with the rest of the menu.
                spriteBatch.DrawString( font, "made by Renvilin", new Vector2(1560+100, 1040+t * 50), 
                    new Color( Color.Gray, (byte) alpha), 0, 
                    Vector2.Zero, 0.5f, SpriteEffects.None, 0);
                spriteBatch.End(); 
            
            }


        #endregion
    }
}
