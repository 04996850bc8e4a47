using System;

namespace Torbetra.Web.Controls
{
    [Serializable()]
    public class WebChartItem
    {
    }
}
