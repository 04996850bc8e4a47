using System;
using System.Drawing;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// The popup under a DatePicker: a borderless window holding a MonthCalendar, hidden again when a day
    /// is opened or the window loses the focus.
    /// </summary>
    internal class CalendarForm : Form
    {
        private readonly MonthCalendar monthCalendar = new MonthCalendar();

        public CalendarForm(int x, int y)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            Location = new Point(x, y);
            ClientSize = monthCalendar.Size;
            monthCalendar.Dock = DockStyle.Fill;
            monthCalendar.OpenDay += delegate { Hide(); };
            Controls.Add(monthCalendar);
        }

        public MonthCalendar GetMonthCalendar()
        {
            return monthCalendar;
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            Hide();
        }
    }
}
