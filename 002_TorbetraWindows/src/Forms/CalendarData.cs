using System.Collections.Generic;

namespace Torbetra.Windows.Forms
{
    /// <summary>Календарь (набор задач), который показывает планировщик.</summary>
    public class CalendarData
    {
        /// <summary>Задачи и заметки календаря.</summary>
        public List<CalendarTask> DataList = new List<CalendarTask>();
        /// <summary>Показывать ли задачи календаря.</summary>
        public bool Visible = true;
        /// <summary>Текущий календарь: в него добавляются новые задачи.</summary>
        public bool Selected;
    }
}
