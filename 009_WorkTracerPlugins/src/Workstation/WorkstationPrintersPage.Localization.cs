using System.Drawing;
using System.Windows.Forms;

namespace WorkTracerPlugins.Workstation
{
    public partial class WorkstationPrintersPage
    {
        /// <summary>The page's texts and images, through the plugins' Language.</summary>
        private class Localization
        {
            public static string Translate(string key)
            {
                return Language.T(key);
            }

            /// <summary>Translates the text the control shows.</summary>
            public static void Translate(Control control)
            {
                Language.TL(control);
            }

            public static Image GetImage(string name)
            {
                return Language.GetImage(name);
            }

            public static int NextRandom()
            {
                return Language.GetRandomInteger();
            }

            public static string EncodeRtf(string text)
            {
                return Language.EscapeRtf(text);
            }
        }
    }
}
