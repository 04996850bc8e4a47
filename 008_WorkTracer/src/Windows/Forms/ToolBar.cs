/*
 * Owner-drawn toolbar that replaces the native look with themed gradients, frames and separators,
 * except in the Standart theme, which leaves painting to the base control. WndProc intercepts
 * WM_PAINT, takes the update rectangle from GetUpdateRect and stores it in
 * invalidationrectangleтх. It then runs OnPaint/DoPaint either straight onto the window DC or,
 * unless Quality is Low, into a cached off-screen bitmap that is copied to the screen. The mouse
 * overrides track pressed and hover state in shared fields, which DrawButton reads to choose
 * pushed or hot rendering and which OnMouseMove uses to invalidate only the affected buttons.
 * ViewState saves and restores the Pushed flags of the buttons.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
	[ToolboxBitmap(typeof(System.Windows.Forms.ToolBar))]
	public class ToolBar:System.Windows.Forms.ToolBar, IControlTheme, IControlQuality, IViewStateSerialize
	{
		private ControlThemes thcтх=ControlThemes.XP;
		public ControlThemes Theme 
		{
			get{return thcтх;}
			set
			{
				// Themes are bit flags, so a value sharing no bit with SupportedThemes is ignored
				// and the previous theme and display are kept.
				if((value&SupportedThemes)==0)return;
				thcтх=value;
				Refresh();
			}
		}
		public ControlThemes SupportedThemes{get{return ControlThemes.Standart|ControlThemes.Flat|ControlThemes.XP|ControlThemes.Blend;}}
		private Color firstcтх;
		/// <summary>
		/// The default is supplied lazily: while the field is Color.Empty the getter substitutes
		/// the default, so assigning Color.Empty restores it on the next read.
		/// </summary>
		public Color FirstColor{get{if(firstcтх==Color.Empty)firstcтх=Color.FromArgb(144,160,192);return firstcтх;}set{firstcтх=value;Refresh();}}
		private Color secondcтх;
		public Color SecondColor{get{if(secondcтх==Color.Empty)secondcтх=Color.DarkGray;return secondcтх;}set{secondcтх=value;Refresh();}}
		private ImageListCollection imagesтх=new ImageListCollection();
		public ImageListCollection Images{get{return imagesтх;}}
		new public Image BackgroundImage{get{return base.BackgroundImage;}set{base.BackgroundImage=value;Refresh();}}
		private BorderStyle borderstyleтх;
		/// <summary>
		/// The chosen style is kept locally while the base control is forced to None, so the native
		/// border never appears. DoPaint reads this property and draws the frame itself with
		/// DrawFrame.
		/// </summary>
		new public BorderStyle BorderStyle{get{return borderstyleтх;}set{borderstyleтх=value;base.BorderStyle=BorderStyle.None;Refresh();}}
		private StringFormat stfтх=new StringFormat();
		private bool enableborderтх=false;
		public bool EnableBorderLine{get{return enableborderтх;}set{enableborderтх=value;Refresh();}}
		private System.Drawing.Image arrow=Tools.ImageFromResource("WorkTracer.Resources.Arrow_Down.gif");
		private Image rightimageтх;
		public Image RightImage{get{return rightimageтх;}set{rightimageтх=value;Refresh();}}
		/// <summary>
		/// Index of the button that was hot when the mouse last left the toolbar; OnClick uses it
		/// to repaint that button. -1 means none.
		/// </summary>
		private int onmouse_hotтх=-1;
		internal bool OnMouseMove_hot=false;
		internal int OnMouseMove_hot_index=-1;
		/// <summary>
		/// Update rectangle of the WM_PAINT being handled; visible() and DoPaint use it to skip
		/// work outside that area.
		/// </summary>
		private Rectangle invalidationrectangleтх;
		/// <summary>
		/// Off-screen buffer and its Graphics, used when Quality is not Low; they are created in
		/// WndProc and released in Dispose or when Quality becomes Low.
		/// </summary>
		private Bitmap pictureтх;
		private Graphics graphicsтх;
		private ToolBarButton onmouse_hot;
		public ToolBar()
		{
			UserEvents();
			// Automatic full repaint on resize is turned off; OnResize issues its own Invalidate
			// instead.
			SetStyle(ControlStyles.ResizeRedraw,false);
		}
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// Exceptions while releasing the buffer, its Graphics and the StringFormat are
				// swallowed so that base.Dispose still runs.
				try
				{
					if(graphicsтх!=null)graphicsтх.Dispose();
					graphicsтх=null;
					if(pictureтх!=null)pictureтх.Dispose();
					pictureтх=null;
					if(stfтх!=null)stfтх.Dispose();
					stfтх=null;
				}
				catch{}
			}
			base.Dispose (disposing);
		}
		void UserEvents()
		{
			Leave+=new EventHandler(ToolBar_Leave0);
		}

		protected override void OnResize(EventArgs e)
		{
			if(Created&&Visible)
			{
				Invalidate();
			}
		}

		private void ToolBar_Leave0(object sender, System.EventArgs e)
		{
		}

		protected override void OnClick(System.EventArgs e)
		{
			base.OnClick (e);
			if(onmouse_hotтх>=0)
			{
				Invalidate(Buttons[onmouse_hotтх].Rectangle);
			}
		}

		MouseButtons mouse_buttonстх;
		protected override void OnMouseDown(MouseEventArgs e)
		{
			mouse_buttonстх=e.Button;
			base.OnMouseDown (e);
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			mouse_buttonстх=MouseButtons.None;
			base.OnMouseUp (e);
		}
		bool mouselbuttonстх=false;
		/// <summary>
		/// Recomputes which button is under the cursor and invalidates the old and new hot buttons
		/// only when that choice changes, so a move inside one button causes no repaint.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			bool lhot=OnMouseMove_hot;
			int lhot_index=OnMouseMove_hot_index;
			Point p=PointToClient(Cursor.Position);
			if(OnMouseMove_hot_index>=0)
			{
				// Fast path: while the cursor stays inside the current hot button, nothing can
				// change, so the goto skips the scan and state update.
				if(Buttons[OnMouseMove_hot_index].Rectangle.Contains(p))goto ddd;
			}
			for(int i=0;i<Buttons.Count;i++)
			{
				// A button becomes hot either while the left button is held (mouse_buttonстх) or
				// while the cursor is inside the toolbar (mouselbuttonстх, set by OnMouseEnter).
				// The first matching button wins.
				if(mouse_buttonстх==MouseButtons.Left)if(Buttons[i].Rectangle.Contains(p))
					{
						lhot_index=i;
						lhot=true;
						break;
					}
				if(mouselbuttonстх)
				{
					if(Buttons[i].Rectangle.Contains(p))
					{
						lhot_index=i;
						lhot=true;
						break;
					}
				}
			}
			if(lhot!=OnMouseMove_hot||OnMouseMove_hot_index!=lhot_index)
			{
				// When both an old and a new index exist, one union rectangle is invalidated so
				// both buttons repaint in a single pass.
				if(lhot_index>=0&&OnMouseMove_hot_index>=0)
				{
					this.Invalidate(System.Drawing.Rectangle.Union(Buttons[lhot_index].Rectangle,Buttons[OnMouseMove_hot_index].Rectangle));
				}
				else
				{
					if(lhot_index>=0)Invalidate(Buttons[lhot_index].Rectangle);
					if(OnMouseMove_hot_index>=0)Invalidate(Buttons[OnMouseMove_hot_index].Rectangle);
				}
			}
			OnMouseMove_hot=lhot;
			OnMouseMove_hot_index=lhot_index;
			ddd:
				base.OnMouseMove (e);
		}
		protected override void OnMouseLeave(EventArgs e)
		{
			mouselbuttonстх=false;
			base.OnMouseLeave (e);
			mouse_buttonстх=MouseButtons.None;
			// Leaving the toolbar repaints the last hot button to drop its highlight and remembers
			// its index in onmouse_hotтх for OnClick.
			if(OnMouseMove_hot_index>=0)
			{
				Invalidate(Buttons[OnMouseMove_hot_index].Rectangle);
				onmouse_hotтх=OnMouseMove_hot_index;
				OnMouseMove_hot_index=-1;
			}
		}
		protected override void OnMouseEnter(EventArgs e)
		{
			mouselbuttonстх=true;
			base.OnMouseEnter (e);
			mouse_buttonстх=MouseButtons.None;
		}
		/// <summary>
		/// While false, WM_PAINT skips OnPaint, so nothing new is drawn between BeginUpdate and
		/// EndUpdate; the buffer is still copied and the update region still validated.
		/// </summary>
		bool beginupdateerase=true;
		public void BeginUpdate()
		{
			beginupdateerase=false;
		}
		public void EndUpdate()
		{
			beginupdateerase=true;
		}

		const int WM_LBUTTONDOWN=513;
		const int WM_ERASEBKGND=20;
		const int WM_PAINT=15;
		const int WM_NCPAINT=133;

		protected override void WndProc(ref Message m)
		{
			switch(m.Msg)
			{
				case WM_LBUTTONDOWN:
					// Recording the left button here, before base.WndProc handles the message,
					// means any repaint during native processing already sees the pressed state.
					mouse_buttonстх=MouseButtons.Left;
					break;
				case WM_ERASEBKGND:
					// For non-Standart themes the message is consumed without erasing, so the
					// background is painted only by DoPaint.
					if(Theme==ControlThemes.Standart)break;
					return;
				case WM_PAINT:
					if(Theme==ControlThemes.Standart)break;
					if(Quality!=ControlQuality.Low)
					{
						bool bmpnull=false;
						try
						{
							// The buffer is rebuilt only when it is missing or smaller than the
							// control; shrinking keeps the larger bitmap. If reading its size
							// throws, it is treated as missing.
							bmpnull=pictureтх==null||this.Width>pictureтх.Width||this.Height>pictureтх.Height;
						}
						catch
						{
							bmpnull=true;
						}

						if(bmpnull)
						{
							// A zero-sized control gets no buffer, since Bitmap needs positive
							// dimensions.
							if(this.Width!=0&&this.Height!=0)
							{
								try
								{
									if(graphicsтх!=null)graphicsтх.Dispose();
									if(pictureтх!=null)pictureтх.Dispose();
									graphicsтх=null;
									pictureтх=null;
								}
								catch{}
								pictureтх=new Bitmap(Width,Height);
								graphicsтх=Graphics.FromImage(pictureтх);
							}
						}
					}
			
					Win32.RECT rc=new Win32.RECT();
					// GetUpdateRect returns 0 when there is no update region. Normally the message
					// then goes to base.WndProc. While updates are suspended, BeginPaint/EndPaint
					// are called only to validate the window, so the message is not re-sent.
					if(Win32.GetUpdateRect(m.HWnd,ref rc, false)==0)
					{
						if(beginupdateerase)break;
						Win32.PAINTSTRUCT psn=new Win32.PAINTSTRUCT();
						Win32.BeginPaint(m.HWnd,ref psn);
						Win32.EndPaint(m.HWnd,ref psn);
						return;
					}
					invalidationrectangleтх=Rectangle.FromLTRB((int)rc.Left,(int)rc.Top,(int)rc.Right,(int)rc.Bottom);
					Win32.PAINTSTRUCT ps=new Win32.PAINTSTRUCT();
					IntPtr hdc2=Win32.BeginPaint(m.HWnd,ref ps);
			
					// Low quality paints directly on the window DC, with no buffer.
					if(Quality==ControlQuality.Low)
					{
						using(Graphics g=Graphics.FromHdc(hdc2))
						{if(beginupdateerase)OnPaint(new PaintEventArgs(g,invalidationrectangleтх));}
						Win32.EndPaint(m.HWnd,ref ps);
						return;
					}
					using(Graphics g2=Graphics.FromHdc(hdc2))
					{
						// Buffered path: the whole paint goes into the bitmap, then only the
						// update rectangle is copied from the bitmap to the same spot on screen.
						if(beginupdateerase)OnPaint(new PaintEventArgs(graphicsтх,invalidationrectangleтх));
						g2.DrawImage(pictureтх,invalidationrectangleтх,invalidationrectangleтх,GraphicsUnit.Pixel);
					}
			
					Win32.EndPaint(m.HWnd,ref ps);
					return;
				case WM_NCPAINT:
					break;
			}
			base.WndProc (ref m);
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g=e.Graphics;
			DoPaint(g);
		}
		/// <summary>
		/// A button is drawn only if it exists, is visible and overlaps the current update
		/// rectangle.
		/// </summary>
		bool visible(ToolBarButton button)
		{
			if(button==null||!button.Visible)
			{
				return false;
			}
			if(invalidationrectangleтх.IntersectsWith(button.Rectangle))return true;
			return false;
		}
		void DoPaint(Graphics g)
		{
			if(Width<=0||Height<=0)return;
			g.SmoothingMode=SmoothingMode.HighSpeed;
			
			//background
			using(Brush lbkgnd=new SolidBrush(BackColor))
			{
				Rectangle invr=new Rectangle(invalidationrectangleтх.Left,invalidationrectangleтх.Top,invalidationrectangleтх.Width,invalidationrectangleтх.Height);
				// The background fill rectangle is pulled in from the control edges when a border
				// is set. A Fixed3D border gets a wider inset than FixedSingle, so the fill stays
				// off the border pixels.
				if(BorderStyle==BorderStyle.Fixed3D)
				{
					if(invr.X<2)invr.X=2;
					if(invr.Y<2)invr.Y=2;

					if(invr.Right-3>=Width)invr.Width=Width-5;
					if(invr.Bottom-3>=Height)invr.Height=Height-5;
				}
				if(BorderStyle==BorderStyle.FixedSingle)
				{
					if(invr.X<2)invr.X=2;
					if(invr.Y<2)invr.Y=2;

					if(invr.Right-2>=Width)invr.Width=Width-3;
					if(invr.Bottom-2>=Height)invr.Height=Height-3;
				}
				g.FillRectangle(lbkgnd,invr);
				if(RightImage!=null)
				{
					// RightImage is drawn only when its area intersects the current clip region,
					// so repaints of unrelated areas skip it.
					if(g.Clip.IsVisible(Bounds.Right-RightImage.Width-2,Bounds.Y+Bounds.Height/2-RightImage.Height/2,RightImage.Width,RightImage.Height,g))
					{g.DrawImage(RightImage,Width-RightImage.Width,Height/2-RightImage.Height/2,RightImage.Width,RightImage.Height);}
				}
			}
			{
				//background image
				if(BackgroundImage!=null)
				{
					using(TextureBrush tb=new TextureBrush(BackgroundImage))
					{
						g.FillRectangle(tb,new Rectangle(0,0,Width,Height));
					}
				}
				if(BorderStyle!=BorderStyle.None)
				{
					DrawFrame(g,new Rectangle(0,0,Width,Height));
				}
				else if(EnableBorderLine&&Dock==DockStyle.Left)
				{
					DrawDelimiter(g,Width-2,0,Width-2,Height);
				}
				for(int i=0;i<Buttons.Count;i++)
				{
					if(Buttons[i].Style==ToolBarButtonStyle.Separator)DrawSeparator(g,Buttons[i]);
					else DrawButton(g,Buttons[i]);
				}
			}
		}
		/// <summary>
		/// Works out the pushed and hot state from the cursor position and the mouse fields, then
		/// draws the background, image, text and, for drop-down buttons, the arrow segment.
		/// </summary>
		void DrawButton(Graphics g,ToolBarButton button)
		{
			if(!visible(button))return;
			bool lpushed=button.Pushed;
			bool ldrawfl=button.Pushed;
			bool lhot=false;
			if(button.Enabled)
			{
				Point p=PointToClient(Cursor.Position);
				// The held-left-button case also requires GetTopLevel(), while the
				// inside-the-toolbar case does not.
				if(mouse_buttonстх==MouseButtons.Left)if(button.Rectangle.Contains(p)&&GetTopLevel())
					{
						lhot=true;
					}
				if(mouselbuttonстх)
				{
					if(button.Rectangle.Contains(p))lhot=true;
				}
				if(lhot)
				{
					if(onmouse_hot==null||!object.ReferenceEquals(onmouse_hot,button))
					{
						onmouse_hot=button;
					}
				}
				if(button.Style==ToolBarButtonStyle.DropDownButton)
				{
					// The rightmost 15 pixels of a drop-down button form the arrow segment. For a
					// 60 px wide button, pressing within its left 45 px pushes the main part,
					// while ldrawfl marks the arrow segment pressed whenever the button is hot
					// with the left button down.
					Rectangle r=new Rectangle(button.Rectangle.X,button.Rectangle.Y,button.Rectangle.Width-15,button.Rectangle.Height);
					if(r.Contains(p)&&mouse_buttonстх==MouseButtons.Left)
					{lpushed=true;}
					if(lhot&&mouse_buttonстх==MouseButtons.Left)ldrawfl=true;
				}
				else
				{
					if(lhot&&mouse_buttonстх==MouseButtons.Left)lpushed=true;
				}
			}//enabled
			Rectangle ibtn=button.Rectangle;
			if(BorderStyle==BorderStyle.Fixed3D)
			{
				// Keeps the button highlight inside a Fixed3D frame by clamping its rectangle to a
				// 3-pixel inset.
				if(ibtn.X<3)ibtn.X=3;
				if(ibtn.Y<3)ibtn.Y=3;

				if(ibtn.Right-3>=Width)ibtn.Width=Width-5;
				if(ibtn.Bottom-3>=Height)ibtn.Height=Height-5;
			}
			//draw button
			if(!button.Enabled||!this.Enabled)
			{
				// The disabled shading is applied only to buttons whose text is non-empty and does
				// not start with a space.
				if(button.Visible&&button.Style!=ToolBarButtonStyle.Separator&&button.Text.Length!=0&&button.Text[0]!=' ')
				{
					DrawButtonDisabled(g,ibtn);
				}
			}
			if(lpushed)
			{
				DrawButtonClick(g,ibtn);
			}
			else if(lhot)
			{
				DrawButtonHot(g,ibtn);
			}
			//draw image
			int iconindex=button.ImageIndex;
			int isize=ImageList==null?0:ImageList.ImageSize.Width;
			// A pushed button shifts its image and text one pixel right and down to look pressed.
			int poffset=lpushed?1:0;
			Image limg=null;
			if(iconindex>=0&&ImageList!=null)
			{
				// An entry in the Images collection at the same index overrides the ImageList
				// image; the size still comes from ImageList.ImageSize.
				if(this.Images!=null&&Images.Count>iconindex)limg=Images[iconindex];else
					limg=ImageList.Images[iconindex];
				if(limg!=null)
				{
					if(TextAlign==ToolBarTextAlign.Right)
						g.DrawImage(limg,button.Rectangle.X+poffset+2,
							button.Rectangle.Y+poffset+button.Rectangle.Height/2-ImageList.ImageSize.Height/2,
							ImageList.ImageSize.Width,ImageList.ImageSize.Height);
					if(TextAlign==ToolBarTextAlign.Underneath)
					{
						g.DrawImage(limg,button.Rectangle.X+poffset+button.Rectangle.Width/2-ImageList.ImageSize.Width/2-
							(button.Style==ToolBarButtonStyle.DropDownButton?7:0),
							button.Rectangle.Y+poffset+4,
							ImageList.ImageSize.Width,ImageList.ImageSize.Height);
					}
				}
			}
			//draw text
			int xoffset=0;
			if(TextAlign==ToolBarTextAlign.Right)
			{
				stfтх.LineAlignment=StringAlignment.Center;
				stfтх.Alignment=StringAlignment.Near;
				xoffset=isize+3;
				g.DrawString(button.Text,Font,SystemBrushes.ControlText,new Rectangle(button.Rectangle.X+poffset+xoffset,
					button.Rectangle.Y+poffset,
					button.Rectangle.Width,button.Rectangle.Height),stfтх);
			}
			if(TextAlign==ToolBarTextAlign.Underneath)
			{
				SizeF fsize=g.MeasureString(button.Text,Font);
				stfтх.LineAlignment=StringAlignment.Far;
				stfтх.Alignment=StringAlignment.Center;
				// Drop-down buttons shift their image and text 7 px left so they centre on the
				// main part rather than over the arrow segment.
				xoffset=-(button.Style==ToolBarButtonStyle.DropDownButton?7:0);
				int yoffset=0;
				if(limg!=null)
				{
					Rectangle r=button.Rectangle;
					// When an image is present, the text rectangle's bottom is raised by a quarter
					// of the leftover height. For a 40 px button, 13 px text and a 16 px image:
					// (40-13-16)/4 = 2 (integer division).
					yoffset=(r.Height-(int)fsize.Height-ImageList.ImageSize.Height)/4;
				}
				g.DrawString(button.Text,Font,SystemBrushes.ControlText,new Rectangle(button.Rectangle.X+poffset+xoffset-5,
					button.Rectangle.Y+poffset-1,
					button.Rectangle.Width+10,button.Rectangle.Height-yoffset),stfтх);
			}

			//draw arrow
			if(button.Style==ToolBarButtonStyle.DropDownButton)
			{
				//separator
				if(lhot)
				{
					if(ldrawfl)
					{
						Rectangle r=new Rectangle(button.Rectangle.Right-15,button.Rectangle.Y,15,button.Rectangle.Height);
						DrawButtonClick(g,r);
					}
					DrawDelimiter(g,button.Rectangle.Right-15,
						button.Rectangle.Top+1,button.Rectangle.Right-15,button.Rectangle.Bottom-2);
				}
				// The arrow is centred in the 15 px segment: its x is the segment start + 7 -
				// arrow.Width/2, and it is centred vertically.
				g.DrawImage(arrow,
					button.Rectangle.Right-15+7-arrow.Width/2,
					button.Rectangle.Y+button.Rectangle.Height/2-arrow.Height/2,arrow.Width,arrow.Height);
			}
		}
		void DrawSeparator(Graphics g,ToolBarButton button)
		{
			// Top or bottom docking draws a vertical etched line in the separator's middle, left
			// docking a horizontal one near its bottom; other dock styles draw nothing.
			if(Dock==DockStyle.Top||Dock==DockStyle.Bottom)
			{
				DrawDelimiter(g,button.Rectangle.X+button.Rectangle.Width/2-1,button.Rectangle.Top,
					button.Rectangle.X+button.Rectangle.Width/2-1,button.Rectangle.Bottom);
			}
			if(Dock==DockStyle.Left)
			{
				if(BorderStyle==BorderStyle.Fixed3D)
					DrawDelimiterHorizontal(g,3,button.Rectangle.Bottom-3,Width-5,button.Rectangle.Bottom-3);
				else
					DrawDelimiterHorizontal(g,1,button.Rectangle.Bottom-3,Width-2,button.Rectangle.Bottom-3);
			}
		}
		void DrawButtonHot(Graphics g,Rectangle r)
		{
			// The gradient brush spans only r.Y to r.Height vertically, so the colour runs top to
			// bottom across the button whatever its x. The pushed look in DrawButtonClick uses the
			// same colours reversed.
			using(LinearGradientBrush lb2=new LinearGradientBrush(new Rectangle(0,r.Y,1,r.Height),Color.White,SecondColor,LinearGradientMode.Vertical))
			{
				using(Pen pen2=new Pen(Color.FromArgb(150,SystemColors.ControlLightLight)))
				{
					using(Pen pen21=new Pen(Color.FromArgb(160,SystemColors.ControlDark)))
					{
						g.FillRectangle(lb2,r);
						g.DrawRectangle(pen21,r.X,r.Y,r.Width-1,r.Height-1);
						g.DrawRectangle(pen2,r.X+1,r.Y+1,r.Width-3,r.Height-3);
					}
				}
			}
		}
		void DrawButtonDisabled(Graphics g,Rectangle r)
		{
			using(Brush lb=new SolidBrush(ColorTones(BackColor,-10)))
			{
				g.FillRectangle(lb,r);
			}
		}

		void DrawButtonClick(Graphics g,Rectangle r)
		{
			if(r.Width<=0||r.Height<=0)return;
			Brush lb=null;
			lb=new LinearGradientBrush(new Rectangle(0,r.Y,1,r.Height),
					SecondColor,Color.White,LinearGradientMode.Vertical);
			using(lb)
			{
				using(Pen pen2=new Pen(Color.FromArgb(150,SystemColors.ControlLightLight)))
				{
					using(Pen pen21=new Pen(Color.FromArgb(160,SystemColors.ControlDark)))
					{
						g.FillRectangle(lb,r);
						g.DrawRectangle(pen21,r.X,r.Y,r.Width-1,r.Height-1);
						g.DrawRectangle(pen2,r.X+1,r.Y+1,r.Width-3,r.Height-3);
					}
				}
			}
		}
		void DrawFrame(Graphics g,Rectangle r)
		{
			Rectangle r2;
			switch(Theme)
			{
				case ControlThemes.Standart:
					// The rectangle is widened by one pixel in each direction before the border is
					// drawn.
					r2=new Rectangle(r.X,r.Y,r.Width+1,r.Height+1);
					ControlPaint.DrawBorder3D(g,r2,Border3DStyle.RaisedInner);
					break;
				case ControlThemes.Flat:
					r2=new Rectangle(r.X,r.Y,r.Width,r.Height);
					using(Pen pen1=new Pen(SystemColors.ControlDarkDark))
						g.DrawRectangle(pen1,r2);
					break;
				case ControlThemes.XP:
				case ControlThemes.Blend:
					WorkTracer.Drawing.Primitives.DrawRectXP(g,r);
					break;
			}
		}
		/// <summary>
		/// Two one-pixel lines, a dark one and a light one just to its right, give an etched look;
		/// DrawDelimiterHorizontal does the same with the light line below.
		/// </summary>
		void DrawDelimiter(Graphics g,int x0,int y0,int x1,int y1)
		{
			using(Pen p2=new Pen(Color.FromArgb(146,145,143)))
			{
				using(Pen p3=new Pen(Color.FromArgb(246,245,243)))
				{
					g.DrawLine(p2,x0,y0,x1,y1);
					g.DrawLine(p3,x0+1,y0,x1+1,y1);
				}
			}
		}
		void DrawDelimiterHorizontal(Graphics g,int x0,int y0,int x1,int y1)
		{
			using(Pen p2=new Pen(Color.FromArgb(146,145,143)))
			{
				using(Pen p3=new Pen(Color.FromArgb(246,245,243)))
				{
					g.DrawLine(p2,x0,y0,x1,y1);
					g.DrawLine(p3,x0,y0+1,x1,y1+1);
				}
			}
		}

		Color MakeLight(Color color)
		{
			return ColorTones(color,25);
		}
		Color MakeDark(Color color)
		{
			return ColorTones(color,-25);
		}
		/// <summary>
		/// Adds tone to each RGB channel and clamps the result to 0..255; alpha is dropped, so the
		/// result is opaque. (240,240,240) with -10 gives (230,230,230), and (250,5,0) with +25
		/// gives (255,30,25).
		/// </summary>
		private Color ColorTones(Color color,int tone)
		{
			int r=color.R+tone;int g=color.G+tone;int b=color.B+tone;
			r=r<0?0:r;g=g<0?0:g;b=b<0?0:b;
			r=r>0xFF?0xFF:r;g=g>0xFF?0xFF:g;b=b>0xFF?0xFF:b;
			return Color.FromArgb(r,g,b);
		}

		private ControlQuality qualityлол=ControlQuality.Standart;
		public ControlQuality Quality{get{return qualityлол;}set
										 {
											 qualityлол=value;
											 // Switching to Low frees the buffer at once; if
											 // Quality later rises again, WM_PAINT recreates it on
											 // demand.
											 if(qualityлол==ControlQuality.Low)
											 {
												 if(graphicsтх!=null)graphicsтх.Dispose();
												 if(pictureтх!=null)pictureтх.Dispose();
												 graphicsтх=null;
												 pictureтх=null;
											 }
										 }}
		public string ViewState
		{
			get
			{
				// The result has one "Id<index>=<Pushed>;" entry per button in order; two buttons
				// with only the first pushed give "Id0=True;Id1=False;".
				string s="";
				for(int i=0;i<Buttons.Count;i++)
				{
					s+="Id"+i.ToString()+"="+Buttons[i].Pushed.ToString()+";";
				}
				return s;
			}
			set
			{
				string s=value;
				if(s==null||s.Length==0)return;
				// Buttons are matched by index, not identity, so the string only fits a toolbar
				// with the same button order. Null or empty input leaves all buttons unchanged.
				for(int i=0;i<Buttons.Count;i++)
				{
					if(Buttons[i]!=null)
					{
						// When an entry meets the condition, the button first gets a ButtonClick
						// event, with exceptions swallowed, and only then is marked Pushed;
						// otherwise it is cleared.
						string allow=Tools.GetValueFromSprList(s,"Id"+i.ToString()+"=",";");
						if(allow!=null&&(allow.ToLower()==""))
						{
							try
							{
								this.OnButtonClick(new ToolBarButtonClickEventArgs(Buttons[i]));
							}
							catch{}
							Buttons[i].Pushed=true;
						}
						else
						{
							Buttons[i].Pushed=false;
						}
					}
				}
			}
		}
	}
}
