using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows.Forms.Controls;
using Xunit;
using ListView = WorkTracer.Windows.Forms.ListView;
using TreeView = WorkTracer.Windows.Forms.TreeView;

namespace WorkTracer.Tests
{
	public class WorkTracerControlsTests
	{
		// Raises a control's protected mouse and key handlers, as the window system does.
		private static void Raise(Control control, string handler, EventArgs e)
		{
			typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
				.Invoke(control, new object[] { e });
		}

		private static void Click(Control control, MouseButtons button, Point p, int clicks = 1)
		{
			Raise(control, "OnMouseDown", new MouseEventArgs(button, clicks, p.X, p.Y, 0));
		}

		// A list of two columns: host and size, 20 pixels per row under a 20 pixel header.
		private static ListView HostList()
		{
			ListView list = new ListView();
			list.Size = new Size(300, 200);
			list.ColumnHeight = 20;
			list.ItemHeight = 20;
			list.Columns.Add("Host", 100);
			list.Columns.Add("Size", 100);
			list.Items.Add(new[] { "beta", "10" });
			list.Items.Add(new[] { "alpha", "9" });
			list.Items.Add(new[] { "gamma", "100" });
			return list;
		}

		private static Point Cell(int row, int column)
		{
			return new Point(column * 100 + 50, 20 + row * 20 + 10);
		}

		[Fact]
		public void ListViewHoldsRowsOfCellsAndSortsByTextOrNumber()
		{
			ListView list = HostList();
			list.Items[1].Value = "kept";

			Assert.Equal(3, list.Items.Count);
			Assert.Equal("alpha", list.Items[1].Text);
			Assert.Same(list.Items[1], list.Items[1, 0]);
			Assert.Equal("9", list.Items[1][1].Text);
			Assert.Equal(200, list.Columns.Width);

			list.SortByColumn(1, true, false);
			Assert.Equal(new[] { "9", "10", "100" }, list.Items.Cast<ListView.Item>().Select(r => r[1].Text));
			Assert.Equal("kept", list.Items[0].Value);

			list.SortByColumn(0, false, false);
			Assert.Equal(new[] { "gamma", "beta", "alpha" }, list.Items.Cast<ListView.Item>().Select(r => r.Text));
			Assert.Equal(1, list.FindByText("beta", 0));
			Assert.Equal(2, list.FindByValue("kept", 0));

			// A header click sorts by that column, a second click turns the order round.
			Click(list, MouseButtons.Left, new Point(50, 10));
			Assert.Equal("alpha", list.Items[0].Text);
			Click(list, MouseButtons.Left, new Point(50, 10));
			Assert.Equal("gamma", list.Items[0].Text);
		}

		[Fact]
		public void ListViewRaisesItsClickEventsWithTheCellAndSelectsIt()
		{
			ListView list = HostList();
			var clicks = new List<string>();
			list.ItemClick += (item, row, column, bounds) => clicks.Add("click " + item.Text + " " + row + " " + column + " " + bounds.Y);
			list.ItemDoubleClick += (item, row, column, bounds) => clicks.Add("double " + item.Text);
			list.ItemRightClick += (item, row, column, bounds) => clicks.Add("right " + (item == null ? "none" : item.Text) + " " + row);

			Click(list, MouseButtons.Left, Cell(1, 1));
			Assert.Equal(1, list.Selection.ItemIndex);
			Assert.Equal(1, list.Selection.ColumnIndex);
			Assert.Same(list.Items[1], list.Selection.Item);

			Raise(list, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, Cell(2, 0).X, Cell(2, 0).Y, 0));
			Click(list, MouseButtons.Right, Cell(0, 0));
			Assert.Equal(0, list.Selection.ItemIndex);

			// Below the last row there is no item, and the selection goes.
			Click(list, MouseButtons.Right, new Point(50, 150));
			Assert.Equal(0, list.Selection.ItemsCount);
			Assert.Null(list.Selection.Item);

			Assert.Equal(new[] { "click 9 1 1 40", "double gamma", "right beta 0", "right none -1" }, clicks);
		}

		[Fact]
		public void ListViewTogglesACheckBoxCellAndReportsIt()
		{
			ListView list = HostList();
			list.Items[0].ValueType = ListView.Item.ValueTypeEnum.CheckBox;
			list.Items[0].Value = false;
			var changes = new List<string>();
			list.ItemCheckChanged += (item, row, column) => changes.Add(item.Text + " " + item.Value + " " + row);

			Click(list, MouseButtons.Left, new Point(5, 30));
			Assert.Equal(true, list.Items[0].Value);
			// A click beside the box selects without toggling.
			Click(list, MouseButtons.Left, new Point(60, 30));
			Assert.Equal(true, list.Items[0].Value);

			Assert.Equal(new[] { "beta True 0" }, changes);
		}

		[Fact]
		public void ListViewEditsACellBetweenItsBeforeAndAfterEvents()
		{
			ListView list = HostList();
			list.Editable = true;
			var edits = new List<string>();
			list.BeforeItemEdit += delegate(ListView.Item item, int row, int column, Rectangle bounds, out bool cancel)
			{
				cancel = column == 0;
				edits.Add("before " + item.Text + " " + row + " " + column);
			};
			list.AfterItemEdit += (oldText, item, row, column) => edits.Add("after " + oldText + " -> " + item.Text + " " + row + " " + column);

			list.BeginItemEdit(2, 0);
			Assert.Empty(list.Controls.OfType<TextBox>());

			// A second click on the selected cell opens the editor.
			Click(list, MouseButtons.Left, Cell(2, 1));
			Click(list, MouseButtons.Left, Cell(2, 1));
			TextBox editor = list.Controls.OfType<TextBox>().Single();
			Assert.Equal("100", editor.Text);
			editor.Text = "250";
			Raise(editor, "OnKeyDown", new KeyEventArgs(Keys.Enter));
			Assert.Empty(list.Controls.OfType<TextBox>());
			Assert.Equal("250", list.Items[2, 1].Text);

			// Escape keeps the old text, and AfterItemEdit still hears of it.
			list.BeginItemEdit(list.Items[1], 1, 1);
			editor = list.Controls.OfType<TextBox>().Single();
			editor.Text = "lost";
			Raise(editor, "OnKeyDown", new KeyEventArgs(Keys.Escape));
			Assert.Equal("9", list.Items[1, 1].Text);

			Assert.Equal(new[] { "before gamma 2 0", "before 100 2 1", "after 100 -> 250 2 1", "before 9 1 1", "after 9 -> 9 1 1" }, edits);
		}

		[Fact]
		public void ListViewDrawsTheHeaderRowsSelectionAndProgress()
		{
			ListView list = HostList();
			list.BorderStyle = BorderStyle.None;
			list.SelectedColor = Color.Red;
			list.HotColor = Color.Transparent;
			list.Items[2, 1].ValueType = ListView.Item.ValueTypeEnum.Progress;
			list.Items[2, 1].Value = 0.5f;
			list.FirstColor = Color.Blue;
			Click(list, MouseButtons.Left, Cell(1, 0));

			using (Bitmap bitmap = new Bitmap(300, 200))
			{
				list.DrawToBitmap(bitmap, new Rectangle(0, 0, 300, 200));
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(95, 45).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(195, 45).ToArgb());
				Assert.NotEqual(Color.Red.ToArgb(), bitmap.GetPixel(95, 25).ToArgb());
				// The progress bar of the third row is filled to half its width.
				Color filled = bitmap.GetPixel(110, 70);
				Color empty = bitmap.GetPixel(190, 70);
				Assert.True(filled.B > filled.R, filled.ToString());
				Assert.Equal(bitmap.GetPixel(190, 90).ToArgb(), empty.ToArgb());
			}
		}

		[Fact]
		public void TreeViewFindsTreeNodeExByValueAndByPath()
		{
			TreeView tree = new TreeView();
			object pc = new object();
			TreeNodeEx root = new TreeNodeEx("Workstations", 2);
			TreeNodeEx group = root.AddToNodes("Office", 4);
			group.AddToNodes("PC0").Value = new object();
			TreeNodeEx node = group.AddToNodes("PC1");
			node.Type = 6;
			node.Value = pc;
			tree.Nodes.Add(root);

			tree.SelectNodeByValue(pc);
			Assert.Same(node, tree.SelectedNode);
			Assert.Equal(6, ((TreeNodeEx)tree.SelectedNode).Type);
			Assert.Equal(4, ((TreeNodeEx)tree.SelectedNode.Parent).Type);

			tree.SelectNodeByPath(@"Workstations\Office\PC0");
			Assert.Equal("PC0", tree.SelectedNode.Text);
			Assert.Single(tree.SelectedNodes);
		}

		[Fact]
		public void WorkMonthCalendarAsksTheHoursOfEveryDayAndOpensTheClickedDate()
		{
			WorkMonthCalendar calendar = new WorkMonthCalendar();
			calendar.Size = new Size(400, 300);
			calendar.Year = 2024;
			calendar.Month = 2;
			var asked = new HashSet<DateTime>();
			calendar.QueryDayHours += (year, month, day) => { asked.Add(new DateTime(year, month, day)); return 8; };
			var opened = new List<string>();
			calendar.OpenDay += (year, month, day) => opened.Add(year + "-" + month + "-" + day);
			calendar.OpenWeek += (year, month, week) => opened.Add("week " + week);

			using (Bitmap bitmap = new Bitmap(400, 300))
				calendar.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 300));
			for (int day = 1; day <= 29; day++)
				Assert.Contains(new DateTime(2024, 2, day), asked);

			// February 2024 begins on a Thursday: the first row runs from Monday 29 January, then the week cell.
			Rectangle[,] cells = (Rectangle[,])typeof(WorkMonthCalendar).GetField("dayCells", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(calendar);
			foreach (Point cell in new[] { new Point(0, 0), new Point(3, 0), new Point(0, 5), new Point(7, 0) })
			{
				Rectangle r = cells[cell.Y, cell.X];
				Raise(calendar, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0));
			}
			Assert.Equal(new[] { "2024-1-29", "2024-2-1", "2024-3-4", "week 1" }, opened);
		}

		[Fact]
		public void WorkDayDiagramAsksTheActivityOfEachHourOfTheDay()
		{
			WorkDayDiagram diagram = new WorkDayDiagram();
			diagram.Size = new Size(560, 400);
			diagram.Year = 2024;
			diagram.Month = 2;
			diagram.Day = 29;
			var hours = new List<string>();
			diagram.QueryActivityTime += delegate(DateTime begin, DateTime end, int count, out float[] times)
			{
				lock (hours)
					hours.Add(begin.ToString("yyyy-MM-dd HH:mm:ss") + " " + end.ToString("HH:mm:ss") + " " + count);
				times = new float[count];
				return true;
			};
			// The first paint starts the diagram's drawing in the background.
			using (Bitmap bitmap = new Bitmap(560, 400))
				diagram.DrawToBitmap(bitmap, new Rectangle(0, 0, 560, 400));
			for (int wait = 0; wait < 100 && hours.Count < 24; wait++)
				System.Threading.Thread.Sleep(50);
			System.Threading.Thread.Sleep(100);

			Assert.Equal(24, hours.Count);
			Assert.Equal("2024-02-29 00:00:00 00:59:59 30", hours[0]);
			Assert.Equal("2024-02-29 23:00:00 23:59:59 30", hours[23]);
		}

		[Fact]
		public void PictureBoxRainWavesTakesClicksBesideItsImageAndANewImageAfterItsWavesStop()
		{
			using (Form form = new Form())
			{
				PictureBoxRainWaves box = new PictureBoxRainWaves();
				box.EnableAutoRain = false;
				box.WavesRadius = 4;
				box.Image = new Bitmap(40, 40);
				box.Size = new Size(200, 200);
				int created = 0;
				box.HandleCreated += (s, e) => created++;
				form.Controls.Add(box);
				form.Show();
				Assert.Equal(1, created);

				// the first click starts the waves; one right of and below the picture leaves them out
				Cursor.Position = box.PointToScreen(new Point(150, 150));
				Raise(box, "OnClick", EventArgs.Empty);
				box.EnableWaves = false;
				box.SizeMode = PictureBoxSizeMode.CenterImage;
				Raise(box, "OnClick", EventArgs.Empty);
				box.Image = new Bitmap(20, 20);
				form.Close();
			}
		}

		[Fact]
		public void FastBitmapWritesAndReadsThePixelsOfA24BitLock()
		{
			using (Bitmap bitmap = new Bitmap(5, 3, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
			{
				WorkTracer.Drawing.FastBitmap fast = new WorkTracer.Drawing.FastBitmap(bitmap, 3);
				fast.LockBits();
				fast.SetPixel(1, 1, Color.Red);
				Color read = fast.GetPixel(1, 1);
				fast.Release();
				Assert.Equal(Color.Red.ToArgb(), read.ToArgb());
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(1, 1).ToArgb());
				Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(2, 1).ToArgb());
			}
		}

		[Fact]
		public void IPEditBoxParsesAndFormatsAnAddress()
		{
			IPEditBox box = new IPEditBox();
			box.Text = "127.0.0.1";
			Assert.Equal(0x0100007Fu, box.IP);
			Assert.Equal("127.0.0.1", box.Text);

			box.IP = 0x0302017Fu;
			Assert.Equal("127.1.2.3", box.Text);

			box.Text = "127.0.0.300";
			Assert.Equal(0u, box.IP);
			Assert.Equal("0.0.0.0", box.Text);
		}

		[Fact]
		public void AMenuItemsTextAfterATabIsDrawnOnTheRightApartFromItsLabel()
		{
			MethodInfo drawItem = typeof(WorkDayDiagram).Assembly.GetType("WorkTracer.Windows.Forms.MenuItemPainter").GetMethod("DrawItem");
			Func<string, Bitmap> draw = text =>
			{
				Bitmap bitmap = new Bitmap(200, 20);
				using (Graphics g = Graphics.FromImage(bitmap))
					drawItem.Invoke(null, new object[] { new DrawItemEventArgs(g, SystemFonts.MenuFont, new Rectangle(0, 0, 200, 20), 0, DrawItemState.None), new WorkTracer.Windows.Forms.MenuItem(text) });
				return bitmap;
			};
			Func<Bitmap, int, int, string> pixels = (bitmap, from, to) =>
				string.Join(",", Enumerable.Range(from, to - from).SelectMany(x => Enumerable.Range(0, 20).Select(y => bitmap.GetPixel(x, y).ToArgb())));
			using (Bitmap label = draw("Open"), both = draw("Open\tF3"))
			{
				Assert.Equal(pixels(label, 0, 100), pixels(both, 0, 100));
				Assert.NotEqual(pixels(label, 100, 200), pixels(both, 100, 200));
			}
		}

		[Fact]
		public void AStandardThemeTabControlWithoutPagesIsPainted()
		{
			using (Form form = new Form())
			{
				WorkTracer.Windows.Forms.TabControl tabs = new WorkTracer.Windows.Forms.TabControl();
				tabs.Theme = ControlThemes.Standart;
				form.Controls.Add(tabs);
				form.Show();
				using (Bitmap bitmap = new Bitmap(tabs.Width, tabs.Height))
				using (Graphics g = Graphics.FromImage(bitmap))
					typeof(WorkTracer.Windows.Forms.TabControl).GetMethod("DrawTabControl", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tabs, new object[] { g });
			}
		}

		[Fact]
		public void NumericCalculatorComputesAnExpression()
		{
			Type type = typeof(CalculatorBox).Assembly.GetType("WorkTracer.Windows.Forms.Controls.NumericCalculator");
			Form calculator = (Form)Activator.CreateInstance(type, true);
			PropertyInfo value = type.GetProperty("Value");
			var errors = new List<string>();
			EventInfo error = type.GetEvent("Error");
			error.AddEventHandler(calculator, Delegate.CreateDelegate(error.EventHandlerType, errors,
				typeof(WorkTracerControlsTests).GetMethod("Record", BindingFlags.Static | BindingFlags.NonPublic)));
			Action<string> press = name => type.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(calculator, new object[] { calculator, EventArgs.Empty });
			try
			{
				// 12, then "+" as the calculator box hands it on, then 3 and "=".
				value.SetValue(calculator, 12.0);
				type.GetMethod("ShowWithKey").Invoke(calculator, new object[] { "+" });
				press("ThreeButton_Click");
				press("EqualsButton_Click");
				Assert.Equal(15.0, value.GetValue(calculator));

				press("MultiplyButton_Click");
				press("FourButton_Click");
				press("SubtractButton_Click");
				Assert.Equal(60.0, value.GetValue(calculator));
				press("FiveButton_Click");
				press("DivideButton_Click");
				press("ZeroButton_Click");
				press("EqualsButton_Click");
				Assert.Equal(0.0, value.GetValue(calculator));
				Assert.Equal(new[] { "Attempted to divide by zero;Division by zero" }, errors);
				// a second operator before a new number takes the first one's place: 5 + * 2 = is 10
				value.SetValue(calculator, 5.0);
				press("AddButton_Click");
				press("MultiplyButton_Click");
				press("TwoButton_Click");
				press("EqualsButton_Click");
				Assert.Equal(10.0, value.GetValue(calculator));
			}
			finally
			{
				calculator.Dispose();
			}
			// the calculator box's own popup goes with the box
			CalculatorBox box = new CalculatorBox();
			Form popup = (Form)typeof(CalculatorBox).GetField("mControl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
			box.Dispose();
			Assert.True(popup.IsDisposed);
		}

		private static void Record(List<string> errors, object sender, string message)
		{
			errors.Add(message);
		}
	}
}
