// Stand-in for XNA 3.1's SpriteBatch: draws no pixels. It sets the render states a sprite batch
// sets (and restores them under SaveStateMode.SaveState), and hands each string drawn with
// DrawString, with its colour, to the device when the batch is flushed, which is the renderer's
// visible output.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode
    {
        None = 0,
        AlphaBlend = 1,
        Additive = 2
    }

    public enum SpriteSortMode
    {
        Deferred = 0,
        Immediate = 1,
        Texture = 2,
        BackToFront = 3,
        FrontToBack = 4
    }

    public enum SaveStateMode
    {
        None = 0,
        SaveState = 1
    }

    [Flags]
    public enum SpriteEffects
    {
        None = 0,
        FlipHorizontally = 1,
        FlipVertically = 256
    }

    public class SpriteBatch : GraphicsResource
    {
        readonly List<KeyValuePair<string, Color>> pending = new List<KeyValuePair<string, Color>>();
        bool inBeginEnd;
        SpriteBlendMode blendMode;
        SpriteSortMode sortMode;
        RenderState savedState;

        public SpriteBatch(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
            if (graphicsDevice == null)
                throw new ArgumentNullException("graphicsDevice");
        }

        public void Begin()
        {
            Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity);
        }

        public void Begin(SpriteBlendMode blendMode)
        {
            Begin(blendMode, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity);
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            Begin(blendMode, sortMode, stateMode, Matrix.Identity);
        }

        /// <summary>
        /// transformMatrix is ignored, unlike XNA, which applies it to every sprite drawn in the
        /// batch.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix)
        {
            if (inBeginEnd)
                throw new InvalidOperationException("End must be called before Begin can be called again.");
            inBeginEnd = true;
            this.blendMode = blendMode;
            this.sortMode = sortMode;
            savedState = null;
            if (stateMode == SaveStateMode.SaveState)
            {
                savedState = new RenderState();
                savedState.CopyFrom(GraphicsDevice.RenderState);
            }
            if (sortMode == SpriteSortMode.Immediate)
                SetRenderState();
        }

        public void End()
        {
            if (!inBeginEnd)
                throw new InvalidOperationException("Begin must be called before End can be called.");
            inBeginEnd = false;
            if (sortMode != SpriteSortMode.Immediate)
                SetRenderState();
            foreach (KeyValuePair<string, Color> text in pending)
                GraphicsDevice.AddDrawnString(text.Key, text.Value);
            pending.Clear();
            if (savedState != null)
            {
                GraphicsDevice.RenderState.CopyFrom(savedState);
                savedState = null;
            }
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            CheckDraw(texture);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
            CheckDraw(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            CheckDraw(texture);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            AddString(spriteFont, text, color);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            AddString(spriteFont, text, color);
        }

        /// <summary>
        /// The Draw overloads stop after these checks, so no sprite is queued; XNA queues the
        /// sprite at its rectangle and colour.
        /// </summary>
        void CheckDraw(Texture2D texture)
        {
            if (texture == null)
                throw new ArgumentNullException("texture");
            if (!inBeginEnd)
                throw new InvalidOperationException("Begin must be called successfully before a Draw can be called.");
        }

        /// <summary>
        /// Only the text and colour are kept: position, rotation, origin, scale, effects and layer
        /// depth are ignored. Strings also keep call order under every sort mode, whereas XNA sorts
        /// Texture, BackToFront and FrontToBack batches.
        /// </summary>
        void AddString(SpriteFont spriteFont, string text, Color color)
        {
            if (spriteFont == null)
                throw new ArgumentNullException("spriteFont");
            if (text == null)
                throw new ArgumentNullException("text");
            if (!inBeginEnd)
                throw new InvalidOperationException("Begin must be called successfully before a Draw can be called.");
            if (sortMode == SpriteSortMode.Immediate)
                GraphicsDevice.AddDrawnString(text, color);
            else
                pending.Add(new KeyValuePair<string, Color>(text, color));
        }

        /// <summary>
        /// The states a sprite batch draws with: no depth buffer, counter-clockwise culling and
        /// the blending of its blend mode.
        /// </summary>
        void SetRenderState()
        {
            // Sets fewer states than XNA's SpriteBatch, which also sets alpha-test and sampler
            // states.
            RenderState rs = GraphicsDevice.RenderState;
            rs.CullMode = CullMode.CullCounterClockwiseFace;
            rs.DepthBufferEnable = false;
            rs.AlphaBlendEnable = blendMode != SpriteBlendMode.None;
            rs.AlphaBlendOperation = BlendFunction.Add;
            rs.SourceBlend = Blend.SourceAlpha;
            rs.DestinationBlend = blendMode == SpriteBlendMode.Additive ? Blend.One : Blend.InverseSourceAlpha;
        }
    }
}
