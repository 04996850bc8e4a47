using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Torbetra.Windows.Forms
{
    /// <summary>
    /// Планировщик: линейка дней (CalendarBase) над панелью задач (PanelCalendar) по календарям cd.
    /// </summary>
    public class Calendar : CalendarContainer
    {
        /// <summary>Календари, задачи которых показывает планировщик.</summary>
        public static List<CalendarData> cd = new List<CalendarData>();

        private CalendarControl model;
        private CalendarBase ruler;
        private PanelCalendar panel;

        public Calendar()
        {
            model = new CalendarControl();
            ruler = new CalendarBase();
            ruler.SetModel(model);
            ruler.Dock = DockStyle.Top;
            ruler.Height = 20;
            ruler.CalendarDoubleClick += new EventHandler(Ruler_CalendarDoubleClick);
            panel = new PanelCalendar();
            panel.Calendar = this;
            panel.SetParent(this);
            panel.Dock = DockStyle.Fill;
            Controls.Add(panel);
            Controls.Add(ruler);
        }

        public List<CalendarData> CalendarData
        {
            get { return cd; }
        }

        public CalendarStyle Style
        {
            get { return panel.Style; }
            set
            {
                model.calendarStyle = value;
                ruler.CalendarStyle = value;
                panel.Style = value;
            }
        }

        public DateTime Date
        {
            get { return panel.Date; }
            set
            {
                model.Today = value;
                ruler.ForceUpdate(false);
                panel.Date = value;
            }
        }

        public override void AreaResized(int width)
        {
            ruler.SetWidth(width);
        }

        /// <summary>Перечитывает задачи календарей и перерисовывает панель.</summary>
        public void UpdateCalendar()
        {
            panel.UpdateCalendar(true);
        }

        /// <summary>Сообщает владельцу, что задачи изменены.</summary>
        public void NotifyEvent()
        {
            if (CalendarChanged != null)
                CalendarChanged(this, EventArgs.Empty);
        }

        /// <summary>Открывает ссылку задачи (LinkName/LinkValue) у владельца.</summary>
        public void SetAddon(CalendarTask task)
        {
            if (AddonClick != null)
                AddonClick(task);
        }

        /// <summary>Задачи, выбранные в списке всех задач (CalendarAllTasks).</summary>
        public List<CalendarTask> CurrentSelect = new List<CalendarTask>();

        /// <summary>Задачи показываемых календарей, которые идут в промежутке от from до to.</summary>
        public List<CalendarTask> GetTasks(DateTime from, DateTime to)
        {
            List<CalendarTask> tasks = new List<CalendarTask>();
            foreach (CalendarData data in cd)
                if (data.Visible)
                    tasks.AddRange(data.DataList.FindAll(task => task.DateStart <= to && task.DateEnd >= from));
            return tasks;
        }

        public void DeleteTask(CalendarTask task)
        {
            foreach (CalendarData data in cd)
                data.DataList.Remove(task);
        }

        private void Ruler_CalendarDoubleClick(object sender, EventArgs e)
        {
            Style = model.calendarStyle;
            Date = model.Today;
        }

        public event EventHandler CalendarChanged;
        public event Action<CalendarTask> AddonClick;
    }
}
