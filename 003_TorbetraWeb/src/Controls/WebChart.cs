using System;
using System.Web.UI.WebControls;

namespace Torbetra.Web.Controls
{
    public class WebChart : WebControl
    {
        private WebChartItemCollection Managed_Items;
        public WebChart()
        {
            Managed_Items = new WebChartItemCollection(this);
        }

        public WebChartItemCollection Items
        {
            get
            {
                return Managed_Items;
            }
        }
    }
}
