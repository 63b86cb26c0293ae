// Stand-in for XNA 3.1's Color (in Microsoft.Xna.Framework.Graphics): four bytes packed as in
// XNA 3.1, A in the top byte, then R, G and B (0xAARRGGBB); float inputs are clamped to 0..1.
using System;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color : IEquatable<Color>
    {
        private uint packedValue;

        public Color(byte r, byte g, byte b)
            : this(r, g, b, (byte)255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            packedValue = ((uint)a << 24) | ((uint)r << 16) | ((uint)g << 8) | b;
        }

        public Color(float r, float g, float b)
            : this(r, g, b, 1f)
        {
        }

        public Color(float r, float g, float b, float a)
            : this(ToByte(r), ToByte(g), ToByte(b), ToByte(a))
        {
        }

        public Color(Color rgb, byte a)
        {
            packedValue = (rgb.packedValue & 0x00ffffffu) | ((uint)a << 24);
        }

        private static byte ToByte(float value)
        {
            return (byte)(MathHelper.Clamp(value, 0f, 1f) * 255f + 0.5f);
        }

        public byte A
        {
            get { return (byte)(packedValue >> 24); }
            set { packedValue = (packedValue & 0x00ffffffu) | ((uint)value << 24); }
        }

        /// <summary>
        /// Unlike XNA, where R, G and B can be set, this stub gives them no setter, so only A can
        /// be changed in place.
        /// </summary>
        public byte R
        {
            get { return (byte)(packedValue >> 16); }
        }

        public byte G
        {
            get { return (byte)(packedValue >> 8); }
        }

        public byte B
        {
            get { return (byte)packedValue; }
        }

        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Gray { get { return new Color(128, 128, 128); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }

        public static bool operator ==(Color a, Color b)
        {
            return a.packedValue == b.packedValue;
        }

        public static bool operator !=(Color a, Color b)
        {
            return a.packedValue != b.packedValue;
        }

        public bool Equals(Color other)
        {
            return packedValue == other.packedValue;
        }

        public override bool Equals(object obj)
        {
            return obj is Color && Equals((Color)obj);
        }

        public override int GetHashCode()
        {
            return packedValue.GetHashCode();
        }
    }
}
