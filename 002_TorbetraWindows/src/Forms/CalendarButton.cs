using System.Windows.Forms;

namespace Torbetra.Windows.Forms
{
    /// <summary>Кнопка заголовка ModernCalendar.</summary>
    public class CalendarButton : Button
    {
    }
}
