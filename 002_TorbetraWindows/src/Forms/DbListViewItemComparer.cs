using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using CyraTia.DataBase;

namespace Torbetra.Windows.Forms
{
    /// <summary>
    /// Сортировка строк списка по полю их объекта (Tag): атрибуту BaseObject или свойству объекта с этим именем.
    /// </summary>
    public class DbListViewItemComparer : IComparer
    {
        private string attribute;
        private SortOrder order;

        public DbListViewItemComparer(string attribute, SortOrder order)
        {
            this.attribute = attribute;
            this.order = order;
        }

        public int Compare(object x, object y)
        {
            int result = Comparer.Default.Compare(GetValue((ListViewItem)x), GetValue((ListViewItem)y));
            return order == SortOrder.Descending ? -result : result;
        }

        private object GetValue(ListViewItem item)
        {
            BaseObject obj = item.Tag as BaseObject;
            if (obj != null)
                return obj[attribute];

            PropertyDescriptor property = item.Tag == null ? null : TypeDescriptor.GetProperties(item.Tag)[attribute];
            return property == null ? null : property.GetValue(item.Tag);
        }
    }
}
