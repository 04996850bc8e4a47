/*
 * Draws a calendar header strip that shows either a week or day grid of date columns or a single
 * centered date, and lets a double-click on a week column switch to that day. Every draw goes into
 * an off-screen bitmap sized to the client area, and that bitmap is then copied to the window.
 * ForceUpdate first recomputes the visible date range from the model's Today, style and week
 * settings, then redraws. SetModel must supply the model before the grid or dates can be drawn,
 * and SetWidth sets the width the column ruler spans.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Torbetra.Windows.Forms
{
    internal class CalendarBase : Control
    {
        /// <summary>
        /// Only stores the model and does not redraw; a ForceUpdate or SetWidth call is needed
        /// before its dates appear.
        /// </summary>
        public void SetModel(CalendarControl cc)
        {
            this.m_cc = cc;
            
        }

        /// <summary>
        /// This width, not ClientRectangle, sets the right edge of the column ruler. It redraws
        /// without recomputing the date range.
        /// </summary>
        public void SetWidth(int width)
        {
            this.m_iWidth = width;
            InitControl();
        }

        /// <summary>
        /// Off-screen image holding the last full drawing; Paint and Show only copy it to the
        /// window.
        /// </summary>
        private Bitmap m_bmp;
        /// <summary>
        /// m_dtEnd is the last second of the range, one second before the day after the last shown
        /// day.
        /// </summary>
        private DateTime m_dtStart, m_dtEnd;
        private uint m_iFirstDayOfWeek;
        private int m_iWeekCount = 7;
        private CalendarControl m_cc;
        private CalendarStyle m_calendarStyle;
        private int m_iWidth = 0;
        /// <summary>
        /// X positions of the column borders; entry 0 is the left edge of the first column and
        /// entry n is the right edge of the last. Eight entries allow at most seven columns.
        /// </summary>
        private int[] m_ruler = new int[8];
        private string m_sTextWeek = "";
        private string m_sTextMonth = "";
        private string m_sTextDay = "";//年月日
        private string m_sTextFull = "";

        /// <summary>
        /// Shared pen and brush whose colors are changed before each use, so each drawing step sets
        /// the color it needs.
        /// </summary>
        private Pen pn;
        private SolidBrush sb;
        private EventHandler CalenderDoubleClick;
        /// <summary>
        /// 构造
        /// </summary>
        internal CalendarBase()
            : base()
        {
            this.sb = new SolidBrush(Color.Empty);
            this.pn = new Pen(Color.Empty);
            this.Resize += new EventHandler(Control_Resize);
            this.Paint += new PaintEventHandler(Control_Paint);
            // Opaque and AllPaintingInWmPaint mean the background is not erased first, so the
            // bitmap must cover the whole client area. ResizeRedraw is off because Control_Resize
            // redraws instead.
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserMouse, true);
            this.SetStyle(ControlStyles.ResizeRedraw, false);
            this.SetStyle(ControlStyles.Opaque, true);
            this.MouseDown += new MouseEventHandler(CalendarBase_MouseDown);
            m_iWeekCount = 7;
            // A new DateTimeFormatInfo is culture-independent, so the first day starts as Sunday
            // (0).
            System.Globalization.DateTimeFormatInfo dtFInfo = new System.Globalization.DateTimeFormatInfo();
            m_iFirstDayOfWeek = (uint)dtFInfo.FirstDayOfWeek;
            m_calendarStyle = CalendarStyle.Week;

        }

        private void CalendarBase_MouseDown(object sender, MouseEventArgs e)
        {
            // Reacts only to a left double-click in week view; ruler entries i and i+1 bound the
            // column for the day m_dtStart + i.
            if (e.Button == MouseButtons.Left &&e.Clicks==2&& m_calendarStyle == CalendarStyle.Week)
            {
                for (int i = 0; i <= 6; i++)
                {
                    if (m_ruler[i] <= e.X && m_ruler[i + 1] >= e.X)
                    {
                        m_cc.Today = m_dtStart.AddDays(i);
                        // The property setter already redraws once in day view. The model's style
                        // is then synced, and ForceUpdate(true) recomputes the one-day range
                        // before listeners are told.
                        CalendarStyle=CalendarStyle.Day;
                        m_cc.calendarStyle =CalendarStyle.Day;
                        ForceUpdate(true);
                        OnCalendarDoubleClick();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing for an empty client area, and replaces the bitmap only when its size no
        /// longer matches. The bitmap is cleared to white before each draw, and both Week and Day
        /// styles go through DrawGrid.
        /// </summary>
        private void InitControl()
        {
            if (ClientRectangle.Width < 1 || ClientRectangle.Height < 1)
                return;

            if (m_bmp == null || m_bmp.Height != ClientRectangle.Height || m_bmp.Width != ClientRectangle.Width)
            {
                if (m_bmp != null)
                    m_bmp.Dispose();
                m_bmp = new Bitmap(ClientRectangle.Width, ClientRectangle.Height);
            }
            Graphics g = Graphics.FromImage(m_bmp);
            g.Clear(Color.White);
            if (m_calendarStyle == CalendarStyle.Month)
            {
                DrawMonth(g);
            }
            else
            {
                DrawGrid(g);
            }
            g.Dispose();
            Show();
        }
        /// <summary>
        /// 显示到屏幕
        /// </summary>
        private void Show()
        {
            // A missing or wrongly sized bitmap is rebuilt by InitControl, which calls Show again
            // once drawing is done.
            if (m_bmp == null || m_bmp.Height != ClientRectangle.Height || m_bmp.Width != ClientRectangle.Width)
            {
                InitControl();
                return;
            }
            if (ClientRectangle.Width < 1 || ClientRectangle.Height < 1)
                return;

            IntPtr hDC = IntPtr.Zero;

            // Reading Handle creates the window handle if it does not exist yet, so the bitmap can
            // be copied to the screen at once without waiting for Paint.
            hDC = Handle;

            Graphics g = Graphics.FromHwnd(hDC);
            g.DrawImage(m_bmp, 0, 0);
            g.Dispose();
        }

        private void Control_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawImage(m_bmp, 0, 0);
        }

        private void Control_Resize(object sender, EventArgs e)
        {
            InitControl();
        }


        /// <summary>
        /// Fills the rectangle one row at a time with a vertical gradient from color1 on the top
        /// row to color2 on the bottom. For example, with height 10, red 208 to 104, row 3 gets 104
        /// + 6*104/9 = 173. The formula divides by height - 1, so it needs a height of at least 2.
        /// </summary>
        private void DrawBlur(Graphics g_, Rectangle rect1, Color color1, Color color2)
        {
            int r, g, b;
            for (int i = 0; i < rect1.Height; i++)
            {
                r = color2.R + (rect1.Height - 1 - i) * (color1.R - color2.R) / (rect1.Height - 1);
                g = color2.G + (rect1.Height - 1 - i) * (color1.G - color2.G) / (rect1.Height - 1);
                b = color2.B + (rect1.Height - 1 - i) * (color1.B - color2.B) / (rect1.Height - 1);
                pn.Color = Color.FromArgb(255, r, g, b);


                g_.DrawLine(pn, rect1.Left, rect1.Top + i, rect1.Right - 1, rect1.Top + i);
            }
        }

        /// <summary>
        /// Measures drawn text width by rendering it in the current brush color on a white bitmap
        /// wider than the limit. Columns are scanned from the right, two at a time, sampling every
        /// third row, until a non-white pixel is found.
        /// </summary>
        private int GetStringLength(Font font1, string text, int width)
        {
            int len = width + font1.Height * 2;
            Bitmap bitmap1 = new Bitmap(len, font1.Height);
            Graphics g_ = Graphics.FromImage(bitmap1);
            g_.Clear(Color.White);
            g_.DrawString(text, font1, sb, 0, 0);
            int i = len - 1;
            for (bool bFind = false; i > 0 && !bFind; i = i - 2)
            {
                for (int j = 1; j < font1.Height; j = j + 3)
                {
                    Color c_ = bitmap1.GetPixel(i, j);
                    if (c_.R != 255)
                    {
                        bFind = true;
                        break;
                    }
                }
            }
            g_.Dispose();
            bitmap1.Dispose();
            // The loop steps i down by 2 once more before it exits, so the result lies two pixels
            // left of the column where ink was found. It is 0 or less when nothing was drawn.
            return i;
        }

        /// <summary>
        /// Levels 1 to 3 and the default use the m_sText format fields; any level above 3 gets the
        /// full format.
        /// </summary>
        private string GetDateString(DateTime dt, int type)
        {
            switch (type)
            {
                case 0:
                    return dt.ToString(FormatCore.GetDateTimeCode(""));
                case 1:
                    return dt.ToString(m_sTextWeek);
                case 2:
                    return dt.ToString(m_sTextMonth);
                case 3:
                    return dt.ToString(m_sTextDay);
                default:
                    return dt.ToString(m_sTextFull);
            }

        }

        /// <summary>
        /// Starts at level max and steps down one level at a time until the rendered text fits
        /// within width. Returns 0 when max is not positive or no level fits.
        /// </summary>
        private int GetBestDateString(DateTime dt, int width, Font font1, int max)
        {
            if (max <= 0)
                return 0;
            int formatWidth = max;
            string s = GetDateString(dt, max);

            while (GetStringLength(font1, s, width) > width)
            {
                formatWidth--;
                s = GetDateString(dt, formatWidth);
                if (formatWidth <= 0)
                {
                    return 0;
                }
            }
            return formatWidth;
        }

        /// <summary>
        /// 画周显示界面
        /// </summary>
        /// <param name="g"></param>
        private void DrawWeek(Graphics g)
        {
            // The font family name comes from FormatCore.GetDateTimeCode, the same call that
            // supplies the date format.
            Font font1 = new Font(FormatCore.GetDateTimeCode(""), 8, FontStyle.Bold);
            StringFormat strFormat = new StringFormat();
            strFormat.Alignment = StringAlignment.Center;
            sb.Color = Color.FromArgb(255, 0, 0, 0);
            //左上角显示年份
            g.DrawString(m_cc.Today.Year.ToString(), font1, sb, this.m_ruler[0] / 2, (20 - font1.Height) / 2, strFormat);

            //计算本周日期格式
            DateTime ddt = m_dtStart;
            int i = 0;
            int fm = 4;
            // fm carries over from each day to the next, so the levels only shrink and end at the
            // one that fits every column so far. Each day's width is the column width minus 10.
            while (ddt < m_dtEnd)
            {
                fm = GetBestDateString(ddt, m_ruler[i + 1] - (m_ruler[i] + 10), font1, fm);
                ddt = ddt.AddDays(1);
                i++;
            }

            //显示今天背景色
            ddt = m_dtStart;
            i = 0;
            Rectangle rect1;
            while (ddt < m_dtEnd)
            {
                // Today is matched by comparing both dates as formatted strings, so the match is
                // only as precise as that format.
                if (ddt.ToString(FormatCore.GetDateTimeCode("")) == DateTime.Now.ToString(FormatCore.GetDateTimeCode("")))
                {
                    // The highlight is two gradient strips (rows 0–9 and 9–17), a border at y 19
                    // and on the right edge, and a body fill from y 20 that stops above the
                    // 4-pixel bottom band.
                    rect1 = new Rectangle(m_ruler[i] + 1, 0, m_ruler[i + 1] - m_ruler[i] - 1, 10);
                    DrawBlur(g, rect1, Color.FromArgb(255, 208, 226, 245), Color.FromArgb(255, 104, 169, 234));

                    rect1 = new Rectangle(m_ruler[i] + 1, 9, m_ruler[i + 1] - m_ruler[i] - 1, 9);
                    DrawBlur(g, rect1, Color.FromArgb(255, 104, 169, 234), Color.FromArgb(255, 187, 252, 255));

                    pn.Color = Color.FromArgb(255, 102, 147, 192);
                    g.DrawLine(pn, m_ruler[i] + 1, 19, m_ruler[i + 1], 19);
                    g.DrawLine(pn, m_ruler[i + 1], 0, m_ruler[i + 1], 19);

                    sb.Color = Color.FromArgb(255, 236, 243, 252);
                    g.FillRectangle(sb, m_ruler[i] + 1, 20, m_ruler[i + 1] - m_ruler[i] - 1, ClientRectangle.Height - 21 - 4);
                    // Resets the brush to black because the fill above left it light blue for the
                    // date text.
                    sb.Color = Color.FromArgb(255, 0, 0, 0);
                }
                g.DrawString(ddt.ToString(FormatCore.GetDateTimeCode("")), font1, sb, (m_ruler[i] + m_ruler[i + 1]) / 2, (20 - font1.Height) / 2, strFormat);
                i++;
                ddt = ddt.AddDays(1);
            }
            font1.Dispose();
        }
        /// <summary>
        /// 画日月显示界面
        /// </summary>
        /// <param name="g"></param>
        private void DrawGrid(Graphics g)
        {
            // Without a model, nothing is drawn and the bitmap stays white.
            if (this.m_cc == null)
                return;
            int x, count;
            if (m_calendarStyle == CalendarStyle.Day)
                count = 1;
            else
                count = m_iWeekCount;
            // Worked example: with width 741 and seven days, entry 7 is 740 and entry i is 700*i/7
            // + 40, giving 140, 240, … 640. In Day view count is 1, so only entries 0 and 1 are
            // set.
            m_ruler[0] = 40;
            m_ruler[count] = m_iWidth - 1;
            for (int i = 1; i < count; i++)//竖线
            {
                m_ruler[i] = (m_ruler[m_iWeekCount] - 40) * i / m_iWeekCount + 40;
            }

            //阴影线
            for (int i = 1; i <= 10; i++)
            {
                // Shades rows 1–10 and their mirror rows 17–8 from 252 down to 225. Rows 8–10 are
                // drawn twice and keep the darker later value, so the header darkens toward its
                // middle.
                x = 255 - i * 3;
                pn.Color = Color.FromArgb(255, x, x, x);
                g.DrawLine(pn, 0, i, ClientRectangle.Width, i);
                g.DrawLine(pn, 0, 14 - i + 4, ClientRectangle.Width, 14 - i + 4);
            }

            //顶端横线
            pn.Color = Color.FromArgb(255, 234, 234, 234);
            g.DrawLine(pn, 0, 11, ClientRectangle.Width, 11);
            //竖线
            pn.Color = Color.FromArgb(255, 203, 203, 203);
            for (int i = 0; i <= count; i++)
            {
                g.DrawLine(pn, m_ruler[i], 0, m_ruler[i], ClientRectangle.Height - 6);
            }
            //底端横线
            pn.Color = Color.FromArgb(255, 203, 203, 203);
            g.DrawLine(pn, 0, 19, ClientRectangle.Width, 19);
            //6e6e6e
            pn.Color = Color.FromArgb(255, 110, 110, 110);
            // Outlines a 4-pixel band at the bottom edge; rows between its two dark lines are
            // filled light gray.
            g.DrawLine(pn, 0, ClientRectangle.Height - 1, ClientRectangle.Width, ClientRectangle.Height - 1);
            g.DrawLine(pn, 0, ClientRectangle.Height - 5, ClientRectangle.Width, ClientRectangle.Height - 5);
            pn.Color = Color.FromArgb(255, 206, 206, 206);
            for (int i = 2; i <= 4; i++)
            {
                g.DrawLine(pn, 0, ClientRectangle.Height - i, ClientRectangle.Width, ClientRectangle.Height - i);
            }
            // Headers are drawn last so they sit on top of the grid lines and shading.
            DrawWeek(g);
        }

        /// <summary>
        /// 画日期界面
        /// </summary>
        /// <param name="g"></param>
        private void DrawMonth(Graphics g)
        {
            // Month style shows only the model's Today, centered in a 16-pixel header.
            Font font1 = new Font(FormatCore.GetDateTimeCode(""), 8, FontStyle.Bold);
            StringFormat strFormat = new StringFormat();
            strFormat.Alignment = StringAlignment.Center;
            sb.Color = Color.FromArgb(255, 0, 0, 0);
            //顶端居中显示日期
            g.DrawString(m_cc.Today.ToString(FormatCore.GetDateTimeCode("")), font1, sb, ClientRectangle.Width / 2, (16 - font1.Height) / 2, strFormat);
            font1.Dispose();
        }

        /// <summary>
        /// 强制更新界面
        /// </summary>
        public void ForceUpdate(bool forceUpdate)
        {
            ResetDate(forceUpdate);
            InitControl();
        }
        /// <summary>
        /// Week style walks back from Today for up to six days to the configured first day, or to
        /// Monday when five days are shown. For example, a Wednesday with Sunday first gives i = 3.
        /// If no day matches, the start stays six days back. The time of day of Today is kept in
        /// both ends.
        /// </summary>
        private void ResetDate(bool forceUpdate)
        {
            if (this.m_cc == null)
                return;
            DateTime dtStart, dtEnd;
            int i;
            switch (m_calendarStyle)
            {
                case CalendarStyle.Week:
                    DateTime d = m_cc.Today;
                    dtStart = d.AddDays(0);
                    for (i = 0; i < 7; i++)
                    {
                        DateTime dtimeTmp = this.m_cc.Today;
                        dtStart = dtimeTmp.AddDays(-i);
                        if (m_iWeekCount == 5)
                        {
                            if (dtStart.DayOfWeek == DayOfWeek.Monday)
                                break;
                        }
                        else
                        {
                            if ((uint)dtStart.DayOfWeek == m_iFirstDayOfWeek)
                                break;
                        }
                    }
                    dtEnd = dtStart.AddDays(m_iWeekCount - 1);
                    break;
                default:
                    dtStart = dtEnd = m_cc.Today;
                    break;
            }
            // Moves the end to one second before the day after the last shown day, so DrawWeek's
            // `ddt < m_dtEnd` loop runs exactly once per shown day.
            dtEnd = dtEnd.AddDays(1);
            dtEnd = dtEnd.AddSeconds(-1);
            // Stored fields and the change notice are updated only when the range moved, unless
            // forced.
            if (forceUpdate || dtEnd != this.m_dtEnd || dtStart != this.m_dtStart)
            {
                this.m_dtStart = dtStart;
                this.m_dtEnd = dtEnd;
                OnStartEndChanged();
            }
        }

        /// <summary>
        /// 设置首日
        /// <remarks>
        /// 0 => 周日为开始
        /// 1 => 周一为开始
        /// </remarks>
        /// </summary>
        public uint FirstDayofWeek
        {
            // The value is compared with the cast DayOfWeek, so 0 to 6 map Sunday to Saturday.
            // Each setter recomputes the range and redraws at once.
            set
            {
                this.m_iFirstDayOfWeek = value;
                ForceUpdate(false);
            }
            get
            {
                return this.m_iFirstDayOfWeek;
            }
        }
        /// <summary>
        /// 每周天数
        /// </summary>
        public int WeekCount
        {
            // Five days switches the week start to Monday. Values above seven exceed the
            // eight-entry ruler.
            set
            {
                this.m_iWeekCount = value;
                ForceUpdate(false);
            }
            get
            {
                return this.m_iWeekCount;
            }
        }
        /// <summary>
        /// 设置日历类型
        /// </summary>
        public CalendarStyle CalendarStyle
        {
            set
            {
                this.m_calendarStyle = value;
                ForceUpdate(false);
            }
            get
            {
                return this.m_calendarStyle;
            }
        }
        private void OnStartEndChanged()
        {
            DrawLayout();
        }

        private void DrawLayout()
        {

        }

        protected virtual void OnCalendarDoubleClick()
        {
            if (this.CalenderDoubleClick != null)
            {
                this.CalenderDoubleClick(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Custom accessors store handlers in the private delegate field that OnCalendarDoubleClick
        /// invokes.
        /// </summary>
        public event EventHandler CalendarDoubleClick
        {
            add
            {
                CalenderDoubleClick += value;

            }
            remove
            {
                CalenderDoubleClick -= value;
            }
        }
    }
}
