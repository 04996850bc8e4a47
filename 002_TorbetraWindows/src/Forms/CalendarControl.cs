using System;

namespace Torbetra.Windows.Forms
{
    /// <summary>Модель, которую показывает CalendarBase: текущий день и вид календаря.</summary>
    internal class CalendarControl
    {
        public DateTime Today = DateTime.Today;
        public CalendarStyle calendarStyle = CalendarStyle.Week;
    }
}
