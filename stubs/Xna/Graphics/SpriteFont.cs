// Stand-in for XNA 3.1's SpriteFont: no glyphs, only metrics that follow from the font's size in
// points (at 96 dpi one point is 4/3 pixel): a line is one em high and every character advances
// half an em.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class SpriteFont
    {
        readonly float advance;

        internal SpriteFont(float size)
        {
            float em = size * 4f / 3f;
            LineSpacing = (int)Math.Round(em);
            advance = em / 2f;
        }

        public int LineSpacing { get; private set; }

        /// <summary>
        /// The widest line by the number of lines; "" measures zero.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            if (text == null)
                throw new ArgumentNullException("text");
            if (text.Length == 0)
                return Vector2.Zero;

            int widest = 0;
            int lineCharacters = 0;
            int lines = 1;
            foreach (char c in text)
            {
                if (c == '\r')
                    continue;
                if (c == '\n')
                {
                    lines++;
                    lineCharacters = 0;
                    continue;
                }
                lineCharacters++;
                widest = Math.Max(widest, lineCharacters);
            }
            return new Vector2(widest * advance, lines * LineSpacing);
        }
    }
}
