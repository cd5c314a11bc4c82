using System;
using System.Drawing;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// The program's colour scheme for groups, series and levels: colour i of n is stable, so the
    /// same group gets the same colour in every plot.
    /// </summary>
    public class ColorMap
    {
        private static readonly Color[] palette =
        {
            Color.Blue, Color.Red, Color.Green, Color.Magenta, Color.DarkOrange, Color.DarkCyan,
            Color.Brown, Color.Purple, Color.Olive, Color.DeepPink, Color.Navy, Color.Maroon,
            Color.Teal, Color.Gold, Color.SlateGray, Color.LimeGreen
        };

        /// <summary>Colour of entry i (0-based), repeating the palette past its end.</summary>
        public Color GetColor(int i)
        {
            return palette[((i % palette.Length) + palette.Length) % palette.Length];
        }

        /// <summary>Colour of a 1-based value, as group numbers are counted.</summary>
        public Color GetColorFromValue(int value)
        {
            return GetColor(value - 1);
        }

        /// <summary>n colours, one per group, series or level.</summary>
        public Color[] GetColorMatrix(int n)
        {
            Color[] colors = new Color[Math.Max(n, 0)];
            for (int i = 0; i < colors.Length; i++) colors[i] = GetColor(i);
            return colors;
        }
    }
}
