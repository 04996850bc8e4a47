using System.Windows.Forms;

namespace Torbetra.Windows.Forms
{
    /// <summary>
    /// Панель инструментов библиотеки (CalendarAllTasks).
    /// </summary>
    public class ToolStripEx : ToolStrip
    {
    }
}
