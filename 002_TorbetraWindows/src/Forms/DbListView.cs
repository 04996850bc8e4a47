using System.Windows.Forms;

namespace Torbetra.Windows.Forms
{
    /// <summary>
    /// Список объектов базы данных (строки DbListViewItem); CalendarAllTasks показывает в нем задачи.
    /// </summary>
    public class DbListView : ListView
    {
    }
}
