/*
 * Values for ShowAs; only CustomTable turns on the CustomTable settings.
 */
using System.ComponentModel;

namespace Torbetra.Web
{
    public partial class NewsSettings : System.ComponentModel.Component  
    {
        public enum ListType : int
        {
            NamePreviewDate,
            Preview,
            PreviewDate,
            CustomTable
        }
    }
}
