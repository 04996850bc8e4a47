/*
 * Holds the static palette and metrics used by the owner-drawn menus and combos. Most shades are
 * derived from two base colors by shifting every RGB channel by a fixed amount.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Torbetra.Windows
{
    class ColorHelper
    {
        public static int GradientAreaWidth = 22;
        public static int MinMenuHeight = 22;
        public static Font menuFont = SystemInformation.MenuFont;

        public static Color TextColor = Color.FromKnownColor(KnownColor.MenuText);
        public static Color TextDisabledColor = Color.FromKnownColor(KnownColor.GrayText);
        public static Color FirstColor = Color.FromArgb(144, 160, 192);
        public static Color SecondColor = Color.LightGray;

        public static Color MenuBgColor = Color.White;
        public static Color MenuLightColor = Color.LightGray;
        /// <summary>
        /// Derived colors are computed once, in declaration order, when the type initializes.
        /// FirstColor and SecondColor must therefore stay declared above them, and later
        /// assignments to those bases do not update these values. Example: FirstColor (144,160,192)
        /// plus 80 gives (224,240,255).
        /// </summary>
        public static Color MenuLightColor2 = GetDeltaColor(FirstColor, 80);
        public static Color MenuDarkColor = GetDeltaColor(FirstColor, -140);
        public static Color MenuDarkColor2 = FirstColor;
        public static Color MenuDarkColor3 = GetDeltaColor2(SecondColor);
        public static Color SelectionColor = GetDeltaColor(FirstColor, 50);
        public static Color CheckBoxColor = GetDeltaColor(FirstColor, 50);
        public static Color DarkCheckBoxColor = GetDeltaColor(FirstColor, -60);

        public static Color GetDeltaColor(Color c)
        {
            return GetDeltaColor(c, 25);
        }

        public static Color GetDeltaColor2(Color c)
        {
            return GetDeltaColor(c, -25);
        }

        /// <summary>
        /// Adds depth to each channel and clamps the result to 0..255. The result is always opaque
        /// because the input's alpha is dropped. For example, -140 on (144,160,192) gives
        /// (4,20,52).
        /// </summary>
        public static Color GetDeltaColor(Color c, int depth)
        {
            int r = c.R + depth;
            int g = c.G + depth;
            int b = c.B + depth;
            r = (r < 0 ? 0 : r);
            g = (g < 0 ? 0 : g);
            b = (b < 0 ? 0 : b);
            r = (r > 255 ? 255 : r);
            g = (g > 255 ? 255 : g);
            b = (b > 255 ? 255 : b);
            return Color.FromArgb(r, g, b);
        }
    }
}
