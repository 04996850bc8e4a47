/*
 * Draws a vertical stack of month grids into an off-screen bitmap and copies that bitmap onto the
 * control's window, with three buttons sharing the top strip. A resize recomputes the seven column
 * positions and the button bounds. RendererStream then redraws every month from base_date downward
 * through DrawContent and DrawMonth, and hands the bitmap to RenderImage. The highlighted range
 * comes from UpdateDates, which reads Date, Style, DaysByWeek and FirstDayOfWeek; the setters of
 * the last three rerun it through UpdateCalendar. Clicks are hit-tested by GetMonthDataFromXY,
 * which repeats DrawMonth's layout arithmetic, so the two must change together.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Torbetra.Windows.Forms
{
    public class ModernCalendar : Control
    {
        #region Variables
        /// <summary>
        /// Cached image of the whole client area; RendererStream recreates it whenever its size
        /// differs from ClientRectangle, and both the Paint handler and RenderImage copy it to the
        /// screen.
        /// </summary>
        private Bitmap backBuffer;
        /// <summary>
        /// Shared drawing tools whose Color is overwritten by each drawing step; DrawDayBackground
        /// changes both, so code drawing text afterwards must set or restore the brush color.
        /// </summary>
        private Pen penRect;
        private SolidBrush brushRect;

        /// <summary>
        /// Compared with (int)DayOfWeek, where Sunday is 0 and Saturday is 6; it chooses the
        /// weekday shown in the leftmost column.
        /// </summary>
        private uint firstDayOfWeek;

        /// <summary>
        /// Month drawn at the top of the stack; the arrow handlers shift it by one month and
        /// MouseDown starts its hit test from it.
        /// </summary>
        private DateTime base_date = DateTime.Now;
        /// <summary>
        /// Inclusive range filled in by UpdateDates; DrawMonth shades every day that compares
        /// between the two.
        /// </summary>
        private DateTime visibleBeginDate = DateTime.Now;
        private DateTime visibleEndDate = DateTime.Now;
        private DateTime date;

        /// <summary>
        /// Horizontal anchor of each weekday column, set on resize: header letters are centred on
        /// it, day numbers end 7 pixels right of it, and day cells run from 11 left to 8 right of
        /// it.
        /// </summary>
        private int[] column_positions = new int[7];

        /// <summary>
        /// Height DrawContent proposes for the control; oldHeight holds the previous proposal so a
        /// change can raise SizeHeightChanged.
        /// </summary>
        private int visibleHeight;
        private int oldHeight;

        /// <summary>
        /// While true, DrawContent keeps a partly fitting last month on screen and snaps the
        /// proposed height to the nearer month boundary without raising SizeHeightChanged.
        /// </summary>
        private bool sizing = false;
        /// <summary>
        /// Number of months MouseDown hit-tests; DrawContent sets it to one less than the number of
        /// months it started drawing.
        /// </summary>
        private int monthsViewed;
        /// <summary>
        /// With 5, Week style starts the highlight on a Monday; any other value starts it on
        /// FirstDayOfWeek; either way it spans this many days.
        /// </summary>
        private int daysByWeek = 5;
        private MonthCalendarStyle style;

        private CalendarButton btnTitle;
        private CalendarButton btnToday;
        private CalendarButton btnLeft;
        #endregion
        #region InternalMethods
        /// <summary>
        /// Empties the submenus of the first three context menu items after a pick; the casts
        /// require at least three ToolStripMenuItem entries.
        /// </summary>
        private void ChangeButtonsVisibilty()
        {
            for (int i = 0; i < 3; i++)
            {
                ((ToolStripMenuItem)ContextMenuStrip.Items[i]).DropDownItems.Clear();
            }
        }

        private void YearsItem_Click(object sender, EventArgs e)
        {
            int year = (int)((ToolStripMenuItem)sender).Tag;
            // Clamps the day to the target year, e.g. 29 February moved to 2023 becomes 28
            // February; the time of day is kept.
            int day = Math.Min(this.Date.Day, DateTime.DaysInMonth(year, this.Date.Month));
            this.Date = new DateTime(year, this.Date.Month, day, this.Date.Hour, this.Date.Minute, this.Date.Second);
            this.OnDateChanged();

            this.ChangeButtonsVisibilty();
        }

        private void MonthsItem_Click(object sender, EventArgs e)
        {
            int month = (int)((ToolStripMenuItem)sender).Tag;
            // Same clamp for a month pick, e.g. 31 March with April chosen becomes 30 April.
            int day = Math.Min(this.Date.Day, DateTime.DaysInMonth(this.Date.Year, month));
            this.Date = new DateTime(this.Date.Year, month, day, this.Date.Hour, this.Date.Minute, this.Date.Second);
            this.OnDateChanged();

            this.ChangeButtonsVisibilty();
        }

        private void DaysItem_Click(object sender, EventArgs e)
        {
            // The day comes straight from the item's Tag and is not clamped to the month.
            this.Date = new DateTime(this.Date.Year, this.Date.Month, (int)((ToolStripMenuItem)sender).Tag, this.Date.Hour, this.Date.Minute, this.Date.Second);
            this.OnDateChanged();

            this.ChangeButtonsVisibilty();
        }

        private void BtnToday_LinkClicked(Object sender, EventArgs e)
        {
            // Only sets Date and raises DateChanged; the highlight is not recomputed and nothing
            // is redrawn here.
            this.Date = DateTime.Now;
            this.OnDateChanged();
        }

        private void MonthCalendar_Resize(object sender, EventArgs e)
        {
            // A zero-sized client area has no layout to compute.
            if ((this.ClientRectangle.Width == 0) || (this.ClientRectangle.Height == 0))
            {
                return;
            }

            // Fourteen pixels are held back and the rest split into sevenths; e.g. Width 214 gives
            // startpos 200 and columns 28, 57, 85, 114, 142, 171, 200.
            int startpos = this.ClientRectangle.Width - 14;

            for (int x = 0; x <= 6; x++)
            {
                this.column_positions[x] = (startpos * (x + 1)) / 7;
            }

            // Width 214 gives size 72 and twoThirds 142, so the title spans 0–72, btnLeft 72–142
            // and btnToday 142–214, each 17 pixels high.
            int size = (this.ClientRectangle.Width / 3) + 1;
            int twoThirds = (this.ClientRectangle.Width * 2) / 3;

            //Title Button
            this.btnTitle.SetBounds(0, 0, size, 17);

            this.btnLeft.SetBounds(size, 0, twoThirds - size, 17);

            //Today Button
            this.btnToday.SetBounds(twoThirds, 0, this.ClientRectangle.Width - twoThirds, 17);

            RendererStream();
        }

        private void MonthCalendar_Paint(object sender, PaintEventArgs e)
        {
            // Paints only the cached bitmap; content changes have to go through RendererStream
            // first.
            e.Graphics.DrawImage(this.backBuffer, 0, 0);
        }

        #endregion
        #region PublicMethods
        #region DataInvokers
        /// <summary>
        /// Hit-tests one month block whose title starts at y. On a hit it sets Date to that day,
        /// raises DateChanged and returns -1; otherwise it returns the block's height so the caller
        /// can step to the next month.
        /// </summary>
        int GetMonthDataFromXY(DateTime date, int y, int mouseX, int mouseY)
        {
            int top = y + 15;
            DateTime dt = date;

            int DOW;
            for (DOW = 0; DOW <= 6; DOW++)
            {
                if ((int)dt.AddDays(DOW).DayOfWeek == this.FirstDayOfWeek)
                {
                    break;
                }
            }

            // dt becomes day 1, and the loop below counts days from it to the first
            // FirstDayOfWeek.
            dt = dt.AddDays(-(dt.Day - 1));

            for (DOW = 0; DOW <= 6; DOW++)
            {
                if ((int)dt.AddDays(DOW).DayOfWeek == this.FirstDayOfWeek)
                {
                    break;
                }
            }

            // Turns that count into day 1's column: with Monday first and a month starting on
            // Wednesday the count is 5, and (14 - 5) % 7 = 2, the third column.
            DOW = 14 - DOW;
            DOW = DOW % 7;

            // Fifteen pixels for the title plus 19 for the weekday row put the first day row at y
            // + 34, as in DrawMonth.
            top += 19;
            int left;
            int right;
            while (true)
            {
                if (DOW == 0)
                {
                    left = 5;
                }
                else
                {
                    left = this.column_positions[DOW] - 11;
                }

                if (DOW == 6)
                {
                    right = this.ClientRectangle.Width - 5;
                }
                else
                {
                    right = this.column_positions[DOW] + 8;
                }

                // Each cell is 18 pixels high; the first and last columns reach to 5 pixels from
                // the edges.
                if ((top <= mouseY) && ((top + 18) >= mouseY) && (left <= mouseX) && (right >= mouseX))
                {
                    this.Date = dt;
                    this.OnDateChanged();

                    return -1;
                }
                dt = dt.AddDays(1);
                // Stops once adding a day rolls into the next month.
                if (dt.Day == 1) { break; }
                DOW++;
                if (DOW > 6)
                {
                    top += 18;
                    DOW = 0;
                }
            }
            // A five-row month ends with top = y + 34 + 4 × 18, so it returns 132; six rows return
            // 150.
            return top + 26 - y;
        }
        #endregion
        #region InvokationMethods
        private void MonthCalendar_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Starts at 23 like DrawContent, so hit boxes line up with the drawn months.
                int currentPos = 30 - 7;
                DateTime curDate = base_date;
                int iter = 0;

                int height = 0;
                while (iter < this.monthsViewed)
                {
                    iter++;
                    height = GetMonthDataFromXY(curDate, currentPos, e.X, e.Y);
                    // -1 means a day was hit and handled, so the scan stops.
                    if (height == -1) { return; }
                    currentPos += height;
                    curDate = curDate.AddMonths(1);
                }
            }
        }

        /// <summary>
        /// RendererStream and RenderImage call each other: RenderImage comes back here on a size
        /// mismatch, and this method resizes the buffer before calling RenderImage, so one round
        /// ends the exchange.
        /// </summary>
        private void RendererStream()
        {
            Graphics g;

            Rectangle rect;
            rect = this.ClientRectangle;

            if ((rect.Width < 1) || (rect.Height < 1))
            {
                return;
            }

            if ((backBuffer == null) || (backBuffer.Height != this.ClientRectangle.Height) || (backBuffer.Width != this.ClientRectangle.Width))
            {
                if (backBuffer != null)
                {
                    // The replaced bitmap is disposed before a new one is allocated, freeing its
                    // unmanaged memory.
                    backBuffer.Dispose();
                }

                backBuffer = new Bitmap(ClientRectangle.Width, ClientRectangle.Height);
            }

            g = Graphics.FromImage(backBuffer);
            g.Clear(Color.White);

            DrawContent(g);

            g.Dispose();

            RenderImage();
        }

        private void RenderImage()
        {
            if ((backBuffer == null) || (backBuffer.Height != ClientRectangle.Height) || (backBuffer.Width != ClientRectangle.Width))
            {
                RendererStream();
                return;
            }

            if ((ClientRectangle.Width < 1) || (ClientRectangle.Height < 1))
            {
                return;
            }

            IntPtr ptr;
            ptr = new IntPtr();
            ptr = Handle;
            // Draws directly on the window handle, so the new content shows without waiting for a
            // Paint message.
            Graphics g = Graphics.FromHwnd(ptr);

            g.DrawImage(backBuffer, 0, 0);
            g.Dispose();
        }
        #endregion
        #region PaintMethods

        /// <summary>
        /// Recomputes the highlighted range and redraws; the setters of FirstDayOfWeek, Style and
        /// DaysByWeek call it.
        /// </summary>
        public void UpdateCalendar()
        {
            UpdateDates();
            RendererStream();
        }

        private void UpdateDates()
        {
            DateTime date1, date2;
            switch (Style)
            {
                case MonthCalendarStyle.Week:
                    date1 = Date.AddDays(0);
                    for (int x = 0; x < 7; x++)
                    {
                        // Walks back from Date at most six days looking for the week's starting
                        // day.
                        date1 = Date.AddDays(-x);
                        if (daysByWeek == 5)
                        {
                            if (date1.DayOfWeek != DayOfWeek.Monday)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if ((uint)date1.DayOfWeek == firstDayOfWeek)
                            {
                                break;
                            }
                            continue;
                        }
                        break;
                    }
                    // A Thursday Date with 5 days gives Monday through Friday; if none of the
                    // seven days matched, date1 is left six days before Date.
                    date2 = date1.AddDays(daysByWeek - 1);
                    break;
                case MonthCalendarStyle.Month:
                    // For 10 February 2024: date1 is 1 February, AddMonths gives 1 March, and
                    // subtracting its day gives 29 February.
                    date1 = Date.AddDays(-(Date.Day - 1));
                    date2 = date1.AddMonths(1);
                    date2 = date2.AddDays(-date2.Day);
                    break;
                default:
                    // Any other style highlights only Date's own day.
                    date1 = date2 = this.Date;
                    break;
            }

            // Pushes the upper bound to one second short of a day past date2, so times later on
            // that last day still compare as inside.
            date2 = date2.AddDays(1).AddSeconds(-1);

            this.visibleBeginDate = date1;
            this.visibleEndDate = date2;
        }

        /// <summary>
        /// Fills a band over columns begin through end of the row at pos; column 0 and column 6 get
        /// stepped end caps of narrowing rectangles and lines. It overwrites the shared brush and
        /// pen colors.
        /// </summary>
        private void DrawDayBackground(Graphics g, int pos, int begin, int end, Color color)
        {
            brushRect.Color = color;
            penRect.Color = color;

            int x;
            if (begin == 0)
            {
                x = 10;
                g.FillRectangle(this.brushRect, 8, pos - 0, 2, 14);
                g.FillRectangle(this.brushRect, 6, pos + 1, 2, 12);
                g.DrawLine(this.penRect, 5, pos + 3, 5, pos + 10);
                g.DrawLine(this.penRect, 4, pos + 5, 4, pos + 8);
            }
            else
            {
                x = this.column_positions[begin] - 11;
            }

            int x2;
            if (end == 6)
            {
                x2 = this.ClientRectangle.Width - 10;
                g.FillRectangle(this.brushRect, this.ClientRectangle.Width - 10, pos - 0, 2, 14);
                g.FillRectangle(this.brushRect, this.ClientRectangle.Width - 8, pos + 1, 2, 12);
                g.DrawLine(this.penRect, this.ClientRectangle.Width - 6, pos + 3, this.ClientRectangle.Width - 6, pos + 10);
                g.DrawLine(this.penRect, this.ClientRectangle.Width - 5, pos + 5, this.ClientRectangle.Width - 5, pos + 8);

            }
            else
            {
                x2 = this.column_positions[end] + 8;
            }

            // The band is 16 pixels tall, starting one pixel above the row's text.
            g.FillRectangle(this.brushRect, (int)x, pos - 1, x2 - x, 16);
        }

        /// <summary>
        /// Draws one month block with its title at y and returns the height used;
        /// GetMonthDataFromXY must keep the same offsets.
        /// </summary>
        private int DrawMonth(Graphics g, DateTime date, int y)
        {
            int DOW;
            int top = y;
            DateTime dt = date;

            Font dayFont = new Font("Segoe UI Semibold", 8f, FontStyle.Bold);
            StringFormat stringformat = new StringFormat();
            stringformat.Alignment = StringAlignment.Center;

            //Title
            brushRect.Color = Color.FromArgb(255, 0, 0, 0);

            g.DrawString(dt.ToString("MMMM yyyy"), dayFont, brushRect, ClientRectangle.Width / 2, top, stringformat);

            //Find the first week of the month
            for (DOW = 0; DOW <= 6; DOW++)
            {
                // This offset makes header column i show the weekday DOW + i days after the passed
                // date, so the first header is FirstDayOfWeek.
                if ((int)dt.AddDays(DOW).DayOfWeek == this.FirstDayOfWeek)
                {
                    break;
                }
            }

            top += 15;

            //Draw the DOW
            for (int i = 0; i <= 6; i++)
            {
                // Shows the upper-cased first letter of the culture's full day name.
                g.DrawString(dt.AddDays(DOW + i).ToString("dddd").ToCharArray()[0].ToString().ToUpper(), dayFont, brushRect, (float)column_positions[i], top, stringformat);
            }
            dayFont.Dispose();
            dayFont = new Font("Segoe UI Semilight", 8f);

            // Day numbers are right-aligned so they end 7 pixels past their column anchor.
            stringformat.Alignment = StringAlignment.Far;

            dt = dt.AddDays(-(dt.Day - 1));

            for (DOW = 0; DOW <= 6; DOW++)
            {
                if ((int)dt.AddDays(DOW).DayOfWeek == this.FirstDayOfWeek)
                {
                    break;
                }
            }

            DOW = 14 - DOW;
            DOW = DOW % 7;

            top += 19;
            bool backdrawn = false;
            while (true)
            {
                // Each row's light grey backdrop is drawn once before its first day; the flag is
                // reset when the row wraps.
                if (!backdrawn)
                {
                    DrawDayBackground(g, top, 0, 6, Color.FromArgb(255, 230, 230, 230));
                    backdrawn = true;
                }

                if ((this.visibleBeginDate <= dt) && (this.visibleEndDate >= dt))
                {
                    // Days inside the highlight get a darker pill and white text.
                    DrawDayBackground(g, top, DOW, DOW, Color.FromArgb(255, 158, 158, 158));
                    brushRect.Color = Color.FromArgb(255, 255, 255, 255);
                }
                else
                {
                    brushRect.Color = Color.FromArgb(255, 0, 0, 0);
                }

                // Comparing the formatted day, month and year ignores the time of day.
                if (dt.ToString("dd-MM-yyyy") == DateTime.Now.ToString("dd-MM-yyyy"))
                {
                    // DrawDayBackground overwrites the brush color, so the text color chosen above
                    // is saved and restored; today's blue pill covers any highlight.
                    Color tmpColor = brushRect.Color;

                    DrawDayBackground(g, top, DOW, DOW, Color.FromArgb(255, 94, 163, 237));

                    brushRect.Color = tmpColor;
                }

                g.DrawString(dt.Day.ToString(), dayFont, brushRect, column_positions[DOW] + 7, top, stringformat);

                dt = dt.AddDays(1);

                if (dt.Day == 1) { break; }
                DOW++;
                if (DOW > 6)
                {
                    backdrawn = false;
                    top += 18;
                    DOW = 0;
                }
            }

            dayFont.Dispose();
            return top + 26 - y;
        }

        /// <summary>
        /// Draws months from base_date starting at y 23 until a start point passes the bottom edge,
        /// so the last one may be cut off, then computes the proposed height.
        /// </summary>
        private void DrawContent(Graphics g)
        {
            int currentPos = 30 - 7;
            int iter = 0;
            int cpo2 = 173;
            DateTime curDate = base_date;

            int height = 0;
            int last_height = 0;


            while (currentPos <= ClientRectangle.Height)
            {
                height++;
                iter = cpo2;
                // iter keeps the previous value and cpo2 the current one; after three months iter
                // is 305 and cpo2 is 437, both a 23-pixel start plus one 150-pixel block and 132
                // pixels for each later block.
                cpo2 = (((height - 1) * 132) + 150) + 23;
                    
                last_height = currentPos;
                currentPos += DrawMonth(g, curDate, currentPos);
                curDate = curDate.AddMonths(1);
            }

            // Outside sizing, the partly fitting last month is blanked out; last_height stays 0
            // only when Height is under 23 and nothing was drawn.
            if ((last_height != 0) && (!sizing))
            {
                brushRect.Color = Color.FromArgb(255, 255, 255, 255);
                g.FillRectangle(this.brushRect, 0, last_height, ClientRectangle.Width, ClientRectangle.Height - last_height);
            }
           
            oldHeight = visibleHeight;
            if (sizing)
            {
                // Snaps to whichever candidate height is nearer the current one.
                if (Math.Abs(ClientRectangle.Height - iter) < Math.Abs(ClientRectangle.Height - cpo2))
                    visibleHeight = iter;
                else
                    visibleHeight = cpo2;

            }
            else
            {
                visibleHeight = iter;
            }

            // The last month started may not fit, so it is left out of the count.
            MonthsViewed = height - 1;
            // Not raised while sizing; setting Sizing back to false re-renders and raises it then
            // if the height moved.
            if ((oldHeight != visibleHeight) && (!sizing))
            {
                OnSizeHeightChanged();
            }
        }
        #endregion
        #endregion
        #region Properties

        public int MonthsViewed
        {
            get { return monthsViewed; }
            set
            {
                // Zero or negative values become 1.
                if (value <= 0) monthsViewed = 1;
                else monthsViewed = value;
            }
        }

        private void BtnTitle_MouseDown(object sender, EventArgs e)
        {
            this.ContextMenuStrip.Show(Cursor.Position.X, Cursor.Position.Y);
        }

        private void BtnRight_LinkClicked(object sender, EventArgs e)
        {
            // AddMonths clamps the day, e.g. 31 January becomes 28 or 29 February; the event
            // carries the button as sender.
            this.Date = this.Date.AddMonths(1);
            this.base_date = this.base_date.AddMonths(1);
            if (this.DateChanged != null) { this.DateChanged(sender, EventArgs.Empty); }
            RendererStream();
        }

        private void BtnLeft_LinkClicked(object sender, EventArgs e)
        {
            this.Date = this.Date.AddMonths(-1);
            this.base_date = this.base_date.AddMonths(-1);
            if (this.DateChanged != null) { this.DateChanged(sender, EventArgs.Empty); }
            RendererStream();
        }
        /// <summary>
        /// Values outside 0 to 6 match no weekday in the search loops.
        /// </summary>
        public uint FirstDayOfWeek
        {
            get { return firstDayOfWeek; }
            set
            {
                firstDayOfWeek = value;
                UpdateCalendar();
            }
        }

        public int VisibleHeight
        {
            get { return visibleHeight; }
            set { visibleHeight = value; }
        }

        public DateTime Date
        {
            get { return date; }
            // A plain store with no event and no redraw; callers raise DateChanged and render
            // themselves.
            set { date = value; }
        }

        public int OldHeight
        {
            get { return oldHeight; }
            set { oldHeight = value; }
        }

        public bool Sizing
        {
            get { return this.sizing; }
            // Redraws at once, so the cut-off month and height snapping follow the new mode.
            set { this.sizing = value; RendererStream(); }
        }

        public MonthCalendarStyle Style
        {
            get { return style; }
            set
            {
                style = value;
                UpdateCalendar();
            }
        }

        public int DaysByWeek
        {
            get { return daysByWeek; }
            set { daysByWeek = value; this.UpdateCalendar(); }
        }

        #endregion
        #region Events
        protected virtual void OnDateChanged()
        {
            // Raised with the calendar as sender, only when there are subscribers.
            if (DateChanged != null)
            {
                DateChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnSizeHeightChanged()
        {
            // Raised by DrawContent when the proposed height changes outside sizing.
            if (this.SizeHeightChanged != null)
            {
                this.SizeHeightChanged(this, EventArgs.Empty);
            }
        }
        #endregion
        #region EventDefinitions
        public event EventHandler DateChanged;
        public event EventHandler SizeHeightChanged;
        #endregion
    }
}
