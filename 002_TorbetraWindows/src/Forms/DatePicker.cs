/*
 * Builds a date entry control from a day text box, a month label that opens a month menu, a year
 * text box and a calendar button that opens a MonthCalender popup. Every path writes to the single
 * SelectedDate property: typed day or year, a menu pick, or a calendar pick. Day and year text
 * handlers clamp input and write corrected text back, which re-raises TextChanged until the text
 * is stable. Writing a year or a month back into tbDay re-runs the day handler, so the day stays
 * valid for the new month. The months array must exist before InitMenu runs, because the menu
 * items are built from it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using Torbetra.Windows;

namespace Torbetra.Windows.Forms
{
	/// <summary>
	/// Description of DatePicker.
	/// </summary>
	[ToolboxBitmap(typeof(DateTimePicker))]
	public class DatePicker : UserControl
	{
        /// <summary>
        /// Holds the current value shared by all handlers; the text boxes and label mirror it but
        /// are only filled on Load.
        /// </summary>
        public DateTime SelectedDate { get; private set; } = DateTime.Now;
        
        private Image img_Normal = Resources.CalendarNormal;
        private Image img_Hover = Resources.CalendarHover;
        private Image img_Down = Resources.CalendarDown;

        /// <summary>
        /// Twelve localized month names; index 0 is January, matching both SelectedDate.Month - 1
        /// and the Index of each ctxMonth item.
        /// </summary>
        private string[] months;

        private Panel pnlMain;
        private TextBox tbDay;
        private Label lblDot;
        private PictureBox pctCalendar;
        private Container components;
        private Label lblMonth;
        private TextBox tbYear;
        private ContextMenu ctxMonth;
        private Label lblSeparator;
        /// <summary>
        /// Created lazily on the first calendar click and reused afterwards, so its event handlers
        /// are attached only once.
        /// </summary>
        private MonthCalender msMonthCalendar;
		
		public DatePicker()
		{
			InitializeComponent();
            
            months = new string[12];
            for (int i = 0; i < 12; i++)
                months[i] = (new DateTime(2000, i + 1, 1)).ToString("MMMM");
            
            // ctxMonth is built here rather than in InitializeComponent, so Dispose frees it
            // explicitly.
            InitMenu();
            
            pctCalendar.Image = img_Normal;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                if (ctxMonth != null)
                    ctxMonth.Dispose();

                if (msMonthCalendar != null)
                    msMonthCalendar.Dispose();

                msMonthCalendar = null;
            }

            base.Dispose(disposing);
        }

        #region Designer

        private void InitializeComponent()
        {
            this.pnlMain = new Panel();
            this.lblSeparator = new Label();
            this.tbDay = new TextBox();
            this.pctCalendar = new PictureBox();
            this.lblDot = new Label();
            this.tbYear = new TextBox();
            this.lblMonth = new Label();
            this.pnlMain.SuspendLayout();
            ((ISupportInitialize)this.pctCalendar).BeginInit();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.BorderStyle = BorderStyle.Fixed3D;
            this.pnlMain.Controls.Add(this.lblSeparator);
            this.pnlMain.Controls.Add(this.tbDay);
            this.pnlMain.Controls.Add(this.pctCalendar);
            this.pnlMain.Controls.Add(this.lblDot);
            this.pnlMain.Controls.Add(this.tbYear);
            this.pnlMain.Controls.Add(this.lblMonth);
            this.pnlMain.Dock = DockStyle.Fill;
            this.pnlMain.ForeColor = Color.Black;
            this.pnlMain.Location = new Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new Size(150, 20);
            this.pnlMain.TabIndex = 0;
            // 
            // lblSeparator
            // 
            this.lblSeparator.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.lblSeparator.BackColor = Color.Gray;
            this.lblSeparator.Location = new Point(127, -2);
            this.lblSeparator.Name = "lblSeparator";
            this.lblSeparator.Size = new Size(1, 21);
            this.lblSeparator.TabIndex = 4;
            // 
            // tbDay
            // 
            this.tbDay.Anchor = AnchorStyles.Left;
            this.tbDay.BackColor = Color.White;
            this.tbDay.BorderStyle = BorderStyle.None;
            this.tbDay.Location = new Point(0, 2);
            this.tbDay.MaxLength = 2;
            this.tbDay.Name = "tbDay";
            this.tbDay.Size = new Size(20, 13);
            this.tbDay.TabIndex = 0;
            this.tbDay.Text = "";
            this.tbDay.TextAlign = HorizontalAlignment.Center;
            this.tbDay.TextChanged += new EventHandler(this.tbDay_TextChanged);
            // 
            // pctCalendar
            // 
            this.pctCalendar.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.pctCalendar.BackColor = Color.LightGray;
            this.pctCalendar.Location = new Point(127, -2);
            this.pctCalendar.Name = "pctCalendar";
            this.pctCalendar.Size = new Size(21, 21);
            this.pctCalendar.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pctCalendar.TabIndex = 2;
            this.pctCalendar.TabStop = false;
            this.pctCalendar.MouseLeave += new EventHandler(this.pctCalendar_MouseLeave);
            this.pctCalendar.MouseMove += new MouseEventHandler(this.pctCalendar_MouseMove);
            this.pctCalendar.Click += new EventHandler(this.pctCalendar_Click);
            // 
            // lblDot
            // 
            this.lblDot.Anchor = AnchorStyles.Right;
            this.lblDot.Location = new Point(110, -1);
            this.lblDot.Name = "lblDot";
            this.lblDot.Size = new Size(18, 17);
            this.lblDot.TabIndex = 1;
            this.lblDot.Text = "г";
            this.lblDot.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // tbYear
            // 
            this.tbYear.Anchor = AnchorStyles.Right;
            this.tbYear.BackColor = Color.White;
            this.tbYear.BorderStyle = BorderStyle.None;
            this.tbYear.Location = new Point(84, 2);
            this.tbYear.MaxLength = 16;
            this.tbYear.Name = "tbYear";
            this.tbYear.Size = new Size(26, 13);
            this.tbYear.TabIndex = 0;
            this.tbYear.Text = "";
            this.tbYear.TextAlign = HorizontalAlignment.Right;
            this.tbYear.TextChanged += new EventHandler(this.tbYear_TextChanged);
            // 
            // lblMonth
            // 
            this.lblMonth.Anchor = AnchorStyles.None;
            this.lblMonth.Location = new Point(20, 2);
            this.lblMonth.Name = "lblMonth";
            this.lblMonth.Size = new Size(64, 13);
            this.lblMonth.TabIndex = 3;
            this.lblMonth.Text = "";
            this.lblMonth.TextAlign = ContentAlignment.MiddleCenter;
            this.lblMonth.Click += new EventHandler(this.lblMonth_Click);
            // 
            // DatePicker
            // 
            this.BackColor = Color.White;
            this.Controls.Add(this.pnlMain);
            this.Name = "DatePicker";
            this.Size = new Size(150, 20);
            this.Load += new EventHandler(this.DatePicker_Load);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            ((ISupportInitialize)this.pctCalendar).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
        
        #region Form Event Handlers

        /// <summary>
        /// Обработчик события Load.
        /// </summary>
        void DatePicker_Load(object sender, EventArgs e)
        {
            // Assigning the texts fires the TextChanged handlers, which re-check the values
            // against SelectedDate.
            tbDay.Text   = SelectedDate.Day.ToString();
            tbYear.Text  = SelectedDate.Year.ToString();
            var st       = months[SelectedDate.Month - 1];
            // The suffix is "г" when the UI culture name contains "ru" or "uk" (for example
            // "ru-RU"), otherwise ".". Month names, by contrast, come from CurrentCulture.
            string tbDot = Thread.CurrentThread.CurrentUICulture.Name.IndexOf("ru") >= 0 ||
                           Thread.CurrentThread.CurrentUICulture.Name.IndexOf("uk") >= 0 ? "г" : ".";
            
            lblMonth.Text = st;
            lblDot.Text   = tbDot;
        }

        #endregion

        #region Picture Events

        /// <summary>
        /// Обработчик для события наведения мыши на элемент. Меняет изображение
        /// элемента.
        /// </summary>
        void pctCalendar_MouseMove(object sender, MouseEventArgs e)
        {
            // MouseMove fires repeatedly, so the image is only swapped when it differs.
            if (pctCalendar.Image != img_Hover)
                pctCalendar.Image = img_Hover;
        }

        /// <summary>
        /// Обработчик для события ухода мыши с элемента. Меняет изображение
        /// элемента.
        /// </summary>
        void pctCalendar_MouseLeave(object sender, EventArgs e)
        {
            // While the calendar is open the image stays on the pressed one; it returns to normal
            // in msMonthCalendar_VisibleChanged.
            if (pctCalendar.Image != img_Normal && pctCalendar.Image != img_Down)
                pctCalendar.Image = img_Normal;
        }

        /// <summary>
        /// Обработчик события нажатия на элемент. Отображает Календарь.
        /// </summary>
        void pctCalendar_Click(object sender, EventArgs e)
        {
            pctCalendar.Image = img_Down;

            // Screen point at the control's bottom-left; the -2 lifts the popup slightly over the
            // bottom edge.
            Point p = this.PointToScreen(new Point(this.ClientRectangle.Left, this.ClientRectangle.Bottom - 2));
            
            if (msMonthCalendar == null)
            {
                msMonthCalendar = new MonthCalender(p.X, p.Y);
                // Выбор дня в календаре
                msMonthCalendar.monthCalendar.OpenDay += monthCalendar_OpenDay;
                // Событие закрывания календаря
                msMonthCalendar.VisibleChanged += msMonthCalendar_VisibleChanged;
            }

            // Set on every open because the control may have moved since the popup was created.
            msMonthCalendar.Location = p;
            
            // Вывод текущей даты на календарь
            msMonthCalendar.monthCalendar.SelectedDate = SelectedDate;
            
            msMonthCalendar.Show();
        }

        /// <summary>
        /// Обработчик события закрытия календаря. Меняет изображение календаря.
        /// </summary>
        void msMonthCalendar_VisibleChanged(object sender, EventArgs e)
        {
            if (!msMonthCalendar.Visible) {
                pctCalendar.Image = img_Normal;
            }
        }
        #endregion

        #region TextBox Events
        
        /// <summary>
        /// Обработчик события изменения даты.
        /// </summary>
        private void tbDay_TextChanged(object sender, EventArgs e)
        {
            int i;

            try
			{
                i = Int32.Parse(tbDay.Text);
            }
			catch
			{
                i = 1;
            }

            if (i < 1)
                i = 1;

            // Clamps to the length of the current month; for example "31" typed while February
            // 2023 is selected becomes 28.
            if (i > DateTime.DaysInMonth(SelectedDate.Year, SelectedDate.Month))
                i = DateTime.DaysInMonth(SelectedDate.Year, SelectedDate.Month);

            // The write-back re-enters this handler once; the text then matches and the recursion
            // stops. Empty or non-numeric text becomes "1".
            if (tbDay.Text != i.ToString())
                tbDay.Text = i.ToString();

            SelectedDate = new DateTime(SelectedDate.Year, SelectedDate.Month, i);
        }

		/// <summary>
        /// Обработчик события изменения года.
        /// </summary>
        private void tbYear_TextChanged(object sender, EventArgs e)
        {
            // Up to three characters count as partial typing and are left alone; "20" is not
            // clamped until a fourth digit arrives.
            if (tbYear.Text.Length < 4)
                return;

            int i;
            try
			{
				i = Int32.Parse(tbYear.Text);
			}
			catch
			{
				i = DateTime.Now.Year;
			}
            
			// Accepted years are 1970 to 3000; "1850" is rewritten as "1970", and unparsable text
			// falls back to the current year.
			if (i < 1970)
                i = 1970;

            if (i > 3000)
                i = 3000;

            if (tbYear.Text != i.ToString())
                tbYear.Text = i.ToString();

            // Keeps the day valid when the year changes; for example 29 February 2024 changed to
            // 2023 becomes 28 February.
            int day = Math.Min(SelectedDate.Day, DateTime.DaysInMonth(i, SelectedDate.Month));
            SelectedDate = new DateTime(i, SelectedDate.Month, day);
            tbDay.Text = day.ToString();
        }
        
        #endregion

        #region Navigate

        /// <summary>
        /// Обработчик события нажатия на элемент. Отображает всплывающее меню.
        /// </summary>
        private void lblMonth_Click(object sender, EventArgs e)
        {
            Point p = new Point(ClientRectangle.Left, ClientRectangle.Bottom - 2);
            
            for (int i = 0; i < ctxMonth.MenuItems.Count; i++) {
                ctxMonth.MenuItems[i].Checked = false;
            }

            // Checks the current month, relying on the items being in the same order as the months
            // array.
            ctxMonth.MenuItems[SelectedDate.Month - 1].Checked = true;

            // The point is relative to this control, as ContextMenu.Show expects, not to the
            // screen.
            ctxMonth.Show(this, p);
        }

        /// <summary>
        /// Обработчик события выбора месяца из меню.
        /// </summary>
        private void ctxMonth_Click(object sender, EventArgs e)
        {
            var item    = sender as MenuItem;
            // Index is the item's position in the menu, so month = Index + 1. The day is clamped:
            // 31 March moved to April becomes 30 April.
            int day = Math.Min(SelectedDate.Day, DateTime.DaysInMonth(SelectedDate.Year, item.Index + 1));
            SelectedDate = new DateTime(SelectedDate.Year, item.Index + 1, day);
            tbDay.Text = day.ToString();

            var months = this.months;

            lblMonth.Text = months[SelectedDate.Month - 1];
        }

        /// <summary>
        /// Обработчик события выбора числа из календаря.
        /// </summary>
        private void monthCalendar_OpenDay(int year, int i_month, int day)
        {
            // Выбор дня
            SelectedDate  = new DateTime(year, i_month, day);
            // SelectedDate is set before the texts, so the TextChanged handlers check against the
            // new month and year rather than the old ones.
            tbDay.Text    = SelectedDate.Day.ToString();
            tbYear.Text   = SelectedDate.Year.ToString();

            string[] months = this.months;

            lblMonth.Text = months[SelectedDate.Month - 1];
        }
        
        #endregion

        /// <summary>
        /// Метод инициализации всплывающего меню.
        /// </summary>
        private void InitMenu() 
        {
            string[] months = this.months;

            this.ctxMonth = new ContextMenu();
            
            foreach (var month in months) {
                // One item per month, with no image, all sharing ctxMonth_Click; inside this
                // namespace ContextMenu and MenuItem resolve to the Torbetra.Windows types.
                ctxMonth.MenuItems.Add(new Torbetra.Windows.MenuItem(month, null, new EventHandler(ctxMonth_Click)));
            }
            
            // Assigns the theme to itself to run the Theme setter, which applies the XP styling
            // with the menu's default colours.
            ctxMonth.Theme = ctxMonth.Theme;
        }
	}
}
