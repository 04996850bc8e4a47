/*
 * Renders a scrollable day, week or month calendar into an off-screen bitmap and copies it to the
 * window, and turns mouse presses, drags and context-menu choices into changes on calendar tasks.
 * UpdateCalendar runs CalcCalendar to fix the shown range (tinicio to tfinal), which reloads
 * caledata from the static Calendar.cd lists, expanding recurring tasks per day. DirectPaint then
 * calls OffScreenDC, which draws the grid and events into calPanelDC, and Repaint blits that
 * bitmap shifted by offset. Drawing refills isc and the column and row edge arrays, which the
 * mouse handlers then use for hit tests, so a paint has to run before a hit test can see the
 * current layout. A drag is tracked in edit and Selected and written back to the task on mouse up.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.Globalization;

namespace Torbetra.Windows.Forms
{
	internal partial class PanelCalendar : Control
	{
		/// <summary>
		/// Owning calendar. The context-menu handlers read its CalendarData and call UpdateCalendar
		/// and NotifyEvent on it, so it must be set before the menu is used.
		/// </summary>
		public Calendar Calendar = null;
		/// <summary>
		/// Optional. Only the month-view double-click writes to it, to keep its Date in step with
		/// this panel.
		/// </summary>
		public ModernCalendar ModernCalendar = null;

		/// <summary>
		/// The order matters: pen and brush are created before anything can draw, because every
		/// drawing routine reuses and recolours these two shared objects.
		/// </summary>
		internal PanelCalendar()
		{
			pen = new Pen(Color.Empty);
			brush = new SolidBrush(Color.Empty);
			InitializeComponent();
			ContextMenu();
			// The control paints from its own bitmap, so framework double buffering and background
			// erasing are off, and resize repainting is left to the SizeChanged handler.
			SetStyle(ControlStyles.DoubleBuffer, false);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserMouse, true);
			SetStyle(ControlStyles.ResizeRedraw, false);
			SetStyle(ControlStyles.Opaque, true);
			caledata = new List<EventTask>();
			isc = new List<dsa>();
			Selected = null;
			Diasvisibles = 7;
			FirstDay = 1;
			amLabel = DateTimeFormatInfo.CurrentInfo.AMDesignator;
            pmLabel = DateTimeFormatInfo.CurrentInfo.PMDesignator;
            // A DateTimeFormatInfo built with the parameterless constructor is
            // culture-independent, so weekStart starts at Sunday (0) rather than at the current
            // culture's first day. StartWeek can change it.
            DateTimeFormatInfo dtf = new DateTimeFormatInfo();
			weekStart = (uint)dtf.FirstDayOfWeek;
			style = CalendarStyle.Week;
			mesActual = DateTime.Now;
			// Embedded images for the selection frame and the link icon, loaded by resource name
			// through StreamToBitmap.
			ico1 = StreamToBitmap("0008438.png");
			ico2 = StreamToBitmap("0008439.png");
			ico11 = StreamToBitmap("0008437.png");
			ico43 = StreamToBitmap("0008438_2.png");
			ico30 = StreamToBitmap("0008472.png");
			ico5 = StreamToBitmap("0008394.png");
			ico20 = StreamToBitmap("0008437_2.png");
			ico4 = StreamToBitmap("0008329.png");
			// Type icons that GetIconFromType picks per event, plus the marker drawn for Important
			// tasks.
			img1 = CyviRix.Properties.Resources.Task16;
			img2 = CyviRix.Properties.Resources.TaskExecuted16;
			img3 = CyviRix.Properties.Resources.Note16;
			img4 = CyviRix.Properties.Resources.Important16;
			img5 = CyviRix.Properties.Resources.ContractView16;
		}
		
		/// <summary>
		/// Subscribes the size, paint and mouse handlers. The constructor calls it before building
		/// the menu.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.Name = "calPanel";
			SizeChanged += new EventHandler(PanelCalendar_SizeChanged);
			MouseUp += new System.Windows.Forms.MouseEventHandler(this.PanelCalendar_MouseUp);
			Paint += new PaintEventHandler(PanelCalendar_Paint);
			MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanelCalendar_MouseMove);
			MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanelCalendar_MouseDown);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Each item's Name serves as the lookup key for calContextMenu_Click, and several items
		/// share a key. Each handler acts on the Selected event or on the cursor position.
		/// </summary>
		void ContextMenu()
		{
			ContextMenuStrip = new ContextMenuStrip();
			// Enabled and checked states are recomputed on every opening, so they follow the
			// current selection.
			ContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.calContextMenu_Click);

			ToolStripMenuItem t;

			t = new ToolStripMenuItem("Asunto", CyviRix.Properties.Resources.Task16, new EventHandler(this.cal_al));
			t.Name = "新建";
			ContextMenuStrip.Items.Add(t);

			t = new ToolStripMenuItem("Nota", CyviRix.Properties.Resources.Note16, new EventHandler(this.cal_an));
			t.Name = "新建";
			ContextMenuStrip.Items.Add(t);

			ContextMenuStrip.Items.Add(new ToolStripSeparator());

			t = new ToolStripMenuItem("Propiedades...", CyviRix.Properties.Resources.Property16, new EventHandler(this.cal_ag));
			t.Name = "属性";
			ContextMenuStrip.Items.Add(t);

			ContextMenuStrip.Items.Add(new ToolStripSeparator());

			t = new ToolStripMenuItem("Importante", CyviRix.Properties.Resources.Important16, new EventHandler(this.cal_ak));
			t.Name = "画板";
			ContextMenuStrip.Items.Add(t);

			ContextMenuStrip.Items.Add(new ToolStripSeparator());

			t = new ToolStripMenuItem("Color de fondo...", CyviRix.Properties.Resources.ColorFill16, new EventHandler(this.cal_am));
			t.Name = "画板";
			ContextMenuStrip.Items.Add(t);

			ContextMenuStrip.Items.Add(new ToolStripSeparator());

			t = new ToolStripMenuItem("Ejecutado", CyviRix.Properties.Resources.Check16, new EventHandler(this.cal_aw));
			t.Name = "图层0";
			ContextMenuStrip.Items.Add(t);

			ContextMenuStrip.Items.Add(new ToolStripSeparator());

			t = new ToolStripMenuItem("Eliminar", CyviRix.Properties.Resources.Wrong16, new EventHandler(this.cal_ax));
			t.Name = "图层0";
			ContextMenuStrip.Items.Add(t);

		}

		/// <summary>
		/// With no selected event, the key-named items are disabled and the check is cleared before
		/// returning. Otherwise they are enabled and the check mirrors the selected task's
		/// Important flag.
		/// </summary>
		void calContextMenu_Click(object sender, CancelEventArgs e)
		{
			if (Selected == null)
			{
				((ToolStripMenuItem)ContextMenuStrip.Items["画板"]).Checked = false;
				ContextMenuStrip.Items["图层0"].Enabled = false;
				ContextMenuStrip.Items["属性"].Enabled = false;
				ContextMenuStrip.Items["画板"].Enabled = false;
				ContextMenuStrip.Items["画板"].Enabled = false;
				ContextMenuStrip.Items["新建"].Enabled = false;
				return;
			}
			
			ContextMenuStrip.Items["图层0"].Enabled = true;
			ContextMenuStrip.Items["属性"].Enabled = true;
			ContextMenuStrip.Items["画板"].Enabled = true;
			ContextMenuStrip.Items["画板"].Enabled = true;
			ContextMenuStrip.Items["新建"].Enabled = true;
						
			((ToolStripMenuItem)ContextMenuStrip.Items["画板"]).Checked = Selected.calTask.Important;
		}

		/// <summary>
		/// Creates a Task at the right-click point. It does nothing when the owner has no data set,
		/// because the result is always added to the first one.
		/// </summary>
		void cal_al(object sender, EventArgs e)
		{
			if (Calendar.CalendarData.Count == 0)
				return;
				
			CalendarTask ct = new CalendarTask();
			// Cursor.Position is in screen coordinates. PointToClient brings it into the control,
			// and offset is added because Projections2TimeDate works on the scrolled surface that
			// covers the whole day.
			Point p = PointToClient(Cursor.Position);
			ct.DateStart = Projections2TimeDate(p.X, p.Y + offset);
			// Outside the day grid the start is DateTime.MinValue, and the three-hour end is
			// counted from there.
			ct.DateEnd = ct.DateStart.AddHours(3);
			ct.Type = CalendarTask.CalendarTaskType.Task;
			ct.Title = "";
			
			NoteAddForm c = new NoteAddForm();
			c.Calendar = Calendar;
			c.Task = ct;

			if (c.ShowDialog() != DialogResult.OK)
				return;

			// The task is added only after the dialog returns OK, so a cancelled dialog leaves the
			// data untouched.
			Calendar.CalendarData[0].DataList.Add(ct);
			Calendar.UpdateCalendar();
			Calendar.NotifyEvent();
		}

		/// <summary>
		/// Toggles Important on the selected task and updates the menu check at once, then has the
		/// owner redraw and notify.
		/// </summary>
		void cal_ak(object sender, EventArgs e)
		{
			if (Selected != null)
			{
				Selected.calTask.Important = !Selected.calTask.Important;
				((ToolStripMenuItem)ContextMenuStrip.Items["画板"]).Checked = Selected.calTask.Important;
				Calendar.UpdateCalendar();
				Calendar.NotifyEvent();
			}

		}

		/// <summary>
		/// Same flow as cal_al, but the new task is typed as a Note.
		/// </summary>
		void cal_an(object sender, EventArgs e)
		{
	
			if (Calendar.CalendarData.Count == 0)
				return;
				
			CalendarTask ct = new CalendarTask();
			Point p = PointToClient(Cursor.Position);
			ct.DateStart = Projections2TimeDate(p.X, p.Y + offset);
			ct.DateEnd = ct.DateStart.AddHours(3);
			ct.Type = CalendarTask.CalendarTaskType.Note;
			ct.Title = "";
			
			NoteAddForm c = new NoteAddForm();
			c.Calendar = Calendar;
			c.Task = ct;

			if (c.ShowDialog() != DialogResult.OK)
				return;

			Calendar.CalendarData[0].DataList.Add(ct);
			Calendar.UpdateCalendar();
			Calendar.NotifyEvent();

		}

		/// <summary>
		/// Opens the edit dialog on the selected task object itself. OK refreshes the owner. On
		/// cancel, IsNew undoes a creation and GoLink is honoured.
		/// </summary>
		void EditCalendarTask(bool IsNew)
		{
			if (Selected == null)
				return;

			CalendarTask ct = Selected.calTask;
			NoteAddForm c = new NoteAddForm();
			c.Calendar = Calendar;
			c.Task = ct;

			if (c.ShowDialog() != DialogResult.OK)
			{
				// IsNew is passed for tasks created by dragging, which NuevaTarea has already
				// added to their data set. Cancelling removes the task again, so the aborted
				// creation leaves nothing behind.
				if (IsNew)
					if (Selected != null)
					{
						Selected.calData.DataList.Remove(Selected.calTask);
						Calendar.UpdateCalendar();
						Calendar.NotifyEvent();
					}
				// Even after a cancel, the dialog's GoLink flag passes the task to
				// Calendar.SetAddon.
				if (c.GoLink)
					Calendar.SetAddon(ct);

				return;
			}

			Calendar.UpdateCalendar();
			Calendar.NotifyEvent();
		}


		void cal_ag(object sender, EventArgs e)
		{
			EditCalendarTask(false);
		}

		/// <summary>
		/// The colour dialog starts from the task's current colour. The task changes only when the
		/// dialog returns OK.
		/// </summary>
		void cal_am(object sender, EventArgs e)
		{
			if (Selected != null)
			{
				ColorDialog d = new ColorDialog();
				d.Color = Selected.calTask.Color;
				DialogResult res = d.ShowDialog();
				if (res == DialogResult.OK)
				{
					Selected.calTask.Color = d.Color;
					Calendar.UpdateCalendar();
					Calendar.NotifyEvent();
				}
			}

		}

		/// <summary>
		/// Only sets Executed to true. This menu item never clears it.
		/// </summary>
		void cal_aw(object sender, EventArgs e)
		{
			if (Selected != null)
			{
				Selected.calTask.Executed = true;
				Calendar.UpdateCalendar();
				Calendar.NotifyEvent();
			}

		}

		/// <summary>
		/// Deletion goes through the owner's DeleteTask and not through the data list directly.
		/// </summary>
		void cal_ax(object sender, EventArgs e)
		{
			if (Selected != null)
			{
				Calendar.DeleteTask(Selected.calTask);
				Calendar.UpdateCalendar();
				Calendar.NotifyEvent();
			}

		}


		/// <summary>
		/// The container stored here is told the new client width on every resize.
		/// </summary>
		public void SetParent(CalendarContainer ct)
		{
			container = ct;
		}

		/// <summary>
		/// Returns a Graphics on calPanelDC, which the caller must dispose. There are two modes:
		/// restoring a drag snapshot, or a full redraw that may also take the snapshot.
		/// </summary>
		Graphics OffScreenDC()
		{
			if (draw && calPanelOldDC != null)
			{
				if (calPanelDC != null)
					calPanelDC.Dispose();

				// Drag mode: copy the snapshot taken on the drag's first frame instead of
				// redrawing the grid and the other events. DirectPaint then draws only the moving
				// selected event over it.
				calPanelDC = (Bitmap)calPanelOldDC.Clone(new Rectangle(0, 0, calPanelOldDC.Width, calPanelOldDC.Height), calPanelOldDC.PixelFormat);
				return Graphics.FromImage(calPanelDC);
			}
			else
			{
				// The bitmap is reallocated only when it is missing or when the client width or
				// virtual height has changed. Its height covers all 24 hours, not just the visible
				// part.
				if (calPanelDC == null || calPanelDC.Height != Height_VirtualCalendar || calPanelDC.Width != ClientRectangle.Width)
				{
					if (calPanelDC != null)
						calPanelDC.Dispose();
					calPanelDC = new Bitmap(ClientRectangle.Width, Height_VirtualCalendar);
				}
				Graphics g = Graphics.FromImage(calPanelDC);
				g.Clear(Color.White);
				if (Style == CalendarStyle.Month)
					DrawMCal(g);
				else
					DrawWeekCalendar(g);

				// First frame of a drag. DrawDay skips Selected, so this copy holds everything
				// except the dragged event and can be reused on later frames.
				if (draw)
				{
					calPanelOldDC = (Bitmap)calPanelDC.Clone(new Rectangle(0, 0, calPanelDC.Width, calPanelDC.Height), calPanelDC.PixelFormat);
				}

				return g;
			}
		}

		/// <summary>
		/// Full paint cycle: build the frame, overlay the selected event, then copy to screen. A
		/// zero-sized client is skipped, because a zero-width bitmap cannot be created.
		/// </summary>
		void DirectPaint()
		{
			Graphics g;
			if (ClientRectangle.Width < 1 || ClientRectangle.Height < 1)
				return;
				
			g = OffScreenDC();

			// Selected is drawn last so it sits above overlapping events. Month view has no
			// separate drawing for the selected event.
			if (Style != CalendarStyle.Month)
			{
				if (Selected != null)
				{
					DrawEvent(g, Selected);
				}
			}
			g.Dispose();

			Repaint();
		}

		void Repaint()
		{
			// A missing or stale bitmap is routed through DirectPaint, which reallocates it and
			// calls back here. A zero-size client returns early there, which ends the cycle.
			if (calPanelDC == null || calPanelDC.Height != Height_VirtualCalendar || calPanelDC.Width != ClientRectangle.Width)
			{
				DirectPaint();
				return;
			}
			
			if (ClientRectangle.Width < 1 || ClientRectangle.Height < 1)
				return;

			
			IntPtr dc;
			dc = new IntPtr();
			dc = Handle;
			Graphics g = Graphics.FromHwnd(dc);
			
			// The bitmap spans the whole day, so drawing it at -offset scrolls it. Virtual y equal
			// to offset lands at the control's top edge.
			g.DrawImage(calPanelDC, 0, -offset);
			
			g.Dispose();
		}

		void PanelCalendar_Paint(object sender, PaintEventArgs e)
		{
			// Relies on calPanelDC already existing. SizeChanged creates it through DirectPaint.
			e.Graphics.DrawImage(calPanelDC, 0, -offset);
		}

		void PanelCalendar_SizeChanged(object sender, EventArgs e)
		{
			// Redraws at the new size first, then reports the width to the container, if one was
			// set.
			DirectPaint();
			if (container != null)
				container.AreaResized(ClientRectangle.Width);
		}

		/// <summary>
		/// Sets the layout rectangle to the most whole lines that fit strictly inside height, with
		/// at least one line. With a 13 px font and height 50, th goes 13, 26, 39 and stops because
		/// 52 is not below 50, so three lines show.
		/// </summary>
		void DrawText(Graphics g, Font font1, SolidBrush brush, string text, int x, int y, int width, int height)
		{
			int th = font1.Height;
			for (; th + font1.Height < height; th += font1.Height);
			
			RectangleF rr = new RectangleF(x, y, width, th);

			g.DrawString(text, font1, brush, rr);
		}
		
		Color CalArgb(Color color)
		{
			// Keeps the RGB and uses OpacityVal as alpha. With transparency never set, that value
			// is 0, which gives fully transparent colours.
			return Color.FromArgb(OpacityVal, color.R, color.G, color.B);
		}

		/// <summary>
		/// Fills an event shape whose bottom y is alto (not a height), ancho wide. Selected data
		/// sets get a horizontal gradient with rounded ends; others get a flat fill.
		/// </summary>
		void DrawEventFilled(Graphics g, EventTask et, int x1, int y1, int ancho, int alto)
		{
			int r = et.calTask.ColorBgSelectedLeft.R;
			int gg = et.calTask.ColorBgSelectedLeft.G;
			int b = et.calTask.ColorBgSelectedLeft.B;
			// Per-channel change from the left colour to the right one. A negative change is
			// clamped to 0, so a channel that falls keeps its left value across the whole width.
			int r2 = et.calTask.ColorBgSelectedRight.R - r;
			if (r2 < 0)
				r2 = 0;
			int g2 = et.calTask.ColorBgSelectedRight.G - gg;
			if (g2 < 0)
				g2 = 0;
			int b2 = et.calTask.ColorBgSelectedRight.B - b;
			if (b2 < 0)
				b2 = 0;
			// Translucent only while a drag snapshot exists; otherwise fully opaque.
			int op = 255;
			if (calPanelOldDC != null)
				op = OpacityVal;
			else
				op = 255;

			if (et.calData.Selected)
			{
				// When the span from y1 to alto exceeds 30 px, y1 is moved 14 px down, and the
				// middle loop below uses that moved value too.
				if ((alto - y1 + 1) > 30)
				{
					int i = 0;
					
					y1 += 14;
					
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
				
					g.DrawLine(pen, x1 + i, y1, x1 + i, alto - 6);
					i++;
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					g.DrawLine(pen, x1 + i, y1, x1 + i, alto - 4);
					i++;
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					g.DrawLine(pen, x1 + i, y1, x1 + i, alto - 3);
					i++;
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					g.DrawLine(pen, x1 + i, y1, x1 + i, alto - 2);
					i++;
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					g.DrawLine(pen, x1 + i, y1, x1 + i, alto - 2);

					// Jump to the last five columns to round the right end in the same stepped
					// way.
					i = ancho - 5;

					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					g.DrawLine(pen, x1 + i, y1, x1 + i, alto - 2);
					i++;
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					g.DrawLine(pen, x1 + i, y1, x1 + i, alto - 2);
					i++;
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					g.DrawLine(pen, x1 + i, y1, x1 + i, alto - 3);
					i++;
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					g.DrawLine(pen, x1 + i, y1, x1 + i, alto - 4);
					i++;
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					g.DrawLine(pen, x1 + i, y1, x1 + i, alto - 6);
				}
				else
				{
					int i = 0;
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					
					g.DrawLine(pen, x1 + i, y1 + 5, x1 + i, alto - 6);
					i++;
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					g.DrawLine(pen, x1 + i, y1 + 3, x1 + i, alto - 4);
					i++;
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					g.DrawLine(pen, x1 + i, y1 + 2, x1 + i, alto - 3);
					i++;
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					g.DrawLine(pen, x1 + i, y1 + 1, x1 + i, alto - 2);
					i++;
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					g.DrawLine(pen, x1 + i, y1 + 1, x1 + i, alto - 2);

					i = ancho - 5;
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					g.DrawLine(pen, x1 + i, y1 + 1, x1 + i, alto - 2);
					i++;
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					g.DrawLine(pen, x1 + i, y1 + 1, x1 + i, alto - 2);
					i++;
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					g.DrawLine(pen, x1 + i, y1 + 2, x1 + i, alto - 3);
					i++;
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					g.DrawLine(pen, x1 + i, y1 + 3, x1 + i, alto - 4);
					i++;
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					g.DrawLine(pen, x1 + i, y1 + 5, x1 + i, alto - 6);
				}

				// Middle columns carry the gradient, with left + i*change/ancho per channel. For
				// ancho 100, left red 100 and right red 200, column 50 gets 100 + 50*100/100 =
				// 150.
				for (int i = 5; i < (ancho -5); i++)
				{
					pen.Color = Color.FromArgb(op, r + (i * r2) / ancho, gg + (i * g2) / ancho, b + (i * b2) / ancho);
					g.DrawLine(pen, x1 + i, y1, x1 + i, alto - 1);
				}
			}
			else
			{
				
				// Unselected data sets use one OpacityVal-tinted colour. Shortened edge columns
				// cut the corners, and a rectangle fills the middle.
				pen.Color = CalArgb(et.calTask.ColorBgUnselected);
				brush.Color = CalArgb(et.calTask.ColorBgUnselected);

				int i = 0;

				g.DrawLine(pen, x1 + i, y1 + 5, x1 + i, alto - 6);
				i++;
				g.DrawLine(pen, x1 + i, y1 + 3, x1 + i, alto - 4);
				i++;
				g.DrawLine(pen, x1 + i, y1 + 2, x1 + i, alto - 3);
				i++;
				g.DrawLine(pen, x1 + i, y1 + 1, x1 + i, alto - 2);
				i++;
				g.DrawLine(pen, x1 + i, y1 + 1, x1 + i, alto - 2);

				i = ancho - 5;

				g.DrawLine(pen, x1 + i, y1 + 1, x1 + i, alto - 2);
				i++;
				g.DrawLine(pen, x1 + i, y1 + 1, x1 + i, alto - 2);
				i++;
				g.DrawLine(pen, x1 + i, y1 + 2, x1 + i, alto - 3);
				i++;
				g.DrawLine(pen, x1 + i, y1 + 3, x1 + i, alto - 4);
				i++;
				g.DrawLine(pen, x1 + i, y1 + 5, x1 + i, alto - 6);

				g.FillRectangle(brush, x1 + 5, y1, ancho - 10, alto - y1);
			}
		}
		
		/// <summary>
		/// Maps a time of day linearly onto the virtual height. With height 960, 6:30 gives
		/// 6.5*960/24 = 260. Minutes above 60 are allowed, so 10:75 gives the position of 11:15.
		/// </summary>
		int GetVirtualCalendarPosFromHour(double hour, double minute)
		{
			double v = hour + (minute / 60);
			return (int)((Height_VirtualCalendar * v) / 24.0);
		}

		/// <summary>
		/// An explicit CalendarTaskIcon takes precedence, and every listed icon kind draws ico4.
		/// Otherwise the task type decides, with executed tasks getting their own image. A type not
		/// listed gets null, and callers then draw no icon.
		/// </summary>
		Image GetIconFromType(EventTask et)
		{
			Image img = null;

			if (et.calTask.CalendarTaskIcon != CalendarTaskIcon.None)
			{
				switch (et.calTask.CalendarTaskIcon)
				{
					case CalendarTaskIcon.Action:
						img = ico4;
						break;
					case CalendarTaskIcon.Info:
						img = ico4;
						break;
					case CalendarTaskIcon.Meet:
						img = ico4;
						break;
					case CalendarTaskIcon.Question:
						img = ico4;
						break;
					case CalendarTaskIcon.Warning:
						img = ico4;
						break;
				}
			}
			else
				switch (et.calTask.Type)
				{
					case CalendarTask.CalendarTaskType.Task:

						if (et.calTask.Executed)
						{
							img = img2;
						}
						else
						{
							img = img1;
						}

						break;
					case CalendarTask.CalendarTaskType.Note:
						img = img3;
						break;
                    case CalendarTask.CalendarTaskType.ContractView:
                        img = img5;
                        break;
				}
			return img;
		}

		/// <summary>
		/// Draws one single-day segment of an event in week or day view and records its hit area.
		/// drawBegin false marks a continuation from the previous day; drawEnd allows the end-time
		/// label.
		/// </summary>
		void DrawEvent(Graphics g, EventTask et, DateTime start, DateTime end, bool drawBegin, bool drawEnd)
		{
			// Segments fully outside tinicio to tfinal are skipped and leave no hit area.
			if (end < tinicio)
				return;
			if (start >= tfinal)
				return;
				
			int start_pos = GetVirtualCalendarPosFromHour(start.Hour, start.Minute);
			int end_pos = GetVirtualCalendarPosFromHour(end.Hour, end.Minute);
			if (start_pos == 0 && end_pos == 0)
				return;
			// Enforces a minimum height of half an hour. With height 960, a 10-minute event at
			// 9:00 spans 6.7 px, which is under 20 px, so the end is recomputed from 9:30.
			if ((end_pos - start_pos) < (GetVirtualCalendarPosFromHour(0.0, 30)))
				end_pos = GetVirtualCalendarPosFromHour(start.Hour, start.Minute + 30);

			if (end_pos < start_pos)
				end_pos = (start_pos + GetVirtualCalendarPosFromHour(0.0, 30) + 1);

			// Continuation segments start 15 px higher. Every segment is then lengthened by 7 px
			// at the bottom.
			if (!drawBegin)
				start_pos = start_pos - 15;
			end_pos += 7;

			// The column index comes from matching the weekday while walking forward from tinicio.
			int day = 0;
			while (tinicio.AddDays(day).DayOfWeek != start.DayOfWeek)
				day++;

			// The hit rectangle is stored in virtual coordinates. Entries follow draw order, so
			// the reverse scans in the mouse handlers find the topmost event first.
			dsa t = new dsa();
			t.day = day;
			t.y = start_pos;
			t.y2 = end_pos;
			t.et = et;

			isc.Add(t);

			// The image frame around the selection is drawn only outside a drag, and only for the
			// Selected event whose data set is selected. The side images are stretched to fill the
			// height between the corner images.
			if (calPanelOldDC == null && et.calData.Selected && et == Selected)
			{
				ImageAttributes imgA = new ImageAttributes();
				imgA.SetWrapMode(System.Drawing.Drawing2D.WrapMode.Tile);

				Rectangle r = new Rectangle(posxdias[day] - 5, start_pos + 5, ico1.Width, ico1.Height);
				g.DrawImage(ico1, r, 0, 0, ico1.Width, ico1.Height, GraphicsUnit.Pixel, imgA);
				r = new Rectangle(posxdias[day + 1] + 1, start_pos + 5, ico2.Width, ico2.Height);
				g.DrawImage(ico2, r, 0, 0, ico2.Width, ico2.Height, GraphicsUnit.Pixel, imgA);
				r = new Rectangle(posxdias[day] - 5, end_pos - 6, ico30.Width, ico30.Height);
				g.DrawImage(ico30, r, 0, 0, ico30.Width, ico30.Height, GraphicsUnit.Pixel, imgA);
				r = new Rectangle(posxdias[day + 1] - 9, end_pos - 6, ico20.Width, ico20.Height);
				g.DrawImage(ico20, r, 0, 0, ico20.Width, ico20.Height, GraphicsUnit.Pixel, imgA);
				r = new Rectangle(posxdias[day] - 5, start_pos + 5 + ico1.Height, ico11.Width, end_pos - 6 - (start_pos + 5 + ico1.Height));
				g.DrawImage(ico11, r, 0, 0, ico11.Width, ico11.Height, GraphicsUnit.Pixel, imgA);
				r = new Rectangle(posxdias[day + 1] + 1, start_pos + 5 + ico1.Height, ico43.Width, end_pos - 6 - (start_pos + 5 + ico1.Height));
				g.DrawImage(ico43, r, 0, 0, ico43.Width, ico43.Height, GraphicsUnit.Pixel, imgA);
				r = new Rectangle(posxdias[day] - 5 + ico30.Width, end_pos, posxdias[day+1]-9-(posxdias[day]-5+ico30.Width), ico5.Height);
				g.DrawImage(ico5, r, 0, 0, ico5.Width, ico5.Height, System.Drawing.GraphicsUnit.Pixel, imgA);
				imgA.Dispose();
			}

			int op = 255;
			if (calPanelOldDC != null)
				op = OpacityVal;
			else
				op = 255;

			// The border colour's alpha follows the same drag rule as the fill, although the
			// rounded body below takes only the two gradient colours.
			Color c = et.calTask.ColorBorder;
			c = Color.FromArgb(op, c.R, c.G, c.B);

			pen.Color = c;
			
			// Day view leaves a 3 px gap before the next column edge; week view leaves 1 px.
			if (Style == CalendarStyle.Day)
			{
				Torbetra.Drawing.Primitives.DrawRectRound(g, new Rectangle(posxdias[day], start_pos, posxdias[day + 1] - posxdias[day] - 3, end_pos - start_pos), 3, et.calTask.ColorBgSelectedLeft, et.calTask.ColorBgSelectedRight);
			}
			else
			{
				Torbetra.Drawing.Primitives.DrawRectRound(g, new Rectangle(posxdias[day], start_pos, posxdias[day + 1] - posxdias[day] - 1, end_pos - start_pos), 3, et.calTask.ColorBgSelectedLeft, et.calTask.ColorBgSelectedRight);
			}

			brush.Color = c;
			StringFormat drawFormat = new StringFormat();

			Font SmallFont = new Font(Const.RF.slogan(""), 8, FontStyle.Regular);

			brush.Color = et.calTask.ColorText;

			// Segments taller than 30 px get a header with type and Important icons, the start
			// time and title, and a rule line, with the summary below. Shorter ones show only the
			// summary.
			if ((end_pos - start_pos - 1) > 30)
			{
				//BigEvent
				Image img_1 = GetIconFromType(et);
				int x = posxdias[day] + 5;
				if (img_1 != null)
				{
					g.DrawImage(img_1, x, start_pos, img_1.Width, img_1.Height);
					x += img_1.Width;
				}

				if (et.calTask.Important)
				{
					Image img2 = img4;
					g.DrawImage(img2, x, start_pos, img2.Width, img2.Height);
					x += img2.Width;
				}

				RectangleF rr = new RectangleF(x, start_pos, posxdias[day + 1] - 11 - x, SmallFont.Height);
				g.DrawString(GetHour(et.Start) + (String.IsNullOrEmpty(et.calTask.Title) ? "" : " " + et.calTask.Title), SmallFont, brush, rr, drawFormat);
				using (Pen red = new Pen(et.calTask.ColorText))
				{
					g.DrawLine(red, posxdias[day] + 7, start_pos + SmallFont.Height + 3, posxdias[day + 1] - 11, start_pos + SmallFont.Height + 3);
				}

				if (et == Selected && edit != null)
				{
					// The end time is shown only on the segment that carries the event's end,
					// while an edit is in progress, and for movable tasks.
					if (drawEnd)
						if (!Selected.calTask.DisabledMove)
						{
							drawFormat.Alignment = StringAlignment.Far;
							g.DrawString(GetHour(et.End), SmallFont, brush, posxdias[day] + 5, end_pos - (SmallFont.Height + 3));
						}
				}

				DrawText(g, SmallFont, brush, et.calTask.Summary, posxdias[day] + 5, start_pos + 17, posxdias[day + 1] - posxdias[day] - 8, (end_pos - start_pos) - 16);

			}
			else
			{
				brush.Color = et.calTask.ColorText;

				DrawText(g, SmallFont, brush, et.calTask.Summary, posxdias[day] + 5, start_pos + 2, posxdias[day + 1] - posxdias[day] - 8, (end_pos - start_pos) - 1);
				
				if (et == Selected && edit != null)
					if (edit.type == 1)
						if (drawEnd)
							if (!Selected.calTask.DisabledMove)
							{
								drawFormat.Alignment = StringAlignment.Far;
								g.DrawString(GetHour(et.End), SmallFont, brush, posxdias[day] + 5, end_pos - (SmallFont.Height + 3));
							}
			}

			// Linked tasks get ico4 in the bottom-right corner and the link name beside it, in the
			// text colour darkened by 10 per channel and clamped at 0. For example, (5, 120, 200)
			// becomes (0, 110, 190).
			if (!String.IsNullOrEmpty(et.calTask.LinkValue))
			{
				Color et_calTask_ColorText = et.calTask.ColorText;
				int colorRtext;
				if (et_calTask_ColorText.R - 10 < 0)
					colorRtext = 0;
				else
				{
					Color et_calTask_ColorText_ = et.calTask.ColorText;
					colorRtext = et_calTask_ColorText_.R - 10;
				}
				Color et_calTask_ColorText2 = et.calTask.ColorText;
				int colorGtext;
				if (et_calTask_ColorText2.G - 10 < 0)
					colorGtext = 0;
				else
				{
					Color et_calTask_ColorText_2 = et.calTask.ColorText;
					colorGtext = et_calTask_ColorText_2.G - 10;
				}
				Color et_calTask_ColorText3 = et.calTask.ColorText;
				int colorBtext;
				if (et_calTask_ColorText3.B - 10 < 0)
					colorBtext = 0;
				else
				{
					Color et_calTask_ColorText_3 = et.calTask.ColorText;
					colorBtext = et_calTask_ColorText_3.B - 10;
				}
				brush.Color = Color.FromArgb(et.calTask.ColorText.A, colorRtext, colorGtext, colorBtext);

				StringFormat drawFormatHover = new StringFormat();
				drawFormatHover.Alignment = StringAlignment.Far;

				int wdtIcao = 0, hdtIcao = 0;
				if (ico4 != null)
				{
					wdtIcao = ico4.Width;
					hdtIcao = ico4.Height;
				}

				// The icon row is as tall as the larger of the font and the icon. OnMouseMoveW and
				// OnMouseDownW rebuild this same geometry for hover and click, so any change here
				// has to be made there too.
				int alto_max = 0;
				if (SmallFont.Height > hdtIcao)
					alto_max = SmallFont.Height;
				else
					alto_max =hdtIcao;

				if (ico4 != null)
					g.DrawImage(ico4, posxdias[day + 1] - (3 + wdtIcao), end_pos - (alto_max + 2), wdtIcao, hdtIcao);

				if (!String.IsNullOrEmpty(et.calTask.LinkName))
				{
					RectangleF rr2 = new RectangleF(posxdias[day] + 5, end_pos - (alto_max + 2) + hdtIcao / 2 - SmallFont.Height / 2, posxdias[day + 1] - (3 + wdtIcao + posxdias[day] + 5), SmallFont.Height);
					g.DrawString(et.calTask.LinkName, SmallFont, brush, rr2, drawFormatHover);
				}
			}
			SmallFont.Dispose();
		}
		
		/// <summary>
		/// Splits an event into per-day segments, drawn from its last day back to its first.
		/// </summary>
		void DrawEvent(Graphics g, EventTask et)
		{
			
			DateTime end = et.End;

			// An end at exactly midnight is pulled back one second so it stays on the previous
			// day. For example, 22:00 to 00:00 becomes 22:00 to 23:59:59. A zero-length event at
			// midnight is given 30 minutes instead.
			if (end.Hour == 0 && end.Minute == 0)
			{
				end = (et.Start != end ? end.AddSeconds(-1) : end.AddMinutes(30));
			}
			// For Monday 22:00 to Wednesday 02:00, the loop draws Wednesday 00:00 to 02:00 with
			// the end label, then all of Tuesday, then Monday 22:00 to 23:59:59. Days are compared
			// by day-of-month number only.
			if (et.Start.Day != end.Day)
			{
				int nrDays = -1;
				DateTime e;
				e = new DateTime(end.Year, end.Month, end.Day, 0, 0, 0);
				DrawEvent(g, et, e, end, false, true);

				DateTime aux = end.AddDays(nrDays);
				while (aux.Day != et.Start.Day)
				{
					e = new DateTime(aux.Year, aux.Month, aux.Day, 0, 0, 0);
					DateTime n = new DateTime(aux.Year, aux.Month, aux.Day, 23, 59, 59);

					DrawEvent(g, et, e, n, false, false);
					nrDays--; aux = end.AddDays(nrDays);
				}
				e = new DateTime(et.Start.Year, et.Start.Month, et.Start.Day, 23, 59, 59);
				DrawEvent(g, et, et.Start, e, true, false);
			}
			else
			{
				// A single-day event shows its end label only while a drag is active.
				DrawEvent(g, et, et.Start, end, true, draw);
			}
		}

		/// <summary>
		/// Clears the hit list, then draws every loaded event except Selected. DirectPaint adds
		/// Selected last, and the drag snapshot must not contain it.
		/// </summary>
		void DrawDay(Graphics g)
		{
			isc.Clear();
			foreach (EventTask et in caledata)
			{
				if (Selected != et)
					DrawEvent(g, et);
			}
		}
		
		/// <summary>
		/// Horizontal grid lines start at x 38, past the label gutter. Even-numbered lines are
		/// darker.
		/// </summary>
		void DrawLittleLines(Graphics g)
		{
			//hour grid lines
			Color c2 = Color.FromArgb(255, 229, 229, 229);
			Color c1 = Color.FromArgb(255, 204, 204, 204);
			int pos;
			int n;
			int j = 96;
			// Quarter-hour lines are used only when each quarter gets at least 20 px. With height
			// 960, 960/96 = 10, so 48 half-hour lines are drawn 20 px apart, and the even ones
			// fall on full hours.
			if (Height_VirtualCalendar / j < 20)
				j = 48;
			for (n = 1; n < j; n++)
			{
				if ((n % 2) == 0)
					pen.Color = c1;
				else
					pen.Color = c2;
				{
					pos = Height_VirtualCalendar * n / j;
					g.DrawLine(pen, 38, pos, ClientRectangle.Width, pos);
				}
			}
			
			//hour labels
      StringFormat drawFormat = new StringFormat();
      drawFormat.Alignment = StringAlignment.Far;

      Font SmallFont = new Font(Const.RF.slogan(""), 8);
      brush.Color = Color.FromArgb(255, 0, 0, 0);
      
      // Hour labels 1 to 23 are right-aligned at x 38, just above each hour line, and formatted by
      // GetHour.
      for (n = 1; n <= 23; n++)
      {
        DateTime d = new DateTime(1, 1, 1, n, 0, 0);
        g.DrawString(GetHour(d), SmallFont, brush, 38, (Height_VirtualCalendar * n / 24) - SmallFont.Height, drawFormat);
      }
			SmallFont.Dispose();
		}

		/// <summary>
		/// Lays out the columns, shades the selected day, today and the off-hours, draws the grid,
		/// then the events. Column edges are kept in posxdias for drawing and hit tests.
		/// </summary>
		void DrawWeekCalendar(Graphics g)
		{
			int dias = Diasvisibles;
			if (Style == CalendarStyle.Day)
				dias = 1;

			pen.Color = Color.FromArgb(255, 204, 204, 204);

			g.DrawLine(pen, 40, 0, 40, Height_VirtualCalendar);
			// Column 0 starts after a 40 px gutter. For width 741 and 7 days, the edges are 40 +
			// 700*n/7: 140, 240, and on to 740.
			posxdias[0] = 40;
			posxdias[dias] = ClientRectangle.Width - 1;
			
			for (int n = 1; n < dias; n++)
			{
				posxdias[n] = ((posxdias[Diasvisibles] - 40) * n / Diasvisibles) + 40;
			}
			
			for (int n = 1; n <= dias; n++)
				g.DrawLine(pen, posxdias[n], 0, posxdias[n], Height_VirtualCalendar);

			Color c1 = Color.FromArgb(255, 247, 247, 247);
			Color c2 = Color.FromArgb(255, 236, 243, 252);

			// The selected date is shaded grey and today blue. Today's fill comes second, so it
			// wins when both fall on the same day.
			for (int n = 0; n < dias; n++)
			{
				brush.Color = c1;
				DateTime d1 = tinicio.AddDays(n);
				if (d1.ToString("d/M/yyyy") == mesActual.ToString("d/M/yyyy"))
					g.FillRectangle(brush, posxdias[n] + 1, 0, posxdias[n + 1] - posxdias[n] - 1, Height_VirtualCalendar);

				brush.Color = c2;
				DateTime d2 = tinicio.AddDays(n);
				if (d2.ToString("d/M/yyyy") == DateTime.Now.ToString("d/M/yyyy"))
					g.FillRectangle(brush, posxdias[n] + 1, 0, posxdias[n + 1] - posxdias[n] - 1, Height_VirtualCalendar);
			}

			DrawLittleLines(g);

			// Hours outside HourStart to HourEnd get a faint dark overlay above and below the
			// working band.
			brush.Color = Color.FromArgb(12, 0, 0, 0);
			g.FillRectangle(brush, 0, 0, ClientRectangle.Width, GetVirtualCalendarPosFromHour(calhourfrom,0.0));
			g.FillRectangle(brush, 0, GetVirtualCalendarPosFromHour(calhourto,0.0), ClientRectangle.Width, Height_VirtualCalendar - GetVirtualCalendarPosFromHour(calhourto, 0.0));

			DrawDay(g);
		}


		/// <summary>
		/// Writes one event line inside a month cell, with the start time first. Lines that would
		/// reach the cell's bottom 11 px are dropped.
		/// </summary>
		void DrawDayText(Graphics g, EventTask et, int col, int row, int line)
		{
			Font SmallFont = new Font(Const.RF.slogan(""), 8, FontStyle.Regular);

			brush.Color = et.calTask.ColorBorder;

			int y = posydias[row] + 5;

			int pos = y + (13 * line) + 11;
			if (pos < (posydias[row + 1] - 11))
			{

			DrawText(g, SmallFont, brush, GetHour(et.Start) + " " + (String.IsNullOrEmpty(et.calTask.Title) ? et.calTask.Title : et.calTask.Summary), posxdias[col] + 5, pos, posxdias[col + 1] - posxdias[col] - 5, 11);
			}
		}

		/// <summary>
		/// Walks the grid day by day in the same column and row order as DrawMCal and numbers each
		/// day's events as lines. It leaves isc empty, so month view has no event hit areas.
		/// </summary>
		void DrawMonthCalendar(Graphics g)
		{
			isc.Clear();

			int col = 0;
			int row = 0;
			int line = 0;
			
			for (DateTime day = tinicio; day < tfinal; day = day.AddDays(1))
			{
				line = 0;
			
				//draw events
				foreach (EventTask et in caledata)
				{
					// Matches on the task's own start date as d/M/yyyy text, so each event is
					// listed once, on the day its task starts.
					if (day.ToString("d/M/yyyy") == et.calTask.start.ToString("d/M/yyyy"))
					{
						DrawDayText(g, et, col, row, line);
						line++;
					}
				}

				col++;
				if (col == 7)
				{
					col = 0; row++;
				}
			}
		}


		/// <summary>
		/// Draws the month grid: equal columns, one row per week below a 31 px weekday header,
		/// day-number bands, and weekday names. It then lists the events.
		/// </summary>
		void DrawMCal(Graphics g)
		{

			// tfinal is one second before the day after the grid, so for a 35-day grid the span is
			// 34 days 23:59:59: 34/7 + 1 = 5 rows. posydias has seven slots, so at most six rows
			// fit.
			int numWeeks = (tfinal - tinicio).Days / 7 + 1;

			pen.Color = Color.FromArgb(255, 204, 204, 204);
			for (int n = 0; n <= 7; n++)
				posxdias[n] = (ClientRectangle.Width * n / 7);
				
			for (int n = 0; n <= numWeeks; n++)
				posydias[n] = 31 + (Height_VirtualCalendar - 31) * n / numWeeks;


			for (int n = 1; n <= 6; n++)
				g.DrawLine(pen, posxdias[n], posydias[0], posxdias[n], Height_VirtualCalendar);
			for (int n = 0; n < numWeeks; n++)
				g.DrawLine(pen, 0, posydias[n], ClientRectangle.Width, posydias[n]);
			
			
			int col = 0;
			int row = 0;
			int i;

			int shadowAlpha;
			int posX;
			int wid;
			int posY;

			int x = 0;
			Color col1 = Color.FromArgb(255, 198, 198, 198);
			Color col2 = Color.FromArgb(255, 64, 64, 64);
			Color col3 = Color.FromArgb(255, 0, 0, 0);
			Color col4 = col1;

			bool draw = false;

			Font SmallFont = new Font(Const.RF.slogan(""), 9);
			StringFormat drawFormatHover = new StringFormat();
			drawFormatHover.Alignment = StringAlignment.Far;

			for (DateTime day = tinicio; day < tfinal; day = day.AddDays(1))
			{
				//Highlight the selected day
				if (day.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern) == mesActual.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern))
				{
					brush.Color = Color.FromArgb(255, 247, 247, 247);
					g.FillRectangle(brush, posxdias[col] + 1, posydias[row] + 1, posxdias[col + 1] - posxdias[col] - 1, posydias[row + 1] - posydias[row] - 1);
				}

				//Highlight today
				if (day.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern) == DateTime.Now.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern))
				{
					brush.Color = Color.FromArgb(255, 237, 243, 250);
					g.FillRectangle(brush, posxdias[col] + 1, posydias[row] + 1, posxdias[col + 1] - posxdias[col] - 1, posydias[row + 1] - posydias[row] - 1);
				}

				posY = posydias[row] + 1;
				wid = posxdias[col + 1] - posxdias[col] - 2;
				posX = posxdias[col] + 1;

				draw = false;
				if (day.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern) == mesActual.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern))
				{
					draw = true;
				}
				// Each cell gets a 17 px header band whose grey deepens toward the middle from
				// both edges. The selected day's band is 30 levels darker.
				for (i = 0; i <= 9; i++)
				{
					shadowAlpha = 255 - i * 3 - (draw ? 30 : 0);
					pen.Color = Color.FromArgb(255, shadowAlpha, shadowAlpha, shadowAlpha);
					g.DrawLine(pen, posX, posY + i, posX + wid, posY + i);
					g.DrawLine(pen, posX, posY + 16 - i, posX + wid, posY + 16 - i);
				}

				pen.Color = Color.FromArgb(255, 234, 234, 234);
				g.DrawLine(pen, posX, posY + 16, posX + wid, posY + 16);


				
				// Day numbers start light grey. The first day 1 switches them to dark (the shown
				// month) and the second switches them back to light. The x==1 test comes first, so
				// a single day 1 makes only one switch.
				if (day.Day == 1)
				{
					if (x == 1)
					{
						col4 = col1;
						x = 2;
					}
					if (x == 0)
					{
						col4 = col2;
						x = 1;
					}
				}
		
				brush.Color = col4;

				g.DrawString(day.Day.ToString(), SmallFont, brush, posxdias[col + 1] - 4, posydias[row] + 2, drawFormatHover);
				
				col++;
				if (col == 7)
				{
					col = 0; row++;
				}
			}


			DateTime d = tinicio;

			brush.Color = col3;

			drawFormatHover.Alignment = StringAlignment.Center;

			int yu = posydias[0] - 24;

			for (i = 0; i <= 9; i++)
			{
				shadowAlpha = 255 - i * 3 - 5;
				pen.Color = Color.FromArgb(255, shadowAlpha, shadowAlpha, shadowAlpha);
				g.DrawLine(pen, 0, yu + i, ClientRectangle.Width, yu + i);
				g.DrawLine(pen, 0, yu + 16 - i, ClientRectangle.Width, yu + 16 - i);
			}

			pen.Color = Color.FromArgb(255, 200, 200, 200);
			g.DrawLine(pen, 0, yu, ClientRectangle.Width, yu);

			g.DrawLine(pen, 0, yu + 16, ClientRectangle.Width, yu + 16);
			

			for (i = 0; i <= 6; i++)
			{
				// An enum's GetHashCode returns its underlying value, so the DayOfWeek number
				// indexes AbbreviatedDayNames, which starts at Sunday.
				g.DrawString(CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[d.DayOfWeek.GetHashCode()], SmallFont, brush, (posxdias[i] + posxdias[i + 1]) / 2, posydias[0] - SmallFont.Height - 4 - 4, drawFormatHover);
				d = d.AddDays(1);
			}

			SmallFont.Dispose();

			DrawMonthCalendar(g);
		}

		#region "*** Properties ***"
		/// <summary>
		/// Focus date. Setting it recomputes the range and repaints.
		/// </summary>
		public DateTime Date
		{
			get
			{
				return mesActual;
			}
			set
			{
				mesActual = value;
				UpdateCalendar(false);
			}
		}

		/// <summary>
		/// Pixel height of the whole 24-hour surface. It sets the bitmap height and every time-to-y
		/// mapping.
		/// </summary>
		public int Ratio
		{
			get
			{
				return Height_VirtualCalendar;
			}
			set
			{
				Height_VirtualCalendar = value;
				UpdateCalendar(false);
			}
		}

		/// <summary>
		/// Vertical scroll position in virtual pixels. It is subtracted when blitting and added to
		/// mouse y before hit tests.
		/// </summary>
		public int Offset
		{
			get
			{
				return offset;
			}
			set
			{
				offset = value;
				UpdateCalendar(false);
			}
		}

		/// <summary>
		/// DayOfWeek number (Sunday 0) that week and month ranges align to.
		/// </summary>
		public uint StartWeek
		{
			get
			{
				return weekStart;
			}
			set
			{
				weekStart = value;
				UpdateCalendar(false);
			}
		}

		/// <summary>
		/// Number of columns in week view. posxdias holds eight edges, which allows up to 7 days.
		/// With 5, CalcCalendar anchors on Monday.
		/// </summary>
		public int Dia
		{
			get
			{
				return Diasvisibles;
			}
			set
			{
				Diasvisibles = value;
				UpdateCalendar(false);
			}
		}

		/// <summary>
		/// Clamped to 0 to 12, so for example 15 becomes 12. It only moves the shading of the early
		/// off-hours.
		/// </summary>
		public int HourStart
		{
			get
			{
				return calhourfrom;
			}
			set
			{
				if (value < 0)
					value = 0;
				if (value > 12)
					value = 12;
				calhourfrom = value;
				UpdateCalendar(false);
			}
		}

		/// <summary>
		/// Clamped to 12 to 24, so HourStart never exceeds HourEnd.
		/// </summary>
		public int HourEnd
		{
			get
			{
				return calhourto;
			}
			set
			{
				if (value < 12)
					value = 12;
				if (value > 24)
					value = 24;
				calhourto = value;
				UpdateCalendar(false);
			}

		}

		/// <summary>
		/// With 0, the AM and PM designators are blanked both here and on the current culture's
		/// DateTimeFormatInfo object. Any other value sets the labels to am and pm.
		/// </summary>
		public int AM
		{
			get
			{
				return FirstDay;
			}
			set
			{
				FirstDay = value;
				if (FirstDay == 0)
				{
					DateTimeFormatInfo calData = DateTimeFormatInfo.CurrentInfo;
					calData.AMDesignator = "";
                    calData.PMDesignator = "";
					amLabel = "";
					pmLabel = "";
				}
				else
				{
					amLabel = "am";
					pmLabel = "pm";
				}
				UpdateCalendar(false);
			}
		}

		public CalendarStyle Style
		{
			get
			{
				return style;
			}
			set
			{
				style = value;
				UpdateCalendar(false);
			}
		}

		/// <summary>
		/// Alpha applied to unselected-set fills and to drag-time drawing.
		/// </summary>
		public int OpacityVal
		{
			get
			{
				return transparency;
			}
			set
			{
				transparency = value;
				UpdateCalendar(false);
			}
		}

		/// <summary>
		/// forceUpdate reloads events even when the shown range is unchanged; mouse up uses it
		/// after an edit.
		/// </summary>
		public void UpdateCalendar(bool forceUpdate)
		{
			CalcCalendar(forceUpdate);
			DirectPaint();
		}
		
		/// <summary>
		/// Computes tinicio and tfinal for the current style from mesActual and weekStart. Events
		/// reload only when the range changes or a reload is forced.
		/// </summary>
		void CalcCalendar(bool forceUpdate)
		{
			DateTime newstart;
			DateTime newend;

			if (Style == CalendarStyle.Week)
			{
				newstart = mesActual;
				for (int n = 0; n < 7; n++)
				{
					newstart = mesActual.AddDays(0 - n);

					// With 5 visible days, the week anchors on Monday whatever weekStart is.
					if (Diasvisibles == 5)
					{
						if (newstart.DayOfWeek != DayOfWeek.Monday)
							continue;

						break;
					}

					// Walks back at most six days. For a Thursday with weekStart 0, n reaches 4
					// and the week starts on Sunday.
					if ((uint)newstart.DayOfWeek == weekStart)
						break;
				}

				newend = newstart.AddDays(Diasvisibles - 1);
			}
			else
			{
				if (Style == CalendarStyle.Month)
				{
					// Starts from the first of the month and widens to whole weeks: back to
					// weekStart, and forward until the next day would begin a new week.
					newstart = mesActual;
					newstart = newstart.AddDays(0 - (mesActual.Day - 1));
					newend = newstart;
					newend = newend.AddDays(DateTime.DaysInMonth(newend.Year, newend.Month) - 1);

					while ((uint)newstart.DayOfWeek != weekStart)
						newstart = newstart.AddDays(-1);

					while (true)
					{
						DateTime d = newend.AddDays(1);
						if ((uint)d.DayOfWeek == weekStart)
							break;

						newend = newend.AddDays(1);
					}
				}
				else
				{
					// Day view shows only mesActual.
					newstart = newend = mesActual;
				}
			}

			// The end becomes one second before the day after newend, which is 23:59:59 when
			// newend is at midnight.
			newend = newend.AddDays(1).AddSeconds(-1);
			if (forceUpdate || (newend != tfinal) || (newstart != tinicio))
			{
				tinicio = newstart;
				tfinal = newend;
				UpdateCalendarData();
			}
		}

		/// <summary>
		/// Rebuilds caledata from the visible data sets in the shared Calendar.cd, creating new
		/// EventTask objects and moving the selection onto its match. It ends sorted by start.
		/// </summary>
		public void UpdateCalendarData()
		{
			EventTask oldSelected = Selected;
			
			caledata.Clear();

			DateTime startTime;

			foreach (CalendarData cal in Torbetra.Windows.Forms.Calendar.cd)
			{
				if (cal.Visible)
				{
					foreach (CalendarTask ct in cal.DataList)
					{
						if (ct.RRule == null)
						{
							// A plain task is kept when it overlaps the range at all, even partly.
							if (ct.end > tinicio && ct.start < tfinal)
							{
								EventTask et = new EventTask();
								et.Start = ct.start;
								et.End = ct.end;
								et.calTask = ct;
								et.calData = cal;
								
								// The old Selected object is replaced each reload. If an equal
								// occurrence is found, Selected points to the new copy.
								if (Selected != null)
									if (Selected.Start == et.Start && Selected.End == et.End && Selected.calTask == et.calTask && Selected.calData == et.calData)
										Selected = et;
										
								caledata.Add(et);
							}
						}
						else
						{
							//cook repetitions
							startTime = new DateTime(tinicio.Year, tinicio.Month, tinicio.Day);
							// Checking starts one task duration before the range, so occurrences
							// that began earlier but run into it are found. A two-day task in a
							// range starting Monday is checked from Saturday.
							TimeSpan ctDuration = ct.end - ct.start;
							startTime -= ctDuration;
							startTime = new DateTime(startTime.Year, startTime.Month, startTime.Day);

							do
							{
								// Each day is tested at the task's time of day. An occurrence
								// keeps the base task's duration.
								if (ct.IsInDate(new DateTime(startTime.Year, startTime.Month, startTime.Day, ct.start.Hour, ct.start.Minute, ct.start.Second)))
								{
									// --> calc start/end
									DateTime start = new DateTime(startTime.Year, startTime.Month, startTime.Day, ct.start.Hour, ct.start.Minute, ct.start.Second);
									DateTime end = start + ctDuration;

									if ((end > tinicio && start < tfinal))
									{
										EventTask et = new EventTask();
										et.Start = start;
										et.End = end;
										et.calTask = ct;
										et.calData = cal;

										if (Selected != null)
											if (Selected.Start == et.Start && Selected.End == et.End && Selected.calTask == et.calTask && Selected.calData == et.calData)
												Selected = et;
										
										caledata.Add(et);
									}
								}

								startTime = startTime.AddDays(1);
							} while (startTime < tfinal);
						}
					}
				}
			}

			// An unchanged reference means no match was found, so a stale selection is dropped.
			if (Selected == oldSelected)
				Selected = null;
			
			PushUp();
		}

		/// <summary>
		/// Compares every pair and swaps when the element at i starts earlier than the one at j.
		/// This ends in ascending start order, so earlier events are drawn first and later ones on
		/// top. Cost grows with the square of the count.
		/// </summary>
		void PushUp()
		{
			EventTask auxTask = null;
			for (int i = 0; i < caledata.Count; i++)
			{
				for (int j = 0; j < caledata.Count; j++)
				{
					if (i != j)
					{
						if (caledata[i].Start < caledata[j].Start)
						{
							auxTask = caledata[i];
							caledata[i] = caledata[j];
							caledata[j] = auxTask;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the month-grid day whose cell contains the point. If no cell does, the loop runs
		/// out and returns the first day at or past tfinal.
		/// </summary>
		DateTime Projections2Date(double x, double y)
		{			
			DateTime d = tinicio;
			int row = 0;
			int col = 0;

			for (; d < tfinal; d = d.AddDays(1))
			{
				Rectangle r = new Rectangle(new Point(posxdias[col], posydias[row]), new Size(posxdias[col + 1] - posxdias[col], posydias[row + 1] - posydias[row]));
				if (r.Contains((int)x, (int)y))
					break;
				col++;
				if (col == 7)
				{
					col = 0; row++;
				}
			}
	
			return d;
		}

		/// <summary>
		/// Converts a virtual-surface point into a date and time snapped to 15 minutes. Points left
		/// of the grid, past the width, or above or below the surface give DateTime.MinValue.
		/// </summary>
		DateTime Projections2TimeDate(double x, double y)
		{
			DateTime d = DateTime.MinValue;

			if (x < posxdias[0])
				return d;
			if (x >= ClientRectangle.Width)
				return d;
			if (y < 0)
				return d;
			if (y >= Height_VirtualCalendar)
				return d;
			
			// With height 960, y 250 gives 250*1440/960 = 375 minutes, which is 25 quarters, or
			// 6:15. Math.Round rounds halves to even, so y 255 gives 25.5, then 26, then 6:30.
			int counter = 15 * (int)Math.Round(y * 1440 / Height_VirtualCalendar / 15);

			d = new DateTime(tinicio.Year, tinicio.Month, tinicio.Day);

			d = d.AddMinutes(counter);
			
			int i = 0;
			// Steps one day per column until x falls in it. A point exactly on an edge goes to the
			// left column.
			for (; d <= tfinal; d = d.AddDays(1))
			{
				if (x >= posxdias[i] && x <= posxdias[i + 1])
					break;
				i++;
			}

			return d;
		}
		
		/// <summary>
		/// Starts a drag-created task at the press time in the last selected data set. It returns
		/// without change if no data set is selected. The task is added to the data at once, and
		/// mouse up opens the dialog, which removes it again on cancel.
		/// </summary>
		void NuevaTarea()
		{
			CalendarData c = null;
			foreach (CalendarData cal in Torbetra.Windows.Forms.Calendar.cd)
			{
				if (cal.Selected)
					c = cal;
			}
			if (c == null)
				return;

			Selected = new EventTask();
			
			Selected.Start = edit.mouse;
			Selected.End = edit.mouse;

			CalendarTask ct = new CalendarTask();
			ct.start = edit.mouse;
			ct.end = edit.mouse;
			ct.Summary = newTaskText;

			ct.RRule = null;
			c.DataList.Add(ct);

			Selected.calTask = ct;
			Selected.calData = c;
			edit.start = Selected.Start;
			edit.end = Selected.End;
			Selected.Start = edit.start;
			// edit.duration is still zero from the new EventEdit, so the event starts with zero
			// length and later moves extend its end.
			Selected.End = Selected.Start + edit.duration;
			DirectPaint();
		}
		#endregion

		#region "*** MouseEvents ***"

		void PanelCalendar_MouseMove(object sender, MouseEventArgs e)
		{
			// The first time the visible control sees the mouse, one synthetic left press and
			// release at (100, 100) runs the week-view mouse path once.
			if (mousenonew && this.Visible)
			{
				mousenonew = false;
				OnMouseDownW(new MouseEventArgs(MouseButtons.Left, 1, 100, 100, 1));
				OnMouseUpW(new MouseEventArgs(MouseButtons.Left, 1, 100, 100, 1));
				
			}


			if (Style == CalendarStyle.Month)
				OnMouseMoveM(e);
			else
				OnMouseMoveW(e);
		}

		/// <summary>
		/// Runs the same one-time synthetic click when the control becomes visible.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			if (Visible && mousenonew)
			{
				mousenonew = false;
				OnMouseDownW(new MouseEventArgs(MouseButtons.Left, 1, 100, 100, 1));
				OnMouseUpW(new MouseEventArgs(MouseButtons.Left, 1, 100, 100, 1));

			}
		}

		void PanelCalendar_MouseDown(object sender, MouseEventArgs e)
		{

			if (Style == CalendarStyle.Month)
				OnMouseDownM(e);
			else
				OnMouseDownW(e);

			// Double-clicks run the press handling first, then the double-click action.
			if (e.Clicks == 2)
			{
				if (Style == CalendarStyle.Month)
					OnMouseDoubleClickM(e);
				else
					OnMouseDoubleClickW(e);
			}
		}

		void PanelCalendar_MouseUp(object sender, MouseEventArgs e)
		{
			if (Style == CalendarStyle.Month)
				OnMouseUpM(e);
			else
				OnMouseUpW(e);
		}

		void OnMouseDownM(MouseEventArgs e)
		{
		}

		/// <summary>
		/// A month-cell double-click makes that day the focus date and switches the owner to week
		/// view.
		/// </summary>
		void OnMouseDoubleClickM(MouseEventArgs e)
		{
			Date = Projections2Date(e.X, e.Y);
			Calendar.Style = CalendarStyle.Week;
			if (ModernCalendar != null)
				ModernCalendar.Date = Date;
		}

		/// <summary>
		/// A week-view double-click edits whatever the press just selected. With nothing selected,
		/// it does nothing.
		/// </summary>
		void OnMouseDoubleClickW(MouseEventArgs e)
		{
			EditCalendarTask(false);
		}

		void OnMouseMoveM(MouseEventArgs e)
		{
		}

		void OnMouseUpM(MouseEventArgs e)
		{
		}

		/// <summary>
		/// While a button is held (edit set), applies the drag according to edit.type. Otherwise it
		/// only picks the cursor for hovering.
		/// </summary>
		void OnMouseMoveW(MouseEventArgs e)
		{
			int clickpos = e.Y + offset;
			if (edit != null)
			{
				if (e.Button != MouseButtons.Left) 
					return;
				// Leaving the pressed 15-minute slot with nothing selected starts a creation drag
				// (type 3).
				if (Selected == null)
					if (Projections2TimeDate(e.X, clickpos) != edit.mouse)
						edit.type = 3;

				DateTime cursvirt = Projections2TimeDate(e.X, clickpos);
				// Work is done only when the snapped time changes, not on every pixel.
				if ((cursvirt != DateTime.MinValue) && (edit.newMouse != cursvirt))
				{
					edit.newMouse = cursvirt;

					// Move (type 2): start = original start + pointer shift, and the duration is
					// kept. Setting draw switches OffScreenDC to the snapshot.
					if (edit.type == 2)
					{
						if (!Selected.calTask.DisabledMove)
						{
							draw = true;
					
							Selected.Start = edit.start;
							Selected.Start += edit.newMouse - edit.mouse;
							Selected.End = Selected.Start + edit.duration;

							DirectPaint();
						}
					}

					// Resize (type 1) or create (type 4) moves the end. If it crosses the start,
					// the two swap. For a 10:00–11:00 event grabbed at the top, edit holds 11:00
					// to 10:00, and dragging up 30 minutes gives 9:30 to 11:00.
					if (edit.type == 1 || edit.type == 4)
					{
						if (Selected != null)
						{
							if (!Selected.calTask.DisabledMove)
							{
								draw = true;
								
								Selected.Start = edit.start;
								Selected.End = edit.end;
								Selected.End += edit.newMouse - edit.mouse;
				
								if (Selected.End < Selected.Start)
								{
									Selected.Start = Selected.End;
									Selected.End = edit.start;
								}
								DirectPaint();
							}
						}
					}

					// The first creation step makes the task, and type 4 makes later moves resize
					// it.
					if (edit.type == 3)
					{
						if (Selected == null)
						{
							Cursor = Cursors.HSplit;
							edit.type = 4;
							NuevaTarea();
						}
					}
				}
			}
			else
			{
				// Scans hit areas from the topmost. A zone 5 px from the top or bottom of a
				// movable event gives the resize cursor (n 1); inside it gives n 2.
				int i = isc.Count;
				int n = 0;
				while (i != 0)
				{
					dsa calDat = isc[--i];
					if (clickpos >= calDat.y && clickpos <= calDat.y2 && e.X >= posxdias[calDat.day] && e.X <= posxdias[calDat.day + 1] && !calDat.et.calTask.DisabledMove)
					{
						n = 2;
						if (clickpos <= (calDat.y + 5))
							n = 1;
						if (clickpos < (calDat.y2 - 5))
							break;
						n = 1;
						break;
					}
				}
				
				//Icon hover
				if (Torbetra.Windows.Forms.Calendar.cd != null)
					for (i = 0; i < Torbetra.Windows.Forms.Calendar.cd.Count; i++)
					{
						if (Torbetra.Windows.Forms.Calendar.cd[i].DataList != null)
							for (int j = 0; j < Torbetra.Windows.Forms.Calendar.cd[i].DataList.Count; j++)
							{
								if (ico4 != null)
									if (!String.IsNullOrEmpty(Torbetra.Windows.Forms.Calendar.cd[i].DataList[j].LinkValue))
									{
										// Link-icon hover repeats the placement DrawEvent uses,
										// working from the raw tasks and their stored start and
										// end.
										DateTime start = Torbetra.Windows.Forms.Calendar.cd[i].DataList[j].start;
										DateTime end = Torbetra.Windows.Forms.Calendar.cd[i].DataList[j].end;

										if (end >= tinicio && start < tfinal)
										{
											int start_pos = GetVirtualCalendarPosFromHour(start.Hour, start.Minute);
											int end_pos = GetVirtualCalendarPosFromHour(end.Hour, end.Minute);
											// This return leaves the whole handler, so the cursor
											// stays as it was.
											if (start_pos == 0 && end_pos == 0)
												return;
											if ((end_pos - start_pos) < (GetVirtualCalendarPosFromHour(0.0, 30)))
												end_pos = GetVirtualCalendarPosFromHour(start.Hour, start.Minute + 30);

											if (end_pos < start_pos)
												end_pos = (start_pos + GetVirtualCalendarPosFromHour(0.0, 30) + 1);

											int day = 0;
											while (tinicio.AddDays(day).DayOfWeek != start.DayOfWeek)
												day++;

											int alto_max;
											using (Font SmallFont2 = new Font(Const.RF.slogan(""), 8, FontStyle.Regular))
											{
												if (SmallFont2.Height > ico4.Height)
													alto_max = SmallFont2.Height;
												else
													alto_max = ico4.Height;
											}

											Rectangle r = new Rectangle(posxdias[day + 1] - (3 + ico4.Width), end_pos - (alto_max + 2), ico4.Width, ico4.Height);
											// The icon rectangle is shifted back by offset,
											// because e.Location is unscrolled. It is widened by 5
											// px on each side and lengthened 5 px downward.
											r.Y -= offset;
											r.Height += 5;
											r.X -= 5;
											r.Width += 10;

											if (r.Contains(e.Location))
											{
												n = 3;
											}
										}
									}

							}
					}

				// n 3 (over the link icon) overrides the event-edge result because it is set
				// later.
				switch (n)
				{
					case 0:
						Cursor = Cursors.Default;
						break;
					case 1:
						Cursor = Cursors.HSplit;
						break;
					case 2:
						Cursor = Cursors.Default;
						break;
					case 3:
						Cursor = Cursors.Hand;
						break;
				}
			}
		}

		
		/// <summary>
		/// Ends a drag: clears the snapshot mode, writes the result to the task, opens the dialog
		/// for a new task, and reloads.
		/// </summary>
		void OnMouseUpW(MouseEventArgs e)
		{
			draw = false;
			calPanelOldDC = null;

			if (edit != null)
			{
				if (Selected != null)
				{
					// Drags change only the EventTask copy; this copies the final times onto the
					// task itself.
					Selected.calTask.start = Selected.Start;
					Selected.calTask.end = Selected.End;
				}

				// Creation drags open the dialog with IsNew, so cancelling removes the task again.
				if (edit.type == 4)
				{
					EditCalendarTask(true);
				}

				// edit is cleared before the forced reload, so the repaint no longer shows
				// edit-only labels.
				edit = null;
				UpdateCalendar(true);
			}
		}

		/// <summary>
		/// Starts an edit: records the pressed time, moves the focus date, hit-tests events, and
		/// sets edit.type (2 move, 1 resize, 0 none). A press on a link icon hands the task to the
		/// owner instead.
		/// </summary>
		void OnMouseDownW(MouseEventArgs e)
		{
			int y = e.Y + offset;
			bool found = false;

			edit = new EventEdit();
			edit.type = 1;
			edit.mouse = Projections2TimeDate(e.X, y);
			// A press outside the grid starts no edit.
			if (edit.mouse == DateTime.MinValue)
			{
				edit = null;
				return;
			}

			DateTime prevmes = mesActual;
			// The focus date becomes the pressed day at midnight. SelectedChanged fires only if
			// that day differs from the previous focus.
			mesActual = new DateTime(edit.mouse.Year, edit.mouse.Month, edit.mouse.Day);
			if ((prevmes != mesActual))
				OnSelectedChanged();

			// Repaints first, so the hit list and the column edges match the current layout before
			// the scan below.
			DirectPaint();

			int i = isc.Count;
			while (i != 0)
			{
				dsa calDat = isc[--i];
				if (y >= calDat.y && y <= calDat.y2 && e.X >= posxdias[calDat.day] && e.X <= posxdias[calDat.day + 1])
				{
					// Selecting an event also makes its data set the only selected one.
					Selected = calDat.et;
					
					foreach (CalendarData cal in Torbetra.Windows.Forms.Calendar.cd)
					{
						cal.Selected = false;
					}
					
					calDat.et.calData.Selected = true;
					DirectPaint();
					found = true;

					edit.duration = Selected.End - Selected.Start;
					edit.start = Selected.Start;
					edit.end = Selected.End;
					edit.type = 2;
					// Top 5 px: resize from the top. Start and end are swapped in edit, so
					// OnMouseMoveW can always move edit.end.
					if (y <= (calDat.y + 5))
					{
						edit.start = Selected.End;
						edit.end = Selected.Start;
						edit.type = 1;
					}
					if (y < (calDat.y2 - 5))
						break;

					// Bottom 5 px: resize the end.
					edit.type = 1;
					break;
				}
			}

			// The last data set that is both selected and visible decides whether CalendarEvent
			// fires and the rest runs.
			CalendarData c = null;
			foreach (CalendarData cal in Torbetra.Windows.Forms.Calendar.cd)
			{
				if (cal.Selected && cal.Visible)
				{
					c = cal;
				}
			}

			if (c != null)
				OnEvent();

			// With no such data set, edit stays as set above and the drag proceeds.
			if (c == null)
				return;

			// A single click on empty space clears the selection. A later move can then start a
			// creation drag.
			if (found == false && e.Clicks == 1)
			{
				Selected = null;
				edit.type = 0;
			}


			// A press on a linked event's icon calls SetAddon on Parent and cancels the drag.
			if (e.Button == MouseButtons.Left)
			{
				if (Selected != null)
				{
					if (ico4 != null)
						if (!String.IsNullOrEmpty(Selected.calTask.LinkValue))
						{
							DateTime start = Selected.Start;
							DateTime end = Selected.End;

							if (end >= tinicio && start < tfinal)
							{
								int start_pos = GetVirtualCalendarPosFromHour(start.Hour, start.Minute);
								int end_pos = GetVirtualCalendarPosFromHour(end.Hour, end.Minute);
								if (start_pos == 0 && end_pos == 0)
									return;
								if ((end_pos - start_pos) < (GetVirtualCalendarPosFromHour(0.0, 30)))
									end_pos = GetVirtualCalendarPosFromHour(start.Hour, start.Minute + 30);

								if (end_pos < start_pos)
									end_pos = (start_pos + GetVirtualCalendarPosFromHour(0.0, 30) + 1);

								int day = 0;
								while (tinicio.AddDays(day).DayOfWeek != start.DayOfWeek)
									day++;


								int alto_max;
								using (Font font = new Font(Const.RF.slogan(""), 8, FontStyle.Regular))
								{
									if (font.Height > ico4.Height)
										alto_max = font.Height;
									else
										alto_max = ico4.Height;
								}

								Rectangle r = new Rectangle(posxdias[day + 1] - (3 + ico4.Width), end_pos - (alto_max + 2), ico4.Width, ico4.Height);
								r.Y -= offset;
								r.Height += 5;
								r.X -= 5;
								r.Width += 10;

								// Parent must be a Calendar for this cast. Setting edit.type to 0
								// keeps the press from becoming a drag.
								if (r.Contains(e.Location))
								{
									((Calendar)Parent).SetAddon(Selected.calTask);
									if (edit != null)
										edit.type = 0;
								}
							}
						}
				}
			}
		}

		#endregion


		/// <summary>
		/// Reads an embedded resource from the calling assembly under the given prefix. A missing
		/// resource makes the load fail. The stream stays open, as Image.FromStream needs.
		/// </summary>
		private Image StreamToBitmap(string name)
		{
			Assembly a = Assembly.GetCallingAssembly();
			Stream s = a.GetManifestResourceStream("Torbetra.Windows.Forms.Resources." + name);
			return Image.FromStream(s);
		}

		/// <summary>
		/// Formats through the string Const.RF.slogan returns, with the hour as argument 0 and the
		/// minute as argument 1.
		/// </summary>
		string GetHour(DateTime time)
		{
			return String.Format(Const.RF.slogan(""), time.Hour, time.Minute);
		}


		#region "*** Events ***"

		/// <summary>
		/// Raised from the week-view press when a selected, visible data set exists.
		/// </summary>
		protected virtual void OnEvent()
		{
			if (CalendarEvent != null)
				CalendarEvent(this, EventArgs.Empty);
		}

		public event EventHandler CalendarEvent;

		/// <summary>
		/// Raised when a week-view press moves the focus to another day.
		/// </summary>
		protected virtual void OnSelectedChanged()
		{
			if (SelectedChanged != null)
				SelectedChanged(this, EventArgs.Empty);
		}

		public event EventHandler SelectedChanged;

		#endregion

		#region "*** Private Data ***"

		/// <summary>
		/// First moment of the shown range, set by CalcCalendar.
		/// </summary>
		DateTime tinicio = DateTime.Now;

		/// <summary>
		/// Last moment of the shown range, one second before the following day's start.
		/// </summary>
		DateTime tfinal = DateTime.Now;

		/// <summary>
		/// Focus date. It decides the range and the grey highlight.
		/// </summary>
		DateTime mesActual = DateTime.Now;
		
		/// <summary>
		/// Vertical scroll of the virtual surface, in pixels.
		/// </summary>
		int offset = 0;

		/// <summary>
		/// Current full-day frame that the paint routines blit.
		/// </summary>
		Bitmap calPanelDC = null;

		/// <summary>
		/// Drag snapshot without the selected event. It is non-null only during a drag and is
		/// cleared on mouse up.
		/// </summary>
		Bitmap calPanelOldDC = null;

		/// <summary>
		/// Pixel height for 24 hours, 100 until Ratio is set.
		/// </summary>
		int Height_VirtualCalendar = 100;

		/// <summary>
		/// Week start as a DayOfWeek number.
		/// </summary>
		uint weekStart = 0;

		int Diasvisibles = 7;

		/// <summary>
		/// Set through AM; 0 blanks the designators.
		/// </summary>
		int FirstDay = 1;

		string amLabel;

		string pmLabel;

		CalendarStyle style;

		/// <summary>
		/// Events overlapping the range, one entry per occurrence, sorted by start.
		/// </summary>
		List<EventTask> caledata;

		Image ico1;
		Image ico2;
		Image ico11;
		Image ico43;
		Image ico30;
		Image ico5;
		Image ico20;
		Image ico4;

		Image img1;
		Image img2;
		Image img3;
		Image img4;
		Image img5;

		/// <summary>
		/// One drawable occurrence. Start and End can differ from calTask's own times for recurring
		/// tasks and during drags.
		/// </summary>
		public class EventTask
		{
			public DateTime Start;
			public DateTime End;
			public CalendarTask calTask;
			public CalendarData calData = null;
		}

		/// <summary>
		/// Currently selected occurrence. It is replaced on reload by its matching copy and cleared
		/// when none matches.
		/// </summary>
		public EventTask Selected;

		/// <summary>
		/// Column edges: index 0 is the left edge of the first column, and index n+1 closes column
		/// n.
		/// </summary>
		int[] posxdias = new int[8];

		/// <summary>
		/// Month-grid row edges, up to six rows.
		/// </summary>
		int[] posydias = new int[7];
		
		/// <summary>
		/// Hit rectangle of one drawn segment: virtual y range, column index, and the occurrence it
		/// belongs to.
		/// </summary>
		struct dsa
		{
			public int y;
			public int y2;
			public int day;
			public EventTask et;
		}

		/// <summary>
		/// Filled during week and day drawing, and scanned in reverse by the mouse handlers.
		/// </summary>
		List<dsa> isc;

		/// <summary>
		/// Drag state. type is 0 for none, 1 for resizing the end, 2 for moving, 3 for a pending
		/// create and 4 for creating. mouse is the snapped press time and newMouse the last snapped
		/// position.
		/// </summary>
		class EventEdit
		{
			public DateTime start;
			public DateTime end;
			public TimeSpan duration;
			public DateTime mouse;
			public DateTime newMouse;
			public int type;
		}

		/// <summary>
		/// Non-null only between a week-view press and its release.
		/// </summary>
		EventEdit edit;

		CalendarContainer container = null;

		int calhourfrom = 0;
		int calhourto = 24;
		/// <summary>
		/// Backing value for OpacityVal, 0 until set.
		/// </summary>
		int transparency;

		string newTaskText = Const.RF.slogan("");
		/// <summary>
		/// True while a drag is changing Selected. It makes OffScreenDC take and reuse a snapshot.
		/// </summary>
		bool draw = false;

		/// <summary>
		/// Shared pen and brush, recoloured by each drawing step before use.
		/// </summary>
		Pen pen;
		SolidBrush brush;

		/// <summary>
		/// True until the one-time synthetic click has run.
		/// </summary>
		bool mousenonew = true;

		#endregion
	}
}
