/*
 * Derives from AxHost only to reach its protected static picture conversions, which it exposes for
 * converting between Image and OLE IPictureDisp or StdPicture.
 */
using System.Windows.Forms;
using System.Drawing;
using stdole;

namespace Torbetra.Windows.Forms
{
    class PictureConverter : AxHost
    {
        public PictureConverter()
            : base(string.Empty)
        {
        }

        public static IPictureDisp ImageToPictureDisp(Image image)
        {
            return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
        }

        public static Image GetPictureFromIPicture(StdPicture picture)
        {
            return AxHost.GetPictureFromIPicture(picture);
        }

        public static Image GetPictureFromIPicture(IPictureDisp picture)
        {
            // The IPictureDisp must also be a StdPicture, or the cast throws InvalidCastException.
            return AxHost.GetPictureFromIPicture((StdPicture)picture);
        }
    }
}
