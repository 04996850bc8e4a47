/*
 * Keeps an ordered list of WebChartItem objects on top of CollectionBase, with typed Add, Insert
 * and a read-only indexer, and can remember the WebChart that owns it.
 */
using System;
using System.Collections;

namespace Torbetra.Web.Controls
{
    [Serializable()]
    public class WebChartItemCollection : System.Collections.CollectionBase
    {
        private WebChart Managed_WebChart;
        public WebChartItemCollection()
        {
        }
        /// <summary>
        /// The parameterless constructor leaves the owner null.
        /// </summary>
        public WebChartItemCollection(WebChart Owner)
        {
            Managed_WebChart = Owner;
        }
       
        /// <summary>
        /// Returns the zero-based index at which the item was stored.
        /// </summary>
        public int Add(WebChartItem Item)
        {
            return List.Add(Item);
        }
        

        /// <summary>
        /// ind may range from 0 to Count; outside that range CollectionBase throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void Insert(int ind, WebChartItem Item)
        {
            List.Insert(ind, Item);
        }

        public WebChartItem this[int index]
        {
            get
            {
                return (WebChartItem)List[index];
            }
        }
        private WebChart Owner
        {
            get
            {
                return Managed_WebChart;
            }
            set
            {
                Managed_WebChart = value;
            }
        }

    }

}
