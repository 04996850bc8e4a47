/*
 * Draws a month of work hours in four bands: a title with month and year arrows, a row of day
 * names, six rows of seven day cells plus a weekly-total column, and a bottom line with month
 * totals. Hours are not stored here; each paint asks the QueryDayHours and QueryMonthHours
 * handlers for them. Painting computes the hit rectangles (arrows, month caption, dayCells) that
 * the mouse handlers test later, so clicks only land after at least one paint. The mouse handlers
 * track the hovered cell, raise DateModify before changing the month or year, and raise the day
 * and week open or menu events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Windows.Forms;
using WorkTracer.Localization;

namespace WorkTracer.Windows.Forms
{
  [ ToolboxBitmap( typeof( MonthCalendar ) ) ]
  public partial class WorkMonthCalendar : System.Windows.Forms.Control
  {
    #region Делегаты

    /// <summary>
    /// Норма часов в дне
    /// </summary>
    private float necessaryDayHours = 8.0f;

    /// <summary>
    /// День обвести
    /// </summary>
    private int selectedRow = -1;
    /// <summary>
    /// Together with selectedRow this addresses one cell of dayCells: rows 0–5, columns 0–6 for
    /// days and 7 for the week column. -1 in both means no cell is highlighted, and every handler
    /// checks for that before it invalidates the previous cell.
    /// </summary>
    private int selectedCol = -1;

    /// <summary>
    /// Компоненты контрола
    /// </summary>
    private System.ComponentModel.Container components;

    /// <summary>
    /// This table and monthNames_1 each hold twelve month names in calendar order. Code indexes
    /// them with Month - 1, and MonthContextMenu adds them in this order, so a menu item's Index +
    /// 1 is its month. The table is chosen by testing whether the current UI culture name contains
    /// either of two localized strings.
    /// </summary>
    private string[] monthNames_0 = new string[]
    {
      Localization.Text.Get(kUString.S0016),
      Localization.Text.Get(kUString.S0017),
      Localization.Text.Get(kUString.S0018),
      Localization.Text.Get(kUString.S0019),
      Localization.Text.Get(kUString.S0020),
      Localization.Text.Get(kUString.S0021),
      Localization.Text.Get(kUString.S0022),
      Localization.Text.Get(kUString.S0023),
      Localization.Text.Get(kUString.S0024),
      Localization.Text.Get(kUString.S0025),
      Localization.Text.Get(kUString.S0026),
      Localization.Text.Get(kUString.S0027)
    };

    private string[] monthNames_1 = new string[]
      {
        Localization.Text.Get(kUString.S0004),
        Localization.Text.Get(kUString.S0005),
        Localization.Text.Get(kUString.S0006),
        Localization.Text.Get(kUString.S0007),
        Localization.Text.Get(kUString.S0008),
        Localization.Text.Get(kUString.S0009),
        Localization.Text.Get(kUString.S0010),
        Localization.Text.Get(kUString.S0011),
        Localization.Text.Get(kUString.S0012),
        Localization.Text.Get(kUString.S0013),
        Localization.Text.Get(kUString.S0014),
        Localization.Text.Get(kUString.S0015),
      };

    /// <summary>
    /// Eight entries, not seven: DrawWeekDays draws one per column, so the first seven head the
    /// Monday-to-Sunday day columns and the eighth heads the weekly-total column. The same culture
    /// test as for the month names picks between this table and dayNames_1.
    /// </summary>
    private string[] dayNames_0 = new string[]
    {
      Localization.Text.Get(kUString.S0028),
      Localization.Text.Get(kUString.S0029),
      Localization.Text.Get(kUString.S0030),
      Localization.Text.Get(kUString.S0031),
      Localization.Text.Get(kUString.S0032),
      Localization.Text.Get(kUString.S0033),
      Localization.Text.Get(kUString.S0034),
      Localization.Text.Get(kUString.S0043)
    };

    private string[] dayNames_1 = new string[]
    {
      Localization.Text.Get(kUString.S0035),
      Localization.Text.Get(kUString.S0036),
      Localization.Text.Get(kUString.S0037),
      Localization.Text.Get(kUString.S0038),
      Localization.Text.Get(kUString.S0039),
      Localization.Text.Get(kUString.S0040),
      Localization.Text.Get(kUString.S0041),
      Localization.Text.Get(kUString.S0042)
    };

    /// <summary>
    /// Цена деления в неделе
    /// </summary>
    private float workDaysInWeek = 5;

    /// <summary>
    /// Изменение даты
    /// </summary>
    public delegate void DateModifyHandler( int year, int month, out bool modified );

    /// <summary>
    /// Пользователь открыл треки день
    /// </summary>
    public delegate void OpenDayHandler( int year, int month, int day );

    /// <summary>
    /// Контекстное меню дня
    /// </summary>
    public delegate void DayMenuHandler( int year, int month, int day );

    /// <summary>
    /// Пользователь открыл треки неделю
    /// </summary>
    public delegate void OpenWeekHandler( int year, int month, int weekNumInThisMonth );

    /// <summary>
    /// Запрос часов за день
    /// </summary>
    public delegate float QueryDayHoursHandler( int year, int month, int day );
    /// <summary>
    /// Returns the total hours for a whole month, which DrawWeeks prints in the bottom band and
    /// compares with the expected norm.
    /// </summary>
    public delegate float QueryMonthHoursHandler( int year, int month);

    /// <summary>
    /// Контекстное меню недели
    /// </summary>
    public delegate void WeekMenuHandler( int year, int month, int weekNumInThisMonth );

    #endregion

    #region Свойства

    /// <summary>
    /// Starts as XP, so DrawFrame draws the layered XP border until Theme is set to another
    /// supported value.
    /// </summary>
    private ControlThemes controlTheme = ControlThemes.XP;

    /// <summary>
    /// The backing fields for FirstColor and SecondColor start empty, and their getters replace an
    /// empty value with a default on first read.
    /// </summary>
    private Color firstColor;
    private Color secondColor;
    /// <summary>
    /// Zero means not set yet; the Year and Month getters then fall back to the current date, so a
    /// new control shows the present month.
    /// </summary>
    private int year;
    private int month;
    /// <summary>
    /// Drawn at the left of the title band, vertically centred, at its own pixel size; null draws
    /// nothing.
    /// </summary>
    internal System.Drawing.Image i_Image;

    /// <summary>
    /// Тема оформления
    /// </summary>
    public ControlThemes Theme
    {
      get
      {
        return controlTheme;
      }
      set
      {
        // ControlThemes is tested as bit flags: a value that shares no bit with SupportedThemes is
        // ignored and the current theme and drawing stay as they were.
        if( (value & SupportedThemes) == ControlThemes.None )
        {
          return;
        }
        controlTheme = value;
        // Refresh repaints at once so DrawFrame uses the new theme.
        Refresh();
      }
    }

    /// <summary>
    /// Тематики, которые поддерживает данный конкретный контроль.
    /// </summary>
    public ControlThemes SupportedThemes
    {
      get
      {
        return
          ControlThemes.Standart |
          ControlThemes.XP |
          ControlThemes.Flat;
      }
    }

    /// <summary>
    /// Цвет, из которого будет получатся градиент в шапке контрола
    /// </summary>
    public Color FirstColor
    {
      get
      {
        // Lazily fills in a default blue-grey; this colour is the bottom of the day-name gradient
        // and, lightened by Blending, the fill of the highlighted cell.
        if( firstColor.IsEmpty == true )
        {
          firstColor = Color.FromArgb( 144, 160, 192 );
        }
        return firstColor;
      }
      set
      {
        firstColor = value;
        Refresh();
      }
    }
    /// <summary>
    /// Цвет, на который будет переходить color, образуя градиент
    /// </summary>
    public Color SecondColor
    {
      get
      {
        if( secondColor.IsEmpty == true )
        {
          // The default is applied the same lazy way as in FirstColor.
          secondColor = Color.DarkGray;
        }
        return secondColor;
      }
      set
      {
        secondColor = value;
        Refresh();
      }
    }

    /// <summary>
    /// Показывает год нужный экземпляру календаря
    /// </summary>
    public int Year
    {
      get
      {
        // Returning the current year rather than storing it means an unset control follows the
        // clock, for example across a New Year while it stays open.
        if( year <= 0 )
        {
          return DateTime.Now.Year;
        }
        return year;
      }
      set
      {
        // Values of 1970 or less and above 3000 are not rejected; they reset the stored year to
        // the current year, so Year = 1970 ends up as today's year.
        if( value <= 1970 || value > 3000 )
        {
          year = DateTime.Now.Year;
          return;
        }
        year = value;
      }
    }

    /// <summary>
    /// Показывает месяц нужный экземпляру календаря
    /// </summary>
    public int Month
    {
      get
      {
        if( month <= 0 )
        {
          return DateTime.Now.Month;
        }
        return month;
      }
      set
      {
        // An out-of-range month, such as 0 or 13, resets to the current month instead of throwing,
        // which keeps Month - 1 a valid index into the name tables.
        if( value <= 0 || value > 12 )
        {
          month = DateTime.Now.Month;
          return;
        }
        month = value;
      }
    }

    /// <summary>
    /// Количество часов в ячейке дня по умолчанию
    /// </summary>
    public float NecessaryDayHours
    {
      get
      {
        return necessaryDayHours;
      }
      set
      {
        necessaryDayHours = 0.0f;
        if( necessaryDayHours < 0 )
        {
          return;
        }
        if( necessaryDayHours > 24 )
        {
          necessaryDayHours = 24.0f;
        }
        necessaryDayHours = value;
      }
    }

    /// <summary>
    /// Количество рабочих дней в неделе
    /// </summary>
    public float WorkDaysInWeek
    {
      get
      {
        return workDaysInWeek;
      }
      set
      {
        workDaysInWeek = 0;
        if( workDaysInWeek < 0 )
        {
          return;
        }
        if( workDaysInWeek > 7 )
        {
          workDaysInWeek = 7;
        }
        workDaysInWeek = value;
      }
    }

    /// <summary>
    /// Показывает картинку нужную экземпляру календаря
    /// </summary>
    public System.Drawing.Image Image
    {
      get
      {
        return i_Image;
      }
      set
      {
        i_Image = value;
      }
    }

    #endregion

    #region Реализация событий

    /// <summary>
    /// Список зарегистрованных обработчиков события выбора даты
    /// </summary>
    private OpenDayHandler onOpenDayHandlers;

    /// <summary>
    /// Список зарегистрованных обработчиков события показа меню дня
    /// </summary>
    private DayMenuHandler dayMenu;

    /// <summary>
    /// Список зарегистрованных обработчиков события выбора недели
    /// </summary>
    private OpenWeekHandler onOpenWeekHandlers;

    /// <summary>
    /// Список зарегистрованных обработчиков события показа меню недели
    /// </summary>
    private WeekMenuHandler weekMenu;

    /// <summary>
    /// Список зарегистрованных обработчиков события изменения даты
    /// </summary>
    private DateModifyHandler onDateModifyHandlers;

    /// <summary>
    /// Может пригодится при отрисовке недели
    /// </summary>
    private QueryDayHoursHandler onQueryDayHoursHandler;

    /// <summary>
    /// Может пригодится при отрисовке месяца
    /// </summary>
    private QueryMonthHoursHandler onQueryMonthHoursHandler;

    /// <summary>
    /// Событие открытия дня
    /// </summary>
    public event OpenDayHandler OpenDay
    {
      add
      {
        onOpenDayHandlers += value;
      }
      remove
      {
        onOpenDayHandlers -= value;
      }
    }

    /// <summary>
    /// Генерация события открытия дня
    /// </summary>
    private void InvokeOpenDay( int year, int month, int day )
    {
      // The null check covers the case where no handler is attached; the call then does nothing.
      if( onOpenDayHandlers != null )
      {
        onOpenDayHandlers( year, month, day );
      }
    }

    /// <summary>
    /// Событие показа меню ячейки дня
    /// </summary>
    public event DayMenuHandler DayMenu
    {
      add
      {
        dayMenu += value;
      }
      remove
      {
        dayMenu -= value;
      }
    }

    /// <summary>
    /// Генерация события показа меню дня
    /// </summary>
    private void InvokeDayMenu( int year, int month, int day )
    {
      if( dayMenu != null )
      {
        dayMenu( year, month, day );
      }
    }

    // Неделя
    // Неделя
    /// <summary>
    /// Событие открытия недели
    /// </summary>
    public event OpenWeekHandler OpenWeek
    {
      add
      {
        onOpenWeekHandlers += value;
      }
      remove
      {
        onOpenWeekHandlers -= value;
      }
    }

    /// <summary>
    /// Генерация события открытия недели
    /// </summary>
    private void InvokeOpenWeek( int year, int month, int weekNumInThisMonth )
    {
      if( onOpenWeekHandlers != null )
      {
        onOpenWeekHandlers( year, month, weekNumInThisMonth );
      }
    }

    /// <summary>
    /// Событие показа меню ячейки недели
    /// </summary>
    public event WeekMenuHandler WeekMenu
    {
      add
      {
        weekMenu
          += value;
      }
      remove
      {
        weekMenu
          -= value;
      }
    }
    /// <summary>
    /// Генерация события показа меню недели
    /// </summary>
    private void InvokeWeekMenu( int year, int month, int weekNumInThisMonth )
    {
      if( weekMenu != null )
      {
        weekMenu( year, month, weekNumInThisMonth );
      }
    }
    // Неделя
    // Неделя

    /// <summary>
    /// Событие изменения даты
    /// </summary>
    public event DateModifyHandler DateModify
    {
      add
      {
        onDateModifyHandlers += value;
      }
      remove
      {
        onDateModifyHandlers -= value;
      }
    }

    /// <summary>
    /// Генерация события изменения даты
    /// </summary>
    private void InvokeDateModify( int year, int month, out bool modified )
    {
      // Starts false so that, with no handlers, the date change goes ahead.
      modified = false;
      if( onDateModifyHandlers != null )
      {
        // Each handler runs in turn and writes the same out variable, so only the value from the
        // last handler in the invocation list decides; an earlier handler's true is overwritten by
        // a later false.
        foreach( DateModifyHandler modifyHandler in onDateModifyHandlers.GetInvocationList() )
        {
          modifyHandler( year, month, out modified );
        }
      }
    }

    /// <summary>
    /// Событие запроса часов за день
    /// </summary>
    public event QueryDayHoursHandler QueryDayHours
    {
      add
      {
        onQueryDayHoursHandler += value;
      }
      remove
      {
        onQueryDayHoursHandler -= value;
      }
    }

    /// <summary>
    /// Запрос часов за день
    /// </summary>
    private float InvokeQueryDayHours( int year, int month, int dayNumInMonth)
    {
      // With several handlers attached, a multicast delegate call returns the last handler's
      // value. With none, 0 is returned, so DrawMonth shows zero hours for every day.
      if( onQueryDayHoursHandler != null )
      {
        return onQueryDayHoursHandler( year, month, dayNumInMonth);
      }
      return 0;
    }

    /// <summary>
    /// Событие запроса часов за месяц
    /// </summary>
    public event QueryMonthHoursHandler QueryMonthHours
    {
      add
      {
        onQueryMonthHoursHandler += value;
      }
      remove
      {
        onQueryMonthHoursHandler -= value;
      }
    }

    /// <summary>
    /// Запрос часов за месяц
    /// </summary>
    private float InvokeQueryMonthHours( int year, int month )
    {
      // Same rules as InvokeQueryDayHours: the last handler's value, or 0 when no handler is
      // attached.
      if( onQueryMonthHoursHandler != null )
      {
        return onQueryMonthHoursHandler( year, month);
      }
      return 0;
    }

    #endregion

    /// <summary>
    /// True while the left button is held over the highlighted cell; DrawMonthDay swaps its light
    /// and dark edge pens on it so the cell looks pressed.
    /// </summary>
    private bool mouseDown;

    /// <summary>
    /// These rectangles are recomputed in DrawTitle on every title paint and are empty before the
    /// first paint, so hover and click tests miss until then.
    /// </summary>
    private System.Drawing.Rectangle leftArrowRectangle;
    private System.Drawing.Rectangle rightArrowRectangle;
    /// <summary>
    /// Hover flags: true while the cursor is over that arrow, which makes DrawTitle use the
    /// selected image instead of the normal one.
    /// </summary>
    private bool leftArrow;
    private bool rightArrow;

    /// <summary>
    /// The plus rectangle steps the year back and the minus rectangle steps it forward, as
    /// WCMouseDown1 shows.
    /// </summary>
    private System.Drawing.Rectangle plusArrowRectangle;
    private System.Drawing.Rectangle minusArrowRectangle;
    private bool plusArrow;
    private bool minusArrow;

    /// <summary>
    /// Set in DrawTitle to span only the month-name part of the centred title; OnClick shows the
    /// month menu when a click lands inside it.
    /// </summary>
    private System.Drawing.Rectangle monthCaptionRectangle;

    /// <summary>
    /// Six week rows by eight columns; columns 0–6 are Monday to Sunday and column 7 is the weekly
    /// total. DrawMonth fills it during painting and every mouse handler hit-tests against it, so
    /// it reflects the last painted layout.
    /// </summary>
    private System.Drawing.Rectangle[,] dayCells = new Rectangle[6,8];

    /// <summary>
    /// Each arrow has a normal and a selected image, built from localized resource strings through
    /// Tools.FromString; DrawTitle sizes the arrow rectangles from the normal image.
    /// </summary>
    private System.Drawing.Image mouseMonthRightAlive =  Tools.FromString( Localization.Text.Get(kFilesI.MouseMonthRightAlive));
    private System.Drawing.Image mouseMonthRightSelected = Tools.FromString( Localization.Text.Get(kFilesI.MouseMonthRightSelected));

    private System.Drawing.Image mouseMonthLeftAlive = Tools.FromString( Localization.Text.Get(kFilesI.MouseMonthLeftAlive));
    private System.Drawing.Image mouseMonthLeftSelected = Tools.FromString( Localization.Text.Get(kFilesI.MouseMonthLeftSelected));

    private System.Drawing.Image mouseMonthPlusAlive = Tools.FromString( Localization.Text.Get(kFilesI.MouseMonthPlusAlive));
    private System.Drawing.Image mouseMonthPlusSelected = Tools.FromString( Localization.Text.Get(kFilesI.MouseMonthPlusSelected));

    private System.Drawing.Image mouseMonthMinusAlive = Tools.FromString( Localization.Text.Get(kFilesI.MouseMonthMinusAlive));
    private System.Drawing.Image mouseMonthMinusSelected = Tools.FromString( Localization.Text.Get(kFilesI.MouseMonthMinusSelected));

    private System.Windows.Forms.ContextMenu menu;
    /// <summary>
    /// With _Direct, drives a counter that DrawMonthDay moves by 2 on each call, reversing
    /// direction at 250 and at 150.
    /// </summary>
    private int shineCounter;
    private int _Direct = 1;

    public WorkMonthCalendar()
    {
      InitializeComponent();

      // Opaque skips background erasing because Draw covers the whole control; with UserPaint,
      // AllPaintingInWmPaint and DoubleBuffer all painting goes through OnPaint into an off-screen
      // buffer, which avoids flicker during hover repaints.
      SetStyle( System.Windows.Forms.ControlStyles.Opaque, true );
      // Control will use OnPaint
      SetStyle( ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer, true );

      // Faster drawing

      int iWidth = 609;
      // Eleven 30-pixel units; the extra pixel added below gives 610 by 331. Draw then splits 331
      // into 30 for the title, 30 for day names, 240 for the grid (241 rounded down to a multiple
      // of 6) and 31 for the bottom band.
      int iHeight = 11 * 30;
      Size = new Size( iWidth + 1, iHeight + 1 );
      // The menu is built once here, so its language follows the UI culture at construction time,
      // not later changes.
      MonthContextMenu();
    }

    /// <summary>
    /// Creates one menu item per month name, in calendar order, all routed to MonthClick1, which
    /// turns the item's Index into the month.
    /// </summary>
    private void MonthContextMenu()
    {
      string[] menuArray = null;
      // The same culture test appears in DrawTitle and DrawWeekDays; keeping the tests identical
      // keeps the menu, title and day names in one language.
      if( System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf( Localization.Text.Get(kUString.S0004) ) >= 0 || System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf( Localization.Text.Get(kUString.S0005) ) >= 0 )
      {
        menuArray = monthNames_0;
      }
      else
      {
        menuArray = monthNames_1;
      }

      menu = new System.Windows.Forms.ContextMenu();
      foreach( string menuItem in menuArray )
      {
        menu.MenuItems.Add( menuItem, new System.EventHandler( MonthClick1 ) );
      }
    }

    /// <summary>
    /// Disposes the designer container and the month menu when disposing explicitly; the base class
    /// then releases the window handle.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if( components != null )
          components.Dispose();
        if( menu!=null)
          menu.Dispose();
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// Wires the control's own mouse and click events to the private handlers below; this is the
    /// only place they are attached.
    /// </summary>
    private void InitializeComponent()
    {
      this.Click += new System.EventHandler( OnClick );
      this.SizeChanged += new System.EventHandler( OnSizeChanged );
      this.MouseUp += new System.Windows.Forms.MouseEventHandler( WCMouseUp );
      this.MouseMove += new System.Windows.Forms.MouseEventHandler( WCMouseMove );
      this.MouseLeave += new System.EventHandler( WCMouseLeave );
      this.MouseDown += new System.Windows.Forms.MouseEventHandler( WCMouseDown1 );
    }

    /// <summary>
    /// Click fires for any click on the control, so the handler refreshes the check marks first and
    /// shows the menu only when the click lands on the month caption.
    /// </summary>
    private void OnClick( object sender, EventArgs e )
    {
      // Click carries no coordinates, so the cursor's screen position is converted to client space
      // for the hit test.
      Point p = PointToClient( Cursor.Position );
      for( int iMenuItem = 0; iMenuItem < menu.MenuItems.Count; iMenuItem++ )
      {
        menu.MenuItems[iMenuItem].Checked = false;
      }
      // Only the displayed month stays checked; for Month 3 that is item index 2.
      menu.MenuItems[Month - 1].Checked = true;

      // Тыкнули в заголовок месяца?
      // Тыкнули в заголовок месяца?
      if( monthCaptionRectangle.Contains( p ) )
      {
        menu.Show( this, p );
      }
    }

    /// <summary>
    /// Стрелочки выделение
    /// </summary>
    private void WCMouseMove( object sender, System.Windows.Forms.MouseEventArgs e )
    {
      // Each arrow invalidates only its own rectangle and only when its hover state flips, so
      // moving within an arrow causes no repaint.
      if( leftArrowRectangle.Contains( e.X, e.Y ) )
      {
        if( leftArrow == false )
        {
          leftArrow = true;
          Invalidate( leftArrowRectangle );
        }
      }
      else
      {
        if( leftArrow == true )
        {
          leftArrow = false;
          Invalidate( leftArrowRectangle );
        }
      }
      if( rightArrowRectangle.Contains( e.X, e.Y ) )
      {
        if( rightArrow == false )
        {
          rightArrow = true;
          Invalidate( rightArrowRectangle );
        }
      }
      else
      {
        if( rightArrow == true )
        {
          rightArrow = false;
          Invalidate( rightArrowRectangle );
        }
      }

      // Стрелочки +/-
      // Стрелочки +/-
      if( plusArrowRectangle.Contains( e.X, e.Y ) )
      {
        if( plusArrow == false )
        {
          plusArrow = true;
          Invalidate( plusArrowRectangle );
        }
      }
      else
      {
        if( plusArrow == true )
        {
          plusArrow = false;
          Invalidate( plusArrowRectangle );
        }
      }
      if( minusArrowRectangle.Contains( e.X, e.Y ) )
      {
        if( minusArrow == false )
        {
          minusArrow = true;
          Invalidate( minusArrowRectangle );
        }
      }
      else
      {
        if( minusArrow == true )
        {
          minusArrow = false;
          Invalidate( minusArrowRectangle );
        }
      }

      // Дни
      // Дни
      for( int iRow = 0; iRow < 6; iRow++ )
      {
        for( int iCol = 0; iCol < 8; iCol++ )
        {
          if( dayCells[iRow, iCol].Contains( e.X, e.Y ) )
          {
            if( ( selectedRow != iRow || selectedCol != iCol ) )
            {
              // mouseDown is recorded here too, so dragging with the left button held into a new
              // cell shows that cell pressed.
              if( ( e.Button & MouseButtons.Left ) != 0 )
              {
                mouseDown = true;
              }
              else
              {
                mouseDown = false;
              }

              int prevform = selectedRow;
              int prevcol = selectedCol;
              selectedRow = iRow;
              selectedCol = iCol;
              if( prevform >= 0 && prevcol >= 0 )
              {
                Invalidate( dayCells[prevform, prevcol] );
              }
              Invalidate( dayCells[iRow, iCol] );
            }
            // Returning here skips the clearing block below, which runs only when the cursor is
            // over no cell at all.
            return;
          }
        }
      }

      // Ничего в этом месяце
      // Ничего в этом месяце
      if( selectedRow >= 0 )
      {
        int prevform = selectedRow;
        int prevcol = selectedCol;
        selectedRow = -1;
        selectedCol = -1;
        if( prevform >= 0 && prevcol >= 0 )
        {
          Invalidate( dayCells[prevform, prevcol] );
        }
      }
    }

    /// <summary>
    /// Month and year arrows; a day or week cell is marked, and a right click opens its menu
    /// </summary>
    private void WCMouseDown1( object sender, System.Windows.Forms.MouseEventArgs e )
    {
      // Works on local copies, so the control changes only after DateModify has been given the
      // chance to refuse.
      int year = Year;
      int month = Month;
      if( leftArrowRectangle.Contains( e.X, e.Y ) )
      {
        // Wraps across the year: stepping back from January (1) gives December (12) of the
        // previous year.
        if( --month < 1 )
        {
          month = 12;
          year--;
        }
      }
      else if( rightArrowRectangle.Contains( e.X, e.Y ) )
      {
        // Stepping forward from December gives January of the next year.
        if( ++month > 12 )
        {
          month = 1;
          year++;
        }
      }
      else if( plusArrowRectangle.Contains( e.X, e.Y ) )
      {
        // Stops at once when the step would go below 1970, without raising DateModify or
        // repainting.
        if( --year < 1970 )
          return;
      }
      else if( minusArrowRectangle.Contains( e.X, e.Y ) )
      {
        year++;
      }
      // Any arrow click gives a new year or month here, so the cell handling below runs only for
      // clicks that hit no arrow.
      if( year != Year || month != Month )
      {
        bool cancel = false;
        // Handlers see the proposed year and month. An out value of true drops the change, and the
        // control keeps showing the old month.
        InvokeDateModify( year, month, out cancel );
        if( cancel )
          return;
        // Month is set before Year; the two setters do not depend on each other, and Refresh
        // repaints the whole new month.
        Month = month;
        Year = year;
        Refresh();
        return;
      }

      for( int iRow = 0; iRow < 6; iRow++ )
      {
        for( int iCol = 0; iCol < 8; iCol++ )
        {
          if( dayCells[iRow, iCol].Contains( e.X, e.Y ) )
          {
            // The pressed state and highlight are set for any button, so a right click also marks
            // the cell before its menu opens.
            mouseDown = ( e.Button & MouseButtons.Left ) != 0;
            int prevform = selectedRow;
            int prevcol = selectedCol;
            selectedRow = iRow;
            selectedCol = iCol;
            if( prevform >= 0 && prevcol >= 0 )
            {
              Invalidate( dayCells[prevform, prevcol] );
            }
            Invalidate( dayCells[iRow, iCol] );
            // Only the right button opens a menu here; left clicks open the day or week in
            // WCMouseUp on release.
            if( ( e.Button & MouseButtons.Right ) != 0 )
            {
              int rYear, rMonth, rDay;
              if( iCol < 7 )
              {
                // For cell (row, col) the cell number is row*7 + col + 1, so cells run 1 to 42.
                // CBCalc turns that into a real date, which may fall in the previous or next
                // month.
                if( CBCalc( Year, Month, (iRow * 8 + iCol) - iRow + 1, out rYear, out rMonth, out rDay ) )
                {
                  InvokeDayMenu( rYear, rMonth, rDay );
                }
              }
              else
              {
                // The week column passes the row number 1–6 with the displayed year and month, not
                // a resolved date, so the handler must map the row to days itself.
                InvokeWeekMenu( Year, Month, iRow + 1 );
              }
            }
            return;
          }
        }
      }
    }

    /// <summary>
    /// MouseLeave can fire while the cursor still sits on the highlighted cell, for example when a
    /// menu or child window takes the mouse; the highlight is kept in that case.
    /// </summary>
    private void WCMouseLeave( object sender, EventArgs e )
    {
      // Наезд на ячейку
      // Наезд на ячейку
      if( selectedRow >= 0 )
      {
        if( dayCells[selectedRow, selectedCol].Contains( PointToClient( Cursor.Position ) ) == true )
          return;

        int prevform = selectedRow;
        int prevcol = selectedCol;
        selectedRow = -1;
        selectedCol = -1;
        if( prevform >= 0 && prevcol >= 0 )
        {
          Invalidate( dayCells[prevform, prevcol] );
        }
      }
    }

    /// <summary>
    /// Release over a cell clears the pressed look and, for the left button, opens that day or
    /// week. Release anywhere else removes the highlight.
    /// </summary>
    private void WCMouseUp( object sender, System.Windows.Forms.MouseEventArgs e )
    {
      for( int iRow = 0; iRow < 6; iRow++ )
      {
        for( int iCol = 0; iCol < 8; iCol++ )
        {
          if( dayCells[iRow, iCol].Contains( e.X, e.Y ) )
          {
            mouseDown = false;
            selectedRow = iRow;
            selectedCol = iCol;
            Invalidate( dayCells[iRow, iCol] );

            // Right-button releases only repaint the cell; their menu was already raised on mouse
            // down.
            if( ( e.Button & MouseButtons.Left ) != 0 )
            {
              if( iCol < 7 )
              {
                int rYear = 0;
                int rMonth = 0;
                int rDay = 0;
                // Same cell-number-to-date mapping as in WCMouseDown1: with a month starting on
                // Wednesday, cell 3 (row 0, column 2) is the 1st.
                if( CBCalc( Year, Month, (iRow * 8 + iCol) - iRow + 1 /*dayNum*/, out rYear, out rMonth, out rDay ) )
                {
                  InvokeOpenDay( rYear, rMonth, rDay );
                }
              }
              else
              {
                // Неделя
                // Неделя
                InvokeOpenWeek( Year, Month, iRow + 1 );
              }
            }
            return;
          }
        }
      }
      // Под календарем
      // Под календарем
      if( selectedRow >= 0 )
      {
        // Reached when the button is released outside every cell; the pressed look and highlight
        // are cleared together.
        mouseDown = false;
        int prevform = selectedRow;
        int prevcol = selectedCol;
        selectedRow = -1;
        selectedCol = -1;
        if( prevform >= 0 && prevcol >= 0 )
        {
          Invalidate( dayCells[prevform, prevcol] );
        }
      }
    }

    private void OnSizeChanged( object sender, EventArgs e )
    {
    }

    /// <summary>
    /// Picking a month from the caption menu sets Month directly; unlike the arrows it does not
    /// raise DateModify, and the year stays the same.
    /// </summary>
    private void MonthClick1( object sender, EventArgs e )
    {
      MenuItem item = sender as MenuItem;
      // The sender is cast with as, and the item's position in the menu gives the month, so item 0
      // is January.
      Month = item.Index + 1;
      Refresh();
    }

    protected override void OnPaint( System.Windows.Forms.PaintEventArgs pe )
    {
      Draw( pe.Graphics );
    }

    /// <summary>
    /// Paints the bands top to bottom at fixed heights. Each band is painted only when it meets the
    /// clip region, so invalidating one cell repaints just the grid; the frame is drawn every time,
    /// over everything.
    /// </summary>
    private void Draw( Graphics g )
    {
      g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
      g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
      int x0 = 0;
      int y0 = 0;

      int x = x0;
      int y = y0;

      int width;
      int height;

      // Заголовок = 30
      width = this.Size.Width;
      height = 30;
      // Invalidate(leftArrowRectangle) gives a clip inside this band, so only the title is redrawn
      // and the arrow rectangles are recomputed.
      if( g.Clip.IsVisible( x, y, width, height, g ) )
        DrawTitle( g, x, y, width, height );
      y += height;

      // День недели - 30
      height = 30;
      if( g.Clip.IsVisible( x, y, width, height, g ) )
        DrawWeekDays( g, x, y, width, height );
      y += height;

      // Календарь
      g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
      // The grid takes what is left after the three fixed bands, rounded down to a multiple of six
      // rows. The remainder goes to the bottom band, so a height of 331 gives a 240-pixel grid and
      // a 31-pixel bottom band.
      height = Size.Height - 30 - 30 - 30;
      // Кратно 6
      height = (height / 6) * 6;

      // Остаток на неделю
      int weekHeight = Size.Height - 30 - 30 - height;

      // dayCells is rebuilt only inside DrawMonth, so when the clip misses the grid the previous
      // cell rectangles stay in force.
      if( g.Clip.IsVisible( x, y, width, height, g ) )
        DrawMonth( g, x, y, width, height );
      y += height;

      // Anti-aliased text is used for the grid only; the other bands use single-bit grid-fit text.
      g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;

      // Неделя - 30
      height = weekHeight;
      if( g.Clip.IsVisible( x, y, width, height, g ) )
        DrawWeeks( g, x, y, width, height );
      y += height;

      // Охватывало
      DrawFrame( g, new RectangleF( x0, y0, width, y ) );
    }

    /// <summary>
    /// Заголовок месяца со стрелками вправо/влево и +/-
    /// </summary>
    private void DrawTitle( Graphics g, float xPos, float yPos, float Width, float Height )
    {
      // Paints the title band: gradient background, optional image, centred "month year" text with
      // a one-pixel shadow, then the four arrow images. It also stores monthCaptionRectangle and
      // the four arrow rectangles that the mouse handlers test.
      RectangleF titleRectangle = new RectangleF( xPos, yPos, Width, Height );
      RectangleF bkGrdRectangle = new RectangleF( xPos, yPos, Width, Height );

      using( Font titleFnt = new Font( Localization.Text.Get(kUString.S0001), 14, FontStyle.Regular ) )
      {
        using( StringFormat titleStringFormat = new StringFormat() )
        {
          using( Pen pen = new Pen( SystemColors.ControlDarkDark, 1 ) )
          {
            using( Brush bkBrush = new LinearGradientBrush( bkGrdRectangle, Color.White, Color.LightGray, 92 ) )
            {
              using( SolidBrush oldDarkBrush = new SolidBrush( Color.FromArgb( 255, 50, 50, 50 ) ) )
              {
                using( SolidBrush oldLightBrush = new SolidBrush( Color.FromArgb( 255, 200, 200, 200 ) ) )
                {
                  g.FillRectangle( bkBrush, titleRectangle );

                  g.DrawRectangle( pen, titleRectangle.X, titleRectangle.Y, titleRectangle.Width, titleRectangle.Height );

                  // The image is centred on the band's vertical middle, moved up one pixel, and
                  // placed 5 pixels in from the left.
                  if( Image != null )
                    g.DrawImage( Image, (int)xPos + 5, (int)(yPos + Height / 2 - Image.Height / 2 - 1), Image.Width, Image.Height );

                  string[] names;
                  if( System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf( Localization.Text.Get(kUString.S0004) ) >= 0 || System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf( Localization.Text.Get(kUString.S0005) ) >= 0 )
                  {
                    names = monthNames_0;
                  }
                  else
                  {
                    names = monthNames_1;
                  }
                  // Month - 1 is always 0–11, because the Month getter and setter keep the value
                  // within 1–12.
                  string monthName = names[Month - 1] + " " + Year.ToString();

                  // Меню
                  // Меню
                  titleStringFormat.LineAlignment = StringAlignment.Center;
                  titleStringFormat.Alignment = StringAlignment.Center;
                  RectangleF titleRect = new RectangleF( xPos, yPos, Width, Height );
                  RectangleF titleShadowRect = new RectangleF( xPos + 1, yPos + 1, Width, Height );
                  SizeF measurementTitleRect = g.MeasureString( monthName, titleFnt );
                  SizeF measurementMonthRect = g.MeasureString( names[Month - 1], titleFnt );
                  // The caption rectangle starts at the left edge of the whole centred title but
                  // is only as wide as the month name, so clicks on the year text do not open the
                  // month menu.
                  monthCaptionRectangle = new Rectangle( (int)(titleRect.X + titleRect.Width / 2 - measurementTitleRect.Width / 2), (int)yPos, (int)measurementMonthRect.Width, (int)Height );
                  // The light copy is drawn one pixel down and right first, then the dark copy on
                  // top, which gives the text a shadow.
                  g.DrawString( monthName, titleFnt, oldLightBrush, titleShadowRect, titleStringFormat );
                  g.DrawString( monthName, titleFnt, oldDarkBrush, titleRect, titleStringFormat );

                  // Визуальный контроль стрелок
                  // Визуальный контроль стрелок
                  leftArrowRectangle = new Rectangle( (int)(xPos + Width / 2) - 100,
                    (int)(yPos + Height / 2) - mouseMonthLeftAlive.Height / 2,
                    mouseMonthLeftAlive.Width,
                    mouseMonthLeftAlive.Height );
                  g.DrawImage( leftArrow ? mouseMonthLeftSelected : mouseMonthLeftAlive, leftArrowRectangle );
                  rightArrowRectangle = new Rectangle( (int)(xPos + Width / 2) + 100 - mouseMonthRightAlive.Width,
                    (int)(yPos + Height / 2) - mouseMonthRightAlive.Height / 2,
                    mouseMonthRightAlive.Width,
                    mouseMonthRightAlive.Height );
                  g.DrawImage( rightArrow ? mouseMonthRightSelected : mouseMonthRightAlive, rightArrowRectangle );

                  // Визуальный контроль +/-
                  // Визуальный контроль +/-
                  plusArrowRectangle = new Rectangle( (int)(xPos + Width / 2) - 125,
                    (int)(yPos + Height / 2) - mouseMonthPlusAlive.Height / 2,
                    mouseMonthPlusAlive.Width,
                    mouseMonthPlusAlive.Height );
                  g.DrawImage( plusArrow ? mouseMonthPlusSelected : mouseMonthPlusAlive, plusArrowRectangle );
                  minusArrowRectangle = new Rectangle( (int)(xPos + Width / 2) + 125 - mouseMonthMinusAlive.Width,
                    (int)(yPos + Height / 2) - mouseMonthMinusAlive.Height / 2,
                    mouseMonthMinusAlive.Width,
                    mouseMonthMinusAlive.Height );
                  g.DrawImage( minusArrow ? mouseMonthMinusSelected : mouseMonthMinusAlive, minusArrowRectangle );
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Дни недели под месяц
    /// </summary>

    private void DrawWeekDays( Graphics g, float xPos, float yPos, float Width, float Height )
    {
      RectangleF weekDayRectangle = new RectangleF( xPos, yPos, Width, Height );

      // The gradient brush is one pixel wide, so it repeats across the band and gives a vertical
      // fade from white to FirstColor.
      using( Font dayNameFnt = new Font( Localization.Text.Get(kUString.S0002), 12, FontStyle.Bold ) )
      using( Pen pen = new Pen( SystemColors.ControlDarkDark, 1f ) )
      using( Brush bkBrush = new LinearGradientBrush( new Rectangle( 0, (int)yPos, 1, (int)weekDayRectangle.Height ), Color.White, FirstColor, LinearGradientMode.Vertical ) )
      using( SolidBrush oldDarkBrush = new SolidBrush( Color.FromArgb( 255, 30, 30, 30 ) ) )
      using( SolidBrush oldLightBrush = new SolidBrush( Color.FromArgb( 255, 200, 200, 200 ) ) )
      {
        g.FillRectangle( bkBrush, weekDayRectangle );

        g.DrawRectangle( pen, weekDayRectangle.X, weekDayRectangle.Y, weekDayRectangle.Width, weekDayRectangle.Height );

        string[] names;
        if( System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf( Localization.Text.Get(kUString.S0004) ) >= 0 || System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf( Localization.Text.Get(kUString.S0005) ) >= 0 )
        {
          names = dayNames_0;
        }
        else
        {
          names = dayNames_1;
        }

        // Same column width as DrawMonth, so the headers line up with the cells: seven day columns
        // and a wider eighth column. With a width of 610 this gives 70 pixels per column.
        float dayNameWeekWidth = (int)(Width / 8.7f);
        float dayNameWeekHeight = Height;
        for( int colNum = 0; colNum < 8; colNum++ )
        {
          // A separator is drawn before each column except the first; the band's outer rectangle
          // supplies the left edge.
          if( colNum > 0 && colNum < 8 )
          {
            g.DrawLine( pen, xPos + colNum * dayNameWeekWidth, yPos + 1, xPos + colNum * dayNameWeekWidth, yPos + Height - 1 );
          }
          // Each name is centred in its column from its measured size; the shadow is drawn first,
          // one pixel down and right.
          float dayNameX = xPos + colNum * dayNameWeekWidth + dayNameWeekWidth / 2 - g.MeasureString( names[colNum], dayNameFnt ).Width / 2;
          float dayNameY = yPos + dayNameWeekHeight / 2 - g.MeasureString( names[colNum], dayNameFnt ).Height / 2;
          g.DrawString( names[colNum], dayNameFnt, oldLightBrush, dayNameX + 1, dayNameY + 1 );
          g.DrawString( names[colNum], dayNameFnt, oldDarkBrush, dayNameX, dayNameY );
        }
      }
    }

    /// <summary>
    /// Календарь дней месяца
    /// </summary>
    private void DrawMonth( Graphics g, float xPos, float yPos, float Width, float Height )
    {
      // The outer rectangle gets the border, and the inner one, one pixel smaller, gets the white
      // fill so the border stays visible.
      RectangleF monthRectangle = new RectangleF( xPos, yPos, Width, Height );
      RectangleF monthRectangle1 = new RectangleF( xPos + 1, yPos + 1, Width - 1, Height - 1 );
      string en_numHours = Localization.Text.Get(kUString.S0001);
      string ru_numHours = Localization.Text.Get(kUString.S0001);
      // Picks the unit labels for the day and week hour texts; only the first of the two culture
      // strings is tested here.
      if( System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf( Localization.Text.Get(kUString.S0004) ) >= 0 )
      {
        ru_numHours = Localization.Text.Get(kUString.S0017);
        en_numHours = Localization.Text.Get(kUString.S0015);
      }
      else
      {
        ru_numHours = Localization.Text.Get(kUString.S0020);
        en_numHours = Localization.Text.Get(kUString.S0018);
      }

      using( Font monthNumbersFnt = new Font( Localization.Text.Get(kUString.S0001), 11, FontStyle.Bold ) )
      using( Font hoursFnt = new Font( Localization.Text.Get(kUString.S0001), 8, FontStyle.Regular ) )
      using( Pen pen = new Pen( SystemColors.ControlDarkDark, 1f ) )
      using( Pen truePen = new Pen( Color.FromArgb( 255, 0, 0 ), 2f ) )
      using( Pen minPen = new Pen( Color.FromArgb( 150, 150, 150 ), 1f ) )
      using( Brush bkBrush = new SolidBrush( Color.FromArgb( 255, 255, 255 ) ) )
      using( SolidBrush emptyBrush = new SolidBrush( Color.FromArgb( 200, 200, 255 ) ) )
      using( SolidBrush equalBrush = new SolidBrush( Color.FromArgb( 180, 180, 255 ) ) )
      using( SolidBrush oldDarkBrush = new SolidBrush( Color.FromArgb( 255, 10, 10, 10 ) ) )
      using( SolidBrush haraMigraBrush = new SolidBrush( Color.Gray ) )
      using( SolidBrush lessBrush = new SolidBrush( Color.FromArgb( 255, 255, 100, 100 ) ) )
      using( SolidBrush lessAlotBrush = new SolidBrush( Color.FromArgb( 200, 0, 0 ) ) )
      using( SolidBrush moreBrush = new SolidBrush( Color.FromArgb( 255, 128, 64 ) ) )
      using( SolidBrush moreAlotBrush = new SolidBrush( Color.FromArgb( 0, 128, 0 ) ) )
      using( SolidBrush oldLightBrush = new SolidBrush( Color.FromArgb( 255, 200, 200, 200 ) ) )
      {
        g.DrawRectangle( pen, monthRectangle.X, monthRectangle.Y, monthRectangle.Width, monthRectangle.Height );

        g.FillRectangle( bkBrush, monthRectangle1 );

        Brush autoDayHoursBrush = null;

        DateTime now = DateTime.Now;
        // Days are numbered from Monday = 1 to Sunday = 7, so column 0 is Monday. A month that
        // starts on Sunday puts its 1st in column 6 of the first row.
        DateTime startMonth = new DateTime( Year, Month, 1 );
        int firstDayOfWeek = 1;
        switch( startMonth.DayOfWeek )
        {
          case DayOfWeek.Monday:
            firstDayOfWeek = 1;
            break;
          case DayOfWeek.Tuesday:
            firstDayOfWeek = 2;
            break;
          case DayOfWeek.Wednesday:
            firstDayOfWeek = 3;
            break;
          case DayOfWeek.Thursday:
            firstDayOfWeek = 4;
            break;
          case DayOfWeek.Friday:
            firstDayOfWeek = 5;
            break;
          case DayOfWeek.Saturday:
            firstDayOfWeek = 6;
            break;
          case DayOfWeek.Sunday:
            firstDayOfWeek = 7;
            break;
        }
        int minDayMonth = 1 - firstDayOfWeek;

        string monthDay;
        SizeF monthDayMeasure;
        float mdx;
        float hdy;

        int cDay = 1;

        int dayOfMonth;
        int monthOfYear;
        int yearOfMonth;

        // The width is cut into 8.7 parts: seven one-part day columns and a 1.7-part week column.
        // The height gives six equal rows, so a 240-pixel grid has 40-pixel rows.
        float monthDayWidth = (int)(Width / 8.7f);
        float monthDayHeight = (int)(Height / 6.0f);

        // Clears the day rectangles before the loop below rebuilds them from the current size.
        for( int i = 0; i < 6; i++ )
        {
          for( int j = 0; j < 7; j++ )
          {
            dayCells[i, j] = new Rectangle( 0, 0, 0, 0 );
          }
        }

        for( int r = 0; r < 6; r++ )
        {
          float monthDayY = yPos + r * monthDayHeight;
          float monthNextDayY = yPos + (r + 1) * monthDayHeight;
          SizeF monthDaySize = g.MeasureString( Localization.Text.Get(kUString.S0000), monthNumbersFnt );
          SizeF hoursDaySize = g.MeasureString( Localization.Text.Get(kUString.S0000), hoursFnt );
          // The day number sits just above the row's middle and the hours text near the
          // three-quarter line, both offset by the measured height of a sample string.
          float maDy = monthDayY + monthDayHeight / 2 - monthDaySize.Height + 2;
          float hDy = monthDayY + monthDayHeight / 2 + monthDayHeight / 4 - hoursDaySize.Height / 2 + 1;
          // Collects only positive hours for this row's seven days; it feeds the week column drawn
          // after the inner loop.
          float weekHoursCurrent = 0;//для недели статистика

          for( int c = 0; c < 7; c++ )
          {
            float monthDayX = xPos + c * monthDayWidth;
            float monthNextDayX = xPos + (c + 1) * monthDayWidth;

            // Cells are inset one pixel from the top-left grid lines, and the stored rectangle is
            // what the mouse handlers hit-test.
            dayCells[r, c] = Rectangle.FromLTRB( (int)(monthDayX) + 1, (int)monthDayY + 1,
              (int)monthNextDayX, (int)monthNextDayY );

            // The highlight is painted before the text so the date and hours stay on top of it.
            if( r == selectedRow && c == selectedCol )
              DrawMonthDay( g, dayCells[r, c] );

            // Vertical separators run the full grid height, so they are drawn only while painting
            // row 1, which draws each column line once.
            if( r == 1 )
            {
              g.DrawLine( pen, monthDayX, yPos + 1, monthDayX, yPos + Height - 1 );
            }

            // cDay runs 1 to 42 across the rows, matching the row*7 + col + 1 number the mouse
            // handlers pass to CBCalc for the same cell.
            if( CBCalc( Year, Month, cDay++, out yearOfMonth, out monthOfYear, out dayOfMonth ) )
            {
              Brush catWalkBrush = oldDarkBrush;
              // Hours are asked for the cell's real date, so cells from the previous or next month
              // get their own hours too.
              float recordHours = InvokeQueryDayHours( yearOfMonth, monthOfYear, dayOfMonth );

              // Статистика для недели
              // Статистика для недели
              float weekHoursBalance = recordHours - NecessaryDayHours;

              // Подсчет статистики
              if( recordHours > 0 )
              {
                weekHoursCurrent = weekHoursCurrent + recordHours;
              }
              // Статистика для недели
              // Статистика для недели

              // Дополняем
              // Дополняем
              float monthDy = maDy;
              // A negative value from the handler means the day shows no hours: the date is
              // centred vertically and both the underline and the hours text are skipped.
              if( recordHours < 0 )
              {
                monthDy = monthDayY + monthDayHeight / 2 - monthDaySize.Height / 2 + 2;
              }

              // Days outside the displayed month are drawn in grey; the weekend colour below is
              // applied only to days of the displayed month.
              if( Year != yearOfMonth )
              {
                monthDay = dayOfMonth.ToString() + "." + monthOfYear + "." + yearOfMonth.ToString().Substring( 2 );
                catWalkBrush = haraMigraBrush;
              }
              else if( Month != monthOfYear )
              {
                monthDay = dayOfMonth.ToString() + "." + (monthOfYear < 10 ? "0" + monthOfYear.ToString() : monthOfYear.ToString());
                catWalkBrush = haraMigraBrush;
              }
              else
              {
                monthDay = dayOfMonth.ToString();
              }

              monthDay = dayOfMonth.ToString();
              monthDayMeasure = g.MeasureString( monthDay, monthNumbersFnt );
              mdx = monthDayX + monthDayWidth / 2 - monthDayMeasure.Width / 2;
              g.DrawString( monthDay, monthNumbersFnt, oldLightBrush, mdx + 1, monthDy + 1 );

              // Columns 5 and 6 are Saturday and Sunday, drawn in light red when they belong to
              // the displayed month.
              if( (c == 5 || c == 6) && (catWalkBrush != haraMigraBrush) )
              {
                catWalkBrush = lessBrush;

              }
              g.DrawString( monthDay, monthNumbersFnt, catWalkBrush, mdx, monthDy );


              // Today's date gets a red circle as wide as the larger side of the measured day
              // number.
              if( dayOfMonth == now.Day && monthOfYear == now.Month && yearOfMonth == now.Year )
              {
                g.DrawEllipse( truePen, monthDayX + monthDayWidth / 2 -
                               (monthDayMeasure.Width > monthDayMeasure.Height ? monthDayMeasure.Width : monthDayMeasure.Height) / 2,
                                monthDy,
                                monthDayMeasure.Width > monthDayMeasure.Height ? monthDayMeasure.Width : monthDayMeasure.Height,
                                monthDayMeasure.Width > monthDayMeasure.Height ? monthDayMeasure.Width : monthDayMeasure.Height );
              }

              if( recordHours >= 0 )
              {
                g.DrawLine( minPen, mdx, monthDy + monthDayMeasure.Height, mdx + monthDayMeasure.Width, monthDy + monthDayMeasure.Height );
              }

              if( recordHours >= 0 )
              {
                // Hours are truncated for display, so 7.9 shows as 7.
                int iRecordHours = (int)recordHours;
                monthDay = iRecordHours.ToString() + ":" + ru_numHours;
                monthDayMeasure = g.MeasureString( monthDay, hoursFnt );
                hdy = c * monthDayWidth + monthDayWidth / 2 - monthDayMeasure.Width / 2;
                autoDayHoursBrush = oldDarkBrush;
                // The colour depends on the gap to NecessaryDayHours. With a norm of 8, 7.6–8.5 is
                // dark, above 8.5 green, 7.0 to below 7.5 orange, and 7.0 or less dark red.
                if( weekHoursBalance >= -.5 && weekHoursBalance <= .5 )
                {
                  autoDayHoursBrush = oldDarkBrush;
                }
                else if( weekHoursBalance > .5 )
                {
                  autoDayHoursBrush = moreAlotBrush;
                }
                else if( weekHoursBalance > -1 )
                {
                  autoDayHoursBrush = moreBrush;
                }
                else if( weekHoursBalance <= -1 )
                {
                  autoDayHoursBrush = lessAlotBrush;
                }

                g.DrawString( monthDay, hoursFnt, autoDayHoursBrush, xPos + hdy, hDy );
                autoDayHoursBrush = null;
              }
            }
            minDayMonth++;
          }

          // The separator between the day columns and the week column is drawn once, like the
          // other column lines.
          if( r == 1 )
          {
            g.DrawLine( pen, xPos + 7 * monthDayWidth, yPos + 1, xPos + 7 * monthDayWidth, yPos + Height - 1 );
          }

          // Статистика для недели
          // Статистика для недели
          float weekHoursBalance1;
          // The week's expected hours are the daily norm times WorkDaysInWeek; with 8 and 5 a week
          // with 36 hours gives -4.
          weekHoursBalance1 = weekHoursCurrent - NecessaryDayHours * WorkDaysInWeek;

          monthDay = ((int)weekHoursCurrent).ToString() + ":" + ru_numHours;
          monthDayMeasure = g.MeasureString( monthDay, hoursFnt );
          float weekMobileX = xPos + 7 * monthDayWidth + 2;
          // The week cell spans from the last day column to 2 pixels short of the grid's right
          // edge, and is stored in column 7 for hit-testing.
          dayCells[r, 7] = Rectangle.FromLTRB( (int)(weekMobileX) - 2 + 1, (int)monthDayY + 1,
                                       (int)monthRectangle.Right - 2, (int)monthNextDayY );

          if( r == selectedRow && 7 == selectedCol )
            DrawMonthDay( g, dayCells[r, 7] );

          monthDay = Localization.Text.Get(kUString.S0003) + weekHoursCurrent.ToString() + ":" + ru_numHours;

          // The first line of the week cell is the untruncated weekly total in green; the line
          // below is the balance.
          g.DrawString( monthDay, hoursFnt, moreAlotBrush, weekMobileX, maDy + 2 );

          // A localized prefix is added only for a positive balance; a negative number already
          // carries its minus sign.
          if( weekHoursBalance1 > 0 )
          {
            monthDay = Localization.Text.Get(kUString.S0004) + weekHoursBalance1.ToString() + ":" + en_numHours;
          }
          else
          {
            monthDay = weekHoursBalance1.ToString() + ":" + en_numHours;
          }

          autoDayHoursBrush = oldDarkBrush;
          // Same colour bands as a single day, applied to the weekly balance: a week that is 4
          // hours short is dark red.
          if( weekHoursBalance1 >= -.5 && weekHoursBalance1 <= .5 )
          {
            autoDayHoursBrush = oldDarkBrush;
          }
          else if( weekHoursBalance1 > .5 )
          {
            autoDayHoursBrush = moreAlotBrush;
          }
          else if( weekHoursBalance1 > -1 )
          {
            autoDayHoursBrush = moreBrush;
          }
          else if( weekHoursBalance1 <= -1 )
          {
            autoDayHoursBrush = lessAlotBrush;
          }

          g.DrawString( monthDay, hoursFnt, autoDayHoursBrush, weekMobileX, hDy - 2 );
          autoDayHoursBrush = null;
          if( r < 6 )
            g.DrawLine( pen, xPos + 1, monthNextDayY, xPos + Width - 1, monthNextDayY );

        }
      }
    }

    /// <summary>
    /// Paints the bottom band as one line: the month's recorded hours from QueryMonthHours, the
    /// expected hours and their difference.
    /// </summary>
    private void DrawWeeks( Graphics g, float xPos, float yPos, float Width, float Height )
    {
      RectangleF weekRectangle = new RectangleF( xPos, yPos, Width, Height );

      string r_en = null;
      string r_ru = null;
      string p_en = null;
      string p_ru = null;
      if( System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf( Localization.Text.Get(kUString.S0004) ) >= 0 )
      {
        r_ru = Localization.Text.Get(kUString.S0018);
        r_en = Localization.Text.Get(kUString.S0019);
        p_ru = Localization.Text.Get(kUString.S0020);
        p_en = Localization.Text.Get(kUString.S0021);
      }
      else
      {
        r_ru = Localization.Text.Get(kUString.S0020);
        r_en = Localization.Text.Get(kUString.S0021);
        p_ru = Localization.Text.Get(kUString.S0022);
        p_en = Localization.Text.Get(kUString.S0023);
      }

      using( Font weekNumbersFnt = new Font( Localization.Text.Get(kUString.S0001), 10, FontStyle.Regular ) )
      using( Pen pen = new Pen( SystemColors.ControlDarkDark, 1f ) )
      using( Brush bkBrush = new LinearGradientBrush( weekRectangle, Color.White, Color.FromArgb( 255, Color.LightGray ), LinearGradientMode.ForwardDiagonal ) )
      using( SolidBrush oldDarkBrush = new SolidBrush( Color.FromArgb( 255, 50, 50, 50 ) ) )
      using( SolidBrush oldLightBrush = new SolidBrush( Color.FromArgb( 255, 200, 200, 200 ) ) )
      {
        g.FillRectangle( bkBrush, weekRectangle );

        g.DrawRectangle( pen, weekRectangle.X, weekRectangle.Y, weekRectangle.Width, weekRectangle.Height );

        float hrs1 = InvokeQueryMonthHours(Year, Month);
        // The expected total is the daily norm times the days in the month less four weeks of
        // non-working days. For a 30-day month, 8 hours and 5 workdays: 8 × (30 − 2 × 4) = 176.
        float hrs2 = NecessaryDayHours * (DateTime.DaysInMonth( Year, Month ) - (7 - WorkDaysInWeek) * (5 - 1));

        // A positive result means more hours than expected; for 180 recorded against 176 it is 4.
        float hrs3 = hrs1 - hrs2;
        string jj = r_ru + " " + hrs1 + " " + r_en + ", " + p_ru + hrs2 + ", " + p_en + hrs3;
        SizeF fF = g.MeasureString( jj, weekNumbersFnt );
        // The text starts 5 pixels in and 7 down, with the shadow one pixel further, as in the
        // other bands.
        RectangleF itstimeRectangle = new RectangleF( xPos + 5, yPos + 7, fF.Width, Height );
        RectangleF itstimeShadowRectangle = new RectangleF( xPos + 5 + 1, yPos + 7 + 1, fF.Width, Height );

        g.DrawString( jj, weekNumbersFnt, oldLightBrush, itstimeShadowRectangle );

        g.DrawString( jj, weekNumbersFnt, oldDarkBrush, itstimeRectangle );
      }
    }

    /// <summary>
    /// Paints the highlighted cell: a lightened FirstColor fill, edge lines whose light and dark
    /// pens swap while mouseDown is true, and a soft glow in the upper part of day cells.
    /// </summary>
    private void DrawMonthDay( Graphics g, RectangleF monthDayRectangle )
    {
      // Blending adds 62 to each channel; the default FirstColor (144, 160, 192) becomes (206,
      // 222, 254).
      using( SolidBrush cellBrush = new SolidBrush( Blending( FirstColor, 62 ) ) )
      using( Pen cellBrushHalo = new Pen( Color.FromArgb( 230, 230, 255 ), 1 ) )
      using( Pen cellBrushHaloDark = new Pen( Color.Gray, 1 ) )
      using( Pen cellBrushHaloLight = new Pen( Color.FromArgb( 210, 210, 250 ), 1 ) )
      using( SolidBrush shineBrush = new SolidBrush( Color.FromArgb( 30, 255, 255, 255 ) ) )
      {
        g.FillRectangle( cellBrush, monthDayRectangle );

        //halo
        g.DrawLine( mouseDown ? cellBrushHaloDark : cellBrushHalo,
          monthDayRectangle.X + 1, monthDayRectangle.Y + 1,
          monthDayRectangle.X + 1 + monthDayRectangle.Width - 2, monthDayRectangle.Y + 1 );
        g.DrawLine( mouseDown ? cellBrushHaloDark : cellBrushHalo,
          monthDayRectangle.X + 1, monthDayRectangle.Y + 1,
          monthDayRectangle.X + 1, monthDayRectangle.Y + 1 + monthDayRectangle.Height - 3 );

        //Dark
        g.DrawLine( cellBrushHaloLight,
          monthDayRectangle.X + 1, monthDayRectangle.Y + 1 + monthDayRectangle.Height - 2,
          monthDayRectangle.X + 1 + monthDayRectangle.Width - 1, monthDayRectangle.Y + 1 + monthDayRectangle.Height - 2 );
        g.DrawLine( cellBrushHaloLight,
          monthDayRectangle.X + 1 + monthDayRectangle.Width - 2, monthDayRectangle.Y + 1,
          monthDayRectangle.X + 1 + monthDayRectangle.Width - 2, monthDayRectangle.Y + 1 + monthDayRectangle.Height - 1 );
        g.DrawLine( mouseDown ? cellBrushHalo : cellBrushHaloDark,
          monthDayRectangle.X + 1 + monthDayRectangle.Width - 2, monthDayRectangle.Y + 1 + monthDayRectangle.Height - 2,
          monthDayRectangle.X + 1 + monthDayRectangle.Width - 2, monthDayRectangle.Y + 1 );
        g.DrawLine( mouseDown ? cellBrushHalo : cellBrushHaloDark,
          monthDayRectangle.X + 1 + monthDayRectangle.Width - 2, monthDayRectangle.Y + 1 + monthDayRectangle.Height - 2,
          monthDayRectangle.X + 2, monthDayRectangle.Y + 1 + monthDayRectangle.Height - 2 );

        // The glow is drawn only on day cells (columns 0–6), never on the week column.
        if( selectedCol < 7 )
        {
          Point center = new Point( (int)monthDayRectangle.X + (int)monthDayRectangle.Width / 2,
            (int)monthDayRectangle.Y + (int)monthDayRectangle.Height / 4 + 1 );
          // Fourteen semi-transparent circles from 30 down to 4 pixels across overlap, so the glow
          // is brightest at the centre.
          for( int d = 30; d > 2; d -= 2 )
          {
            g.FillEllipse( shineBrush,
              center.X - d / 2,
              center.Y - d / 2,
              d, d );
          }
        }

        // Bounces between 150 and 250 in steps of 2, flipping direction at each end.
        if( shineCounter >= 250 )
          _Direct = -1;
        if( shineCounter <= 150 )
          _Direct = 1;
        shineCounter += _Direct * 2;
      }
    }

    /// <summary>
    /// Draws the outer border around the painted bands for the current Theme; a theme with no case
    /// here gets no border.
    /// </summary>
    private void DrawFrame( Graphics g, RectangleF pos )
    {
      switch( Theme )
      {
        case ControlThemes.Flat:
          System.Drawing.Rectangle flatRect = new System.Drawing.Rectangle( (int)pos.X, (int)pos.Y, (int)pos.Width, (int)pos.Height );
          using( Pen flatPen = new Pen( SystemColors.ControlDarkDark ) )
          {
            g.DrawRectangle( flatPen, flatRect );
          }
          break;

        case ControlThemes.Standart:
          // The rectangle is one pixel larger on each axis than the painted area.
          System.Drawing.Rectangle tmp = new System.Drawing.Rectangle( (int)pos.X, (int)pos.Y, (int)pos.Width + 1, (int)pos.Height + 1 );
          ControlPaint.DrawBorder3D( g, tmp, Border3DStyle.RaisedInner );
          break;

        case ControlThemes.XP:
          // The XP frame is built from several offset rectangles of shaded system colours, inset
          // by one pixel, plus a darker right edge.
          System.Drawing.Rectangle frmRect = new System.Drawing.Rectangle( (int)pos.X + 1, (int)pos.Y + 1, (int)pos.Width - 2, (int)pos.Height - 2 );
          using( Pen brd = new Pen( Blending( SystemColors.ControlDark, -10 ) ) )
          using( Pen oldtransparentpen = new Pen( Blending( SystemColors.ControlDarkDark, 20 ) ) )
          using( Pen oldwhiteblackpen = new Pen( SystemColors.Control, 3 ) )
          using( Pen oldblackshadowwhitepen = new Pen( Color.FromArgb( 100, SystemColors.ControlDark ) ) )
          using( Pen oldwhiteshadowpen = new Pen( Color.FromArgb( 100, SystemColors.ControlLightLight ) ) )
          {
            g.DrawRectangle( oldwhiteblackpen, frmRect.X, frmRect.Y, frmRect.Width, frmRect.Height );
            g.DrawRectangle( oldwhiteshadowpen, frmRect.X - 1, frmRect.Y - 1, frmRect.Width, frmRect.Height );
            g.DrawRectangle( oldblackshadowwhitepen, frmRect.X + 1, frmRect.Y + 1, frmRect.Width, frmRect.Height );
            g.DrawRectangle( oldwhiteshadowpen, frmRect.X + 1, frmRect.Y + 1, frmRect.Width - 2, frmRect.Height - 2 );
            g.DrawRectangle( brd, frmRect );
            g.DrawLine( oldtransparentpen, frmRect.Right, frmRect.Top, frmRect.Right, frmRect.Bottom );
          }
          break;
      }
    }

    /// <summary>
    /// Maps a cell number (1–42) of the grid for year and month to a real date, with Monday as the
    /// first column. Numbers before the month's first day fall in the previous month and numbers
    /// after its last day in the next month; the year wraps in both directions.
    /// </summary>
    private bool CBCalc( int year, int month, int dayNum, out int rYear, out int rMonth, out int rDay )
    {
      rDay = 0;
      rMonth = 0;
      rYear = 0;

      DateTime startMonth = new DateTime( year, month, 1 );
      int firstDayOfWeek = 1;
      switch( startMonth.DayOfWeek )
      {
        case DayOfWeek.Friday:
          firstDayOfWeek = 5;
          break;
        case DayOfWeek.Monday:
          firstDayOfWeek = 1;
          break;
        case DayOfWeek.Saturday:
          firstDayOfWeek = 6;
          break;
        case DayOfWeek.Sunday:
          firstDayOfWeek = 7;
          break;
        case DayOfWeek.Thursday:
          firstDayOfWeek = 4;
          break;
        case DayOfWeek.Tuesday:
          firstDayOfWeek = 2;
          break;
        case DayOfWeek.Wednesday:
          firstDayOfWeek = 3;
          break;
      }
      // Cell number firstDayOfWeek holds the 1st. A month of 31 days starting on Wednesday (3)
      // covers cells 3 to 33, so maxDayMonth is 34.
      int minDayMonth = firstDayOfWeek;
      int maxDayMonth = firstDayOfWeek + DateTime.DaysInMonth( year, month );
      if( dayNum >= minDayMonth && dayNum < maxDayMonth )
      {
        rYear = year;
        rMonth = month;
        // Continuing the example, cell 10 gives day 10 − 3 + 1 = 8.
        rDay = (dayNum - minDayMonth) + 1;
        return true;
      }
      else if( dayNum < minDayMonth )
      {
        // Before the 1st the date comes from the previous month, with January stepping back to
        // December of the previous year.
        if( month > 1 )
        {
          month--;
        }
        else
        {
          month = 12;
          year--;
        }
        rYear = year;
        rMonth = month;
        // Counts back from the previous month's last day: if the month starts on Wednesday and the
        // previous month has 30 days, cell 1 gives 30 − 2 + 1 = 29 and cell 2 gives 30.
        rDay = DateTime.DaysInMonth( year, month ) - (minDayMonth - dayNum) + 1;
        return true;
      }
      else if( dayNum >= maxDayMonth )
      {
        // After the last day the count restarts at 1: with maxDayMonth 34, cell 34 is the 1st of
        // the next month and cell 42 the 9th.
        rDay = (dayNum - maxDayMonth) + 1;
        if( month < 12 )
        {
          month++;
        }
        else
        {
          month = 1;
          year++;
        }
        rYear = year;
        rMonth = month;
        return true;
      }
      else
      {
        return false;
      }
    }

    private Color Lighting( Color cc24 )
    {
      int increment = 25;
      return Blending( cc24, increment );
    }

    private Color Darker( Color cc24 )
    {
      int increment = -25;
      return Blending( cc24, increment );
    }

    /// <summary>
    /// Adds the same amount to the red, green and blue channels and clamps each to 0–255, so a
    /// negative increment darkens. Adding 62 to 220 gives 255, not 282.
    /// </summary>
    private Color Blending( Color cc24, int increment )
    {

      int red = cc24.R + increment;
      int green = cc24.G + increment;
      int blue = cc24.B + increment;

      red = red < 0 ? 0 : red;
      green = green < 0 ? 0 : green;
      blue = blue < 0 ? 0 : blue;

      red = red > 255 ? 255 : red;
      green = green > 255 ? 255 : green;
      blue = blue > 255 ? 255 : blue;

      // The three-argument FromArgb returns an opaque colour, so any alpha in the input is lost.
      return Color.FromArgb( red, green, blue );
    }
  }
}
