/*
 * A month-view work-time calendar control. It draws five parts: a header with the month, the year
 * and arrows to step through months and years; a row of weekday captions; a 6×8 grid of day cells
 * plus a weekly-totals column; a status line with monthly totals; and a border. Hours come from
 * the host through the QueryDayHours and QueryMonthHours events and are compared with the
 * NecessaryDayHours and WorkDaysInWeek norms. Painting fills the rectangles that the mouse
 * handlers hit-test (cellRects, the arrow rectangles and monthNameRect), so clicks match nothing
 * until the control has painted at least once. The mouse handlers keep the selected cell and the
 * hover flags. They raise OpenDay, OpenWeek, DayMenu and WeekMenu, and they raise DateModify
 * before any arrow navigation so the host can veto it.
 */
namespace Torbetra.Windows.Forms
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.ComponentModel;
	using System.Windows.Forms;

	
	/// <summary>
	/// Reuses the standard MonthCalendar icon for this control in the designer toolbox.
	/// </summary>
	[System.Drawing.ToolboxBitmap(typeof(System.Windows.Forms.MonthCalendar))]
	public class WorkMonthCalendar : System.Windows.Forms.Control
	{
		/// <summary>
		/// Starts as XP; the Theme setter only replaces it with a value that shares a flag with
		/// SupportedThemes.
		/// </summary>
		private Torbetra.Windows.ControlThemes theme=Torbetra.Windows.ControlThemes.XP;//Тема контрола
		
		[
		Category("Theme"),
		Browsable(true),
		Description("Тип отображения")]
		public Torbetra.Windows.ControlThemes Theme
		{
			get
			{
				return theme;
			}
			set
			{
				// Bitwise test: a value is accepted if it shares at least one flag with the three
				// supported themes; otherwise the call is ignored and nothing is repainted.
				if ((value&SupportedThemes)==0)
					return;//Выбранная тема не поддерживается контролом
				theme=value;
				// Refresh repaints at once, so Border picks up the new theme style.
				Refresh();
			}
		}
		[
		Browsable(false)
		]
		public Torbetra.Windows.ControlThemes SupportedThemes
		{
			get
			{
				return Torbetra.Windows.ControlThemes.Flat|Torbetra.Windows.ControlThemes.Standart|Torbetra.Windows.ControlThemes.XP;
			}
		}

		/// <summary>
		/// Both colors stay Color.Empty until assigned or first read; the getters then substitute
		/// defaults. FirstColor tints the caption gradient and the highlighted cell.
		/// </summary>
		private System.Drawing.Color firstColor;
		private System.Drawing.Color secondColor;
		
		[
		Browsable(true),
		Category("Theme"),
		Description("Первый цвет")
		]
		public System.Drawing.Color FirstColor
		{
			get
			{
				// Lazy default: assigning Color.Empty through the setter makes the next read
				// return the default again.
				if(firstColor.IsEmpty==true)
				{
					firstColor=System.Drawing.Color.FromArgb(144,160,192);
				}
				return firstColor;
			}
			set
			{
				firstColor=value;
				Refresh();
			}
		}
		[
		Browsable(true),
		Category("Theme"),
		Description("Второй цвет"),
		]
		public System.Drawing.Color SecondColor
		{
			get
			{
				if(secondColor.IsEmpty==true)
				{
					secondColor=System.Drawing.Color.DarkGray;
				}
				return secondColor;
			}
			set
			{
				secondColor=value;
				Refresh();
			}
		}
		
		/// <summary>
		/// 0 means "current year"; the getter maps any non-positive value to DateTime.Now.Year.
		/// </summary>
		private int year;
		
		[
		Category("WorkTimes"),
		Description("Отображаемый год (0-текущий год)")
		]
		public int Year
		{
			get
			{
				// Reads are never 0, so DateTime constructors and DaysInMonth elsewhere get a real
				// year.
				if (year<=0)
					return DateTime.Now.Year;
				return year;
			}
			set
			{
				// Values at or below 1970 and above 3000 store the current year instead of being
				// rejected; for example, setting 1970 or 3001 yields this year.
				if(value<=1970 || value>3000)
				{
					year=DateTime.Now.Year;
					return;
				}
				year=value;
			}
		}
		
		
		/// <summary>
		/// 0 means "current month"; month names and menu items are indexed with Month-1, so the
		/// getter's 1..12 range keeps that index inside the 12-entry arrays.
		/// </summary>
		private int month;
		
		[
		Description("Отображаемый месяц (0-текущий месяц)"),
		Category("WorkTimes")
		]
		public int Month
		{
			get
			{
				if (month<=0)
					return DateTime.Now.Month;
				return month;
			}
			set
			{
				// Out-of-range input such as 0 or 13 stores the current month rather than
				// throwing.
				if(value<=0 || value>12)
				{
					month=DateTime.Now.Month;
					return;
				}
				month=value;
			}
		}
		
		/// <summary>
		/// Daily norm used in Body_Paint per cell, per week (times WorkDaysInWeek) and in
		/// Status_Paint per month.
		/// </summary>
		private float necessaryDayHours=8;//количество рабочих часов в день
		
		[
		Description("Количество рабочих часов в день"),
		Category("WorkTimes")
		]
		public float NecessaryDayHours
		{
			get
			{
				return necessaryDayHours;
			}
			set
			{
				// The field is zeroed first so a negative value leaves 0; values above 24 are
				// clamped. For example, -3 gives 0 and 30 gives 24.
				necessaryDayHours=0;
				if(value<0)//число должно быть положительным
					return;
				if (value>24)//не больше 24 часов
					value=24;
				necessaryDayHours=value;
			}
		}
		
		/// <summary>
		/// Weekly workday count; it multiplies the daily norm for weekly totals and sets the days
		/// subtracted per month in Status_Paint.
		/// </summary>
		private float workDaysInWeek=5;//количество рабочих дней в неделю

		[
		Category("WorkTimes"),
		Description("Количество рабочих дней в неделю")
		]
		public float WorkDaysInWeek
		{
			get
			{
				return workDaysInWeek;
			}
			set
			{
				// Same pattern as NecessaryDayHours: a negative value leaves 0, and anything above
				// 7 becomes 7.
				workDaysInWeek=0;
				if(value<0)//число должно быть положительным
					return;
				if (value>7)//не больше 7 дней
					value=7;
				workDaysInWeek=value;
			}
		}

		/// <summary>
		/// -1 means no cell is selected. Rows run 0..5; columns 0..6 are Monday..Sunday and column
		/// 7 is the weekly-totals cell.
		/// </summary>
		private int selectedRow=-1;//выделенная строка
		private int selectedColumn=-1;//выделенный день
		/// <summary>
		/// Grid hit areas filled during Body_Paint. An empty Rectangle contains no point, so before
		/// the first paint no click or hover matches a cell.
		/// </summary>
		private Rectangle[,] cellRects=new Rectangle[6,8];
		
		
		
		/// <summary>
		/// Drawn at the left of the header, vertically centered; the setter does not repaint, so a
		/// new image shows on the next paint.
		/// </summary>
		[
		Category("View"),
		Description("Изображение в заголовке"),
		]
		public System.Drawing.Image Image
		{
			get
			{
				return i_Image;
			}
			set
			{
				i_Image=value;
			}
		}
		
		
		/// <summary>
		/// Normal and hot variants of the four navigation arrows; Header_Paint picks one of each
		/// pair by the hover flags set in MouseMove.
		/// </summary>
		private System.Drawing.Image prevMonthImage=ResourceHelper.GetImage("禞㦠褞");
		private System.Drawing.Image prevMonthHotImage=ResourceHelper.GetImage("禞㧺褦");
		private System.Drawing.Image nextMonthImage=ResourceHelper.GetImage("穎棿筙陰Ɒ");
		private System.Drawing.Image nextMonthHotImage=ResourceHelper.GetImage("穎棾筙陰Ɓ");
		private System.Drawing.Image prevYearImage=ResourceHelper.GetImage("禨踆筝筟䎂");
		private System.Drawing.Image prevYearHotImage=ResourceHelper.GetImage("禨跅筝筟䎇");
		private System.Drawing.Image nextYearImage=ResourceHelper.GetImage("穎лл筙筙Ɂ");
		private System.Drawing.Image nextYearHotImage=ResourceHelper.GetImage("穎םם筙筙Ɓ");
	
		/// <summary>
		/// Set while the left button is down over the selected cell; HighlightCell swaps its bevel
		/// pens so the cell looks pushed in.
		/// </summary>
		private bool mousePressed=false;

		/// <summary>
		/// Recomputed by every Header_Paint from the header width and image sizes; they stay empty
		/// until then, so arrow clicks and hover do nothing before the first paint.
		/// </summary>
		private System.Drawing.Rectangle prevMonthRect;
		private System.Drawing.Rectangle nextMonthRect;
		private System.Drawing.Rectangle prevYearRect;
		private System.Drawing.Rectangle nextYearRect;
		private System.Drawing.Rectangle monthNameRect;

		private System.ComponentModel.Container components=null;
		
		#region события

		#region OpenDay
		/// <summary>
		/// Raised on left-button release over a day cell with that cell's real date, which may fall
		/// in the previous or next month.
		/// </summary>
		public delegate void OpenDayHandler(int year,int month,int day);
		public event OpenDayHandler OpenDay;
		private void OnOpenDay(int year,int month,int day)
		{
			if(OpenDay==null)
				return;
			OpenDay(year,month,day);
		}
		#endregion
		
		#region DayMenu
		/// <summary>
		/// Raised on right-button press over a day cell, with the cell's date.
		/// </summary>
		public delegate void DayMenuHandler(int year,int month,int day);
		public event DayMenuHandler DayMenu;
		private void OnDayMenu(int year,int month,int day)
		{
			if(DayMenu==null)
				return;
			DayMenu(year,month,day);
		}
		#endregion
		
		#region OpenWeek
		/// <summary>
		/// The week argument is the grid row number 1..6, not a calendar week number.
		/// </summary>
		public delegate void OpenWeekHandler(int year,int month,int week);
		public event OpenWeekHandler OpenWeek;
		private void OnOpenWeek(int year,int month,int week)
		{
			if(OpenWeek==null)
				return;
			OpenWeek(year,month,week);
		}
		#endregion
		#region WeekMenu
		/// <summary>
		/// Although the third parameter is named day, OnWeekMenu passes the row number 1..6.
		/// </summary>
		public delegate void WeekMenuHandler(int year,int month,int day);
		public event WeekMenuHandler WeekMenu;
		private void OnWeekMenu(int year,int month,int week)
		{
			if(WeekMenu==null)
				return;
			WeekMenu(year,month,week);
		}
		#endregion

		#region DateModify
		/// <summary>
		/// Raised before arrow navigation with the proposed year and month; a handler sets cancel
		/// to true to keep the current page. With several subscribers, the value written by the
		/// last one invoked is what remains.
		/// </summary>
		public delegate void DateModifyHandler(int year,int month,out bool cancel);
		public event DateModifyHandler DateModify;
		private void OnDateModify(int year,int month,out bool cancel)
		{
			// The out parameter must be assigned on every path; without a handler navigation is
			// allowed.
			cancel=false;
			if(DateModify==null)
				return;
			DateModify(year,month,out cancel);
		}
		#endregion

		#region QueryDayHours
		/// <summary>
		/// The host returns the hours worked on a date; with no handler every day reads 0. A
		/// negative return hides the hour text and underline and moves the date to the cell's
		/// middle.
		/// </summary>
		public delegate float QueryDayHoursHandler(int year,int month,int day);
		public event QueryDayHoursHandler QueryDayHours;
		private float OnQueryDayHours(int year,int month,int day)
		{
			if(QueryDayHours==null)
				return 0;
			return QueryDayHours(year,month,day);
		}
		#endregion
		
		#region QueryMonthHours
		/// <summary>
		/// The host returns the month's total hours for the status line; with no handler it is 0.
		/// </summary>
		public delegate float QueryMonthHoursHandler(int year,int month);
		public event QueryMonthHoursHandler QueryMonthHours;
		private float OnQueryMonthHours(int year,int month)
		{
			if(QueryMonthHours==null)
				return 0;
			return QueryMonthHours(year,month);
		}
		#endregion		
		#endregion
		
		#region конструктор
		/// <summary>
		/// AttachEvents runs first so the handlers are wired before any paint or input.
		/// </summary>
		public WorkMonthCalendar()
		{
			AttachEvents();
			
			//Настройка параметров компонента
			
			//стиль
			this.SetStyle(ControlStyles.Opaque,true);
			// With Opaque and AllPaintingInWmPaint the background is never erased separately, so
			// OnPaint must cover every pixel; DoubleBuffer draws to an off-screen buffer to avoid
			// flicker.
			this.SetStyle(ControlStyles.UserPaint|ControlStyles.AllPaintingInWmPaint|ControlStyles.DoubleBuffer,true);
			
			int width=609;
			int height=330;
			this.Size=new Size(width+1,height+1);			
			// The month menu is built once, with the UI culture current at construction; the
			// header text checks the culture again on every paint.
			CreateMonthMenu();
		}
		internal System.Drawing.Image i_Image;
		
		private void CreateMonthMenu()
		{
			string[] month;
			// The UI culture name is tested for two fixed substrings to choose the Russian or
			// English month names.
			if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf("ᤁᤓ")>=0 ||System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf("ᤑᤒ")>=0)
			{
				month = monthNamesRu;
			}
			else
			{
				month = monthNamesEn;
			}
			monthMenu=new Torbetra.Windows.ContextMenu();
			// Items are added in calendar order, so a menu item's Index+1 is its month number in
			// MonthMenuItem_Click.
			foreach (string i in month)
			{
				monthMenu.MenuItems.Add(i,new System.EventHandler(MonthMenuItem_Click));			
			}
		}
		private Torbetra.Windows.ContextMenu monthMenu;

		
		/// <summary>
		/// Освобождение ресурсов
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The month menu is created and owned by this control, so it is released here along
			// with components.
			if (disposing)
			{
				if(components!=null)
				{
					components.Dispose();
				}
				if (monthMenu!=null)
					monthMenu.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void AttachEvents()
		{
			this.Click+=new EventHandler(WorkMonthCalendar_Click);
			this.SizeChanged+=new EventHandler(WorkMonthCalendar_SizeChanged);
			this.MouseUp+=new System.Windows.Forms.MouseEventHandler(WorkMonthCalendar_MouseUp);
			this.MouseMove+=new System.Windows.Forms.MouseEventHandler(WorkMonthCalendar_MouseMove);
			this.MouseLeave+=new EventHandler(WorkMonthCalendar_MouseLeave);
			this.MouseDown+=new System.Windows.Forms.MouseEventHandler(WorkMonthCalendar_MouseDown);
		}
		
		/// <summary>
		/// Click carries plain EventArgs, so the cursor position is read from the screen and
		/// converted to client coordinates.
		/// </summary>
		private void WorkMonthCalendar_Click(object sender,EventArgs e)
		{
			System.Drawing.Point CursorPoint=this.PointToClient(System.Windows.Forms.Cursor.Position);
			for (int i=0;i<=monthMenu.MenuItems.Count-1;i=i+1)
			{
				monthMenu.MenuItems[i].Checked=false;
			}
			// Exactly one item, the shown month, ends up checked each time the menu might be
			// opened.
			monthMenu.MenuItems[Month-1].Checked=true;
			if (monthNameRect.Contains(CursorPoint))
				monthMenu.Show(this,CursorPoint);
		}

		/// <summary>
		/// Each navigation rectangle is tested in turn; each computes the target page, asks
		/// DateModify, then applies it and repaints. Afterwards the grid is hit-tested for
		/// selection and menus.
		/// </summary>
		private void WorkMonthCalendar_MouseDown(object sender,System.Windows.Forms.MouseEventArgs e)
		{
			if (prevMonthRect.Contains(e.X,e.Y))
			{
				int month=this.Month;
				int year=this.Year;
				// Wrap at the year edge: month 1 of year Y steps back to month 12 of year Y-1, and
				// month 12 steps forward to month 1 of Y+1.
				if (month>1)
					month--;
				else
				{
					month=12;
					year--;
				}
				//предварительное событие
				bool cancel=false;
				// A cancel from the host returns before Month or Year change, so the page stays as
				// it was.
				OnDateModify(year,month,out cancel);
				if(cancel==true)
					return;//запрет
				//
				this.Month=month;
				this.Year=year;
				this.Refresh();
			}
			if(nextMonthRect.Contains(e.X,e.Y))
			{
				int month=this.Month;
				int year=this.Year;
				if (month<12)
					month++;
				else
				{
					month=1;
					year++;
				}
				//предварительное событие
				bool cancel = false;
				OnDateModify(year,month,out cancel);
				if(cancel==true)
					return;//запретить
				//
				this.Month=month;
				this.Year=year;
				this.Refresh();
			}
			if(prevYearRect.Contains(e.X,e.Y))
			{
				int year=this.Year;
				year--;
				// Stepping back stops below 1970 without asking DateModify.
				if(year<1970)
					return;//год минус
				//предварительное событие
				bool cancel = false;
				OnDateModify(year,this.Month,out cancel);
				if(cancel==true)
					return;//запретить
				//
				this.Year=year;
				this.Refresh();
			}
			// No bound is checked here; the Year setter replaces anything above 3000 with the
			// current year.
			if(nextYearRect.Contains(e.X,e.Y))
			{
				int year=this.Year;
				year++;
				//предварительное событие
				bool cancel=false;
				OnDateModify(year,this.Month,out cancel);
				if(cancel==true)
					return;//запретить
				//
				this.Year=year;
				this.Refresh();
			}
			// break leaves only the inner loop; cells do not overlap, so no later row can match
			// the same point.
			for (int i=0;i<=5;i++)
			{
				for (int j=0;j<=7;j++)
				{
					if(cellRects[i,j].Contains(e.X,e.Y))
					{
						// Only the left button gives the pressed look; a right press selects the
						// cell without it.
						if ((e.Button&System.Windows.Forms.MouseButtons.Left)!=0)
						{
							this.mousePressed=true;
						}
						else
							this.mousePressed=false;
						int oldRow=this.selectedRow;
						int oldColumn=this.selectedColumn;
						this.selectedRow=i;
						this.selectedColumn=j;
						// Only the old and new cells are invalidated, so the paint clip limits
						// repainting to the body band.
						if (oldRow>=0 && oldColumn>=0)
						{
							this.Invalidate(cellRects[oldRow,oldColumn]);
						}
						this.Invalidate(cellRects[i,j]);
						if (j<7)
						{
							int year,month,day;
							// i*8+j-i+1 equals i*7+j+1, the 1-based row-major cell number (row 1,
							// column 2 gives 10) that Body_Paint also uses; the day menu opens
							// only for the right button.
							if (this.GetCellDate(Year,Month,i*8+j-i+1,out year,out month,out day) && (e.Button&System.Windows.Forms.MouseButtons.Right)!=0)
							{
								this.OnDayMenu(year,month,day);//Меню дня
							}
						}
						else
						{
							if ((e.Button&System.Windows.Forms.MouseButtons.Right)!=0)
							{
								// The totals column passes row+1 as the week number.
								this.OnWeekMenu(Year,Month,i+1);//Меню недели
							}
						}
						break;
					}
				}
			}
		}

		#region mousemoved
		/// <summary>
		/// Each arrow's hot flag flips only when the pointer crosses its rectangle edge, so regions
		/// are invalidated on change rather than on every move.
		/// </summary>
		private void WorkMonthCalendar_MouseMove(object sender,System.Windows.Forms.MouseEventArgs e)
		{
			//стрелка "влево"
			if(prevMonthRect.Contains(e.X,e.Y))
			{
				if(prevMonthHot==false)
				{
					prevMonthHot=true;
					this.Invalidate(prevMonthRect);//перерисовать
				}
			}
			else
			{
				if (prevMonthHot==true)
				{
					prevMonthHot=false;
					this.Invalidate(prevMonthRect);//перерисовать
				}
			}
			
			if(nextMonthRect.Contains(e.X,e.Y))
			{
				if(nextMonthHot==false)
				{
					nextMonthHot=true;
					this.Invalidate(nextMonthRect);//перерисовать
				}
			}
			else
			{
				if (nextMonthHot==true)
				{
					nextMonthHot=false;
					this.Invalidate(nextMonthRect);//перерисовать
				}
			}
			if(prevYearRect.Contains(e.X,e.Y))
			{
				if(prevYearHot==false)
				{
					prevYearHot=true;
					this.Invalidate(prevYearRect);//перерисовать
				}
			}
			else
			{
				if(prevYearHot==true)
				{
					prevYearHot=false;
					this.Invalidate(prevYearRect);//перерисовать
				}
			}
			if(nextYearRect.Contains(e.X,e.Y))
			{
				if(nextYearHot==false)
				{
					nextYearHot=true;
					this.Invalidate(nextYearRect);//перерисовать
				}
			}
			else
			{
				if(nextYearHot==true)
				{
					nextYearHot=false;
					this.Invalidate(nextYearRect);//перерисовать
				}
			}
			
			for (int i=0;i<=5;i=i+1)
			{
				for(int j=0;j<=7;j=j+1)
				{					
					if(cellRects[i,j].Contains(e.X,e.Y))
					{
						// Selection follows the pointer even with no button down; nothing is
						// redrawn while it stays in the same cell.
						if(this.selectedRow!=i || this.selectedColumn!=j)
						{
							if ((e.Button&MouseButtons.Left)!=0)
							{
								this.mousePressed=true;
							}
							else
								this.mousePressed=false;
							int oldRow=this.selectedRow;
							int oldColumn=this.selectedColumn;
							this.selectedRow=i;
							this.selectedColumn=j;
							if (oldRow>=0 && oldColumn>=0)
							{
								this.Invalidate(cellRects[oldRow,oldColumn]);
							}
							this.Invalidate(cellRects[i,j]);
						}
						// Returning here skips the clearing below, which runs only when the
						// pointer is over no cell.
						return;
					}
				}
			}
			// The pointer is outside every cell, so the selection is dropped and its cell
			// repainted unhighlighted.
			if(this.selectedRow>=0)
			{
				int oldRow=this.selectedRow;
				int oldColumn=this.selectedColumn;
				this.selectedRow=-1;
				this.selectedColumn=-1;
				if (oldRow>=0 && oldColumn>=0)
				{
					this.Invalidate(cellRects[oldRow,oldColumn]);
				}
			}
		}
		
		private void WorkMonthCalendar_MouseLeave(object sender,System.EventArgs e)
		{
			//курсор покинул пределы целевого месяца
			if (this.selectedRow>=0)
			{
				// If the cursor is still inside the selected cell when MouseLeave fires, the
				// selection is kept.
				Point p=this.PointToClient(System.Windows.Forms.Cursor.Position);
				if(this.cellRects[this.selectedRow,this.selectedColumn].Contains(p))
				{
					return;
				}
				int oldRow=this.selectedRow;
				int oldColumn=this.selectedColumn;
				this.selectedRow=-1;
				this.selectedColumn=-1;
				if (oldRow>=0 && oldColumn>=0)
				{
					this.Invalidate(cellRects[oldRow,oldColumn]);
				}
			}
		}
		#endregion
		
		#region mouseup
		/// <summary>
		/// The open events fire on release, while the context menus fire on press in MouseDown.
		/// </summary>
		private void WorkMonthCalendar_MouseUp(object sender,System.Windows.Forms.MouseEventArgs e)
		{
			for (int i=0;i<=5;i=i+1)
			{
				for(int j=0;j<=7;j=j+1)
				{
					if(cellRects[i,j].Contains(e.X,e.Y))
					{
						this.mousePressed=false;
						this.selectedRow=i;
						this.selectedColumn=j;
						this.Invalidate(cellRects[i,j]);
						// Only the left button opens a day or week; other buttons just reselect
						// the cell.
						if((e.Button&MouseButtons.Left)!=0)
						{
							//левая кнопка мыши
							if(j<7)
							{
								int year,month,day;
								//координаты дня
								if( this.GetCellDate(this.Year,this.Month,i*8+j-i+1,out year,out month,out day))
								{
									this.OnOpenDay(year,month,day);
								}
							}
							else
							{
								// The week column reports the row number, as in MouseDown.
								this.OnOpenWeek(Year,Month,i+1);
							}
						}
						return;
					}
				}
			}
			if(this.selectedRow>=0)
			{
				this.mousePressed=false;
				int oldRow=this.selectedRow;
				int oldColumn=this.selectedColumn;
				this.selectedRow=-1;
				this.selectedColumn=-1;
				if (oldRow>=0 && oldColumn>=0)
				{
					this.Invalidate(cellRects[oldRow,oldColumn]);
				}
			}
		}
		#endregion

		#region sizechanged
		private void WorkMonthCalendar_SizeChanged(object sender,System.EventArgs e)
		{
			
		}
		#endregion


		#region индикаторы
		/// <summary>
		/// Each array has 12 entries in calendar order, matching Month-1 indexing.
		/// </summary>
		private string[] monthNamesRu=new string[]{"Январь","Февраль","Март","Апрель","Май","Июнь","Июль","Август","Сентябрь","Октябрь","Ноябрь","Декабрь"};
		private string[] monthNamesEn=new string[]{"January","February","March","April","May","June","July","August","September","October","November","December"};
		/// <summary>
		/// Eight column labels: seven weekdays starting Monday, then the weekly-totals column;
		/// Caption_Paint draws exactly these 8.
		/// </summary>
		private string[] columnNamesRu=new string[]{"Пн","Вт","Ср","Чт","Пт","Сб","Вс","Неделя"};
		private string[] columnNamesEn=new string[]{"Mon","Tue","Wed","Thu","Fri","Sat","Sun","Week"};
		#endregion
		
		/// <summary>
		/// Sets Month straight from the menu item's position; unlike the arrows, this path does not
		/// raise DateModify.
		/// </summary>
		private void MonthMenuItem_Click(object sender,System.EventArgs e)
		{
			Torbetra.Windows.MenuItem item=sender as Torbetra.Windows.MenuItem;
			Month=item.Index+1;
			Refresh();
		}

		#endregion

		#region Рисование
		/// <summary>
		/// All drawing is done by PaintCalendar on the supplied Graphics.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			PaintCalendar(pe.Graphics);		
		}
		
		/// <summary>
		/// Stacks four bands top to bottom. cy stays 0 and is passed as the x argument, while cx
		/// accumulates the vertical offset and is passed as y.
		/// </summary>
		private void PaintCalendar(Graphics gr)
		{
			gr.SmoothingMode = SmoothingMode.None;//быстрый рендеринг
			gr.TextRenderingHint=System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
			int x=0;
			int y=0;


			//заголовок
			int cx = x;
			int cy = y;
			int cwidth = this.Size.Width;
			int cheight = 30;
			// Region.IsVisible with a Graphics tests the band against the invalidated clip, so
			// invalidating one cell repaints only the body band.
			if (gr.Clip.IsVisible(cy, cx, cwidth, cheight, gr)==true)
			{
				Header_Paint(gr,cy,cx,cwidth,cheight);
			}
			cx=cx+cheight;
						
			//Названия столбцов
			cheight=30;
			if (gr.Clip.IsVisible(cy, cx, cwidth, cheight, gr)==true)
			{
				Caption_Paint(gr,cy,cx,cwidth,cheight);
			}
			cx=cx+cheight;

			//область данных
			gr.TextRenderingHint=System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
			// The body gets what is left after three 30-px bands: a default height of 331 gives
			// 241.
			cheight=this.Size.Height-30-30-30;
			// Integer division rounds down to a multiple of 6 (241 becomes 240), so six rows of 40
			// px divide evenly.
			cheight=cheight/6*6;
			
			// The status line takes the remainder below the body: 331-60-240 = 31 px in the
			// default size.
			int statuesHeight= this.Size.Height-30-30-cheight;
			
			if (gr.Clip.IsVisible(cy, cx, cwidth, cheight, gr)==true)
			{
				Body_Paint(gr,cy,cx,cwidth,cheight);
			}
			cx=cx+cheight;

			gr.TextRenderingHint=System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
			//статусная строка
			cheight=statuesHeight;
			if (gr.Clip.IsVisible(cy, cx, cwidth, cheight, gr)==true)
			{
				Status_Paint(gr,cy,cx,cwidth,cheight);
			}
			cx=cx+cheight;//высота

			// Drawn last so the themed border overlays the edges of all the bands; its height is
			// the summed band height.
			Border(gr,new Rectangle(x,y,cwidth,cx));
			
		}

		#region Подпрограммы
		#region Шапка
		/// <summary>
		/// Fills a gradient and frame, draws the optional image and the shadowed "Month Year"
		/// title, then places the four arrows around the horizontal center and stores their
		/// rectangles for hit-testing.
		/// </summary>
		private void Header_Paint(Graphics gr,float x,float y,float width,float height)
		{
			RectangleF rectd=new RectangleF(x,y,width,height);
			RectangleF rect=new RectangleF(x,y,width,height);
			using(Font font=new Font("獯筎笀筵筳筦筵筣笌季笆秿睍ÂÊĮªªÍÁ²ÊÀňĬÖÄ²ÈķĶÞÂųǰË",14,FontStyle.Regular))
			using (StringFormat format=new StringFormat())
			using (Pen pn=new Pen(System.Drawing.SystemColors.ControlDarkDark,1))
			using (Brush br=new LinearGradientBrush(rect,System.Drawing.Color.White,System.Drawing.Color.LightGray,92f))
			using (SolidBrush tb=new SolidBrush(Color.FromArgb(255,50,50,50)))
			using (SolidBrush shadb=new SolidBrush(Color.FromArgb(255,200,200,200)))
			{
				gr.FillRectangle(br,rectd);
				gr.DrawRectangle(pn,rectd.X,rectd.Y,rectd.Width,rectd.Height);
				if (Image!=null)
				{
					// The image is placed 5 px from the left and vertically centered in the 30-px
					// header.
					gr.DrawImage(Image,(int)x+5,(int)(y+height/2-Image.Height/2-1),Image.Width,Image.Height);
				}
				
				string[] month;//месяцы
				if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf("ᤁᤓ")>=0 || System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf("ᤑᤒ")>=0)
				{
					month=monthNamesRu;
				}
				else
				{
					month=monthNamesEn;
				}
				
						
				string str=month[this.Month-1]+" "+this.Year.ToString();
				format.LineAlignment=StringAlignment.Center;
				format.Alignment=StringAlignment.Center;
				RectangleF rt=new RectangleF(x,y,width,height);
				RectangleF rt1=new RectangleF(x+1,y+1,width,height);
				SizeF sz=gr.MeasureString(str,font);
				SizeF sz1=gr.MeasureString(month[this.Month-1],font);
				// The clickable month area starts at the left edge of the centered full title but
				// spans only the month name's width, so the year part does not open the menu.
				this.monthNameRect=new Rectangle((int)(rt.X+rt.Width/2f-sz.Width/2f),(int)y,(int)sz1.Width,(int)height);
				// Shadow first in light gray offset by 1 px, then the dark text on top.
				gr.DrawString(str,font,shadb,rt1,format);
				gr.DrawString(str,font,tb,rt,format);
				
				// Month arrows sit 100 px either side of the center and year arrows 125 px; the
				// right-hand ones subtract their width so their right edges land there. With width
				// 610 the center is 305, prevMonthRect starts at 205 and nextMonthRect ends at
				// 405.
				this.prevMonthRect=new Rectangle((int)(x+width/2)-100,(int)(y+height/2)- prevMonthImage.Height/2,  prevMonthImage.Width,  prevMonthImage.Height);
				gr.DrawImage(this.prevMonthHot?this.prevMonthHotImage:this.prevMonthImage,prevMonthRect);
				this.nextMonthRect=new Rectangle((int)(x+width/2)+100-nextMonthImage.Width,(int)(y+height/2)-nextMonthImage.Height/2,nextMonthImage.Width,nextMonthImage.Height);
				gr.DrawImage(this.nextMonthHot?this.nextMonthHotImage:this.nextMonthImage,nextMonthRect);
				
				this.prevYearRect=new Rectangle((int)(x+width/2)-125,(int)(y+height/2)-prevYearImage.Height/2,prevYearImage.Width,prevYearImage.Height);
				gr.DrawImage(this.prevYearHot?this.prevYearHotImage:this.prevYearImage,prevYearRect);
				this.nextYearRect=new Rectangle((int)(x+width/2)+125-nextYearImage.Width,(int)(y+height/2)-nextYearImage.Height/2,nextYearImage.Width,nextYearImage.Height);
				gr.DrawImage(this.nextYearHot?this.nextYearHotImage:this.nextYearImage,nextYearRect);
			}
	
		}
		#endregion

		#region Columns caption
		private void Caption_Paint(Graphics gr,float x,float y,float width,float height)
		{
			RectangleF rectd=new RectangleF(x,y,width,height);
			// The background brush is a vertical gradient from white to FirstColor over the band's
			// height.
			using(Font f=new Font("獯筎笀筵筳筦筵筣笌季笀笌笛筎胳瞂@ÊČ",12,FontStyle.Bold))
			using (Pen pn=new Pen(System.Drawing.SystemColors.ControlDarkDark,1))
			using (Brush br=new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0,(int)y,1,(int)rectd.Height),System.Drawing.Color.White,FirstColor,LinearGradientMode.Vertical))
			using(SolidBrush fontbr=new System.Drawing.SolidBrush(Color.FromArgb(255,30,30,30)))
			using(SolidBrush shadbr=new System.Drawing.SolidBrush(Color.FromArgb(255,200,200,200)))
			{
				//frame and background
				gr.FillRectangle(br,rectd);
				gr.DrawRectangle(pn,rectd.X,rectd.Y,rectd.Width,rectd.Height);

				//captions
				string[] weekDaysNames;//дни недели
				if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf("ᤁᤓ")>=0 ||System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf("ᤑᤒ")>=0)
				{
					weekDaysNames=columnNamesRu;
				}
				else
				{
					weekDaysNames=columnNamesEn;
				}
				// Same truncated width as Body_Paint, so labels line up with the grid; 610/8.7 =
				// 70.1 gives 70 px slots.
				float cellwidth=(int)(width/8.7f);
				for(int i=0;i<8;i=i+1)
				{
					if (i>0 && i<8)
					{
						// A separator is drawn before every column except the first.
						gr.DrawLine(pn,x+i*cellwidth,y+1,x+i*cellwidth,y+height-1);
					}
					// Each label is centered in its slot by measuring it; it is drawn twice,
					// shadow offset by 1 px first.
					float x1=x+i*cellwidth+cellwidth/2-gr.MeasureString(weekDaysNames[i],f).Width/2;
					float y1=y+height/2-gr.MeasureString(weekDaysNames[i],f).Height/2;
					gr.DrawString(weekDaysNames[i],f,shadbr,x1+1,y1+1);
					gr.DrawString(weekDaysNames[i],f,fontbr,x1,y1);
				}
			}
		}
		#endregion

		#region Body
		/// <summary>
		/// Frames and fills the body, lays out six rows of seven day cells plus a totals cell, and
		/// draws each cell's date and hours, colored by how far the hours are from the daily norm.
		/// Each row's positive hours are summed and compared with the weekly norm in column 7. It
		/// also rebuilds cellRects, which the mouse handlers rely on.
		/// </summary>
		private void Body_Paint(Graphics gr,float x,float y,float width,float height)
		{
			RectangleF rectd=new RectangleF(x,y,width,height);
			RectangleF rect=new RectangleF(x+1,y+1,width-1,height-1);
			string str1="";
			string str2="";
			
			// Suffix text appended to the hour values; it is chosen by a single culture-name
			// marker and is empty otherwise.
			if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf("ᤁᤓ")>=0)
			{
				str1 = "ᤍᤋᤈᤆ";
				str2 = "ᤗᤕᤒ";
			}
			else
			{	
				str1 = "";
				str2 = "";
			}
			using (Font small=new Font( "獯筎笀筵筳筦筵筣笌妦羬笉笛笕笭筵笎秿睍Ƀ",11,System.Drawing.FontStyle.Bold))
			using (Font small1=new Font( "獯筎笀筵筳筦筵筣笌妦羬笉笛笕笭筵笎秿睍ǰ",8,System.Drawing.FontStyle.Regular))
			using (Pen pn=new Pen(System.Drawing.SystemColors.ControlDarkDark,1))
			using (Pen rpn=new Pen(Color.FromArgb(255,0,0),2))
			using (Pen pen=new Pen(Color.FromArgb(150,150,150),1))
			using(SolidBrush bck1=new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255,255,255)))
			using(SolidBrush dayb=new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(200,200,255)))
			using(SolidBrush datb=new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(180,180,255)))
			using(SolidBrush fb=new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255,10,10,10)))//шрифт для дат
			using(SolidBrush gr0b=new System.Drawing.SolidBrush(Color.Gray))//Шрифт для дат предыдущего и следующего месяцев
			using(SolidBrush fr0b=new System.Drawing.SolidBrush(Color.FromArgb(255,100,100)))//Шрифт для праздничных и выходных дней
			using(SolidBrush frb=new System.Drawing.SolidBrush(Color.FromArgb(200,0,0)))//шрифт для времени работы меньше нормы
			using(SolidBrush brb=new System.Drawing.SolidBrush(Color.FromArgb(255,128,64)))//шрифт для времени работы между 0 и -1
			using(SolidBrush grb=new System.Drawing.SolidBrush(Color.FromArgb(0,128,0)))//шрифт для времени работы больше нормы
			using(SolidBrush shadb=new System.Drawing.SolidBrush(Color.FromArgb(255,200,200,200)))
			{
				gr.DrawRectangle(pn,rectd.X,rectd.Y,rectd.Width,rectd.Height);
				gr.FillRectangle(bck1,rect);
				
				// fontb is picked per value and reset to null after each draw.
				Brush fontb=null;//шрифт для плановых часов
				DateTime now=DateTime.Now;
				DateTime month1=new DateTime(Year,Month,1);
				int wd1=1;
				switch (month1.DayOfWeek)
				{
					case DayOfWeek.Monday:
						wd1=1;
						break;
					case DayOfWeek.Tuesday:
						wd1=2;
						break;
					case DayOfWeek.Wednesday:
						wd1=3;
						break;
					case DayOfWeek.Thursday:
						wd1=4;
						break;
					case DayOfWeek.Friday:
						wd1=5;
						break;
					case DayOfWeek.Saturday:
						wd1=6;
						break;
					case DayOfWeek.Sunday:
						wd1=7;
						break;
				}
				int firstDay=1-wd1;//номер числа первой ячейки календаря
				string mt, wt;
				SizeF sz;
				float worked,diff;
				
				// dn runs 1..42 in row-major order, the same numbering MouseDown and MouseUp
				// compute, so a click resolves to the date drawn in that cell.
				int dn=1;//индекс дня
				int cellYear,cellMonth,cellDay;
				// Body rows: 240/6 = 40 px in the default size.
				float cellwidth=(int)(width/8.7f);
				float cellheight=(int)(height/6f);
				for (int i=0;i<=5;i=i+1)
				{
					//i-строка
					for (int j=0;j<=6;j=j+1)
					{
						// Day rectangles are cleared before being rebuilt; column 7 is reassigned
						// per row further down.
						cellRects[i,j]=new System.Drawing.Rectangle(0,0,0,0);
					}
				}
				for (int i=0;i<=5;i=i+1)
				{
					//i-строка
					float y1=y+i*cellheight;
					float y2=y+(i+1f)*cellheight;
					SizeF sz1 = gr.MeasureString("0",small);//замер строки
					SizeF sz3 = gr.MeasureString("0",small1);//замер строки
					
					//высота выделенной части ячейки
					float y1abd=y1+cellheight/2-sz1.Height+2;
					float y3abd=y1+cellheight/2+cellheight/4-sz3.Height/2+1;
					
					float worked1=0;
					for (int j=0;j<=6;j=j+1)
					{
						//j-ячейка
						float x1=x+j*cellwidth;
						float x2=x+(j+1f)*cellwidth;
						//схему данных
						cellRects[i,j]=System.Drawing.Rectangle.FromLTRB((int)x1+1,(int)y1+1,(int)x2,(int)y2);
						//выделение ячейки
						if(i==this.selectedRow && j==this.selectedColumn)
						{
							HighlightCell(gr,cellRects[i,j]);
						}
						// Vertical separators are drawn only on the second row's pass, with lines
						// spanning the whole body height, so each is drawn once.
						if (i==1)
						{
							//линия, разделяющая недели
							gr.DrawLine(pn,x1,y+1,x1,y+height-1);
						}
						// Converts the running cell number to the actual date, including days of
						// the adjacent months shown in the first and last rows.
						if(this.GetCellDate(this.Year,this.Month,dn++,out cellYear,out cellMonth,out cellDay)==true)
						{
							Brush dateb=fb;
							worked=this.OnQueryDayHours(cellYear,cellMonth,cellDay);
							diff=worked-this.NecessaryDayHours;
							// Only positive hours count toward the weekly sum; zero adds nothing
							// and negative values are excluded.
							if(worked>0)
							{
								worked1=worked1+worked;
							}
							float y1ab=y1abd;
							
							// For a negative value the date is vertically centered in the cell
							// instead of sitting in the upper half.
							if (worked<0)//чтобы время работы смещалось вверх, когда отрицательное
							{
								y1ab=y1+cellheight/2-sz1.Height/2+2;
							}
							
							// Days outside the displayed month are drawn with the gray brush.
							if (Year!=cellYear)
							{
								mt=cellDay.ToString()+"."+cellMonth.ToString()+"."+cellYear.ToString().Substring(2);
								dateb=gr0b;
							}
							else if(Month!=cellMonth)
							{
								mt=cellDay.ToString()+"."+(cellMonth<10?"0"+cellMonth.ToString():cellMonth.ToString());
								dateb=gr0b;
							}
							else
							{
								mt=cellDay.ToString();
							}
							mt=cellDay.ToString();
							
							sz=gr.MeasureString(mt,small);
							float x1ab=x1+cellwidth/2-sz.Width/2;
							
							gr.DrawString(mt,small,shadb,x1ab+1,y1ab+1);//тень
							// Columns 5 and 6 (Saturday, Sunday) of the displayed month use the
							// pink brush; gray takes precedence for adjacent-month days.
							gr.DrawString(mt,small,j>=5 && dateb!=gr0b?fr0b:dateb,x1ab,y1ab);//основной

							// Today's date is circled in red; the diameter is the larger of the
							// text's width and height so the circle covers it.
							if (cellDay==now.Day && cellMonth==now.Month && cellYear==now.Year)
							{
								//сегодняшний день
								gr.DrawEllipse(rpn,x1+cellwidth/2-((sz.Width>sz.Height)?sz.Width:sz.Height)/2,y1ab,((sz.Width>sz.Height)?sz.Width:sz.Height),((sz.Width>sz.Height)?sz.Width:sz.Height));
							}


							// A non-negative value gets a thin line under the date separating it
							// from the hours.
							if(worked>=0)
							{
								//черта
								gr.DrawLine(pen,x1ab,y1ab+sz.Height,x1ab+sz.Width,y1ab+sz.Height);
							}
							
							
							if(worked>=0)
							{
								// Hours are truncated to an integer for display, so 7.9 shows as
								// 7.
								wt=((int)worked).ToString()+"ч"+str1;//количество отработанных часов
								sz=gr.MeasureString(wt,small1);//замер строки
								// x2abd is relative to the body's left edge, and x is added when
								// drawing. The brush follows diff: within ±0.5 of the norm black,
								// above +0.5 green, between -1 and -0.5 orange, -1 or below red.
								// With a norm of 8: 8.4 is black, 9 green, 7.3 orange, and 7 or an
								// unreported 0 red.
								float x2abd=j*cellwidth+cellwidth/2-sz.Width/2;
								
								//1
								fontb=fb;//предварительно выбранный цвет

								
								//2
								if (diff>=-.5 && diff<=.5)
								{
									fontb=fb;//шрифт черный
								}
								else if(diff>.5)
								{
									fontb=grb;//шрифт зеленый
								}
								else if(diff>-1)
								{
									fontb=brb;//шрифт коричневый
								}
								else if (diff<=-1)
								{
									fontb=frb;//шрифт красный
								}
								
								//непосредственное рисование
								gr.DrawString(wt,small1,fontb,x+x2abd,y3abd);
								fontb=null;
							}
						}
						firstDay++;
					}
					// Separator before the totals column, drawn once like the day separators.
					if (i==1)
					{
						//линия, разделяющая табели
						gr.DrawLine(pn,x+7*cellwidth,y+1,x+7*cellwidth,y+height-1);
					}
					
					//итого
					float worked1ab=worked1;//общее времи работы
					// Weekly norm is NecessaryDayHours × WorkDaysInWeek, 8 × 5 = 40 by default; 38
					// worked gives -2 and red.
					float diff1ab=worked1ab-this.NecessaryDayHours*this.WorkDaysInWeek;//отклонение от нормы
					mt=((int)worked1ab).ToString()+"ч"+str1;//отработанное время
					sz=gr.MeasureString(mt,small1);
					float totalx=x+7*cellwidth+2;
					
					// The totals cell runs from the week column to 2 px short of the body's right
					// edge, wider than its caption slot.
					this.cellRects[i,7]=System.Drawing.Rectangle.FromLTRB((int)totalx-2+1,(int)y1+1,(int)rectd.Right-2,(int)y2);
					//выделение ячейки
					if(i==this.selectedRow && 7==this.selectedColumn)
					{
						HighlightCell(gr,cellRects[i,7]);
					}
					// First line: the row's summed hours in green, with the full float value
					// rather than truncated, prefixed with '+'.
					wt="+"+worked1ab.ToString()+"ч"+str1;
					gr.DrawString(wt,small1,grb,totalx,y1abd+2);//+
					// Positive deviations get an explicit '+'; negative ones carry the minus from
					// ToString.
					if (diff1ab>0)
						wt="+"+diff1ab.ToString()+"ч"+str2;
					else
						wt=diff1ab.ToString()+"ч"+str2;
					fontb=fb;
					// Same color thresholds as the daily values, applied to the weekly deviation.
					if (diff1ab>=-.5 && diff1ab<=.5)
					{
						fontb=fb;//шрифт черный
					}
					else if(diff1ab>.5)
					{
						fontb=grb;//шрифт зеленый
					}
					else if(diff1ab>-1)
					{
						fontb=brb;//шрифт коричневый
					}
					else if (diff1ab<=-1)
					{
						fontb=frb;//шрифт красный
					}
					gr.DrawString(wt,small1,fontb,totalx,y3abd-2);//норма работы за неделю
					fontb=null;

					// Horizontal line under every row.
					if (i<6)
					{
						//высота строки
						gr.DrawLine(pn,x+1,y2,x+width-1,y2);
					}
				}
			}
		}
		#endregion
		
		#region Status Line
		/// <summary>
		/// Shows the month's reported hours, the month's norm and their difference as one line of
		/// shadowed text over a diagonal gradient.
		/// </summary>
		private void Status_Paint(Graphics gr,float x,float y,float width,float height)
		{
			RectangleF rect=new RectangleF(x,y,width,height);

			string classFirst=null;
			string classLast=null;
			string secondFirst=null;
			string secondLast=null;
			
			// Label strings are chosen by the culture-name marker.
			if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf("ᤁᤓ")>=0)
			{
				classFirst="ᤙᤗᤔᤒ";
				classLast="ᤓᤑᤕᤑᤅᤇᤍ";
				secondFirst="ᤓᤑᤕ.";
				secondLast="ᤈᤆᤎ";
			}
			else
			{
				classFirst="rating";
				classLast="rating";
				secondFirst="rating";
				secondLast="rating";
			}
			using (Font font=new Font("獯筎笀筵筳筦筵筣笌妦羬笟笜笵筼笕笺筵䎇",10,FontStyle.Regular))
			using (Pen pen=new Pen(System.Drawing.SystemColors.ControlDarkDark,1))
			using (Brush brb=new LinearGradientBrush(rect,System.Drawing.Color.White ,System.Drawing.Color.FromArgb(255,System.Drawing.Color.LightGray),LinearGradientMode.ForwardDiagonal))
			using(SolidBrush tb=new System.Drawing.SolidBrush(Color.FromArgb(255,50,50,50)))
			using(SolidBrush shadb=new System.Drawing.SolidBrush(Color.FromArgb(255,200,200,200)))
			{
				gr.FillRectangle(brb,rect);
				gr.DrawRectangle(pen,rect.X,rect.Y,rect.Width,rect.Height);

				// Hours come from the host's QueryMonthHours handler, or 0 without one.
				float month=this.OnQueryMonthHours(this.Year,this.Month);
				// Norm = daily hours × (days in month − non-working days per week × 4). For a
				// 30-day month with defaults: 8 × (30 − 2×4) = 176; a reported 170 gives a diff of
				// -6.
				float normal=this.NecessaryDayHours*(float)(DateTime.DaysInMonth(this.Year,this.Month)-  (7f-this.WorkDaysInWeek)*4f);
				float diff=month-normal;
				
				// The floats are formatted with default ToString, so the decimal separator follows
				// the current culture.
				string str=classFirst+": "+month+       "ч "+classLast+" / "+secondFirst+normal+         "ч "+secondLast+diff;
				SizeF sz=gr.MeasureString(str,font);
				RectangleF rt=new RectangleF(x+5,y+7,sz.Width,height);
				RectangleF rt1=new RectangleF(x+5+1,y+7+1,sz.Width,height);
				gr.DrawString(str,font,shadb,rt1);
				gr.DrawString(str, font,tb, rt);
			}
		}
		
		//подсвеченная ячейка
		private int glowStep = 1;
		private int glow;
		/// <summary>
		/// Hover flags written by MouseMove and read by Header_Paint to choose the hot arrow
		/// images.
		/// </summary>
		private bool prevMonthHot = false;
		private bool nextMonthHot = false;
		private bool prevYearHot = false;
		private bool nextYearHot = false;
		
		/// <summary>
		/// Fills the cell with FirstColor lightened by 62 per channel; with the default
		/// (144,160,192) that is (206,222,254). It then draws a bevel whose light and dark edges
		/// swap while mousePressed.
		/// </summary>
		private void HighlightCell(Graphics gr,RectangleF rect)
		{
			using(SolidBrush rtb=new SolidBrush(ChangeColor(FirstColor,62)))
			using(Pen pn1=new Pen(System.Drawing.Color.FromArgb(230,230,255),1))
			using(Pen pn2=new Pen(System.Drawing.Color.Gray,1))
			using(Pen pn3=new Pen(System.Drawing.Color.FromArgb(210,210,250),1))
			using(SolidBrush btn=new SolidBrush(System.Drawing.Color.FromArgb(30,255,255,255)))
			{
				//рамка
				gr.FillRectangle(rtb,rect);
				// Top and left edges: light normally, gray when pressed; the bottom-right edges
				// use the opposite pens, so the cell looks raised or sunk.
				gr.DrawLine((this.mousePressed)?pn2:pn1,rect.X+1,rect.Y+1,rect.X+1+rect.Width-2,rect.Y+1);
				gr.DrawLine((this.mousePressed)?pn2:pn1,rect.X+1,rect.Y+1,rect.X+1,rect.Y+1+rect.Height-3);
				gr.DrawLine(pn3,rect.X+1,rect.Y+1+rect.Height-2,rect.X+1+rect.Width-1,rect.Y+1+rect.Height-2);
				gr.DrawLine(pn3,rect.X+1+rect.Width-2,rect.Y+1,rect.X+1+rect.Width-2,rect.Y+1+rect.Height-1);
				gr.DrawLine((this.mousePressed)?pn1:pn2,rect.X+1+rect.Width-2,rect.Y+1+rect.Height-2,rect.X+1+rect.Width-2,rect.Y+1);
				gr.DrawLine((this.mousePressed)?pn1:pn2,rect.X+1+rect.Width-2,rect.Y+1+rect.Height-2,rect.X+2,rect.Y+1+rect.Height-2);

				// Day cells get a soft glow; the totals column does not.
				if(this.selectedColumn<7)
				{
					//свечение
					Point center = new Point((int)rect.X+(int)rect.Width/2, (int)rect.Y+(int)rect.Height/4+1);
					// Fourteen concentric circles from 30 down to 4 px, each in translucent white;
					// their overlap makes the center brightest, a quarter of the way down the
					// cell.
					for (int i=30;i>2;i=i-2)
					{
						gr.FillEllipse(btn, center.X-i/2, center.Y-i/2, i, i);
					}
				}
				//свечение при перемещении
				if (this.glow>=250)
					this.glowStep=-1;
				if (this.glow<=150)
					this.glowStep=1;
				this.glow=this.glow+(this.glowStep)*2;
			}
		}
		#endregion
		
		#region рамка
			/// <summary>
			/// Draws the outer frame for the current theme; each pen is disposed in a finally block
			/// even if drawing throws.
			/// </summary>
			private void Border(Graphics gr, RectangleF rectd)
			{
				switch (Theme)
				{
					// Flat: a single dark rectangle around the control.
					case ControlThemes.Flat:
						Rectangle r=new Rectangle((int)rectd.X,(int)rectd.Y,(int)rectd.Width,(int)rectd.Height);
						Pen pen=new Pen(System.Drawing.SystemColors.ControlDarkDark);
						try
						{
							gr.DrawRectangle(pen,r);
						}
						finally
						{
							if (pen!=null)
								((System.IDisposable)(pen)).Dispose();
						}
						break;
					// Standart: a raised-inner 3D border 1 px larger than the painted area.
					case ControlThemes.Standart:
						Rectangle rect=new Rectangle((int)rectd.X,(int)rectd.Y,(int)rectd.Width+1,(int)rectd.Height+1);
						ControlPaint.DrawBorder3D(gr,rect,Border3DStyle.RaisedInner);					
						break;
					// XP: layered rectangles — a 3-px band in the control color, translucent light
					// and dark outlines offset by a pixel, a slightly darkened ControlDark outline
					// and a lighter right-hand line.
					case ControlThemes.XP:
						Rectangle rectxp=new Rectangle(x:(int)rectd.X+1,y:(int)rectd.Y+1,width:(int)rectd.Width-2,height:(int)rectd.Height-2);
						Pen penbl=new Pen(this.ChangeColor(System.Drawing.SystemColors.ControlDark,-10));
						try
						{
							Pen penr=new Pen(ChangeColor(System.Drawing.SystemColors.ControlDarkDark,20));
							try
							{
								Pen penbk=new Pen(System.Drawing.SystemColors.Control,3);
								try
								{
									Pen penD=new Pen(Color.FromArgb(100,System.Drawing.SystemColors.ControlDark));
									try
									{
										Pen peni=new Pen(Color.FromArgb(100,System.Drawing.SystemColors.ControlLightLight));
										try
										{
											gr.DrawRectangle(penbk,rectxp.X,rectxp.Y,rectxp.Width,rectxp.Height);
											gr.DrawRectangle(peni,rectxp.X-1,rectxp.Y-1,rectxp.Width,rectxp.Height);
											gr.DrawRectangle(penD,rectxp.X+1,rectxp.Y+1,rectxp.Width,rectxp.Height);
											gr.DrawRectangle(peni,rectxp.X+1,rectxp.Y+1,rectxp.Width-2,rectxp.Height-2);
											gr.DrawRectangle(penbl,rectxp);
											gr.DrawLine(penr,rectxp.Right,rectxp.Top,rectxp.Right,rectxp.Bottom);
										}
										finally
										{
											if (peni!=null)
												((System.IDisposable)(peni)).Dispose();
										}
									}
									finally
									{
										if (penD!=null)
											((System.IDisposable)(penD)).Dispose();
									}
								}
								finally
								{
									if (penbk!=null)
										((System.IDisposable)(penbk)).Dispose();
								}
							}
							finally
							{
								if (penr!=null)
									((System.IDisposable)(penr)).Dispose();
							}
						}
						finally
						{
							if (penbl!=null)
								((System.IDisposable)(penbl)).Dispose();
						}
						break;
				}
			}
		#endregion
		#region Program
		//Вычисление даты ячейки по номеру дня в календаре
		private bool GetCellDate(int year_number,int month_number,int day_number,out int year,out int month,out int day)
		{
			// Maps a 1-based cell number (42 cells, Monday-first rows) to a real date. The weekday
			// of the 1st (Monday 1 … Sunday 7) is the cell number of day 1, and lastDay is the
			// first cell after the month. For a 31-day month starting Wednesday: cell 3 is day 1,
			// cell 33 is day 31, cell 34 is day 1 of the next month, and with a 30-day previous
			// month cells 1 and 2 are its 29th and 30th.
			day=0;month=0;year=0;
			DateTime dt=new DateTime(year_number,month_number,1);
			//Каждая страница содержит 42 числа
			int wd1;
			switch (dt.DayOfWeek)
			{
				case DayOfWeek.Friday:
					wd1=5;
					break;
				case DayOfWeek.Monday:
					wd1=1;
					break;
				case DayOfWeek.Saturday:
					wd1=6;
					break;
				case DayOfWeek.Sunday:
					wd1=7;
					break;
				case DayOfWeek.Thursday:
					wd1=4;
					break;
				case DayOfWeek.Tuesday:
					wd1=2;
					break;
				case DayOfWeek.Wednesday:
					wd1=3;
					break;
				default:
					wd1=1;
					break;
			}
			// A month starting on Monday has cell 1 as day 1, so its first row shows no
			// previous-month days.
			int firstDay=wd1;//номер ячейки первого числа месяца
			int lastDay=firstDay+DateTime.DaysInMonth(year_number,month_number);//номер ячейки, следующей за последним числом месяца
			if (day_number>=firstDay && day_number<lastDay)
			{
				//целевая страница
				year=year_number;
				month=month_number;
				day=day_number-firstDay+1;
				return true;
			}
			else if(day_number<firstDay)
			{
				//предыдущий месяц
				if(month_number>1)
				{
					// Previous month, wrapping from January to December of the year before.
					month_number--;
				}
				else
				{
					month_number=12;
					year_number--;
				}
				year=year_number;
				month=month_number;
				// Counts back from the end of the previous month: cell firstDay-1 is its last day.
				day=DateTime.DaysInMonth(year_number,month_number)-(firstDay-day_number)+1;
				return true;
			}
			else if(day_number>=lastDay)
			{
				//следующая страница
				day=day_number-lastDay+1;
				if(month_number<12)
				{
					month_number++;
				}
				else
				{
					month_number=1;
					year_number++;
				}
				year=year_number;
				month=month_number;
				return true;
			}
			return false;
		}
		#endregion
		
		#region Перегрузки
		
		private System.Drawing.Color Lighter(Color c)
		{
			return (ChangeColor(c,25));
		}
		private System.Drawing.Color Darker(Color c)
		{
			return (ChangeColor(c,-25));
		}
		/// <summary>
		/// Adds depth to each RGB channel and clamps to 0..255; alpha is not carried over, so the
		/// result is opaque. For example, (200,250,10) with +20 gives (220,255,30).
		/// </summary>
		private System.Drawing.Color ChangeColor(Color c, int depth)
		{
			int red=c.R+depth;
			int green=c.G+depth;
			int blue=c.B+depth;
			
			red=(red<0)?0:red;
			green=(green<0)?0:green;
			blue=(blue<0)?0:blue;
			red=(red>255)?255:red;
			green=(green>255)?255:green;
			blue=(blue>255)?255:blue;
			// Built from three components, so any transparency in the input color is dropped.
			return(Color.FromArgb(red,green,blue));
		}
		#endregion
		
		#endregion
		#endregion
	}
}
