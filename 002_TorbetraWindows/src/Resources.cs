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

namespace CyviRix.Properties
{
    internal class Resources
    {
        internal static Image Task16 { get { return new Bitmap(16, 16); } }
        internal static Image TaskExecuted16 { get { return new Bitmap(16, 16); } }
        internal static Image Note16 { get { return new Bitmap(16, 16); } }
        internal static Image Important16 { get { return new Bitmap(16, 16); } }
        internal static Image ContractView16 { get { return new Bitmap(16, 16); } }
        internal static Image Property16 { get { return new Bitmap(16, 16); } }
        internal static Image ColorFill16 { get { return new Bitmap(16, 16); } }
        internal static Image Check16 { get { return new Bitmap(16, 16); } }
        internal static Image Wrong16 { get { return new Bitmap(16, 16); } }
        internal static Image ExpandLeft16 { get { return new Bitmap(16, 16); } }
        internal static Image ExpandRight16 { get { return new Bitmap(16, 16); } }
    }
}

namespace TorbetraWinCommon.Properties
{
    /// <summary>The same blank placeholders as CyviRix.Properties.Resources, and Forward16.</summary>
    internal class Resources : CyviRix.Properties.Resources
    {
        internal static Image Forward16 { get { return new Bitmap(16, 16); } }
    }
}
