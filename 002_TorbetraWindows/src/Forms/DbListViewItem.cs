/*
 * A ListViewItem that carries a BaseObject in its Tag and takes its column texts either from the
 * object's ToStringArray or from a supplied array.
 */
using Torbetra.Windows.Forms;
using CyraTia.DataBase;

namespace Torbetra.Windows.Forms
{
    public class DbListViewItem : System.Windows.Forms.ListViewItem
    {
        public DbListViewItem() { }

        /// <summary>
        /// ToStringArray is called before the base constructor runs, so a null obj throws here.
        /// </summary>
        public DbListViewItem( BaseObject obj) : base(obj.ToStringArray()) { Object = obj; }

        public DbListViewItem(BaseObject obj, string[] list) : base(list) { Object = obj; }

        public BaseObject Object
        {
            // The as cast yields null when Tag is empty or holds anything other than a BaseObject.
            get { return Tag as BaseObject; }
            set { Tag = value; }
        }
    }

}
