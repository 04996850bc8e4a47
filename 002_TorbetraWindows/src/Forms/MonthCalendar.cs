/*
 * Draws a month calendar by hand and turns mouse input on its painted areas into page navigation
 * and day events. OnPaint stacks a header with the month, year and four arrow images, a weekday
 * row, a six-by-seven day grid and a footer with today's date. Each paint stores the hit
 * rectangles of the arrows, the month label and the day cells in fields, and the mouse handlers
 * test against them, so hit-testing follows the layout of the most recent paint. Arrow clicks ask
 * DateModify subscribers before changing Month and Year. Day clicks map a cell to a date through
 * GetDay, set SelectedDate and raise OpenDay or DayMenu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.IO;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;

using Torbetra.Windows;

namespace Torbetra.Windows.Forms
{
	
	/// <summary>
	/// Month and Year select the displayed page, while SelectedDate marks the highlighted day; once
	/// Month and Year are assigned they no longer follow SelectedDate.
	/// </summary>
	[ToolboxBitmap(typeof(System.Windows.Forms.MonthCalendar))]
	public class MonthCalendar : Control
	{
		#region Theme
		/// <summary>
		/// Raised with the year and month a navigation arrow is about to show; setting cancel to
		/// true keeps the current page.
		/// </summary>
		public delegate void DateModifyHandler(int year,int month,out bool cancel);
		public delegate void DayMenuHandler(int year,int month,int day);
		public delegate void OpenDayHandler(int year,int month,int day);
		/// <summary>
		/// Only DrawRectangle reads the theme, to choose the outer border style.
		/// </summary>
		private ControlThemes mTheme=ControlThemes.XP;

		private Color mFirstColor;
		private Color mSecondColor;
		/// <summary>
		/// Initialized when the control is constructed, so a new calendar highlights the day it was
		/// created.
		/// </summary>
		private DateTime mSelectedDate=DateTime.Now;
		/// <summary>
		/// Zero until assigned; the Year and Month getters then fall back to SelectedDate.
		/// </summary>
		private int mCurYear;
		private int mCurMonth;


		[Description("Тип отображения")]
		[Category("Theme")]
		[Browsable(true)]
		public ControlThemes Theme
		{
			get{return mTheme;}
			set
			{
				// ControlThemes is tested as bit flags here: a value sharing no bit with
				// SupportedThemes is ignored and the old theme stays.
				if((value&SupportedThemes)==0){return;}
				this.mTheme=value;
				this.Refresh();
			}
		}
		[Browsable(false)]
		public ControlThemes SupportedThemes
		{
			get{return ControlThemes.Flat|ControlThemes.Standart|ControlThemes.XP;}
		}
		[Category("Theme")]
		[Description("Первый цвет")]
		[Browsable(true)]
		public Color FirstColor
		{
			get
			{
				// Color.Empty means unset, so the default (144,160,192) is stored on first read;
				// assigning Color.Empty brings the default back on the next read.
				if(this.mFirstColor.IsEmpty)
				{
					this.mFirstColor=Color.FromArgb(144,160,192);
				}
				return this.mFirstColor;
			}
			set
			{
				this.mFirstColor=value;
				this.Refresh();
			}
		}
		[Description("Второй цвет")]
		[Category("Theme")]
		[Browsable(true)]
		public Color SecondColor
		{
			get
			{
				if(this.mSecondColor.IsEmpty)
				{
					this.mSecondColor=Color.DarkGray;
				}
				return mSecondColor;
			}
			set
			{
				this.mSecondColor=value;
				this.Refresh();
			}
		}
		#endregion
		[Category("WorkTimes")]
		[Description("Выбранная дата")]
		public DateTime SelectedDate
		{
			get
			{
				return this.mSelectedDate;
			}
			// Assigning does not repaint; the highlight moves on the next paint.
			set	
			{
				this.mSelectedDate=value;
			}
		}
		[Browsable(false)]
		public int Year
		{
			get
			{
				// The first read copies the year of SelectedDate and keeps it, so later changes of
				// SelectedDate do not move the displayed year.
				if(this.mCurYear<=0)
					this.mCurYear=this.SelectedDate.Year;
				return this.mCurYear;
			}
			set
			{
				// Years outside 1970..3000 are replaced by the current year rather than rejected,
				// e.g. 3001 from the year-forward arrow becomes the current year.
				if((value<1970)||(value>3000))
				{
					this.mCurYear=DateTime.Now.Year;
					return;
				}
				this.mCurYear=value;
			}
		}
		[Browsable(false)]
		public int Month
		{
			get
			{
				// Unlike Year, the fallback is not stored: until Month is assigned, the shown
				// month follows SelectedDate.
				if(this.mCurMonth<=0)
					return this.SelectedDate.Month;
				return this.mCurMonth;
			}
			set
			{
				// A month outside 1..12 is replaced by the current month.
				if((value<=0)||(value>12))
				{
					this.mCurMonth=DateTime.Now.Month;
					return;
				}
				this.mCurMonth=value;
			}
		}
		internal Image _Image;
		[Description("Изображение в заголовке")]
		[Category("View")]
		public Image Image
		{
			get
			{return this._Image;} 
			set
			{this._Image=value;} 
		}
		/// <summary>
		/// Declared with new, so it hides Control.DefaultSize only for callers typed as this class;
		/// the constructor applies the size itself.
		/// </summary>
		public new Size DefaultSize
		{
			get
			{
				return new Size(189,156);
			}
		}
		#region Event OpenDay
		public event OpenDayHandler OpenDay
		{
			// Synchronized add and remove lock on the instance so two concurrent subscriptions
			// cannot lose one of the combined delegates.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				mOpenDay=(OpenDayHandler)Delegate.Combine(mOpenDay,value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				mOpenDay=(OpenDayHandler)Delegate.Remove(mOpenDay,value);
			}
		}
		private void InvokeOpenDayHandler(int year, int month, int day)
		{
			// SelectedDate is set before the handler runs, even with no subscribers, so the opened
			// day becomes the highlighted one either way.
			SelectedDate=new DateTime(year,month,day);
			// Copying to a local keeps the null check and the call on the same delegate even if a
			// handler unsubscribes meanwhile.
			OpenDayHandler handler=mOpenDay;
			if(handler==null){return;}
			handler(year, month, day);
		}
		#endregion
		#region Event DayMenu
		public event DayMenuHandler DayMenu
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				mDayMenu=(DayMenuHandler)Delegate.Combine(mDayMenu,value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				mDayMenu=(DayMenuHandler)Delegate.Remove(mDayMenu,value);
			}
		}
		private void InvokeDayMenuHandler(int year, int month, int day)
		{
			// As with OpenDay, the right-clicked day becomes SelectedDate whether or not anyone
			// listens.
			SelectedDate=new DateTime(year,month,day);
			DayMenuHandler handler=mDayMenu;
			if(handler==null){return;}
			handler(year, month, day);
		}
		#endregion
		#region Event DateModify
		public event DateModifyHandler DateModify
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				mDateModify=(DateModifyHandler)Delegate.Combine(mDateModify,value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				mDateModify=(DateModifyHandler)Delegate.Remove(mDateModify,value);
			}
		}
		private void InvokeDateModifyHandler(int year, int month,out bool cancel)
		{
			// With no subscribers the change proceeds; with several, the out value left by the
			// last invoked handler decides.
			cancel=false;
			DateModifyHandler handler=mDateModify;
			if(handler==null){return;}
			handler(year, month,out cancel);
		}
		#endregion
		#region Resorces
		/// <summary>
		/// Each arrow has two images: DrawControl32 shows the ...H one while the pointer is over
		/// the arrow and the ...D one otherwise, and sizes the hit rectangle from the ...D image.
		/// </summary>
		private Image m_LeftH=Get(Resource.Form.MonthCalendar_LeftH);
		private Image m_LeftD=Get(Resource.Form.MonthCalendar_LeftD);
		private Image m_RightH=Get(Resource.Form.MonthCalendar_RightH);
		private Image m_RightD=Get(Resource.Form.MonthCalendar_RightD);
		private Image m_LNextH=Get(Resource.Form.MonthCalendar_LNextH);
		private Image m_LNextD=Get(Resource.Form.MonthCalendar_LNextD);
		private Image m_RNextH=Get(Resource.Form.MonthCalendar_RNextH);
		private Image m_RNextD=Get(Resource.Form.MonthCalendar_RNextD);

		/// <summary>
		/// Weekday labels run Monday first, matching the Monday-first cell numbering in GetDay;
		/// DrawControl16 picks one array by UI culture.
		/// </summary>
		private string[] m_RuDays=new string[] 
		{
			Resource.Form.DayString_Monday,
			Resource.Form.DayString_TuesDay,
			Resource.Form.DayString_Wednesday,
			Resource.Form.DayString_Thursday,
			Resource.Form.DayString_Friday,
			Resource.Form.DayString_Saturday,
			Resource.Form.DayString_Sunday
		};
		private string[] m_EnDays=new string[] 
		{
			Resource.Form.DayStringEnd_Mon,
			Resource.Form.DayStringEnd_Tue,
			Resource.Form.DayStringEnd_Wed,
			Resource.Form.DayStringEnd_Thu,
			Resource.Form.DayStringEnd_Fri,
			Resource.Form.DayStringEnd_Sat,
			Resource.Form.DayStringEnd_Sun
		};
		#endregion
		#region Member
		/// <summary>
		/// Row and column of the cell under the pointer, or -1 when none; DrawControlDinamic paints
		/// the bevel on this cell.
		/// </summary>
		private int mCurHoverY=-1;
		private int mCurHoverX=-1;
		/// <summary>
		/// Day-cell hit rectangles, filled by DrawControlDinamic for columns 0..6 only; column 7
		/// stays an empty rectangle and never contains a point, and until the first paint no cell
		/// can be hit.
		/// </summary>
		private Rectangle[,] drayRect=new Rectangle[6,8];
		#endregion
		public MonthCalendar():base()
		{
			this.Size=DefaultSize;
			Init();
			// The grid layout depends on Size, so resizing repaints everything; Opaque with
			// AllPaintingInWmPaint and DoubleBuffer means OnPaint draws every pixel into a back
			// buffer with no background erase.
			SetStyle(ControlStyles.ResizeRedraw,true);
			SetStyle(ControlStyles.Opaque,true);
			SetStyle(ControlStyles.UserPaint|ControlStyles.AllPaintingInWmPaint|ControlStyles.DoubleBuffer,true);
			// Month names are formatted once with the current culture and a format string from
			// resources; InitContextMenu copies them, so it must run after this loop.
			mMonths=new string[12];
			for(int i=0;i<12;i++)
			{
				mMonths[i]=new DateTime(2000,i+1,1).ToString(Resource.Form.dddd);
			}
			InitContextMenu();
			this.Size=new Size(189,156);
		}
		private void InitContextMenu()
		{
			string[] items = mMonths;
			mCMMonths = new ContextMenu();
			foreach (string item in items)
			{
				// Every item shares one click handler that reads the item's index as month minus
				// one, so items must stay in January-to-December order.
				mCMMonths.MenuItems.Add(new MenuItem(item, (Image)null, new EventHandler(this.mItemRename_Click)));
			}
		}
		protected override void Dispose(bool disposing)
		{
			// The arrow images and the menu are created here and disposed here; the Image property
			// is set by callers and is left alone.
			if(disposing)
			{
				if(m_LeftH!=null)
				{
					m_LeftH.Dispose();
				}
				if(m_RNextD!=null)
				{
					m_RNextD.Dispose();
				}
				if(m_RightH!=null)
				{
					m_RightH.Dispose();
				}
				if(m_RightD!=null)
				{
					m_RightD.Dispose();
				}
				if(m_LeftD!=null)
				{
					m_LeftD.Dispose();
				}
				if(m_LNextH!=null)
				{
					m_LNextH.Dispose();
				}
				if(m_LNextD!=null)
				{
					m_LNextD.Dispose();
				}
				if(m_RNextH!=null)
				{
					m_RNextH.Dispose();
				}
				if(mCMMonths!=null)
				{
					mCMMonths.Dispose();
				}
			}
			base.Dispose (disposing);
		}
		private void Init()
		{
			this.Text=Resource.Form.Empty;
			// Mouse handling is wired to the control's own events: Click opens the month menu,
			// while MouseDown, MouseUp, MouseMove and MouseLeave drive navigation, hover and day
			// selection.
			this.MouseDown+=new MouseEventHandler(this.ControlMouseDown);
			this.Click+=new EventHandler(NameHeightClick);
			this.MouseUp+=new MouseEventHandler(ControlMouseUp);
			this.MouseMove+= new MouseEventHandler(ControlMouseMove);
			this.MouseLeave+=new EventHandler(ControlMouseLeave);
		}

		private void NameHeightClick(object sender,EventArgs e)
		{
			// Click carries no coordinates, so the cursor position is read and converted;
			// mRcLabelMonthYear comes from the last header paint.
			Point pos=this.PointToClient(Cursor.Position);
			if(mRcLabelMonthYear.Contains(pos))
			{
				// All items are unchecked first so only the shown month carries a check mark.
				for(int i=0;i<mCMMonths.MenuItems.Count;i++)
					mCMMonths.MenuItems[i].Checked=false;
				mCMMonths.MenuItems[Month-1].Checked=true;
				this.mCMMonths.Show(this,pos);
			}
		}
		private void ControlMouseDown(object sender,MouseEventArgs e)
		{
				// Each arrow branch computes the target page, lets DateModify veto it, then
				// assigns and repaints; a veto returns from the whole handler.
				if(mBtnLeftRect.Contains(e.X,e.Y))
				{
					int m=Month;
					int y=Year;
					// Stepping back from month 1 wraps to 12 of the previous year, e.g. January of
					// year Y becomes December of Y-1.
					if(m>1)
					{
						m--;
					}
					else
					{
						m=12;
						y--;
					}
					bool cancel=false;
					InvokeDateModifyHandler(y,m,out cancel);
					if(cancel){return;}
					// Assigning both stores them explicitly, so from here on the page no longer
					// follows SelectedDate.
					Month=m;Year=y;this.Refresh();
				}
				if(mBtnRightRect.Contains(e.X,e.Y))
				{
					int m=Month;
					int y=Year;
					if(m<12)
					{
						m++;
					}
					else
					{
						m=1;
						y++;
					}
					bool cancel=false;
					InvokeDateModifyHandler(y,m,out cancel);
					if(cancel){return;}
					Month=m;Year=y;this.Refresh();
				}
				if(mBtnLeftNextRect.Contains(e.X,e.Y))
				{
					int y=Year-1;
					// The year-back arrow stops at 1970, the lowest year the Year setter accepts,
					// so going back never triggers the setter's reset to the current year.
					if(y<1970){return;}
					bool cancel=false;
					InvokeDateModifyHandler(y,this.Month,out cancel);
					if(cancel){return;}
					Year=y;this.Refresh();
				}
				if(mBtnRightNextRect.Contains(e.X,e.Y))
				{
					// No upper check here; a year past 3000 is turned into the current year by the
					// Year setter.
					int y=Year+1;
					bool cancel=false;
					InvokeDateModifyHandler(y,this.Month,out cancel);
					if(cancel){return;}
					Year=y;this.Refresh();
				}
				for(int y=0;y<6;y++)
				{
					for(int x=0;x<8;x++)
					{
						if(this.drayRect[y,x].Contains(e.X,e.Y))
						{
							// bDayPress makes GetActiveRect draw the hovered cell sunken while the
							// left button is down.
							if((e.Button&MouseButtons.Left)!=0){bDayPress=true;}
							else{bDayPress=false;}
							int py=mCurHoverY;
							int px=mCurHoverX;
							mCurHoverY=y;
							mCurHoverX=x;
							// Both the previous and the new hover cell are invalidated so the old
							// bevel is erased and the new one drawn.
							if((py>=0)&&(px>=0))
								Invalidate(this.drayRect[py,px]);
							Invalidate(this.drayRect[y,x]);
							int year,month,day;
							// Only a right click on one of the seven real columns raises DayMenu;
							// y*8+x-y+1 equals y*7+x+1, the 1-based cell number GetDay expects,
							// e.g. row 2, column 3 gives 18.
							if((x>=7)||(!this.GetDay(Year,Month,y*8+x-y+1,out year,out month,out day)||((e.Button&MouseButtons.Right)==0))){break;}
							InvokeDayMenuHandler(year,month,day);
							Refresh();
							break;
						}
					}
				}

		}
		/// <summary>
		/// Слежение за мышью
		/// </summary>
		private void ControlMouseMove(object sender,MouseEventArgs e)
		{
			// Each arrow keeps a hover flag and is invalidated only when the flag changes, so
			// moving within an arrow causes no repaint.
			if(mBtnLeftRect.Contains(e.X,e.Y))
			{
				if(!mLeft)
				{
					mLeft=true;
					Invalidate(this.mBtnLeftRect);
				}
			}
			else
				if(mLeft)
			{
				mLeft=false;
				Invalidate(this.mBtnLeftRect);
			}
			if(mBtnRightRect.Contains(e.X,e.Y))
			{
				if(!mRight)
				{
					mRight=true;
					Invalidate(this.mBtnRightRect);
				}
			}
			else
				if(mRight)
			{
				mRight=false;
				Invalidate(this.mBtnRightRect);
			}
			if(mBtnLeftNextRect.Contains(e.X,e.Y))
			{
				if(!mLeftNext)
				{
					mLeftNext=true;
					Invalidate(this.mBtnLeftNextRect);
				}
			}
			else
				if(mLeftNext)
			{
				mLeftNext=false;
				Invalidate(this.mBtnLeftNextRect);
			}
			if(mBtnRightNextRect.Contains(e.X,e.Y))
			{
				if(!mRightNext)
				{
					mRightNext=true;
					Invalidate(this.mBtnRightNextRect);
				}
			}
			else
				if(mRightNext)
			{
				mRightNext=false;
				Invalidate(this.mBtnRightNextRect);
			}
			for(int y=0;y<6;y++)
			{
				for(int x=0;x<8;x++)
				{
					if(this.drayRect[y,x].Contains(e.X,e.Y))
					{
						// Only a change of cell triggers invalidation; the return stops the scan
						// once the pointer's cell is found and also skips the clearing below.
						if((this.mCurHoverY!=y)||(this.mCurHoverX!=x))
						{
							if((e.Button&MouseButtons.Left)!=0){bDayPress=true;}
							else{bDayPress=false;}
							int py=mCurHoverY;
							int px=mCurHoverX;
							mCurHoverY=y;
							mCurHoverX=x;
							if((py>=0)&&(px>=0))
								Invalidate(this.drayRect[py,px]);
							Invalidate(this.drayRect[y,x]);
						}
						return;
					}
				}
			}
			// The pointer is outside every day cell, so any hover bevel is removed.
			if(mCurHoverY>=0)
			{
				int py=mCurHoverY;
				int px=mCurHoverX;
				mCurHoverY=-1;
				mCurHoverX=-1;
				if((py>=0)&&(px>=0))
					Invalidate(this.drayRect[py,px]);
			}
		}
		/// <summary>
		/// Слежение за мышью
		/// </summary>
		private void ControlMouseLeave (object sender, System.EventArgs e)
		{
			if(mCurHoverY>=0)
			{
				// If the cursor is still inside the hovered cell when MouseLeave arrives, the
				// hover is kept.
				if(drayRect[mCurHoverY,mCurHoverX].Contains(this.PointToClient(Cursor.Position))){return;}
				int py=mCurHoverY;
				int px=mCurHoverX;
				mCurHoverY=-1;
				mCurHoverX=-1;
				if((py>=0)&&(px>=0))
					Invalidate(this.drayRect[py,px]);
			}
		}
		/// <summary>
		/// Слежение за мышью
		/// </summary>
		private void ControlMouseUp(object sender,MouseEventArgs e)
		{
			for(int y=0;y<6;y++)
			{
				for(int x=0;x<8;x++)
				{
					if(this.drayRect[y,x].Contains(e.X,e.Y))
					{
						// Releasing the button ends the pressed look; the cell under the pointer
						// becomes the hover cell.
						bDayPress=false;
						mCurHoverY=y;
						mCurHoverX=x;
						Invalidate(this.drayRect[y,x]);
						// A left release on a real column opens that day: GetDay turns the cell
						// number into a date, possibly in a neighboring month, and
						// InvokeOpenDayHandler sets SelectedDate and notifies.
						if(((e.Button&MouseButtons.Left)!=0)&&(x<7))
						{
							int year,month,day;
							if(GetDay(Year,Month,y*8+x-y+1,out year,out month,out day))
							{
								InvokeOpenDayHandler(year,month,day);
								this.Refresh();
							}
						}
						return;
					}
				}
			}
			if(mCurHoverY>=0)
			{
				bDayPress=false;
				int py=mCurHoverY;
				int px=mCurHoverX;
				mCurHoverY=-1;
				mCurHoverX=-1;
				if((py>=0)&&(px>=0))
					Invalidate(this.drayRect[py,px]);
			}
		}
		/// <summary>
		/// Переход к месяцу, выбранному в меню
		/// </summary> 
		private void mItemRename_Click(object sender, EventArgs e)
		{
			// Items were added in month order, so index plus one is the month number; DateModify
			// is not consulted for this change.
			int index = ((MenuItem)sender).Index;
			Month = index + 1;
			Refresh();
		}
		#region OnPaint
		/// <summary>
		/// Перерисоука компонента
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			DrawControl(pe.Graphics);
		}
		/// <summary>
		/// Функция перерисоывающыя контрол
		/// </summary>
		/// <param name="gr">Графический обьект</param>
		private void DrawControl(Graphics gr)
		{
			// Sections are stacked top to bottom with a running y; each is drawn only if it meets
			// the clip region, so invalidating one day cell or arrow redraws just that band.
			gr.SmoothingMode=SmoothingMode.None;
			gr.TextRenderingHint=System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
			float rheight,y;
			float x=0,beginy=0,width;
			y=beginy;x=0;
			rheight=24;width=Size.Width;
			if(gr.Clip.IsVisible(x,y,width,rheight,gr))
				DrawControl32(gr,x,y,width,rheight);
			y+=rheight;
			rheight=16;
			if(gr.Clip.IsVisible(x,y,width,rheight,gr))
				DrawControl16(gr,x,y,width,rheight);
			y+=rheight;
			gr.TextRenderingHint=System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
			// The grid gets what remains after the 24px header, the 16px weekday row and a minimum
			// 20px footer, rounded down to a multiple of 6 so rows are equal; the rest goes to the
			// footer. E.g. height 156 gives a grid of 96 and a footer of 20; height 160 gives 100,
			// rounded to 96, and a footer of 24.
			rheight=Size.Height-24-16-20;rheight=(int)(rheight/6)*6;float countBtnHeight=Size.Height-24-16-rheight;
			if(gr.Clip.IsVisible(x,y,width,rheight,gr))
				DrawControlDinamic(gr,x,y,width,rheight);
			y+=rheight;
			gr.TextRenderingHint=System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
			rheight=countBtnHeight;
			if(gr.Clip.IsVisible(x,y,width,rheight,gr))
				DrawControl20(gr,x,y,width,rheight);
			y+=rheight;
			// The outer border spans the full stacked height and is drawn last on every paint, so
			// it sits over the sections.
			DrawRectangle(gr,new Rectangle((int)0,(int)beginy,(int)width,(int)y));
		}

	
		/// <summary>
		/// Отрисовывает заголовок с месяцем, годом и кнопками перехода.
		/// </summary>
		private void DrawControl32(Graphics gr,float x,float y,float width,float height)
		{
			RectangleF rect=new RectangleF(x,y,width,height);
			RectangleF rect2=new RectangleF(x,y,width,height);
			using(Font font=new Font(Resource.Form.TahomaFont,10,FontStyle.Regular))
			using(StringFormat sf=new StringFormat())
			using(Pen pen=new Pen(SystemColors.ControlDarkDark,1))
			using(Brush back=new LinearGradientBrush(rect2,Color.White,Color.LightGray,92.0f))
			using(SolidBrush textBrush=new SolidBrush(Color.FromArgb(255,50,50,50)))
			using(SolidBrush buttonBrush=new SolidBrush(Color.FromArgb(255,200,200,200)))
			{
				gr.FillRectangle(back,rect);
				gr.DrawRectangle(pen,rect.X,rect.Y,rect.Width,rect.Height);
				if(Image!=null)gr.DrawImage(Image,(int)x+5,(int)(y+height/2-Image.Height/2-1),Image.Width,Image.Height);
				String[] months=mMonths;
				String sh=months[Month-1]+Resource.Form.Space+Year.ToString();
				SizeF sizeYear=gr.MeasureString(sh,font);
				SizeF sizeMonth=gr.MeasureString(months[Month-1],font);
				sf.LineAlignment=StringAlignment.Center;
				sf.Alignment=StringAlignment.Center;
				RectangleF realBounds=new RectangleF(x,y,width,height);
				// The menu's click area starts where the centered "month year" text starts and is
				// only as wide as the month name, so a click on the year does not open the menu.
				mRcLabelMonthYear=new Rectangle((int)(realBounds.X+realBounds.Width/2-sizeYear.Width/2),(int)(y),(int)(sizeMonth.Width),(int)height);
				gr.DrawString(sh,font,textBrush,realBounds,sf);

				// Arrow rectangles are stored for hit-testing: the ...Next pair sits 5px from the
				// edges, the other pair 26px (5+16+5) in, each centered vertically with a 1px
				// downward shift.
				this.mBtnLeftRect=new Rectangle((int)x+5+16+5,(int)((y+height/2)-m_LeftD.Height/2+1),m_LeftD.Width,m_LeftD.Height);
				gr.DrawImage(mLeft?m_LeftH:m_LeftD,this.mBtnLeftRect);
				this.mBtnRightRect=new Rectangle((int)(x+width)-5-16-5-m_RightD.Width,(int)((y+height/2)-m_RightD.Height/2+1),m_RightD.Width,m_RightD.Height);
				gr.DrawImage(mRight?m_RightH:m_RightD,this.mBtnRightRect);

				this.mBtnLeftNextRect=new Rectangle((int)x+5,(int)((y+height/2)-m_LNextD.Height/2+1),m_LNextD.Width,m_LNextD.Height);
				gr.DrawImage(mLeftNext?m_LNextH:m_LNextD,this.mBtnLeftNextRect);
				this.mBtnRightNextRect=new Rectangle((int)(x+width)-5-m_RNextD.Width,(int)((y+height/2)-m_RNextD.Height/2+1),m_RNextD.Width,m_RNextD.Height);
				gr.DrawImage(mRightNext?m_RNextH:m_RNextD,this.mBtnRightNextRect);
			}
		}
		/// <summary>
		/// Отрисовывает 16 пиксельный размер.
		/// </summary>
		private void DrawControl16(Graphics gr,float x,float y,float width,float height)
		{
			RectangleF rect=new RectangleF(x,y,width,height);
			using(Font font=new Font(Resource.Form.TahomaFont,8,FontStyle.Bold))
			using(Pen pen=new Pen(SystemColors.ControlDarkDark,1))
			using(Brush back=new LinearGradientBrush(new Rectangle(0,(int)y,1,(int)rect.Height),Color.White,this.FirstColor,LinearGradientMode.Vertical))
			using(SolidBrush textBrush=new SolidBrush(Color.FromArgb(255,30,30,30)))
			using(SolidBrush textBrush2=new SolidBrush(Color.FromArgb(255,200,200,200)))
			{
				gr.FillRectangle(back,rect);
				gr.DrawRectangle(pen,rect.X,rect.Y,rect.Width,rect.Height);
				// The Russian labels are chosen when the UI culture name contains either resource
				// culture string, otherwise the English ones.
				String[] str=null;
				if(Thread.CurrentThread.CurrentUICulture.Name.IndexOf(Resource.Form.RU_RU)>=0||
					Thread.CurrentThread.CurrentUICulture.Name.IndexOf(Resource.Form.US_RUS)>=0)
				{ 
					str=this.m_RuDays;}
				else
				{
					str=this.m_EnDays;
				}
				// Column width is truncated to whole pixels, the same way the day grid computes
				// it, so labels line up with day columns.
				float wx=(int)(width/7);
				for(int i=0;i<7;i++)
				{
					if((i>0)&&(i<7))
						gr.DrawLine(pen,x+i*wx,y+1,x+i*wx,y+height-1);
					float xS=x+i*wx+wx/2-(gr.MeasureString(str[i],font).Width/2);
					float yS=y+height/2-(gr.MeasureString(str[i],font).Height)/2;
					// Each label is drawn twice: first one pixel down and right in light gray as a
					// shadow, then in dark gray on top.
					gr.DrawString(str[i],font,textBrush2,xS+1,yS+1);
					gr.DrawString(str[i],font,textBrush,xS,yS);
				}
			}
		}
		/// <summary>
		/// Отрисовывает динамический размер.
		/// </summary>
		private void DrawControlDinamic(Graphics gr,float x,float y,float width,float height)
		{
			RectangleF rect=new RectangleF(x,y,width,height);
			RectangleF rect2=new RectangleF(x+1,y+1,width-1,height-1);
			using(Font font=new Font(Resource.Form.TahomaFont,8,FontStyle.Bold))
			using(Pen pen=new Pen(SystemColors.ControlDarkDark,1))
			using(Pen activePen=new Pen(Color.FromArgb(255,0,0),2))
			using(Pen penTodayWeek=new Pen(Color.FromArgb(150,150,150),1))
			using(Brush back=new SolidBrush(Color.FromArgb(255,255,255)))
			using(SolidBrush textBrush=new SolidBrush(Color.FromArgb(200,200,255)))
			using(SolidBrush textBrush2=new SolidBrush(Color.FromArgb(180,180,255)))
			using(SolidBrush textBrush3=new SolidBrush(Color.FromArgb(255,10,10,10)))
			using(SolidBrush textBrush4=new SolidBrush(Color.Gray))
			using(SolidBrush textBrush5=new SolidBrush(Color.FromArgb(255,200,200,200)))
			using(SolidBrush textBrush6=new SolidBrush(Third(FirstColor,30)))
			{
				gr.DrawRectangle(pen,rect.X,rect.Y,rect.Width,rect.Height);
				gr.FillRectangle(back,rect2);
				DateTime today=DateTime.Now;
				int count=1;
				// Same truncated column width as DrawControl16 and the row height is truncated
				// too; the last column is stretched to the right edge instead.
				float wx=(int)(width/7);
				float hy=(int)height/6;
				for(int ay=0;ay<6;ay++)
				{
					for(int ax=0;ax<7;ax++)
					{
						// Cell rectangles are cleared before being rebuilt so no stale hit area
						// survives a layout change.
						this.drayRect[ay,ax]=new Rectangle(0,0,0,0);
					}
				}
				for(int row=0;row<6;row++)
				{
					float bY=row*hy+rect.Y;
					float eY=(row+1)*hy+rect.Y;
					SizeF stext=gr.MeasureString(Resource.Form.NumAsc,font);
					// xWeekNum is the top y of the day text in this row, centering the height of a
					// sample string from resources in the row.
					float xWeekNum=bY+hy/2-stext.Height/2;
					for(int col=0;col<7;col++)
					{
						float bX=col*wx+rect.X;
						float eX=col*wx+wx+rect.X;
						if(col<6)this.drayRect[row,col]=Rectangle.FromLTRB((int)(bX)+1,(int)(bY)+1,(int)(eX),(int)(eY));
						else this.drayRect[row,col]=Rectangle.FromLTRB((int)(bX)+1,(int)(bY)+1,(int)rect.Right-2,(int)(eY));
						// The hover bevel is painted first so the day number and marks go on top
						// of it.
						if((row==mCurHoverY)&&(col==mCurHoverX))
						{
							GetActiveRect(gr,this.drayRect[row,col]);
						}
						// Vertical grid lines are drawn once, while row 1 is being drawn, from the
						// top to the bottom of the whole grid.
						if(row==1)
						{
							gr.DrawLine(pen,bX,rect.Y+1,bX,rect.Y+rect.Height-1);
						}

						int day,month,year;
						// count runs 1..42 across the rows, the same cell number the mouse
						// handlers compute from row and column.
						if(this.GetDay(Year,Month,count++,out year,out month,out day))
						{
							Brush brush=textBrush3;
							// Days of the neighboring months are drawn in gray.
							if(Year!=year)
							{
								brush=textBrush4;
							}
							else
							{
								if(Month!=month)
								{
									brush=textBrush4;
								}
							}
							string stt=day.ToString();
							SizeF bt=gr.MeasureString(stt,font);
							float xDay=bX+wx/2-bt.Width/2;
							// SelectedDate gets a filled ellipse in a lighter FirstColor;
							// Third(FirstColor,30) turns the default (144,160,192) into
							// (174,190,222).
							if((day==SelectedDate.Day)&&
								(month==SelectedDate.Month)&&
								(year==SelectedDate.Year))
							{
								gr.FillEllipse(textBrush6,bX+1,bY+1,wx-2,hy-2);
							}
							if((day==today.Day)&&
								(month==today.Month)&&
								(year==today.Year))
							{
								// Today gets a red circle whose diameter is the larger side of the
								// number's measured size, so one- and two-digit days both fit.
								gr.DrawEllipse(activePen,bX+wx/2-((bt.Width>bt.Height)?bt.Width:bt.Height)/2,xWeekNum,(bt.Width>bt.Height)?bt.Width:bt.Height,(bt.Width>bt.Height)?bt.Width:bt.Height);
							}
							gr.DrawString(stt,font,textBrush5,xDay+2+1,xWeekNum+1);
							gr.DrawString(stt,font,brush,xDay+2,xWeekNum);
						}
					}
					// A horizontal line is drawn under each row.
					if(row<6)gr.DrawLine(pen,rect.X+1,eY,rect.X+rect.Width-1,eY);
				}
			}
		}
		/// <summary>
		/// Отрисовывает 20 пиксельный размер.
		/// </summary>
		private void DrawControl20(Graphics gr,float x,float y,float width,float height)
		{
			RectangleF rect=new RectangleF(x,y,width,height);
			string monthName=null;
			if(System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf(Resource.Form.RU_RU)>=0)
			{
				monthName=Resource.Form.TrayDatetoday;
			}
			else
			{
				monthName=Resource.Form.TrayDatetoday;
			}
			using(Font font=new Font(Resource.Form.TahomaFont,8,FontStyle.Regular))
			using(Pen pen=new Pen(SystemColors.ControlDarkDark,1))
			using(Brush back=new LinearGradientBrush(rect,Color.White,Color.FromArgb(255,Color.LightGray),LinearGradientMode.ForwardDiagonal))
			using(SolidBrush textBrush=new SolidBrush(Color.FromArgb(255,50,50,50)))
			{
				gr.FillRectangle(back,rect);
				gr.DrawRectangle(pen,rect.X,rect.Y,rect.Width,rect.Height);
				// The footer text is a resource label, a separator and today's date in the current
				// culture's short format, left-aligned 5px from the edge.
				String st=monthName+Resource.Form.TodaySeparator+DateTime.Now.ToShortDateString();
				SizeF fontSize=gr.MeasureString(st,font);
				RectangleF rectBound=new RectangleF((int)(x+5),(int)(y+2),fontSize.Width,height);
				gr.DrawString(st,font,textBrush,rectBound);
			}
		}
		/// <summary>
		/// Fills the hovered cell with FirstColor lightened by 62 (the default becomes
		/// (206,222,254)) and draws a bevel: light top and left with dark bottom and right when
		/// raised, swapped while bDayPress is set.
		/// </summary>
		private void GetActiveRect(Graphics gr,RectangleF rect)
		{
			using(SolidBrush back=new SolidBrush(Third(this.FirstColor,62)))
			using(Pen penWhite=new Pen(Color.FromArgb(230,230,255),1))
			using(Pen penGray=new Pen(Color.FromArgb(120,120,200),1))
			using(Pen penLightGray=new Pen(Color.FromArgb(210,210,250),1))
			{
				gr.FillRectangle(back,rect);
				gr.DrawLine(bDayPress?penGray:penWhite,rect.X+1,rect.Y+1,rect.X+1+rect.Width-2,rect.Y+1);
				gr.DrawLine(bDayPress?penGray:penWhite,rect.X+1,rect.Y+1,rect.X+1,rect.Y+1+rect.Height-3);
				gr.DrawLine(penLightGray,rect.X+1,rect.Y+1+rect.Height-2,rect.X+1+rect.Width-1,rect.Y+1+rect.Height-2);
				gr.DrawLine(penLightGray,rect.X+1+rect.Width-2,rect.Y+1,rect.X+1+rect.Width-2,rect.Y+1+rect.Height-1);
				gr.DrawLine(bDayPress?penWhite:penGray,rect.X+1+rect.Width-2,rect.Y+1+rect.Height-3,rect.X+1+rect.Width-2,rect.Y+1);
				gr.DrawLine(bDayPress?penWhite:penGray,rect.X+1+rect.Width-2,rect.Y+1+rect.Height-3,rect.X+2,rect.Y+1+rect.Height-3);
			}
		}
		private void DrawRectangle(Graphics gr,RectangleF rectd)
		{
			Rectangle rect=new Rectangle((int)rectd.X,(int)rectd.Y,(int)rectd.Width,(int)rectd.Height);
			// Any value other than the three single themes matches no case and draws no border.
			switch(Theme)
			{
				case ControlThemes.Flat:
					using(Pen pen=new Pen(SystemColors.ControlDarkDark))
					{
						gr.DrawRectangle(pen,rect);
					}break;
				case ControlThemes.Standart:
					Rectangle rect_standart=new Rectangle((int)rectd.X,(int)rectd.Y,(int)rectd.Width+1,(int)rectd.Height+1);
					ControlPaint.DrawBorder3D(gr,rect_standart,Border3DStyle.RaisedInner);
					break;
				case ControlThemes.XP:
					// The XP frame layers several opaque and translucent outlines around a
					// rectangle inset by one pixel, with a darker line on its right edge.
					Rectangle rectXP=new Rectangle((int)rectd.X+1,(int)rectd.Y+1,(int)rectd.Width-2,(int)rectd.Height-2);
					using(Pen penXP=new Pen(Third(SystemColors.ControlDark,-10)))
					using(Pen penXP2=new Pen(Third(SystemColors.ControlDarkDark,20)))
					using(Pen penXP3=new Pen(SystemColors.Control,3))
					using(Pen penXP4=new Pen(Color.FromArgb(100,SystemColors.ControlDark)))
					using(Pen penXP5=new Pen(Color.FromArgb(100,SystemColors.ControlLightLight)))
					{
						gr.DrawRectangle(penXP3,rectXP.X,rectXP.Y,rectXP.Width,rectXP.Height);
						gr.DrawRectangle(penXP5,rectXP.X-1,rectXP.Y-1,rectXP.Width,rectXP.Height);
						gr.DrawRectangle(penXP4,rectXP.X+1,rectXP.Y+1,rectXP.Width,rectXP.Height);
						gr.DrawRectangle(penXP5,rectXP.X+1,rectXP.Y+1,rectXP.Width-2,rectXP.Height-2);
						gr.DrawRectangle(penXP,rectXP);
						gr.DrawLine(penXP2,rectXP.Right,rectXP.Top,rectXP.Right,rectXP.Bottom);
					}break;
			}
		}
		#endregion
		/// <summary>
		/// Получить текущую дату на выбранном элементе
		/// </summary>
		private bool GetDay(int year_number, int month_number,int day_number,out int year,out int month,out int day)
		{
			// Cells are numbered 1..42, Monday first; intAdd is the 1-based column of the first of
			// the month, so cells dfrom..dto-1 are this month, lower numbers the previous month
			// and higher numbers the next.
			day=0;month=0;year=0;
			DateTime StartTime=new DateTime(year_number,month_number,1);
			int intAdd=1;
			switch(StartTime.DayOfWeek)
			{
				case DayOfWeek.Friday: intAdd=5;break;
				case DayOfWeek.Monday: intAdd=1;break;
				case DayOfWeek.Saturday: intAdd=6;break;
				case DayOfWeek.Sunday: intAdd=7;break;
				case DayOfWeek.Thursday: intAdd=4;break;
				case DayOfWeek.Tuesday: intAdd=2;break;
				case DayOfWeek.Wednesday: intAdd=3;break;
			}
			int dfrom=intAdd;
			// E.g. if the first falls on a Wednesday, dfrom is 3; with 30 days dto is 33, so cell
			// 3 is day 1, cell 32 day 30 and cell 33 day 1 of the next month.
			int dto=intAdd+DateTime.DaysInMonth(year_number,month_number);
			if((day_number>=dfrom)&&(day_number<dto))
			{
				year=year_number;
				month=month_number;
				day=day_number-dfrom+1;
				return true;
			}
			else
			{
				if(day_number<dfrom)
				{
					if(month_number>1)
					{
						month_number--;
					}
					else
					{
						month_number=12;
						// Crossing January or December also changes the year, so neighbor days in
						// the grid carry the right year.
						year_number--;
					}
					year=year_number;
					month=month_number;
					// Counts back from the end of the previous month: with dfrom 3 and 31 days
					// there, cell 2 is day 31 and cell 1 is day 30.
					day=DateTime.DaysInMonth(year_number,month_number)-(dfrom-day_number)+1;
					return true;
				}
				else if(day_number>=dto)
				{
					day=day_number-dto+1;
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
			}
			return false;
		}

		/// <summary>
		/// Backing delegates for the three events; null when nobody is subscribed.
		/// </summary>
		private DateModifyHandler mDateModify;
		private DayMenuHandler mDayMenu;
		private OpenDayHandler mOpenDay;

		/// <summary>
		/// Hit rectangles written by DrawControl32 during paint and read by the mouse handlers; all
		/// are empty until the first paint.
		/// </summary>
		private Rectangle mRcLabelMonthYear;
		private Rectangle mBtnLeftRect;
		private Rectangle mBtnLeftNextRect;
		/// <summary>
		/// Hover flags for the four arrows, set in ControlMouseMove and read by DrawControl32 to
		/// pick the image.
		/// </summary>
		private bool mLeft;
		private bool mLeftNext;
		private Rectangle mBtnRightRect;
		private Rectangle mBtnRightNextRect;
		private bool mRight;
		private bool mRightNext;
		private bool bDayPress;
		private ContextMenu mCMMonths;
		private string[] mMonths;

		private static Image Get(string name)
		{
			try
			{
				Stream stream=null;
				Image result=null;
				// The resource is looked up in the assembly returned by GetCallingAssembly; a
				// missing resource or a failed decode yields null instead of an exception.
				stream=Assembly.GetCallingAssembly().GetManifestResourceStream(name);
				if(stream!=null){result=Image.FromStream (stream);}
                return result;
			}catch
			{return null;}
		}
		/// <summary>
		/// First and Second are fixed shortcuts to Third with depth +25 and -25.
		/// </summary>
		private Color First(Color c)
		{
			return Third(c,25);
		}
		private Color Second(Color c)
		{
			return Third(c,-25);	
		}
		private Color Third(Color c,int depth)
		{
			// Adds depth to each channel and clamps to 0..255; alpha is dropped, so the result is
			// opaque. E.g. (250,10,100) with depth 10 gives (255,20,110).
			int R=c.R+depth;
			int G=c.G+depth;
			int B=c.B+depth;
			R=(R<0)?0:R;
			G=(G<0)?0:G;
			B=(B<0)?0:B;
			R=(R>255)?255:R;
			G=(G>255)?255:G;
			B=(B>255)?255:B;
			return Color.FromArgb(R,G,B);
		}
	}
}
