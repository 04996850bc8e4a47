using System.Windows.Forms;

namespace Torbetra.Windows.Forms
{
    /// <summary>Владелец PanelCalendar, которому панель сообщает ширину своей области.</summary>
    public abstract class CalendarContainer : UserControl
    {
        /// <summary>Ширина клиентской области панели изменилась.</summary>
        public abstract void AreaResized(int width);
    }
}
