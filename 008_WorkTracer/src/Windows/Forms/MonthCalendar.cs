/*
 * Draws a one-month calendar grid and lets the user move between months and years, pick a month
 * from a menu, and open or right-click a day. Each paint pass lays out, top to bottom, a header
 * with four navigation buttons, a weekday row, a six-row date grid and a today strip. That pass
 * also stores the hit rectangles for the buttons, the header and the date cells. The mouse
 * handlers test the pointer against those stored rectangles and keep the hover and pressed state
 * in shared fields. Month and year changes go through the DateModify event, which can cancel them,
 * before the control repaints.
 */
using System;
using System.Windows.Forms; 
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Threading;
using WorkTracer.Data;

namespace WorkTracer.Windows.Forms
{
	/// <summary>
	/// Display calendar of month and years with Headers also
	/// </summary>
	[ToolboxBitmap(typeof(System.Windows.Forms.MonthCalendar))]
	public partial class MonthCalendar : System.Windows.Forms.Control 
	{
		#region Theme 
		/// <summary>
		/// Only the value kept here is read, by PaintBorder, which chooses the outer border style
		/// from it.
		/// </summary>
		private ControlThemes _ControlTheme = ControlThemes.XP;
		/// <summary>
		///  Set the color theme of this control
		/// </summary>
		public ControlThemes Theme
		{
			get {return _ControlTheme;}
			set 
			{
				// A value that shares no bit with SupportedThemes is ignored. A combined value
				// passes this check but matches no case in PaintBorder, so no border is drawn for
				// it.
				if ((value & SupportedThemes) == 0)
					return;
				_ControlTheme = value;
				Refresh();
			}
		}

		/// <summary>
		///  Return currently supported themes
		/// </summary>
		public ControlThemes SupportedThemes
		{
			get
			{
				return (ControlThemes.Flat | ControlThemes.XP | ControlThemes.Standart);
			}
		}
		#endregion
		#region FirstColor SecondColor 
		private Color _FirstColor = Color.Empty;
		/// <summary>
		///  Set the FirstColor property. Defeault is Color.Empty
		///  If Color.Empty the the property returs Color.FromArgb(144, 160, 192);
		/// </summary>
		public Color FirstColor
		{
			get
			{
				// The default is stored on first read, so setting Color.Empty again gives the
				// default back on the next read.
				if (_FirstColor.IsEmpty)
					_FirstColor = Color.FromArgb(144, 160, 192);
				return _FirstColor;
			}
			set
			{
				_FirstColor = value;
				Refresh();
			}
		}
		private Color _SecondColor = Color.Empty;
		///<summary>
		///<para>
		///Gets or sets the <see cref="SecondColor"/> property. If set Color.Empty 
		///Color.DarkGray will be used as default color
		///</para>
		///</summary>
		public Color SecondColor
		{
			get
			{
				if (_SecondColor.IsEmpty)
					_SecondColor = Color.DarkGray;
				return _SecondColor;
			}
			set
			{
				_SecondColor = value;
				Refresh();
			}
		}
		#endregion
		#region SelectedDate
		/// <summary>
		/// This starts as the moment the control is built, time of day included. Only the day,
		/// month and year parts are compared when painting.
		/// </summary>
		private DateTime _SelectedDate = DateTime.Now;
		///<summary>
		///<para>
		///Gets or sets the <see cref="SelectedDate"/> property
		///</para>
		///</summary>
		public DateTime SelectedDate
		{
			get { return _SelectedDate; }
			set { _SelectedDate = value; }
		}
		#endregion
		#region Year Month
		private int _Year = -1;
		public int Year
		{
			get 
			{
				// The year is taken from SelectedDate on first read and then cached. Later changes
				// to SelectedDate do not move it unless it is set again.
				if (_Year <= 0)
					_Year = SelectedDate.Year;
				return _Year;
			}
			set 
			{
				// A year of 1970 or below, or above 3000, is replaced by the current year, not
				// clamped. For example, setting 1970 shows the current year.
				if (value <= 1970 || value > 3000)
					_Year = DateTime.Now.Year;
				else
 					_Year = value;
			}
		}
		private int _Month = -1;
		public int Month
		{
			get 
			{
				// Unlike Year, the fallback is not stored, so Month follows SelectedDate until it
				// is set explicitly.
				if (_Month <= 0)
					return SelectedDate.Month;
				return _Month;
			}
			set 
			{
				// An out-of-range month, such as 0 or 13, becomes the current month.
				if (value <= 0 || value > 12)
					_Month = DateTime.Now.Month;
				else
					_Month = value;
			}
		}
		#endregion
		#region Decl
		/// <summary>
		/// This is the optional picture drawn at the left of the header. Dispose does not release
		/// it.
		/// </summary>
		internal Image _Image = null;
		/// <summary>
		/// This is true while the left button is held over the marked cell. RenderHoverArea uses it
		/// to swap the bevel pens so the cell looks pressed instead of raised.
		/// </summary>
		private bool _blMouseDown;
		/// <summary>
		/// Row and column in _rctDates of the cell under the pointer, or -1 for both when no cell
		/// is marked.
		/// </summary>
		private int _KDbY = -1;
		private int _KDbM = -1;
		/// <summary>
		/// Six rows by eight columns of date-cell hit rectangles, rebuilt by PaintDates. Column 7
		/// is reset to an empty rectangle there and never filled, so it never contains a point.
		/// </summary>
		private Rectangle[,] _rctDates = new Rectangle[6, 8];
		/// <summary>
		/// The four button rectangles are set in PaintHeaderBackground. They stay empty until the
		/// header has been painted once.
		/// </summary>
		private Rectangle _bPreviousRect;
		private Rectangle _bNextRect;
		/// <summary>
		/// Hover flags for the previous-month, next-month, previous-year and next-year buttons.
		/// They choose the highlighted image when painting.
		/// </summary>
		private bool _bpl;
		private bool _bnl;
		private Rectangle _bPreviousYearRect;
		private Rectangle _bNextYearRect;
		private bool _bpyl;
		private bool _bnyl;
		/// <summary>
		/// The header area that opens the month menu when clicked. It starts at the left edge of
		/// the centred header text and is only as wide as the month name.
		/// </summary>
		private Rectangle _HeaderBounds;
		private ContextMenu _menu;
		private string[] _Months;
		/// <summary>
		/// Weekday labels, indexed 0 to 6 from Monday, as PaintDays draws them left to right.
		/// </summary>
		private string[] _TrDays = new string[] { "", "ᩯ᪠", "", "᪄᪠", "᩼᪠", "", "" };
		private string[] _EnDays = new string[] { "ᚰᛌ", "ᚪᛌ", "ᚱᛓ", "ᚴᛂ", "ᚱᛆ", "ᚣᛐ", "ᚰᛒ" };
		private const int _HeaderHeight = 24;
		private const int _WeekDayHeight = 16;
		#endregion
		#region Events
		public delegate void DayMenuHandler(int year, int month, int day);
		public event DayMenuHandler DayMenu;
		public delegate void OpenDayHandler(int year, int month, int day);
		public event OpenDayHandler OpenDay;
		/// <summary>
		/// Subscribers can set Cancel to true to veto a move to the given year and month.
		/// </summary>
		public delegate void DateModifyHandler(int year, int month, out bool Cancel);
		public event DateModifyHandler DateModify;

		private void OnOpenDay(int year, int month, int day)
		{
			// SelectedDate is updated before subscribers run, so they see the day that was opened.
			this.SelectedDate = new DateTime(year, month, day);
			if (OpenDay != null)
				OpenDay(year, month, day);
		}
		private void OnDayMenu(int year, int month, int day)
		{
			this.SelectedDate = new DateTime(year, month, day);
			if (DayMenu != null)
				DayMenu(year, month, day);
		}
		private void OnDateModify(int year, int month, out bool Cancel)
		{
			// Cancel is cleared first so it has a value when nobody has subscribed.
			Cancel = false;
			if (DateModify != null)
				DateModify(year, month, out Cancel);
		}
		#endregion
		#region Overrided
		public Image Image
		{
			get
			{
				return this._Image;
			}
			set
			{
				this._Image = value;
			}
		}
		/// <summary>
		/// This hides Control.DefaultSize with new instead of overriding it. Code that uses the
		/// control through the base type sees the base value, so the constructor applies 189 by 156
		/// itself.
		/// </summary>
		public new Size DefaultSize { get { return new Size(189, 156); } }
		#endregion
		#region Constructors
		public MonthCalendar()
		{
			this.Size = this.DefaultSize;
			this.InitializeEvents();
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			// Opaque together with AllPaintingInWmPaint means no background erase happens.
			// DrawControl must cover the whole client area on each paint.
			this.SetStyle(ControlStyles.Opaque, true);
			this.SetStyle(ControlStyles.UserPaint |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.DoubleBuffer, true);
			this._Months = new string[12];
			// Each month name comes from formatting the first day of that month in 2000. Only the
			// month part matters, so the year chosen does not affect the result.
			for (int Idx = 0;Idx < 12;Idx++)
			{
				this._Months[Idx] = new DateTime(2000, Idx + 1, 1).ToString("frm_fff");
			}
			this.Size = this.DefaultSize;
			this.InitializeMenu();
		}
		private void InitializeMenu()
		{
			string[] months = this._Months;
			this._menu = new ContextMenu();
			// Items are added in month order, so an item's Index plus one is its month number,
			// which _OnMonthSelected relies on.
			foreach (string Itr in months)
			{
				this._menu.MenuItems.Add(new MenuItem(Itr, null, new EventHandler(_OnMonthSelected )));
			}
		}
		#endregion
		#region Res
		/// <summary>
		/// These field initializers run before the constructor. A name that yields no resource
		/// stream leaves the field null.
		/// </summary>
		private Image _wprev = LoadResources("");
		private Image _wprevp = LoadResources("");
		private Image _wnext = LoadResources("");
		private Image _wnextp = LoadResources("");
		private Image _yprev = LoadResources("");
		private Image _yprevp = LoadResources("");
		private Image _ynext = LoadResources("");
		private Image _ynextp = LoadResources("");
		#region Dispose
		///<summary>
		///<para>
		///Clears out this control.
		///</para>
		///</summary>
		protected override void Dispose(bool disposing)
		{
			// Only the navigation images and the menu built here are disposed. The Image
			// property's picture is left alone.
			if (disposing)
			{
				if (_wprev != null)
					this._wprev.Dispose();
				if (_yprev != null)
					this._yprev.Dispose();
				if (_yprevp != null)
					this._yprevp.Dispose();
				if (_wprevp != null)
					this._wprevp.Dispose();
				if (_wnext != null)
					this._wnext.Dispose();
				if (_ynext != null)
					this._ynext.Dispose();
				if (_ynextp != null)
					this._ynextp.Dispose();
				if (_wnextp != null)
					this._wnextp.Dispose();
				if (this._menu != null)
					this._menu.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		#endregion
		#region Initilize events,variables
		private void InitializeEvents()
		{
			this.Text = "  ..   .";
			// The control handles its own mouse events. Pressing a button or right-clicking a day
			// acts on MouseDown, while opening a day acts on MouseUp.
			this.MouseDown += new MouseEventHandler(OnMouseDown);
			this.Click += new EventHandler(OnClick);
			this.MouseUp += new MouseEventHandler(OnMouseUp);
			this.MouseMove += new MouseEventHandler(OnMouseMove);
			this.MouseLeave += new EventHandler(OnMouseLeaveE);
		}
		#endregion
		#region Events
		private void OnClick(object sender, EventArgs e)
		{
			// The cursor position is read again here because Click carries no coordinates.
			Point loc = this.PointToClient(Cursor.Position);
			if (this._HeaderBounds.Contains(loc))
			{
				// Only the displayed month is checked, so the menu marks the current choice.
				for (int Idx = 0; Idx < this._menu.MenuItems.Count; Idx++)
					this._menu.MenuItems[Idx].Checked = false;
				this._menu.MenuItems[this.Month - 1].Checked = true;
				this._menu.Show(this, loc);
			}
		}
		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			if (this._bPreviousRect.Contains(e.X, e.Y))
			{
				int Month = this.Month;
				int Year = this.Year;
				// Going back from January wraps to December of the previous year. That year then
				// goes through the Year setter's range rule.
				if (Month > 1)
					Month--;
				else
				{
					Month = 12;
					Year--;
				}
				bool Cancel = false;
				OnDateModify(Year, Month, out Cancel);
				// A veto ends the whole handler, so nothing after it is tested for this press.
				if (Cancel)
					return;
				// Month is set before Year, and neither setter repaints. The Refresh below shows
				// both together.
				this.Month = Month;
				this.Year = Year;
				this.Refresh();
			}
			if (this._bNextRect.Contains(e.X, e.Y))
			{
				int Month = this.Month;
				int Year = this.Year;
				if (Month < 12)
					Month++;
				else
				{
					Month = 1;
					Year++;
				}
				bool Cancel = false;
				OnDateModify(Year, Month, out Cancel);
				if (Cancel)
					return;
				this.Month = Month;
				this.Year = Year;
				this.Refresh();
			}
       
			if (this._bPreviousYearRect.Contains(e.X, e.Y))
			{
				int Year = this.Year - 1;
				// Only years below 1970 are refused here. 1970 itself reaches the setter, which
				// turns it into the current year.
				if (Year < 1970)
					return;
				bool Cancel = false;
				OnDateModify(Year, this.Month, out Cancel);
				if (Cancel)
					return;
				this.Year = Year;
				this.Refresh();
			}
			if (this._bNextYearRect.Contains(e.X, e.Y))
			{
				// No upper limit is checked here, but the Year setter turns any year above 3000
				// into the current year.
				int Year = this.Year + 1;
				bool Cancel = false;
				OnDateModify(Year, this.Month, out Cancel);
				if (Cancel)
					return;
				this.Year = Year;
				this.Refresh();
			}
			for (int y = 0; y < 6; y++)
				for (int x = 0; x < 8; x++)
					if (this._rctDates[y, x].Contains(e.X, e.Y))
					{
						// Pressed state is recorded only for the left button. Other buttons still
						// mark the cell as hovered.
						if ((e.Button & MouseButtons.Left) != 0)
							this._blMouseDown = true;
						else
							this._blMouseDown = false;
						int by, bx;
						by = this._KDbY;
						bx = this._KDbM;
						this._KDbY = y;
						this._KDbM = x;
						// The previously marked cell is repainted too, so its highlight is
						// cleared.
						if (by >= 0 && bx >= 0)
							this.Invalidate(this._rctDates[by, bx]);
						this.Invalidate(this._rctDates[y, x]);
						// The cell number y*8 + x - y + 1 equals y*7 + x + 1, which counts cells
						// row by row from 1. This is the same numbering PaintDates uses. For
						// example, row 1, column 2 is cell 10.
						if (x < 7)
						{
							int year, month, day;
							if (this.GetDay(this.Year, this.Month, y * 8 + x - y + 1, out year, out month, out day))
								if ((e.Button & MouseButtons.Right) != 0)
								{
									this.OnDayMenu(year, month, day);
									this.Refresh();
								}
						}
						break;
					}
		}
		// Lights the month and year buttons under the mouse and marks the day cell under it.
		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			// Each flag is invalidated only when it changes, so moving within one button does not
			// repaint it again.
			bool pl = this._bPreviousRect.Contains(e.X, e.Y);
			bool nl = this._bNextRect.Contains(e.X, e.Y);
			bool pyl = this._bPreviousYearRect.Contains(e.X, e.Y);
			bool nyl = this._bNextYearRect.Contains(e.X, e.Y);
			if (pl != this._bpl) { this._bpl = pl; this.Invalidate(this._bPreviousRect); }
			if (nl != this._bnl) { this._bnl = nl; this.Invalidate(this._bNextRect); }
			if (pyl != this._bpyl) { this._bpyl = pyl; this.Invalidate(this._bPreviousYearRect); }
			if (nyl != this._bnyl) { this._bnyl = nyl; this.Invalidate(this._bNextYearRect); }
			for (int y = 0; y < 6; y++)
				for (int x = 0; x < 8; x++)
					if (this._rctDates[y, x].Contains(e.X, e.Y))
					{
						// Moving into a new cell copies the left-button state. This makes dragging
						// across cells show the pressed look on each one.
						if (this._KDbY != y || this._KDbM != x)
						{
							this._blMouseDown = (e.Button & MouseButtons.Left) != 0;
							int by = this._KDbY, bx = this._KDbM;
							this._KDbY = y;
							this._KDbM = x;
							if (by >= 0 && bx >= 0)
								this.Invalidate(this._rctDates[by, bx]);
							this.Invalidate(this._rctDates[y, x]);
						}
						return;
					}
			// When the pointer is over no cell, the last marked cell is cleared and repainted.
			if (this._KDbY >= 0)
			{
				int by = this._KDbY, bx = this._KDbM;
				this._KDbY = -1;
				this._KDbM = -1;
				this.Invalidate(this._rctDates[by, bx]);
			}
		}
		private void OnMouseLeaveE(object sender, EventArgs e)
		{
			if (this._KDbY >= 0)
			{
				// If the cursor is still inside the marked cell, the mark is kept.
				if (this._rctDates[this._KDbY, this._KDbM].Contains(
					this.PointToClient(Cursor.Position)))
					return;
				int by, bx;
				by = this._KDbY;
				bx = this._KDbM;
				this._KDbY = -1;
				this._KDbM = -1;
				if (by >= 0 && bx >= 0)
					this.Invalidate(this._rctDates[by, bx]);
			}
		}
		private void OnMouseUp(object sender, MouseEventArgs e)
		{   
			for (int y = 0; y < 6; y++)
				for (int x = 0; x < 8; x++)
					if (this._rctDates[y, x].Contains(e.X, e.Y))
					{
						// Releasing over a cell ends the pressed look but keeps the cell marked as
						// hovered.
						this._blMouseDown = false;
						this._KDbY = y;
						this._KDbM = x;
						this.Invalidate(this._rctDates[y, x]);
						// Only a left-button release on one of the seven date columns opens a day.
						// Days from the neighbouring months open with their own month and year.
						if ((e.Button & MouseButtons.Left) != 0)
							if (x < 7)
							{
								
								int year, month, day;
								if (this.GetDay(this.Year, this.Month, y * 8 + x - y + 1, out year,
									out month, out day))
								{
									this.OnOpenDay(year, month, day);
									this.Refresh();
								}
							}
						return;
					}
			if (this._KDbY >= 0)
			{
				this._blMouseDown = false;
				int by, bx;
				by = this._KDbY;
				bx = this._KDbM;
				this._KDbY = -1;
				this._KDbM = -1;
				if (by >= 0 && bx >= 0)
					this.Invalidate(this._rctDates[by, bx]);
			}
		}
		private void _OnMonthSelected(object sender, EventArgs e)
		{
			MenuItem item = sender as MenuItem;
			// This relies on item order matching month order. It sets Month without raising
			// DateModify.
			this.Month = item.Index + 1;
			this.Refresh();
		}
		#endregion
		#region Events and resources
		protected override void OnPaint(PaintEventArgs e)
		{
			this.DrawControl(e.Graphics);
		}
		private void DrawControl(Graphics g)
		{
			// Header and weekday text is drawn without anti-aliasing. Only the date numbers below
			// switch to AntiAliasGridFit.
			g.SmoothingMode = SmoothingMode.None;
			g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
			float X = 0f;
			float Y = 0f;
			// Despite the names, xt is the running vertical offset and yt the horizontal one. Each
			// band is painted only if it meets the clip region.
			float xt = Y;
			float yt = X;
			float PaintHeight = _HeaderHeight;
			float PaintWidth = this.Size.Width;
			if (g.Clip.IsVisible(yt, xt, PaintWidth, PaintHeight, g))
				this.PaintHeaderBackground(g, yt, xt, PaintWidth, PaintHeight);
			xt += PaintHeight;
			PaintHeight = _WeekDayHeight;
			if (g.Clip.IsVisible(yt, xt, PaintWidth, PaintHeight, g))
				this.PaintDays(g, yt, xt, PaintWidth, PaintHeight);
			xt += PaintHeight;

			SizeF AvailHeight = new SizeF(this.Size.Width, 
				this.Size.Height - _HeaderHeight - _WeekDayHeight);
			// The grid height is what remains after the header and weekday rows, less 20, rounded
			// down to a multiple of 6 so all six rows are equal. At the default height of 156, 156
			// - 40 - 20 = 96, so rows are 16 high. At 160, 100 / 6 truncates to 16, giving 96
			// again.
			AvailHeight.Height = AvailHeight.Height - 20;
			Int32 dy = (Int32)(AvailHeight.Height / 6) * 6;
			// The today strip takes all leftover height. That is 156 - 24 - 16 - 96 = 20 by
			// default, or 24 at a height of 160.
			Int32 dD = this.Size.Height - _HeaderHeight - _WeekDayHeight - dy;
			g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
			if (g.Clip.IsVisible(yt, xt, PaintWidth, dy, g))
				this.PaintDates(g, yt, xt, PaintWidth, dy);
			xt += dy;
			g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
			PaintHeight = dD;
			if (g.Clip.IsVisible(yt, xt, PaintWidth, PaintHeight, g))
				this.PaintToday(g, yt, xt, PaintWidth, PaintHeight);
			xt += PaintHeight;
			// The border is drawn last so it sits over the edges of every band.
			this.PaintBorder(g, new RectangleF(X, Y, PaintWidth, xt));
		}
		private void PaintHeaderBackground(Graphics g, float x, float y, float width, float height)
		{
			RectangleF thb = new RectangleF(x, y, width, height);
			Rectangle Border = new Rectangle((int)x, (int)y, (int)width, (int)height);
			using (Font f = new Font("tahoma", 10f, FontStyle.Regular))
			using (StringFormat pnFormat = new StringFormat())
			using (Pen LPen = new Pen(SystemColors.ControlDarkDark, 1))
				using (Brush bx = new LinearGradientBrush(Border, Color.White, Color.LightGray, 92))
					using (SolidBrush Fore = new SolidBrush(Color.FromArgb(255, 50, 50, 50)))
						using (SolidBrush unFore = new SolidBrush(Color.FromArgb(255, 200, 200, 200)))
			{
				g.FillRectangle(bx, thb);
				g.DrawRectangle(LPen, thb.X, thb.Y, thb.Width, thb.Height);
				if (this.Image != null)
					g.DrawImage(this.Image, (int)x + 5, (int)(y + height / 2 - this.Image.Height / 2 - 1),
						this.Image.Width, this.Image.Height);
				// The header is drawn before the buttons, which are painted on top of the
				// gradient.
				string sMonth = this._Months[this.Month - 1];
				string headerText = sMonth + "rw"
					+ this.Year.ToString();
				SizeF headerSize = g.MeasureString(headerText, f);
				SizeF monthSize = g.MeasureString(this._Months[this.Month - 1], f);
				pnFormat.LineAlignment = StringAlignment.Center;
				pnFormat.Alignment = StringAlignment.Center;
				RectangleF textLayoutRect = new RectangleF(x, y, width, height);
				// This rectangle is stored for OnClick, so the month menu opens only from the part
				// of the header text that holds the month name.
				this._HeaderBounds = new Rectangle((int)(textLayoutRect.X +
					textLayoutRect.Width / 2f - headerSize.Width / 2f), (int)y,
					(int)monthSize.Width, (int)height);
				g.DrawString(headerText, f, Fore, textLayoutRect, pnFormat);
				// The previous-month button sits 26 pixels in (5 + 16 + 5), leaving room for the
				// previous-year button at 5. Both are centred vertically with a 1-pixel downward
				// shift.
				this._bPreviousRect = new Rectangle((int)x + 5 + 16 + 5, (int)(y + height / 2 ) -
					this._wprev.Height / 2 + 1, _wprev.Width, _wprev.Height);
				g.DrawImage(this._bpl ? this._wprevp : _wprev, this._bPreviousRect );
				// The next-month and next-year buttons mirror the left pair, measured in from the
				// right edge by their own widths.
				this._bNextRect = new Rectangle((int)(x + width) - 5 - 16 - 5 - _wnext.Width,
					(int)(y + height / 2) - this._wnext.Height / 2 + 1, _wnext.Width, _wnext.Height);
				g.DrawImage(this._bnl ? this._wnextp : _wnext, this._bNextRect);

				this._bPreviousYearRect = new Rectangle((int)x + 5, (int)(y + height / 2)
					- this._yprev.Height / 2 + 1, _yprev.Width, _yprev.Height);
				g.DrawImage(this._bpyl ? this._yprevp : _yprev, this._bPreviousYearRect);
				this._bNextYearRect = new Rectangle((int)(x + width) - 5 - this._ynext.Width,
					(int)(y + height / 2) - this._ynext.Height / 2 + 1, _ynext.Width, _ynext.Height);
				g.DrawImage(this._bnyl ? this._ynextp : _ynext, this._bNextYearRect);
			}
		}
		private void PaintDays(Graphics g, float x, float y, float width, float height)
		{
			RectangleF Bounds = new RectangleF(x, y, width, height);
			using (Font fnt = new Font("Arial", 8, FontStyle.Bold))
			using (Pen LPen = new Pen(SystemColors.ControlDarkDark, 1))
				using (Brush LBrush = new LinearGradientBrush(
					new Rectangle(0, (int)y, 1, (int)Bounds.Height),
					Color.White, FirstColor, LinearGradientMode.Vertical))
					using (SolidBrush lt = new SolidBrush(Color.FromArgb(255, 30, 30, 30)))
					using (SolidBrush unlt = new SolidBrush(Color.FromArgb(255, 200, 200, 200)))
			{
				g.FillRectangle(LBrush, Bounds);
				g.DrawRectangle(LPen, Bounds.X,Bounds.Y,Bounds.Width, Bounds.Height);
				string[] sDays = null;
				// A culture name containing "az" or "tr" selects the first label set. Any other
				// culture uses the second.
				if (Thread.CurrentThread.CurrentUICulture.Name.IndexOf("az") >= 0 ||
					Thread.CurrentThread.CurrentUICulture.Name.IndexOf("tr") >= 0)
					sDays = this._TrDays;
				else
					sDays = this._EnDays;

				// The column width is truncated to whole pixels. At the default width of 189 that
				// is 27, which matches the grid in PaintDates.
				float rectWidth = (int)(width / 7);
				// draw lines between 

				for (Int32 i=0;i<7;i++)
				{
					if (i > 0 && i < 7)
						g.DrawLine(LPen ,x + i * rectWidth , y + 1, x  + i*rectWidth , y + height - 1);
					// Each label is centred in its column. It is drawn first in light grey one
					// pixel down and right as a shadow, then in dark grey on top.
					float roffx = x + i*rectWidth + rectWidth/2 - 
						g.MeasureString(sDays[i], fnt).Width/2;
					float roffy = y + height/2 - g.MeasureString(sDays[i], fnt).Height/2;
					g.DrawString(sDays[i], fnt, unlt, roffx+1, roffy+1);
					g.DrawString(sDays[i], fnt, lt, roffx, roffy);
                                          }
			}
		}
		private void PaintDates(Graphics g, float x, float y, float width, float height)
		{
			RectangleF Bounds = new RectangleF(x, y, width, height);
			RectangleF darea = new RectangleF(x + 1, y + 1, width - 1, height - 1);
			using (Font fnt = new Font("Arial", 8, FontStyle.Bold))
			using (Pen LPen = new Pen(SystemColors.ControlDarkDark, 1))
			using (Pen wn = new Pen(Color.FromArgb(255, 0, 0) ,2))
			using (Pen gn = new Pen(Color.FromArgb(150, 150, 150),1))
			using (Brush whtb = new SolidBrush(Color.FromArgb(255, 255, 255)))
			using (SolidBrush dlb = new SolidBrush(Color.FromArgb(200, 200, 255)))
			using (SolidBrush dlg = new SolidBrush(Color.FromArgb(180, 180, 255)))
			using (SolidBrush lt = new SolidBrush(Color.FromArgb(255, 10, 10, 10)))
			using (SolidBrush tril = new SolidBrush(Color.Gray))
			using (SolidBrush unlt = new SolidBrush(Color.FromArgb(255, 200, 200, 200)))
			using (SolidBrush fnd = new SolidBrush(ModifyColor(this.FirstColor, 30)))
			{
				g.DrawRectangle(LPen, Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
				g.FillRectangle(whtb, darea);
				// Today is read at paint time, so the today circle moves after midnight on the
				// next repaint.
				DateTime today = DateTime.Now;
				DateTime datex = new DateTime(this.Year, this.Month, 1);
				int index = 1;
				// The weekday of the 1st is mapped to 1 for Monday through 7 for Sunday, the same
				// mapping GetDay uses.
				switch (datex.DayOfWeek)
				{
					case DayOfWeek.Monday:
						index = 1;
						break;
					case DayOfWeek.Tuesday:
						index = 2;
						break;
					case DayOfWeek.Wednesday:
						index = 3;
						break;
					case DayOfWeek.Thursday:
						index = 4;
						break;
					case DayOfWeek.Friday:
						index = 5;
						break;
					case DayOfWeek.Saturday:
						index = 6;
						break;
					case DayOfWeek.Sunday:
						index = 7;
						break;
				}
				int xx = 1 - index;
				string sDay;
				SizeF szCheck;
				int day = 1;
				int nyear, nmonth, nday;
				float rectWidth = (int)(width / 7);
				float rectHeight = (int)(height / 6);
				// All 48 rectangles are cleared first so hit tests never use a stale layout.
				// Column 7 stays empty.
				for (int y_=0 ;y_<6;y_++) 
					for (int x_=0;x_<8;x_++)
						this._rctDates[y_, x_] = new Rectangle(0, 0, 0, 0);
				for (int y_=0;y_<6; y_ ++)
				{

					float roffy_1 = y +  y_ * rectHeight;
					float roffy_2 = y + (y_ + 1f) * rectHeight;
					SizeF ckz = g.MeasureString("0", fnt);
					// Every number in a row shares this baseline, centred on the height of the
					// digit "0".
					float dy = roffy_1 + rectHeight / 2f - ckz.Height / 2f;
					for (int i=0;i<7; i++)
					{
						float roffx_1 = x + i*rectWidth;
						float roffx_2 = x + (i+1f)*rectWidth;
						
						// The last column stretches to two pixels inside the right edge, taking up
						// the width lost by truncating rectWidth.
						if (i < 6)
						{
							this._rctDates[y_, i] = Rectangle.FromLTRB((int)roffx_1 + 1, (int)roffy_1 + 1,
								(int)roffx_2, (int)roffy_2);
						}
						else
						{
							this._rctDates[y_, i] = Rectangle.FromLTRB((int)roffx_1 + 1, (int)roffy_1 + 1,
								(int)Bounds.Right - 2, (int)roffy_2);
						}

						// The hover background is painted before the day number so the number
						// stays visible.
						if (y_ == this._KDbY && i == this._KDbM)
							this.RenderHoverArea(g, _rctDates[y_ , i]);

						// Vertical column lines are drawn once, while handling row 1, and each
						// runs the full grid height.
						if (y_ == 1)
							g.DrawLine(LPen, roffx_1, y + 1, roffx_1, y + height - 1);
						// The day counter advances once per cell, so cell numbers run 1 to 42 in
						// the same order as the mouse handlers compute them.
						if (this.GetDay(this.Year, this.Month, day++, out nyear, out nmonth, out nday ))
						{
							Brush ubrs = lt;
							// Days belonging to the previous or next month are shown in grey.
							if (this.Year != nyear) ubrs = tril;
							else if (this.Month != nmonth) ubrs = tril;
							sDay = nday.ToString();
							szCheck = g.MeasureString(sDay, fnt);
							float outx = roffx_1 + rectWidth / 2f - szCheck.Width / 2f;
							// The selected date is filled with FirstColor lightened by 30. For the
							// default (144,160,192) that is (174,190,222).
							if (nday == this.SelectedDate.Day)
							{
								if (nmonth == this.SelectedDate.Month)
								{
									if (nyear == this.SelectedDate.Year)
									{
										g.FillEllipse(fnd, roffx_1 + 1f, roffy_1 + 1f, rectWidth - 2f, rectHeight - 2f);
									}
								}
							}
							// Today gets a red circle whose size is the larger of the number's
							// width and height.
							if (nday == today.Day && nmonth == today.Month && nyear == today.Year)
							{
								g.DrawEllipse(wn, roffx_1 + rectWidth / 2f -
									((szCheck.Width > szCheck.Height) ? szCheck.Width / 2f : szCheck.Height / 2f), dy,
									(szCheck.Width > szCheck.Height) ? szCheck.Width : szCheck.Height,
									(szCheck.Width > szCheck.Height) ? szCheck.Width : szCheck.Height);
							}

							// The light shadow is drawn one pixel offset, then the number in its
							// chosen colour.
							g.DrawString(sDay, fnt, unlt, outx + 2 + 1, 
								dy + 1);
							g.DrawString(sDay, fnt, ubrs, outx + 2 , 
								dy );
						}
						xx ++;
					}
					// A horizontal line closes each row. y_ is always below 6 here, so every row
					// gets one.
					if (y_ < 6)
						g.DrawLine(LPen, x + 1, roffy_2, x + width - 1, roffy_2);
				}
			}
		}
		private void PaintToday(Graphics g, float x, float y, float width, float height)
		{
			RectangleF Bounds = new RectangleF(x, y, width, height);
			string day = null;
			#region Day
			// A culture name containing "az" picks the first label. Every other culture uses the
			// second.
			if (Thread.CurrentThread.CurrentUICulture.Name.IndexOf("az") >= 0)
					day = "Bu gn";
				else
					day = "Bugn";

			#endregion
			using (Font f = new Font("Trebuchet MS", 8, FontStyle.Regular))
			using (Pen LPen = new Pen(SystemColors.ControlDarkDark, 1))
			using (Brush LBrush = new LinearGradientBrush(
				 Bounds, Color.White, Color.FromArgb(255, Color.LightGray),
				 LinearGradientMode.ForwardDiagonal))
			using (SolidBrush Fore = new SolidBrush(Color.FromArgb(255, 50, 50, 50)))
			{
				g.FillRectangle(LBrush, Bounds);
				g.DrawRectangle(LPen, Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
				// The label is joined to today's date in the current culture's short date format.
				string headerText = day + "nk"
					+ DateTime.Now.ToShortDateString();
				SizeF headerSize = g.MeasureString(headerText, f);
				RectangleF textLayoutRect = new RectangleF(x + 5, y + 2, headerSize.Width, height);
				g.DrawString(headerText, f, Fore, textLayoutRect);
			}
		}
		private void RenderHoverArea(Graphics g, RectangleF Bounds)
		{
			using (SolidBrush lBk = new SolidBrush(ModifyColor(this.FirstColor, 62)))
			using (Pen lTop = new Pen(Color.FromArgb(230, 230, 255), 1))
			using (Pen pBottom = new Pen(Color.FromArgb(120, 120, 200), 1))
			using (Pen lLeft = new Pen(Color.FromArgb(210, 210, 250), 1))
			{
				g.FillRectangle(lBk, Bounds );
				// When pressed, the top and left edges take the dark pen and the bottom and right
				// edges the light pen. This swaps a raised look for a sunken one.
				g.DrawLine(this._blMouseDown ? pBottom : lTop,
					Bounds.X + 1, Bounds.Y + 1,
					Bounds.X + 1 + Bounds.Width - 2, Bounds.Y + 1);
				g.DrawLine(this._blMouseDown ? pBottom : lTop,
					Bounds.X + 1, Bounds.Y + 1,
					Bounds.X + 1, Bounds.Y + 1 + Bounds.Height - 3);

				g.DrawLine(lLeft,
					Bounds.X + 1, Bounds.Y + 1 + Bounds.Height - 2,
					Bounds.X + 1 + Bounds.Width - 1, Bounds.Y + 1 + Bounds.Height - 2);
				g.DrawLine(lLeft,
					Bounds.X + 1 + Bounds.Width - 2, Bounds.Y + 1,
					Bounds.X + 1 + Bounds.Width - 2, Bounds.Y + 1 + Bounds.Height - 1);

				g.DrawLine(this._blMouseDown ? lTop : pBottom,
					Bounds.X + 1 + Bounds.Width - 2, Bounds.Y + 1 + Bounds.Height - 3,
					Bounds.X + 1 + Bounds.Width - 2, Bounds.Y + 1);
				g.DrawLine(this._blMouseDown ? lTop : pBottom,
					Bounds.X + 1 + Bounds.Width - 2, Bounds.Y + 1 + Bounds.Height - 3,
					Bounds.X + 2, Bounds.Y + 1 + Bounds.Height - 3);
			}
		}
		/// <summary>
		/// Flat draws one dark rectangle. Standart draws a raised inner 3D border. XP layers
		/// several light and dark rectangles to look soft-edged. Any other Theme value draws
		/// nothing.
		/// </summary>
		private void PaintBorder(Graphics g, RectangleF Bounds)
		{
			switch (Theme)
			{
				#region Flat
				case ControlThemes.Flat:
					Rectangle Box = new Rectangle((int)Bounds.X, (int)Bounds.Y, 
						(int)Bounds.Width, (int)Bounds.Height);
					using (Pen LBorder = new Pen(SystemColors.ControlDarkDark))
					{
						g.DrawRectangle(LBorder, Box);
					}
					break;
				#endregion
				#region Standart
				case ControlThemes.Standart:
					Rectangle LineBounds = new Rectangle((int)Bounds.X, (int)Bounds.Y,
						(int)Bounds.Width + 1, (int)Bounds.Height + 1);
					ControlPaint.DrawBorder3D(g, LineBounds, Border3DStyle.RaisedInner);
					break;
				#endregion
				#region XP
				case ControlThemes.XP:
					// The XP rectangles are drawn inset by one pixel, so the offset strokes at -1
					// and +1 stay inside the control.
					Rectangle BBounds = new Rectangle((int)Bounds.X + 1, (int)Bounds.Y + 1, 
						(int)Bounds.Width - 2, (int)Bounds.Height - 2);
					using (Pen p = new Pen(ModifyColor(SystemColors.ControlDark, -10)))
					using (Pen BLPen = new Pen(ModifyColor(SystemColors.ControlDarkDark, 20)))
					using (Pen LPen = new Pen(SystemColors.Control, 3))
					using (Pen LdPen = new Pen(Color.FromArgb(100, SystemColors.ControlDark)))
					using (Pen RdPen = new Pen(Color.FromArgb(100, SystemColors.ControlLightLight)))
					{
						g.DrawRectangle(LPen, BBounds.X, BBounds.Y, BBounds.Width, BBounds.Height);
						g.DrawRectangle(RdPen, BBounds.X - 1, BBounds.Y - 1,
							BBounds.Width, BBounds.Height);
						g.DrawRectangle(LdPen, BBounds.X + 1, BBounds.Y + 1,
							BBounds.Width, BBounds.Height);
						g.DrawRectangle(RdPen, BBounds.X + 1, BBounds.Y + 1,
							BBounds.Width - 2, BBounds.Height - 2);
						g.DrawRectangle(p, BBounds);
						g.DrawLine(BLPen, BBounds.Right, BBounds.Top, BBounds.Right, BBounds.Bottom);
					}
					break;
					#endregion
			}
		}
		#endregion
		#region GetDay(x) x: Int32, today.g if x = 10 set sector of 10
		/// <summary>
		/// This maps a 1-based grid cell number to a date. Cells before the 1st fall in the
		/// previous month and cells after the last day in the next one. For example, in a 30-day
		/// month starting on Wednesday, the first-day value is 3 and the end value 33. Cell 10
		/// gives day 8, cell 1 gives day 30 of a 31-day previous month (31 - 2 + 1), and cell 33
		/// gives day 1 of the next month.
		/// </summary>
		private bool GetDay(int iYear, int iMonth, int iCurDay, 
			out int iNewYear, out int iNewMonth, out int iNewDay)
		{
			iNewDay = 0;
			iNewMonth = 0;
			iNewYear = 0;
			// Throws if the year or month is outside the range DateTime accepts.
			DateTime iDate = new DateTime(iYear, iMonth, 1);
			int iFirstDay = 1;
			switch (iDate.DayOfWeek)
			{ 
				case DayOfWeek.Friday:
					iFirstDay = 5;
					break;
				case DayOfWeek.Monday: 
					iFirstDay = 1;
					break;
				case DayOfWeek.Saturday: 
					iFirstDay = 6;
					break;
				case DayOfWeek.Sunday: 
					iFirstDay = 7;
					break;
				case DayOfWeek.Thursday: 
					iFirstDay = 4;
					break;
				case DayOfWeek.Tuesday: 
					iFirstDay = 2;
					break;
				case DayOfWeek.Wednesday: 
					iFirstDay = 3;
					break;
			}

			int iFirstDayInMonth = iFirstDay;
			// This is one past the cell that holds the last day of the month.
			int iLastDayInMonth = iFirstDay + DateTime.DaysInMonth(iYear, iMonth);
			
			// The three branches cover every integer, so the method always returns true and fills
			// the outputs.
			if (iCurDay >= iFirstDayInMonth && iCurDay < iLastDayInMonth)
			{
				iNewYear = iYear;
				iNewMonth = iMonth;
				iNewDay = iCurDay - iFirstDayInMonth + 1;
				return true;
			}
			else if (iCurDay < iFirstDayInMonth)
			{
				// Going back from January moves to December of the previous year. The day is then
				// counted back from the end of that month.
				if (iMonth > 1)
					iMonth--;
				else
				{
					iMonth = 12;
					iYear--;
				}
				iNewYear = iYear;
				iNewMonth = iMonth;
				// The result is the number of days in the previous month minus how many cells come
				// before the 1st, plus one.
				iNewDay = DateTime.DaysInMonth(iYear, iMonth) - (iFirstDayInMonth - iCurDay) + 1;
				return true;
			}
			else if (iCurDay >= iLastDayInMonth)
			{
				// The day is counted from the cell after the last day of the month, which becomes
				// day 1 of the next month.
				iNewDay = iCurDay - iLastDayInMonth + 1;
				if (iMonth < 12)
					iMonth++;
				else
				{
					iMonth = 1;
					iYear++;
				}
				iNewYear = iYear;
				iNewMonth = iMonth;
				return true;
			}
			return false;
		}
		#endregion
		#region Support Methods
		/// <summary>
		/// Returns null when the resource stream is missing or when reading or decoding it throws,
		/// so callers get either an image or null.
		/// </summary>
		private static Image LoadResources(string ResName)
		{
			try
			{
				Stream r = null;
				Image i = null;
				// The stream is not closed here. Image.FromStream needs its stream kept open for
				// the life of the image.
				r = Assembly.GetCallingAssembly().GetManifestResourceStream(ResName);
				if (r != null)
					i = Image.FromStream(r);
				return i;
			}
			catch
			{
				return null;
			}
		}
		private Color ModifyColor(Color col)
		{
			return this.ModifyColor(col, 25);
		}
		private Color UnModifyColor(Color col)
		{
			return this.ModifyColor(col, -25);
		}
		/// <summary>
		/// Each channel is shifted by the same offset and clamped to 0 to 255. For example,
		/// (144,160,192) shifted by 62 gives (206,222,254), and a channel of 10 shifted by -25
		/// becomes 0.
		/// </summary>
		private Color ModifyColor(Color col, int offset)
		{
			int R = col.R + offset;
			int G = col.G + offset;
			int B = col.B + offset;
			R = R < 0 ? 0 : R;
			G = G < 0 ? 0 : G;
			B = B < 0 ? 0 : B;
			R = R > 255 ? 255 : R;
			G = G > 255 ? 255 : G;
			B = B > 255 ? 255 : B;
			// The three-argument FromArgb makes the result fully opaque, so any alpha in the input
			// is dropped.
			return Color.FromArgb(R, G, B);
		}
		#endregion
	}
}
