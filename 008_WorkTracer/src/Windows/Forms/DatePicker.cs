/*
 * Builds a compact date entry from a text box for the day, a label showing the abbreviated month
 * name, a text box for the four-digit year and a button that drops down a CalendarForm. Every
 * input feeds one DateTime held in m_datValue through the private Value property. The TextChanged
 * handlers parse and clamp the typed day and year, the month label opens a context menu of the
 * twelve month names, and the calendar's OpenDay callback replaces the whole date. The constructor
 * must build the controls first, then the month names, then the menu made from those names; the
 * Load handler then copies Value into the displayed fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
	#region Class DatePicker

	/// <summary>
	/// Modified DateTimePicker control
	/// </summary>
	[ToolboxBitmap(typeof(DateTimePicker))]
    public class DatePicker : System.Windows.Forms.UserControl
	{
		#region · Private Member ·

        // Month names
        private string[] m_sMonthNames;
        /// <summary>컨트롤을 담는 패널</summary>
        private Panel m_pnlDate;
        /// <summary>날짜를 표시하는 영역, day</summary>
		private TextBox m_txtDay;
		/// <summary>날짜를 표시하는 영역, ampm</summary>
        private Label m_lblAmPm;
        /// <summary>카렌다 폼을 띄울 수 있는 버튼.</summary>
        private PictureBox m_UpButton;
		private System.ComponentModel.Container components = null;
        /// <summary>월을 표시하는 영역</summary>
        private Label m_lblYear;
        /// <summary>연도 입력 란.</summary>
        private TextBox m_txtMonth;
        /// <summary>월 설정을 위해 사용될 context menu</summary>
        private ContextMenu m_media;
        /// <summary>버튼 이미지.</summary>
        private Image m_up = Tools.getImage("up.gif");
        /// <summary>버튼 이미지.</summary>
        private Image m_Hoverup = Tools.getImage("up_pressed.gif");
        /// <summary>버튼 이미지.</summary>
        private Image m_Downup = Tools.getImage("up_active.gif");
        /// <summary>설정되는 날짜 값.</summary>
        private DateTime m_datValue = DateTime.Now;
		/// <summary>
		/// One-pixel gray label placed at the same x as the calendar button, so it sits at the
		/// button's left edge as a divider.
		/// </summary>
		private Label label1;
        /// <summary>
        /// Created on the first button click and reused by later clicks; Dispose releases it.
        /// </summary>
        private CalendarForm calendarForm;
		// Property Accessors
        private DateTime Value
        {
            get
            {
                // Every handler reads the current date through here; m_datValue starts at
                // DateTime.Now, so an untouched control reports the moment it was constructed.
                return m_datValue;
            }
            set
            {
                // Setting only stores the date; the text boxes and labels are refreshed by the
                // handlers that call this setter, not here.
                m_datValue = value;
            }
        }
		#endregion

		#region · Constructor ·
		/// <summary>
		/// 생성자.
		/// </summary>
        public DatePicker()
		{
            // Must run first, because it creates the child controls that the later steps and the
            // image assignment below touch.
            Initialize();

            // Set month names
            m_sMonthNames = new string[12];
            // Index n maps to month n + 1, so m_sMonthNames[Value.Month - 1] is the lookup used
            // throughout the class.
            for (int n = 0; n < 12; n++)
            {
                // The "MMM" format gives the abbreviated month name in the current culture; year
                // 2000 and day 1 only make the date valid, e.g. n = 0 gives January, shown as
                // "Jan" under en-US.
                m_sMonthNames[n] = (new DateTime(2000, (n + 1), 1)).ToString("MMM");
            }
            // Runs after the loop because the menu items are created from m_sMonthNames; calling
            // it earlier would enumerate a null array.
            InitializeMyComponent();
            // Set up button as default
            m_UpButton.Image = m_up;
		}
        /// <summary>
        /// Setting m_txtDay.Text and m_txtMonth.Text here raises OnDayChanged and OnYearChanged,
        /// which re-parse these values and store the same date back into Value.
        /// </summary>
        private void DatePicker_Load(object sender, System.EventArgs e)
        {
            m_txtDay.Text = (Value.Day).ToString();
            m_txtMonth.Text = (Value.Year).ToString();
            string[] months = m_sMonthNames;
            string AmPm = null;
            // The AM/PM text depends on whether the UI culture name contains UITexts.KorLCID or
            // UITexts.KorLCID2; any other culture gets UITexts.LCIDdefaultAMPM.
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf(UITexts.KorLCID) >= 0 || System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf(UITexts.KorLCID2) >= 0)
            {
                AmPm = "오전";
            }
            else
            {
                AmPm = UITexts.LCIDdefaultAMPM;
            }
            // Month is 1-based, so subtracting 1 indexes the 0-based name array.
            m_lblYear.Text = months[Value.Month - 1];
            m_lblAmPm.Text = AmPm;
        }
		#endregion

		#region · Overrided Methods ·
		/// <summary>
		/// Releases the month menu and the calendar form together with the designer components;
		/// calendarForm is nulled so that no reference to the disposed form remains.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
                if (m_media != null)
                {
                    m_media.Dispose();
                }
                if (calendarForm != null)
                {
                    calendarForm.Dispose();
                }
                calendarForm = null;
			}
			base.Dispose(disposing);
		}
		#endregion

		#region · Component Designer Generated Code ·
		#region MyComponent Design Generated

		#region Init
        /// <summary>
        /// Lays out the children left to right inside a panel that fills the 150x20 control: the
        /// day box at x 0 (20 wide), the month label at 20 (64), the year box at 84 (26) and the
        /// AM/PM label at 110 (14), then the divider and the 21-pixel button, both at x 127. Layout
        /// stays suspended until all of these are set.
        /// </summary>
        private void Initialize()
		{
            m_pnlDate = new Panel();
			m_txtDay = new TextBox();
            m_UpButton = new PictureBox();
            m_lblAmPm = new Label();
            m_txtMonth = new TextBox();
			m_lblYear = new Label();
            label1 = new Label();
            m_pnlDate.SuspendLayout();
			SuspendLayout();
			// 
			// m_pnlDate
			// 
			this.m_pnlDate.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_pnlDate.Controls.Add(this.label1);
			this.m_pnlDate.Controls.Add(this.m_txtDay);
			this.m_pnlDate.Controls.Add(this.m_UpButton);
			this.m_pnlDate.Controls.Add(this.m_lblAmPm);
			this.m_pnlDate.Controls.Add(this.m_txtMonth);
			this.m_pnlDate.Controls.Add(this.m_lblYear);
            this.m_pnlDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pnlDate.ForeColor = System.Drawing.Color.Black;
            this.m_pnlDate.Location = new System.Drawing.Point(0, 0);
            this.m_pnlDate.Name = "m_pnlDate";
            this.m_pnlDate.Size = new System.Drawing.Size(150, 20);
            this.m_pnlDate.TabIndex = 0;
            // 
			// m_txtDay
            // 
			this.m_txtDay.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
			this.m_txtDay.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_txtDay.Location = new System.Drawing.Point(0, 2);
			// At most two digits, so OnDayChanged never sees a day above 99 before it clamps.
			this.m_txtDay.MaxLength = 2;
			this.m_txtDay.Name = "m_txtDay";
			this.m_txtDay.Size = new System.Drawing.Size(20, 13);
			this.m_txtDay.TabIndex = 0;
            // Placeholder only: TextChanged is wired on a later line, so setting it here does not
            // run OnDayChanged, and DatePicker_Load overwrites it from Value.
            this.m_txtDay.Text = "17";
            this.m_txtDay.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.m_txtDay.TextChanged += new System.EventHandler(this.OnDayChanged);
            // 
			// m_UpButton
			// 
			this.m_UpButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
			this.m_UpButton.BackColor = System.Drawing.Color.LightGray;
			this.m_UpButton.Location = new System.Drawing.Point(127, -2);
			this.m_UpButton.Name = "m_UpButton";
			this.m_UpButton.Size = new System.Drawing.Size(21, 21);
			this.m_UpButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.m_UpButton.TabIndex = 2;
            this.m_UpButton.TabStop = false;
            // Clicking the picture opens the calendar; mouse move and mouse leave swap between the
            // hover and normal images.
            this.m_UpButton.Click += new EventHandler(this.OnClickMonthButton);
			this.m_UpButton.MouseMove += new MouseEventHandler(this.m_UpButton_MouseMove);
            this.m_UpButton.MouseLeave += new EventHandler(this.m_UpButton_MouseLeave);
            // 
			// m_lblAmPm
			// 
			this.m_lblAmPm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
			this.m_lblAmPm.Location = new System.Drawing.Point(110, -1);
			this.m_lblAmPm.Name = "m_lblAmPm";
			this.m_lblAmPm.Size = new System.Drawing.Size(14, 20);
            this.m_lblAmPm.TabIndex = 1;
            this.m_lblAmPm.Text = "오전";
			this.m_lblAmPm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_txtMonth
			// 
            this.m_txtMonth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right));
			this.m_txtMonth.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_txtMonth.Location = new System.Drawing.Point(84, 2);
			// Allows up to 16 characters, so long numbers reach OnYearChanged; any that do not fit
			// an int are caught there and replaced with the current year.
			this.m_txtMonth.MaxLength = 16;
            this.m_txtMonth.Name = "m_txtMonth";
			this.m_txtMonth.Size = new System.Drawing.Size(26, 13);
            this.m_txtMonth.TabIndex = 0;
			this.m_txtMonth.Text = "";
			this.m_txtMonth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // This box holds the year and is validated by OnYearChanged.
            this.m_txtMonth.TextChanged += new System.EventHandler(this.OnYearChanged);
            // 
			// m_lblYear
			// 
			this.m_lblYear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
			this.m_lblYear.Location = new System.Drawing.Point(20, 2);
			this.m_lblYear.Name = "m_lblYear";
			this.m_lblYear.Size = new System.Drawing.Size(64, 13);
			this.m_lblYear.TabIndex = 3;
			this.m_lblYear.Text = "";
            this.m_lblYear.TextAlign = ContentAlignment.MiddleCenter;
			// The month-name label is clickable and opens the month menu.
			this.m_lblYear.Click += new System.EventHandler(this.OnClickLblYear);
            // 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.BackColor = System.Drawing.Color.Gray;
			this.label1.Location = new System.Drawing.Point(127, -2);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(1, 21);
			this.label1.TabIndex = 4;
            // 
            // DatePicker
			// 
            this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.m_pnlDate);
			this.Name = "DatePicker";
			this.Size = new System.Drawing.Size(150, 20);
            // Load fills the fields from Value once the control is loaded, after construction has
            // finished.
            Load += new System.EventHandler(DatePicker_Load);
            this.m_pnlDate.ResumeLayout(false);
			this.ResumeLayout(false);

        }
		#endregion
		#endregion

		#region · MonthCalendar Event Handlers ·
        // m_UpButton: show the calendar below the control
        private void OnClickMonthButton(object sender, System.EventArgs e)
        {
			// The drop-down is placed at the bottom-left of the client area, raised 2 pixels, and
			// then converted to screen coordinates because a top-level form's Location is in
			// screen space.
			Point showPoint;
			Rectangle screenBounds = ClientRectangle;
            showPoint = new Point(screenBounds.Left, screenBounds.Bottom - 2);
			showPoint = PointToScreen(showPoint);
			
			// Shows the pressed image while the calendar is open; OnCalendarVisibleChanged
			// restores the normal one.
			m_UpButton.Image = m_Downup;
			// The form is created once; later clicks only move it and show it again.
			if (this.calendarForm == null)
			{
                this.calendarForm = new CalendarForm(showPoint.X, showPoint.Y);
			}
			
            this.calendarForm.Location = showPoint;
            // Seeds the calendar with the current date before it is shown.
            this.calendarForm.GetMonthCalendar().SelectedDate = Value;
            // OpenDay delivers the picked year, month and day to monthCalendar1_DateSelected,
            // which rebuilds Value from them.
            this.calendarForm.GetMonthCalendar().OpenDay += new MonthCalendar.OpenDayHandler(this.monthCalendar1_DateSelected);
            this.calendarForm.VisibleChanged += new EventHandler(this.OnCalendarVisibleChanged);
            this.calendarForm.Show();
        }

        // Reset the button image when the calendar is hidden
        private void OnCalendarVisibleChanged(object sender, System.EventArgs e)
        {
            // Only hiding triggers the reset; showing keeps the pressed image set by the click.
            if (!this.calendarForm.Visible)
            {
                m_UpButton.Image = this.m_up;
            }
		}

		#endregion

		#region · TextBox Event Handlers ·
        // Day is displayed in TextBox
        private void OnDayChanged(object sender, System.EventArgs e)
        {
            int dayChanged;

            try
            {
                // Empty or non-numeric text throws here and falls back to 1, so clearing the box
                // makes it show 1 at once.
                dayChanged = Int32.Parse(m_txtDay.Text);
            }
            catch
            {
                // if value is bad, set to min value
                dayChanged = 1;
            }

            if (dayChanged < 1)
            {
                dayChanged = 1; // 1 is the min.
            }

            // The upper bound depends on the current year and month; e.g. in February 2023 a typed
            // 31 becomes 28.
            if (dayChanged > System.DateTime.DaysInMonth(Value.Year, Value.Month))
            {
                // try to change day to number of days in this Year/Month
                dayChanged = System.DateTime.DaysInMonth(Value.Year, Value.Month);
            }

            // Rewriting the text raises TextChanged again and re-enters this handler; the second
            // pass parses the clamped value, finds the text equal and stops, so this comparison is
            // what ends the recursion.
            if (m_txtDay.Text != dayChanged.ToString())
            {
                m_txtDay.Text = dayChanged.ToString();
            }

            // The day has been clamped to between 1 and the month's length, so it is valid for the
            // current year and month.
            Value = new DateTime(Value.Year, Value.Month, dayChanged);
        }

        // Year is displayed in TextBox
        private void OnYearChanged(object sender, System.EventArgs e)
        {
            // Shorter text is ignored, so partial typing such as "20" is not clamped to 1970
            // mid-entry; Value keeps its previous year until four characters are present.
            if (m_txtMonth.Text.Length < 4)
            {
                return;
            }
            int yearChanged;

            try
            {
                // Any parse failure, including a number beyond int range, falls back to the
                // current year.
                yearChanged = Int32.Parse(m_txtMonth.Text);
            }
            catch
            {
                // if value is bad, set to current year
                yearChanged = System.DateTime.Now.Year;
            }

            // The year is clamped to 1970 through 3000; e.g. "1950" becomes 1970 and "20245"
            // becomes 3000.
            if (yearChanged < 1970)
            {
                yearChanged = 1970;
            }
            if (yearChanged > 3000)
            {
                yearChanged = 3000; // no reason to go any higher!
            }

            // As with the day, the rewrite re-enters this handler once, and the now-equal text
            // stops it.
            if (m_txtMonth.Text != yearChanged.ToString())
            {
                m_txtMonth.Text = yearChanged.ToString();
            }

            Value = new DateTime(yearChanged, Value.Month, Value.Day);
        }

        // m_lblYear: show month selection menu
        private void OnClickLblYear(object sender, System.EventArgs e)
		{
			Point showPoint;
            Rectangle screenBounds = ClientRectangle;
            // ContextMenu.Show takes a point relative to the control, so unlike the calendar
            // button no screen conversion is done here.
            showPoint = new Point(screenBounds.Left, screenBounds.Bottom - 2);
            // check the current month only
            for (int n = 0; n < m_media.MenuItems.Count; n++)
            {
                m_media.MenuItems[n].Checked = false;
            }
            // Menu items follow the m_sMonthNames order, so the item at Month - 1 is the current
            // month and the only one left checked.
            m_media.MenuItems[Value.Month - 1].Checked = true;
			m_media.Show(this, showPoint);
        }

        // 월 메뉴에서 선택한 월로 변경
        private void OnClickYearOption(object sender, System.EventArgs e)
		{
			MenuItem selectedMI = sender as MenuItem;
            // Item indexes 0 to 11 map to months 1 to 12 because the menu was filled in
            // m_sMonthNames order.
            int nMonth = selectedMI.Index + 1;
			// Keeps the day inside the new month; e.g. from 31 January 2023, choosing February
			// gives min(31, 28) = 28.
			int nDate = Math.Min(Value.Day, DateTime.DaysInMonth(Value.Year, nMonth));
            Value = new DateTime(Value.Year, nMonth, nDate);
            
            m_lblYear.Text = m_sMonthNames[Value.Month-1];
        }

        // date picked in the calendar
        private void monthCalendar1_DateSelected(int nYear, int nMon, int nDay)
        {
            // Setting the two text boxes afterwards fires OnDayChanged and OnYearChanged, which
            // re-validate against the new Value and store the same date again.
            Value = new DateTime(nYear, nMon, nDay);
            m_txtDay.Text = Value.Day.ToString();
            m_txtMonth.Text = Value.Year.ToString();

            string[] months = m_sMonthNames;
            m_lblYear.Text = months[Value.Month-1];
        }
		#endregion

		#region · Other Event Handlers ·
		private void m_UpButton_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Checked before assigning so that repeated mouse moves do not reassign the image each
			// time.
			if (m_UpButton.Image != this.m_Hoverup) 
			{
				m_UpButton.Image = this.m_Hoverup;
			}
		}
		private void m_UpButton_MouseLeave(object sender, System.EventArgs e)
		{
            // Leaving keeps the pressed image while the button shows it, and otherwise restores
            // the normal image.
            if (m_UpButton.Image != this.m_up && m_UpButton.Image != this.m_Downup)
			{
				m_UpButton.Image = this.m_up;
            }
        }
		#endregion
        #endregion

		#region · Util Methods ·
        /// <summary>
		/// contents in month selection menu
        /// </summary>
        private void InitializeMyComponent()
        {
            //initialize menu
            string[] monthNames = m_sMonthNames;
            // One item per month name, each routed to OnClickYearOption, which works out the month
            // from the item's index.
            m_media = new ContextMenu();
            foreach (string menuText in monthNames)
            {
                m_media.MenuItems.Add(new MenuItem(menuText, null, new EventHandler(this.OnClickYearOption)));
            }
            // set contexmenu as default
            m_media.Theme = this.m_media.Theme;
        }

		#endregion
	}
#endregion
}
