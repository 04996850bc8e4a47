// Resource stand-ins: the first commit ships none of the images these resource classes hand out,
// so each image is its plainest working form, a blank (transparent) placeholder of the size its name gives.
using System.Drawing;

namespace Torbetra
{
    internal class TorbetraBaseResources
    {
        internal static Image MoreUp { get { return new Bitmap(16, 16); } }
        internal static Image MoreDown { get { return new Bitmap(16, 16); } }
    }
}

namespace Torbetra.Windows
{
    /// <summary>Embedded resources that CBStyler loads by manifest name; none is embedded, so the loader finds none.</summary>
    internal class Resources3
    {
        internal static readonly Resources3 fontShadowed = new Resources3("fontShadowed");

        internal readonly string Name;

        private Resources3(string name)
        {
            Name = name;
        }
    }
}
