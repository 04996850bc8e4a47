/*
 * Draws a fixed-size 526×406 control that shows one day's activity as 24 hourly cells, each split
 * into 30 two-minute samples supplied by the QueryActivityTime event. PreRender draws the full
 * 24-hour grid once into an off-screen bitmap on a thread-pool thread. OnPaint only paints the
 * header, the footer and a window into that bitmap, chosen by a custom scrollbar. The mouse
 * handlers move the scrollbar thumb and store its fraction in _scrollPos, which both the thumb
 * position and the bitmap offset read. Changing the date sets preRefresh so the next paint
 * restarts the background render, and isChanged shows a loading message until that render
 * finishes.
 */
namespace WorkTracer.Windows.Forms
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Text;
	using System.Threading;
	using System.Windows.Forms;
	using System.Windows.Forms.ComponentModel;
	using WorkTracer.Windows;

	/// <summary>
	/// Diagram of activity over one work day, hour by hour.
	/// </summary>
	[ToolboxBitmap(typeof(DataGrid))]
	public class WorkDayDiagram: Control
	{
		#region enum DiagramTypes

		/// <summary>
		/// Selects how Paint_Diagram plots each two-minute sample within an hour cell.
		/// </summary>
		public enum DiagramTypes
		{
			VerticalLines,
			Points,
			Line,
			CurveLine
		}

		#endregion

		#region Methods 'n' Properties

		#region private methods

		#region Designer

		/// <summary>
		/// Wires the mouse and size handlers and sets the one size the control keeps;
		/// WorkDayDiagram_SizeChanged forces the same 526×406, so both places must change together.
		/// </summary>
		private void InitializeComponent()
		{
			 Size = new System.Drawing.Size(526, 406);
			MouseUp += new MouseEventHandler(this.WorkDayDiagram_MouseUp);
			MouseMove += new MouseEventHandler(this.WorkDayDiagram_MouseMove);
			MouseLeave += new EventHandler(this.WorkDayDiagram_MouseLeave);
			MouseDown += new MouseEventHandler(this.WorkDayDiagram_MouseDown);
			MouseWheel += new MouseEventHandler(this.WorkDayDiagram_MouseWheel);
			SizeChanged += new EventHandler(this.WorkDayDiagram_SizeChanged);
		}

		#endregion

		/// <summary>
		/// Start dragging the scrollbar.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WorkDayDiagram_MouseDown(object sender, MouseEventArgs e)
		{
			// Only a left-button press inside the thumb starts a drag; presses elsewhere on the
			// track do nothing.
			if((e.Button & MouseButtons.Left) != 0)
				if(e.X >= drawRectScroll.X && e.X <= drawRectScroll.X + drawRectScroll.Width &&
					e.Y >= drawRectScroll.Y && e.Y <= drawRectScroll.Y + drawRectScroll.Height)
				{
					isMouseDown = true;
					mouseDownPoint = new Point(e.X, e.Y);
					// Offset from the cursor to the thumb top, so during the drag the thumb keeps
					// its position relative to the cursor instead of moving its top to the
					// pointer.
					diffPos = drawRectScroll.Y - e.Y;
				}
		} //  WorkDayDiagram_MouseDown

		/// <summary>
		/// If mouse wheel had moved, scroll down or up.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WorkDayDiagram_MouseWheel(object sender, MouseEventArgs e)
		{
			// There is nothing to scroll when the thumb fills the track, that is, when the whole
			// bitmap fits in paintRect.
			if(e.Delta == 0 || drawRectScroll.Height >= rectScroll.Height)
				return;

			float lt_posY = drawRectScroll.Y;

			// One standard wheel notch reports a delta of 120, so each notch moves the thumb 15
			// pixels; a positive delta moves it up.
			drawRectScroll.Y -= e.Delta / 120.0f * 15.0f;
			if(drawRectScroll.Y < rectScroll.Y)
				drawRectScroll.Y = rectScroll.Y;
			if(drawRectScroll.Y >= rectScroll.Y + rectScroll.Height - drawRectScroll.Height)
				drawRectScroll.Y = rectScroll.Y + rectScroll.Height - drawRectScroll.Height;
			// Converts the thumb top into a 0..1 fraction of its travel. With the default layout
			// the track is 322 pixels and the thumb about 159, so the divisor is about 163.
			_scrollPos = ((float)drawRectScroll.Y - (float)rectScroll.Y) / ((float)rectScroll.Height - (float)drawRectScroll.Height);
			// Snaps near 0, 1/3, 2/3 and 1. The bitmap offset is (651 - 322) × _scrollPos, so the
			// snaps land at about 0, 110, 219 and 329 pixels. Since 110 is one row of hour blocks
			// plus its gap, each snap starts the view at or near a row boundary.
			if(_scrollPos >= 0 && _scrollPos <= 0.02f)
				_scrollPos = 0;
			if(_scrollPos >= 0.31f && _scrollPos <= 0.36f)
				_scrollPos = 1.0f / 3.0f;
			if(_scrollPos >= 0.64f && _scrollPos <= 0.69f)
				_scrollPos = 2.0f / 3.0f;
			if(_scrollPos >= 0.98f && _scrollPos <= 1.0f)
				_scrollPos = 1.0f;

			// Refresh fields, if its was changed.
			if(lt_posY != drawRectScroll.Y)
				Refresh();
		} //  WorkDayDiagram_MouseWheel

		/// <summary>
		/// Detect events for scrollbar.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WorkDayDiagram_MouseMove(object sender, MouseEventArgs e)
		{
			// Drags only while the press started on the thumb, the left button is still held and
			// there is room to scroll.
			if(isMouseDown && (e.Button & MouseButtons.Left) != 0
				&& drawRectScroll.Height < rectScroll.Height)
			{
				float lt_posY = drawRectScroll.Y;

				// The thumb is placed from the cursor point stored by the previous event (or by
				// the press) plus the press offset; the current point is then stored for the next
				// event.
				drawRectScroll.Y = mouseDownPoint.Y + diffPos;
				mouseDownPoint = new Point(e.X, e.Y);
				if(drawRectScroll.Y < rectScroll.Y)
					drawRectScroll.Y = rectScroll.Y;
				if(drawRectScroll.Y >= rectScroll.Y + rectScroll.Height - drawRectScroll.Height)
					drawRectScroll.Y = rectScroll.Y + rectScroll.Height - drawRectScroll.Height;
				// Uses the same fraction and snapping as the wheel handler; keep the two in step
				// when changing either.
				_scrollPos = ((float)drawRectScroll.Y - (float)rectScroll.Y) / ((float)rectScroll.Height - (float)drawRectScroll.Height);
				if(_scrollPos >= 0 && _scrollPos <= 0.02f)
					_scrollPos = 0;
				if(_scrollPos >= 0.31f && _scrollPos <= 0.36f)
					_scrollPos = 1.0f / 3.0f;
				if(_scrollPos >= 0.64f && _scrollPos <= 0.69f)
					_scrollPos = 2.0f / 3.0f;
				if(_scrollPos >= 0.98f && _scrollPos <= 1.0f)
					_scrollPos = 1.0f;
				// Refresh fields, if its was changed.
				if(lt_posY != drawRectScroll.Y)
					Refresh();
			}

			// Hover tracking: inScrollArea makes Paint_Hours draw the thumb gradient darker.
			if(e.X >= drawRectScroll.X && e.X <= drawRectScroll.X + drawRectScroll.Width &&
				e.Y >= drawRectScroll.Y && e.Y <= drawRectScroll.Y + drawRectScroll.Height)
			{
				if(!inScrollArea)
				{
					inScrollArea = true;
					// Invalidates the track with a one-pixel margin so its outline is repainted
					// too; this area lies inside the middle band, so Render's clip checks skip the
					// header and footer.
					Invalidate(new Rectangle((int) rectScroll.X - 1, (int) rectScroll.Y - 1, (int) rectScroll.Width + 2, (int) rectScroll.Height + 2));
				}
			}
			else
			{
				// While the left button is held the highlight stays on, so dragging the cursor off
				// the thumb does not turn it off.
				if(inScrollArea && e.Button != MouseButtons.Left)
				{
					inScrollArea = false;
					Invalidate(new Rectangle((int) rectScroll.X - 1, (int) rectScroll.Y - 1, (int) rectScroll.Width + 2, (int) rectScroll.Height + 2));
				}
			}
		} //  WorkDayDiagram_MouseMove

		/// <summary>
		/// Detect events for scrollbar.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WorkDayDiagram_MouseLeave(object sender, EventArgs e)
		{
			// The cursor has left the control, so the hover highlight is dropped.
			if(inScrollArea)
			{
				inScrollArea = false;
				Invalidate(new Rectangle((int) rectScroll.X - 1, (int) rectScroll.Y - 1, (int) rectScroll.Width + 2, (int) rectScroll.Height + 2));
			}
		} //  WorkDayDiagram_MouseLeave

		/// <summary>
		/// Detect events for scrollbar.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WorkDayDiagram_MouseUp(object sender, MouseEventArgs e)
		{
			// Ends any drag; the hover state is left to the move and leave handlers.
			isMouseDown = false;
		} //  WorkDayDiagram_MouseUp

		/// <summary>
		/// Keeps the size of the control fixed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WorkDayDiagram_SizeChanged(object sender, EventArgs e)
		{
			// Setting Size raises SizeChanged again, but the second pass finds both dimensions
			// already correct and stops.
			if(Size.Width != 526)
			{
				Size s = Size;
				s.Width = 526;
				Size = s;
			}
			if(Size.Height != 406)
			{
				Size s = Size;
				s.Height = 406;
				Size = s;
			}
		} //  WorkDayDiagram_SizeChanged

		/// <summary>
		/// Paint control.
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			Render(pe.Graphics);
		} //  OnPaint

		/// <summary>
		/// Called for render control.
		/// </summary>
		/// <param name="g"></param>
		private void Render(Graphics g)
		{
			// A hidden control paints nothing.
			if(!Visible)
				return;

			// The on-screen bands use no antialiasing; the off-screen diagram bitmap is drawn with
			// HighQuality in PreRender.
			g.SmoothingMode = SmoothingMode.None;
			g.InterpolationMode = InterpolationMode.Low;

			// Each band is drawn only if it intersects the area being repainted, so invalidating
			// only the scrollbar repaints only the middle band.
			Region controlVisibleRegion = g.Clip;
			int x = 0;		// o_X
			int y = 0;		// o_Y
			int width = Size.Width;	// o_Width
			// Layout from the top: a 30-pixel header, then a middle band of the remaining height
			// minus the footer (406 - 30 - 35 = 341), then a 35-pixel footer.
			int height = 30;	// o_Height

			int o_X = 0;
			int o_Y = y;
			int o_Width = width;
			int o_Height = height;

			if(controlVisibleRegion.IsVisible(o_X, o_Y, o_Width, o_Height, g))
				Paint_Header(g, o_X, o_Y, o_Width, o_Height);
			o_Y += height;
			height = Size.Height - 30 - 35;

			o_X = 0;
			o_Width = width;
			o_Height = height;

			if(controlVisibleRegion.IsVisible(o_X, o_Y, o_Width, o_Height, g))
				Paint_Hours(g, o_X, o_Y, o_Width, o_Height);
			o_Y += height;
			height = 35;

			o_X = 0;
			o_Width = width;
			o_Height = height;

			if(controlVisibleRegion.IsVisible(o_X, o_Y, o_Width, o_Height, g))
				Draw_context_texture(g, new Rectangle(o_X, o_Y, o_Width, o_Height));
			o_Y += height;

			// The border is drawn over the full height on every paint, after the bands, so it
			// stays on top of them.
			Draw_context(g, new Rectangle(x, y, width, o_Y));

			// Stores the width and the footer's 35-pixel height, which is the last value height
			// took.
			drawRect = new Size(width, height);
		} //  Render

		/// <summary>
		/// Draw header of control.
		/// </summary>
		/// <param name="g">Graphics object for draw.</param>
		/// <param name="o_X">Left of rect.</param>
		/// <param name="o_Y">Top of rect.</param>
		/// <param name="o_Width">Width of rect.</param>
		/// <param name="o_Height">Height of rect.</param>
		private void Paint_Header(Graphics g, float o_X, float o_Y, float o_Width, float o_Height)
		{
			RectangleF rect = new RectangleF(o_X, o_Y, o_Width, o_Height);
			// The background gradient is laid out 10 pixels taller than the header it fills, so
			// its end color falls below the visible area.
			RectangleF rect2 = new RectangleF(o_X, o_Y, o_Width, o_Height + 10);

			using (Pen p_2 = new Pen(Color.FromArgb(0, 0, 0), 1.0f))
			using (Brush b_2 = new LinearGradientBrush(rect2, Color.White, Color.LightGray, LinearGradientMode.BackwardDiagonal))
			using (LinearGradientBrush b_1 = new LinearGradientBrush(rect, Color.Black, Color.Gray, LinearGradientMode.ForwardDiagonal))
			using (SolidBrush b_3 = new SolidBrush(Color.FromArgb(255, 200, 200, 200)))
			using (Font f_1 = new Font("MS Sans Serif", 14, FontStyle.Regular))
			{
				g.FillRectangle(b_2, rect);
				g.DrawRectangle(p_2, rect.X, rect.Y, rect.Width, rect.Height);
				// The optional Image is drawn at the left, vertically centered in the header.
				if(Image != null)
					g.DrawImage(Image, (int) o_X + 5, (int) (o_Y + o_Height / 2 - Image.Height / 2 - 1), Image.Width, Image.Height);

				String[] months = null;
				// A UI culture whose name contains "uk" selects the Ukrainian month names; any
				// other culture gets the Russian ones.
				if(Thread.CurrentThread.CurrentUICulture.Name.IndexOf("uk") >= 0)
					months = monthsUkr;
				else
					months = monthsRus;
				// Month always returns 1..12, so Month - 1 is a valid index. Unset date parts fall
				// back to today's date.
				String data_context = Day.ToString() + " " + months[Month - 1] + " " + Year.ToString();

				// The same date is used on both sides of the range text, since the control shows a
				// single day.
				data_context = "c " + data_context + " по " + data_context;
				SizeF firstString_context = g.MeasureString(data_context, f_1);
				RectangleF firstPos_context = new RectangleF(o_X + (float) o_Width / 2 - firstString_context.Width / 2, o_Y + 3, firstString_context.Width, firstString_context.Height);
				// The first copy drawn is offset one pixel right and down in light gray as a
				// shadow; the gradient copy is drawn over it.
				RectangleF firstPos2_context = new RectangleF(o_X + (float) o_Width / 2 - firstString_context.Width / 2 + 1, o_Y + 3 + 1, firstString_context.Width, firstString_context.Height);
				g.DrawString(data_context, f_1, b_3, firstPos2_context);
				g.DrawString(data_context, f_1, b_1, firstPos_context);
			}
		} //  Paint_Header

		/// <summary>
		/// Draw label of hours.
		/// </summary>
		/// <param name="g">Graphics object for draw.</param>
		/// <param name="o_X">Left of rect.</param>
		/// <param name="o_Y">Top of rect.</param>
		/// <param name="o_Width">Width of rect.</param>
		/// <param name="o_Height">Height of rect.</param>
		private void Paint_Hours(Graphics g, float o_X, float o_Y, float o_Width, float o_Height)
		{
			RectangleF rect = new RectangleF(o_X, o_Y, o_Width, o_Height);

			// These block sizes must match Render_pre, which draws the bitmap this method slices.
			float textBlockHeight = 100.0f;
			float textBlockWidth = 123.0f;
			float fullBlockWidth = textBlockWidth * 4.0f; // 123 * 4 + 1 = 493

			float h = rect.Height - 10.0f - 9.0f;
			float h2 = 12.0f;
			// Full bitmap size: 493 wide (four 123-pixel hours plus one pixel for the right edge)
			// by 110 × 6 - 9 = 651 high. The last row's 10-pixel gap is dropped, leaving one pixel
			// for the bottom edge.
			visibleRect = new RectangleF(0, 0, (int) (fullBlockWidth + 1), (int) ((textBlockHeight + 10) * 6) - 9);
			// Viewport inside the middle band, leaving room for margins and the 12-pixel
			// scrollbar. At the default size this is 526 - 35 = 491 wide and 341 - 19 = 322 high.
			paintRect = new RectangleF(o_X + 10, o_Y + 10, o_Width - 10 - 5 - h2 - 8, rect.Height - 10 - 9);
			// A viewport wider than the bitmap is narrowed and centered; at the default size 491 <
			// 493, so this branch does not run.
			if(paintRect.Width > visibleRect.Width)
			{
				int def = (int) paintRect.Width - (int) visibleRect.Width;
				paintRect.Width = visibleRect.Width;
				paintRect.X += def / 2;
			}
			// Thumb height is the track height scaled by the visible share of the bitmap: 322 ×
			// 322 / 651 ≈ 159 pixels.
			float h3 = h * ((float) paintRect.Height / (float) visibleRect.Height);
			rectScroll = new RectangleF(rect.Right - 8 - h2, o_Y + 10, h2, h);
			// The thumb is rebuilt from _scrollPos on every paint, so snapping done in the mouse
			// handlers shows as a jump of the thumb to the snapped place. At 2/3 the thumb top is
			// 40 + (322 - 159) × 2/3 ≈ 149.
			drawRectScroll = new RectangleF(rectScroll.X, rectScroll.Y + (h - h3) * _scrollPos, h2, h3);

			Color controlColor = ChangeBrightness(FirstColor, 128);
			Color maxColor = FirstColor;

			// Flat and Standart use the plain system control color for the thumb; XP uses a
			// gradient built from FirstColor.
			switch(Theme)
			{
			case ControlThemes.XP:
				// ChangeBrightness adds to each channel and clamps, so the default (144,160,192) +
				// 132 becomes white, and + 20 gives (164,180,212).
				controlColor = ChangeBrightness(FirstColor, 132);
				maxColor = ChangeBrightness(FirstColor, 20);
				break;
			case ControlThemes.Flat:
				controlColor = SystemColors.Control;
				maxColor = SystemColors.Control;
				break;
			case ControlThemes.Standart:
				controlColor = SystemColors.Control;
				maxColor = SystemColors.Control;
				break;
			}

			using (Pen p_1 = new Pen(Color.FromArgb(0, 0, 0), 1.0f))
			using (Brush b_1 = new SolidBrush(this.ForeColor))
			using (Brush b_2 = new SolidBrush(Color.FromArgb(255, 255, 255)))
			using (LinearGradientBrush gb_2 = new LinearGradientBrush(new Rectangle((int) drawRectScroll.X, 0, (int) drawRectScroll.Width, 1), (inScrollArea ? ChangeBrightness(controlColor, -15) : controlColor), (inScrollArea ? DecBrightness(maxColor) : maxColor), LinearGradientMode.Horizontal))
			{
				g.FillRectangle(b_2, rect);
				g.DrawRectangle(p_1, rect.X, rect.Y, rect.Width, rect.Height);
				g.DrawRectangle(p_1, rectScroll.X, rectScroll.Y, rectScroll.Width, rectScroll.Height);
				g.FillRectangle(gb_2, drawRectScroll);
				g.DrawRectangle(p_1, drawRectScroll.X, drawRectScroll.Y, drawRectScroll.Width, drawRectScroll.Height);

				// The first paint (pre not yet created) or a date change starts a background
				// render; PreRender runs on a thread-pool thread through the delegate's
				// asynchronous BeginInvoke.
				if(pre == null || preRefresh)
				{
					// For refresh.
					preRefresh = false;

					// Set before the work starts, so this same paint already shows the loading
					// text instead of a stale or empty bitmap.
					isChanged = true;
					RefreshHandle tempRefresh = new RefreshHandle(PreRender);
					tempRefresh.BeginInvoke(null, null);
				}

				// isChanged is written by PreRender on the worker thread; while it is true the
				// viewport shows a localized loading message instead of the bitmap.
				if(isChanged)
				{
					String message = null;
					if(Thread.CurrentThread.CurrentUICulture.Name.IndexOf("uk") >= 0)
						message = "Завантаження...";
					else
						message = "Загрузка...";
					g.DrawRectangle(p_1, paintRect.X, paintRect.Y, paintRect.Width, paintRect.Height);
					g.DrawString(message, Font, b_1, new RectangleF(paintRect.X + 10, paintRect.Y + 10, paintRect.Width - 20, paintRect.Height - 20));
				}
				else
				{
					// Copies a viewport-sized slice of the bitmap, starting (651 - 322) ×
					// _scrollPos pixels down. At the default 2/3 that is about 219, near the top
					// of the third row of hours (08:00).
					g.DrawImage(pre, new Rectangle((int) paintRect.X, (int) paintRect.Y, (int) paintRect.Width, (int) paintRect.Height), new RectangleF(0, (int) (((float) visibleRect.Height - (float) paintRect.Height) * _scrollPos), (int) paintRect.Width, (int) paintRect.Height), GraphicsUnit.Pixel);
				}
			}
		} //  Paint_Hours

		/// <summary>
		/// Background pre-render.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		private void PreRender()
		{
			// Synchronized locks on the instance, so overlapping calls from paints and
			// UpdateDiagram run one after another. The bitmap is created once, with the size
			// Paint_Hours stored in visibleRect, so a paint must have run before the first render.
			if(pre == null)
			{
				Graphics grfx = CreateGraphics();
				pre = new Bitmap((int) visibleRect.Width, (int) visibleRect.Height, grfx);
				grfx.Dispose();
			}
			try
			{
				// Keeps the loading message up for the whole render.
				isChanged = true;

				using (Graphics g_pre = Graphics.FromImage(pre))
				{
					g_pre.SmoothingMode = SmoothingMode.HighQuality;
					Render_pre(g_pre, visibleRect);
				}
			}
			finally
			{
				// Runs even when rendering throws. It clears the flag and marshals Refresh to the
				// UI thread with Control.BeginInvoke, because painting belongs on the thread that
				// owns the control.
				isChanged = false;
				BeginInvoke(new RefreshHandle(Refresh));
			}
		} //  PreRender

		/// <summary>
		/// Draw main diagram.
		/// </summary>
		/// <param name="g">Graphics object for draw.</param>
		/// <param name="o_Pos">Pos and width of rect.</param>
		private void Render_pre(Graphics g, RectangleF o_Pos)
		{
			using (Font f_1 = new Font("MS Sans Serif", 8, FontStyle.Underline))
			using (Pen p_2 = new Pen(Color.FromArgb(0, 0, 0), 1.0f))
			using (Brush b_3 = new SolidBrush(Color.FromArgb(255, 255, 255)))
			using (SolidBrush b_4 = new SolidBrush(Color.FromArgb(255, 0, 0, 0)))
			{
				// Must match the sizes in Paint_Hours, which computes the bitmap size and scroll
				// range from them.
				float textBlockHeight = 100.0f;
				float textBlockWidth = 123.0f;
				float fullBlockWidth = textBlockWidth * 4.0f; // 123 * 4 + 1 = 493

				// Six rows of four one-hour cells cover hours 0..23; rows are 110 pixels apart, so
				// each 100-pixel row is followed by a 10-pixel gap.
				g.Clear(Color.White);
				for(int i = 0; i < 6; i++)
				{
					RectangleF rect = new RectangleF(0, (textBlockHeight + 10) * i, fullBlockWidth, textBlockHeight);
					g.DrawRectangle(p_2, rect.X, rect.Y, rect.Width, rect.Height);
					for(int j = 0; j < 4; j++)
					{
						RectangleF rect_2 = new RectangleF(rect.X + j * textBlockWidth, rect.Y, textBlockWidth, rect.Height);
						g.DrawRectangle(p_2, rect_2.X, rect_2.Y, rect_2.Width, rect_2.Height);
						// The cell's hour and the next hour; for example, row 2, column 3 gives 11
						// and 12. Labels are zero-padded to two digits, as in 08:00.
						int hours1 = i * 4 + j;
						int hours2 = i * 4 + 1 + j;
						String ie = (hours1 < 10 ? "0" : "") + hours1.ToString() + ":00";
						String dj = (hours2 < 10 ? "0" : "") + hours2.ToString() + ":00";

						// Samples for this hour are plotted before the labels, so the labels sit
						// on top.
						Paint_Diagram(g, rect_2, new DateTime(Year, Month, Day, hours1, 0, 0, 0));

						SizeF ff = g.MeasureString(ie, f_1);
						// The first column's label sits at the left edge. Later labels are
						// centered on the cell's left border over a white patch that hides the
						// grid line. The last column also labels the following hour at its right
						// edge, so each row shows five times.
						if(j == 0)
						{
							// o_Pos is reused as scratch; here it keeps the height it already had,
							// which for the very first cell is the full bitmap height.
							o_Pos = new RectangleF(rect_2.X + 2, rect_2.Y, ff.Width, o_Pos.Height);
							g.DrawString(ie, f_1, b_4, o_Pos);
						}
						else
						{
							ff = g.MeasureString(ie, f_1);
							o_Pos = new RectangleF(rect_2.X - ff.Width / 2, rect_2.Y + 1, ff.Width, ff.Height);
							g.FillRectangle(b_3, o_Pos);
							g.DrawString(ie, f_1, b_4, o_Pos);

							if(j == 3)
							{
								o_Pos = new RectangleF(rect_2.X + rect_2.Width - ff.Width - 4, rect_2.Y, ff.Width, ff.Height);
								g.DrawString(dj, f_1, b_4, o_Pos);
							}
						}
					}
				}
			}
		} //  Render_pre

		/// <summary>
		/// Draw diagram for topic.
		/// </summary>
		/// <param name="rect_2">Rect.</param>
		private void Paint_Diagram(Graphics g, RectangleF rect_2, DateTime dateTime)
		{
			float[] times = null;
			bool bResult = false;
			// In the designer no data is queried, and random sample values are drawn instead.
			if(!this.DesignMode)
				bResult = OnQueryActivityTime(new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, 0, 0, 0), new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, 59, 59, 0), 30, out times);

			using (Pen p_2 = new Pen(Color.FromArgb(100, Color.Gray), 1.0f))
			using (Pen p_2_5 = new Pen(Color.FromArgb(100, Color.Black), 1.0f))
			using (Pen p_3 = new Pen(ColorDiagramLines, 3.0f))
			using (Pen p_3_5 = new Pen(ColorDiagramLines, 1.0f))
			{
				// The fixed seed makes the design-time preview look the same on every render.
				Random r = new Random(1);
				float lt_LastPosY = -1;
				float lt_LastPosX = -1;
				// Draws 31 grid lines, 4 pixels apart, from the cell's left edge + 1 to + 121.
				// Sample i/2 (0..29) is drawn 2 pixels right of its line, between it and the next.
				for(int i = 0; i <= 60; i += 2)
				{
					float posX = (rect_2.X + 1) + i * 4.0f / 2;
					float posY = rect_2.Bottom - 1;
					// 20 pixels at the top are left for the hour labels, so full scale is Bottom -
					// 1 - (Top + 20) = 79 pixels in a 100-pixel cell.
					float posYMinus = rect_2.Top + 20;

					g.DrawLine(p_2, posX, posY, posX, posYMinus);
					if(i < 60)
					{
						float rad = 0;
						if(this.DesignMode)
							rad = r.Next(255) / 255.0f;
						else
							if(bResult && times != null)
								rad = times[i / 2];

						if(DiagramType == DiagramTypes.VerticalLines)
							g.DrawLine(p_3, posX + 2, posY, posX + 2, posY - (posY - posYMinus) * rad);
						if(DiagramType == DiagramTypes.Points)
						{
							// A 3-pixel tick marks the level; from the second sample on, a thin
							// vertical line on the grid line joins the previous level to this one,
							// forming steps.
							float ty = rad * (float) (posY - posYMinus) - 1;
							float tx = (posX) + 2;
							g.DrawLine(p_3, tx, posY - ty - 3, tx, posY - ty);
							// lt_LastPosY below 0 means there is no previous point. A zero sample
							// gives ty = -1, so the sample after it also draws no connector.
							if(lt_LastPosY >= 0)
								g.DrawLine(p_2_5, posX, posY - ty, posX, posY - lt_LastPosY);
							lt_LastPosY = ty;
							lt_LastPosX = tx;
						}
						if(DiagramType == DiagramTypes.Line)
						{
							float ty = rad * (float) (posY - posYMinus) - 1;
							float tx = (posX) + 2;
							// Draws a 1-pixel segment from the previous sample's point, following
							// the same -1 rule as the points style.
							if(lt_LastPosY >= 0)
								g.DrawLine(p_3_5, lt_LastPosX, posY - lt_LastPosY, tx, posY - ty);
							lt_LastPosY = ty;
							lt_LastPosX = tx;
						}
					}
				}
			}
		} //  Paint_Diagram

		/// <summary>
		/// Context texture.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rect"></param>
		private void Draw_context_texture(Graphics g, RectangleF rect)
		{
			using (Font f_1 = new Font("MS Sans Serif", 10, FontStyle.Regular))
			using (StringFormat sf_1 = new StringFormat())
			using (Pen p_1 = new Pen(Color.FromArgb(0, 0, 0), 1.0f))
			using (Brush b_1 = new LinearGradientBrush(rect, Color.White, Color.FromArgb(255, Color.LightGray), LinearGradientMode.ForwardDiagonal))
			using (SolidBrush b_3 = new SolidBrush(Color.FromArgb(255, 10, 10, 10)))
			using (SolidBrush b_4 = new SolidBrush(Color.FromArgb(255, 200, 200, 200)))
			{
				g.FillRectangle(b_1, rect);
				g.DrawRectangle(p_1, rect.X, rect.Y, rect.Width, rect.Height);

				sf_1.LineAlignment = StringAlignment.Center;
				// Comment must not be null here, because Replace is called on it; two fixed
				// substrings are shortened before drawing.
				String str = this.Comment;
                                str = str.Replace("МОУСПЕ", "МОУ");
                                str = str.Replace("НАЧПРОФ", "НА");
				// Text is vertically centered; a light copy offset one pixel right and down forms
				// a shadow under the dark text.
				RectangleF sizeOkRect = new RectangleF(rect.X + 5 + 1, rect.Y + 1 + 2, rect.Width, rect.Height);
				g.DrawString(str, f_1, b_4, sizeOkRect, sf_1);
				g.DrawString(str, f_1, b_3, new RectangleF(rect.X + 5, rect.Y + 2, rect.Width, rect.Height), sf_1);
			}
		} //  Draw_context_texture

		/// <summary>
		/// Draw border.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rect"></param>
		private void Draw_context(Graphics g, RectangleF rect)
		{
			// Frames the whole control according to Theme; a value matching none of these cases
			// draws no border.
			switch(Theme)
			{
			case ControlThemes.XP:
			{
				// XP draws a 3-pixel control-colored frame inset by one pixel, translucent light
				// and dark edges offset around it, then a dark outline and a separate right edge
				// line.
				Rectangle rect_2 = new Rectangle((int) rect.X + 1, (int) rect.Y + 1, (int) rect.Width - 2, (int) rect.Height - 2);
				using (Pen pen_1 = new Pen(ChangeBrightness(SystemColors.ControlDark, -10)))
				using (Pen pen_2 = new Pen(ChangeBrightness(SystemColors.ControlDarkDark, 20)))
				using (Pen pen_3 = new Pen(SystemColors.Control, 3.0f))
				using (Pen pen_4 = new Pen(Color.FromArgb(100, SystemColors.ControlDark)))
				using (Pen pen_5 = new Pen(Color.FromArgb(100, SystemColors.ControlLightLight)))
				{
					g.DrawRectangle(pen_3,  rect_2.X, rect_2.Y, rect_2.Width, rect_2.Height);
					g.DrawRectangle(pen_5, rect_2.X - 1, rect_2.Y - 1, rect_2.Width, rect_2.Height);
					g.DrawRectangle(pen_4, rect_2.X + 1, rect_2.Y + 1, rect_2.Width, rect_2.Height);
					g.DrawRectangle(pen_1, rect_2);
					g.DrawLine(pen_2, rect_2.Right, rect_2.Top, rect_2.Right, rect_2.Bottom);
				}
				break;
			}
			case ControlThemes.Flat:
			{
				Rectangle rect_2 = new Rectangle((int) rect.X, (int) rect.Y, (int) rect.Width, (int) rect.Height);
				using (Pen pen_1 = new Pen(SystemColors.ControlDarkDark))
					g.DrawRectangle(pen_1, rect_2);
				break;
			}
			case ControlThemes.Standart:
			{
				// Standart uses a raised inner 3D border from ControlPaint, one pixel larger than
				// the control in each direction.
				Rectangle rect_2 = new Rectangle((int) rect.X, (int) rect.Y, (int) rect.Width + 1, (int) rect.Height + 1);
				ControlPaint.DrawBorder3D(g, rect_2, Border3DStyle.RaisedInner);
				break;
			}
			}
		} //  Draw_context

		/// <summary>
		/// Change color.
		/// </summary>
		/// <param name="color"></param>
		/// <returns></returns>
		private Color MaxColor(Color color)
		{
			// Brightens each channel by 25, clamped.
			return ChangeBrightness(color, 25);
		} //  MaxColor

		/// <summary>
		/// Dec color.
		/// </summary>
		private Color DecBrightness(Color color)
		{
			return ChangeBrightness(color, -25);
		} //  DecBrightness

		/// <summary>
		/// Change brightness.
		/// </summary>
		/// <param name="color"></param>
		/// <param name="amount"></param>
		/// <returns></returns>
		private Color ChangeBrightness(Color color, int amount)
		{
			// The same amount is added to all three channels, and each result is clamped to
			// 0..255. Alpha is not carried over, so the result is always opaque. Example:
			// (144,160,192) with -25 gives (119,135,167).
			int r = color.R + amount;
			int g = color.G + amount;
			int b = color.B + amount;
			r = (r < 0 ? 0 : r);
			g = (g < 0 ? 0 : g);
			b = (b < 0 ? 0 : b);
			r = (r > 255 ? 255 : r);
			g = (g > 255 ? 255 : g);
			b = (b > 255 ? 255 : b);
			return Color.FromArgb(r, g, b);
		} //  ChangeBrightness

		#endregion

		#region fields

		/// <summary>
		/// Zero in any date part means today's value is used for it; the public properties apply
		/// that fallback.
		/// </summary>
		internal int i_Year = 0;
		internal int i_Month = 0;
		internal int i_Day = 0;
		
		internal String s_Comment = "";
		internal Image i_Image = null;
		internal Color i_GraphLinesColor = Color.Empty;
		internal DiagramTypes i_DiagramType = DiagramTypes.VerticalLines;

		/// <summary>
		/// Empty colors are replaced by defaults on first read in the property getters.
		/// </summary>
		private Color firstColor = Color.Empty;
		private Color secondColor = Color.Empty;
		private ControlThemes theme = ControlThemes.XP;
		/// <summary>
		/// True until the first paint consumes it, and set again by date changes, so that
		/// Paint_Hours starts a background render.
		/// </summary>
		private bool preRefresh = true;
		/// <summary>
		/// Scroll position as a 0..1 fraction of the thumb's travel; the default 2/3 opens the view
		/// near the third row of hours.
		/// </summary>
		private float _scrollPos = 2.0f / 3.0f;
		private String[] monthsUkr = new String[] {"січня", "лютого", "березня", "квітня", "травня", "червня", "липня", "серпня", "вересня", "жовтня", "листопада", "грудня"};
		private String[] monthsRus = new String[] {"января", "февраля", "марта", "апреля", "мая", "июня", "июля", "августа", "сентября", "октября", "ноября", "декабря"};

		private Container components;

		/// <summary>
		/// Off-screen image of the whole day, drawn on a worker thread and read by Paint_Hours.
		/// </summary>
		private Bitmap pre;
		private Size drawRect;

		/// <summary>
		/// Scroll track and thumb rectangles, rebuilt on every Paint_Hours and read by the mouse
		/// handlers for hit tests.
		/// </summary>
		private RectangleF rectScroll;
		private RectangleF drawRectScroll;
		private bool isMouseDown;
		private bool inScrollArea;
		private float diffPos;
		private Point mouseDownPoint;
		/// <summary>
		/// Viewport on screen and full bitmap size, both set by Paint_Hours.
		/// </summary>
		private RectangleF paintRect;
		private RectangleF visibleRect;
		/// <summary>
		/// True while a render is pending or running; written by the worker thread and read during
		/// painting.
		/// </summary>
		private bool isChanged;

		#endregion

		#region Public

		#region Properties

		/// <summary>
		/// Show graph for this year.
		/// </summary>
		public int Year
		{
			get
			{
				if(i_Year <= 0)
					return DateTime.Now.Year;
				return i_Year;
			}
			set
			{
				// Only years 1971..2999 are kept; any other value resets to 0, so the getter
				// returns the current year. The setter only flags a re-render, which the next
				// paint starts.
				if(value > 1970 && value < 3000)
					i_Year = value;
				else
					i_Year = 0;
				preRefresh = true;
			}
		} //  Year

		/// <summary>
		/// Show graph for this month.
		/// </summary>
		public int Month
		{
			get
			{
				if(i_Month <= 0)
					return DateTime.Now.Month;
				return i_Month;
			}
			set
			{
				// Out-of-range months reset to 0, meaning the current month; this keeps the
				// header's Month - 1 index valid.
				if(value >= 1 && value <= 12)
					i_Month = value;
				else
					i_Month = 0;
				preRefresh = true;
			}
		} //  Month

		/// <summary>
		/// Show graph for this day.
		/// </summary>
		public int Day
		{
			get
			{
				if(i_Day <= 0)
					return DateTime.Now.Day;
				return i_Day;
			}
			set
			{
				// The day is checked against 1..31 only, not against Month; the DateTime
				// constructor in Render_pre throws ArgumentOutOfRangeException for a day past the
				// month's end.
				if(value >= 1 && value <= 31)
					i_Day = value;
				else
					i_Day = 0;
				preRefresh = true;
			}
		} //  Day

		/// <summary>
		///  Gets or sets comment for statistic.
		/// </summary>
		public string Comment
		{
			get
			{
				return s_Comment;
			}
			set
			{
				s_Comment = value;
				// Refresh repaints at once; the footer reads Comment directly, so no re-render is
				// needed.
				Refresh();
			}
		} //  Comment

		/// <summary>
		/// Gets or sets a custom image displayed on control.
		/// </summary>
		public Image Image
		{
			get
			{
				return i_Image;
			}
			set
			{
				i_Image = value;
				Refresh();
			}
		} //  Image

		/// <summary>
		/// Gets or sets color of diagram at public.
		/// </summary>
		public Color ColorDiagramLines
		{
			get
			{
				// Defaults to green on first read. The getter repaints the control and the setter
				// does not. Paint_Diagram reads the color only during a background render, so a
				// new color appears after the next render.
				if(i_GraphLinesColor.IsEmpty)
					i_GraphLinesColor = Color.Green;
				Refresh();
				return i_GraphLinesColor;
			}
			set
			{
				i_GraphLinesColor = value;
			}
		} //  ColorDiagramLines

		/// <summary>
		/// Gets or sets diagram type.
		/// </summary>
		public DiagramTypes DiagramType
		{
			get
			{
				return i_DiagramType;
			}
			set
			{
				// Neither a repaint nor a re-render happens here; the new style shows after the
				// next PreRender, for example one started by UpdateDiagram.
				i_DiagramType = value;
			}
		} //  DiagramType

		/// <summary>
		/// Gets or sets the type of of graph.
		/// </summary>
		public ControlThemes Theme
		{
			get
			{
				return theme;
			}
			set
			{
				// A value that shares no flag with SupportedThemes is ignored.
				if((value & SupportedThemes) == 0)
					return;
				theme = value;
				Refresh();
			}
		} //  Theme

		/// <summary>
		/// Gets supported themes.
		/// </summary>
		public ControlThemes SupportedThemes
		{
			get
			{
				return ControlThemes.XP | ControlThemes.Standart | ControlThemes.Flat;
			}
		} //  SupportedThemes

		/// <summary>
		/// First (start) color.
		/// </summary>
		public Color FirstColor
		{
			get
			{
				// The default color (144,160,192) is stored on first read.
				if(firstColor.IsEmpty)
					firstColor = Color.FromArgb(144, 160, 192);
				return firstColor;
			}
			set
			{
				firstColor = value;
				Refresh();
			}
		} //  FirstColor

		/// <summary>
		/// Second (end) color.
		/// </summary>
		public Color SecondColor
		{
			get
			{
				if(secondColor.IsEmpty)
					secondColor = Color.DarkGray;
				return secondColor;
			}
			set
			{
				secondColor = value;
				Refresh();
			}
		} //  SecondColor

		#endregion

		#region handles, conctructor, dispose, events, methods...

		#region Query activity time

		/// <summary>
		/// For read Activity time ('times' holds 'elementsCount' elements, 30 by default - one for each 2 minutes of the hour).
		/// </summary>
		/// <param name="timeBegin">Init time for query.</param>
		/// <param name="timeEnd">Latest time for query.</param>
		/// <param name="elementsCount">30 elements for each hour by default.</param>
		/// <param name="times">0 -> 1 for each element - for certain time range.</param>
		/// <returns>Result of operation.</returns>
		public delegate bool QueryActivityTimeHandle(DateTime timeBegin, DateTime timeEnd, int elementsCount, out float[] times);
		/// <summary>
		/// Supplies the samples Paint_Diagram plots. Outside design mode it is raised on the
		/// background render thread, once per hour cell, 24 times per render.
		/// </summary>
		public event QueryActivityTimeHandle QueryActivityTime;
		internal bool OnQueryActivityTime(DateTime timeBegin, DateTime timeEnd, int elementsCount, out float[] times)
		{
			// times stays null when nothing is subscribed, and Paint_Diagram then draws every
			// sample as 0.
			times = null;
			if(QueryActivityTime == null)
				return false;

			// With several subscribers, a multicast delegate yields the last handler's return
			// value and out array.
			return QueryActivityTime(timeBegin, timeEnd, elementsCount, out times);
		} //  OnQueryActivityTime

		#endregion

		#region Query Top Applications

		/// <summary>
		/// For read all ActiveWindows records between 'dateTimeBegin' and 'dateTimeEnd', and elaborate names and activity time.
		/// </summary>
		/// <param name="timeBegin">Init time for selecting records.</param>
		/// <param name="timeEnd">Latest time for selecting records.</param>
		/// <param name="names">Names of applications.</param>
		/// <param name="times">Count of activity time for application.</param>
		/// <returns>Result of operation.</returns>
		public delegate bool QueryApplicationsHandle(DateTime timeBegin, DateTime timeEnd, out String[] names, out float[] times);
		public event QueryApplicationsHandle QueryApplications;
		/// <summary>
		/// Returns false with both arrays null when nothing is subscribed; otherwise returns the
		/// handler's result.
		/// </summary>
		internal bool OnQueryApplications(DateTime timeBegin, DateTime timeEnd, out String[] names, out float[] times)
		{
			names = null;
			times = null;

			if(QueryApplications == null)
				return false;

			return QueryApplications(timeBegin, timeEnd, out names, out times);
		} //  OnQueryApplications

		#endregion

		#region Query application time

		/// <summary>
		/// For read one all ApplicationTime records between 'dateTimeBegin' and 'dateTimeEnd'.
		/// </summary>
		/// <param name="timeBegin">Init time for selecting records.</param>
		/// <param name="timeEnd">Latest time for selecting records.</param>
		/// <param name="name">Application name.</param>
		/// <param name="time">Selected time.</param>
		/// <returns></returns>
		public delegate bool QueryApplicationTimeHandle(DateTime timeBegin, DateTime timeEnd, string name, out float time);
		public event QueryApplicationTimeHandle QueryApplicationTime;
		internal bool OnQueryApplicationTime(DateTime timeBegin, DateTime timeEnd, string name, out float time)
		{
			// The time stays 0 and the result is false when nothing is subscribed.
			time = 0.0f;

			if(QueryApplicationTime == null)
				return false;

			return QueryApplicationTime(timeBegin, timeEnd, name, out time);
		} //  OnQueryApplicationTime

		#endregion

		#region Query application color

		/// <summary>
		/// For read a application color.
		/// </summary>
		/// <param name="name">Application name.</param>
		/// <param name="color">Selected color.</param>
		/// <returns></returns>
		public delegate bool QueryApplicationColorHandle(string name, out Color color);
		public event QueryApplicationColorHandle QueryApplicationColor;
		internal bool OnQueryApplicationColor(string name, out Color color)
		{
			// DarkBlue is the color left in place when no handler is subscribed.
			color = Color.DarkBlue;

			if(QueryApplicationColor == null)
				return false;

			return QueryApplicationColor(name, out color);
		} //  OnQueryApplicationColor

		#endregion

		/// <summary>
		/// Pre-calculation and draw.
		/// If you change any parameters, you must to call this method.
		/// </summary>
		public void UpdateDiagram()
		{
			// Shows the loading message on the next paint and starts PreRender on a thread-pool
			// thread; PreRender ends by refreshing the control, so callers need not.
			isChanged = true;
			IAsyncResult ar;
			RefreshHandle mi = new RefreshHandle(PreRender);
			ar = mi.BeginInvoke(null, null);
		} //  UpdateDiagram
        
		/// <summary>
		/// Parameterless delegate used both to run PreRender asynchronously and to marshal Refresh
		/// back to the UI thread.
		/// </summary>
		private delegate void RefreshHandle();

		/// <summary>
		/// Constructor.
		/// </summary>
		public WorkDayDiagram()
		{
			InitializeComponent();

			// These styles make control to repaint correctly
			// and eliminate flicker
			//
			SetStyle(ControlStyles.UserMouse | ControlStyles.Opaque, true);
			// Opaque skips background erasing, and DoubleBuffer with AllPaintingInWmPaint draws
			// everything in OnPaint into a back buffer, so Render has to fill every band itself.
			SetStyle(ControlStyles.DoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
					components.Dispose();

				// The bitmap is released only on explicit disposal and then cleared, so a later
				// PreRender would create a new one.
				if(pre != null)
					pre.Dispose();
				pre = null;
			}
			base.Dispose(disposing);
		} //  Dispose

		#endregion

		#endregion

		#endregion
	}
}
