// Stand-in for Mono.Android's graphics: colours, points, typefaces made from font assets, and the
// drawables 002 sets as backgrounds (a layer list whose layers it colours).
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using Android.Content.Res;

namespace Android.Graphics
{
    public readonly struct Color : IEquatable<Color>
    {
        private readonly uint argb;

        public Color(byte r, byte g, byte b, byte a) => argb = (uint)(a << 24 | r << 16 | g << 8 | b);

        public static Color Transparent => new Color(0, 0, 0, 0);

        public static Color Black => new Color(0, 0, 0, 255);

        public static Color White => new Color(255, 255, 255, 255);

        public byte A => (byte)(argb >> 24);

        public byte R => (byte)(argb >> 16);

        public byte G => (byte)(argb >> 8);

        public byte B => (byte)argb;

        /// <summary>
        /// A colour written #RRGGBB or #AARRGGBB.
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            var value = Convert.ToUInt32(colorString.Substring(1), 16) | (colorString.Length == 7 ? 0xFF000000 : 0);
            return new Color((byte)(value >> 16), (byte)(value >> 8), (byte)value, (byte)(value >> 24));
        }

        public bool Equals(Color other) => argb == other.argb;

        public override bool Equals(object obj) => obj is Color other && Equals(other);

        public override int GetHashCode() => (int)argb;

        public override string ToString() => "#" + argb.ToString("X8");

        public static bool operator ==(Color left, Color right) => left.Equals(right);

        public static bool operator !=(Color left, Color right) => !left.Equals(right);
    }

    public class Point
    {
        public int X;
        public int Y;
    }

    /// <summary>
    /// 002 names it in a using static only.
    /// </summary>
    public class PorterDuff
    {
    }

    public class Typeface
    {
        public static Typeface Default { get; } = new Typeface();

        /// <summary>
        /// A typeface from a font file in the assets; as on Android, a missing file or one that is not a
        /// TrueType or OpenType font cannot make one.
        /// </summary>
        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            var file = mgr.PathOf(path);
            if (!File.Exists(file))
                throw new Java.Lang.RuntimeException("Font asset not found " + path);
            var tag = new byte[4];
            using (var stream = File.OpenRead(file))
                stream.ReadExactly(tag);
            if (BinaryPrimitives.ReadUInt32BigEndian(tag) is not (0x00010000 or 0x4F54544F))
                throw new Java.Lang.RuntimeException("native typeface cannot be made");
            return new Typeface();
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
        /// <summary>
        /// The colour it fills its bounds with.
        /// </summary>
        internal virtual Color Fill => Color.Transparent;
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) => Color = color;

        public Color Color { get; }

        internal override Color Fill => Color;
    }

    public class GradientDrawable : Drawable
    {
        private Color color;

        internal GradientDrawable(Color color) => this.color = color;

        public void SetColor(Color argb) => color = argb;

        internal override Color Fill => color;
    }

    public class LayerDrawable : Drawable
    {
        private readonly (int Id, Drawable Drawable)[] layers;

        internal LayerDrawable((int Id, Drawable Drawable)[] layers) => this.layers = layers;

        public Drawable FindDrawableByLayerId(int id) => layers.FirstOrDefault(layer => layer.Id == id).Drawable;

        /// <summary>
        /// The top layer that is not transparent.
        /// </summary>
        internal override Color Fill => layers.Select(layer => layer.Drawable.Fill).LastOrDefault(fill => fill.A > 0);
    }
}
