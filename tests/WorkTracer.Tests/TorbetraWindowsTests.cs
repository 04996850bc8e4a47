using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CyraTia.DataBase;
using Torbetra.Windows.Forms;
using Xunit;
using static WorkTracer.Tests.WindowTestTools;

namespace WorkTracer.Tests
{
	public class TorbetraWindowsTests
	{
		[Fact]
		public void RuleReadsFrequenceIntervalAndIcalUntilDate()
		{
			var rule = new CalendarRule();
			rule.Parse("FREQ=WEEKLY;INTERVAL=2;UNTIL=20240212T093000");
			Assert.Equal(FrequenceOfTask.Weekly, rule.Type);
			Assert.Equal(2, rule.Interval);
			Assert.Equal(new DateTime(2024, 2, 12, 9, 30, 0), rule.Until);
			rule.Parse("UNTIL=20240212T093000Z");
			Assert.Equal(new DateTime(2024, 2, 12, 9, 30, 0, DateTimeKind.Utc).ToLocalTime(), rule.Until);
		}

		[Fact]
		public void WeeklyRuleWithIntervalRepeatsEveryOtherWeekUntilItsEnd()
		{
			var task = new CalendarTask();
			task.DateStart = new DateTime(2024, 1, 1, 9, 0, 0); // a Monday
			task.RRule = new CalendarRule();
			task.RRule.Parse("FREQ=WEEKLY;INTERVAL=2");
			Assert.True(task.IsInDate(new DateTime(2024, 1, 1, 9, 0, 0)));
			Assert.False(task.IsInDate(new DateTime(2024, 1, 8, 9, 0, 0)));
			Assert.True(task.IsInDate(new DateTime(2024, 1, 15, 9, 0, 0)));
			Assert.False(task.IsInDate(new DateTime(2024, 1, 16, 9, 0, 0)));
			Assert.True(task.IsInDate(new DateTime(2025, 1, 13, 9, 0, 0)));

			task.RRule.Parse("FREQ=WEEKLY;INTERVAL=2;UNTIL=20240210T000000");
			Assert.True(task.IsInDate(new DateTime(2024, 1, 29, 9, 0, 0)));
			Assert.False(task.IsInDate(new DateTime(2024, 2, 12, 9, 0, 0)));
			task.Duration = "PT1H30M";
			Assert.Equal(new DateTime(2024, 1, 1, 10, 30, 0), task.DateEnd);
		}

		[Fact]
		public void DbEditorsWriteTheirFieldIntoTheObjectAndReadItBack()
		{
			var obj = new BaseObject();
			var text = new DbTextBox { AttributeName = "Name" };
			text.Object = obj;
			Assert.False(text.WasModified);
			text.Text = "PC-01";
			Assert.True(text.WasModified);
			text.SaveState();
			Assert.Equal("PC-01", obj["Name"]);
			Assert.Equal("PC-01", new DbTextBox { AttributeName = "Name", Object = obj }.Text);

			obj["Active"] = 1L; // as SQLite hands back an integer column
			var check = new DbCheckBox { AttributeName = "Active" };
			check.Object = obj;
			Assert.True(check.Checked);
			check.CheckState = CheckState.Unchecked;
			check.SaveState();
			Assert.Equal(false, obj["Active"]);
		}

		[Fact]
		public void NumberBoxesReadADecimalPointAsTheCulturesSeparator()
		{
			System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture, ui = System.Threading.Thread.CurrentThread.CurrentUICulture;
			try
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
				Assert.Equal(1.5m, new NumTextBox { AllowFractions = true, Text = "1.5" }.DecimalValue);
				Assert.Equal(1.5m, new DbTextBox { Text = "1.5" }.DecimalValue);
				// where the separator is a comma, a second one is refused
				System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("de-DE");
				Assert.Equal("1,53", new NumTextBox { AllowFractions = true, Text = "1,5,3" }.Text);
			}
			finally
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
				System.Threading.Thread.CurrentThread.CurrentUICulture = ui;
			}
		}

		[Fact]
		public void AnOutlockContainerUpdatedTwiceKeepsOneCollapseButtonAndEachItemOnce()
		{
			using (OutlockContainer container = new OutlockContainer())
			{
				Control layout = (Control)Field(container, "layoutContainer");
				container.BeginUpdate();
				container.AddItem("a", "Network", null, null, null);
				container.AddItem("b", "Printers", null, null, null);
				container.EndUpdate();
				int count = layout.Controls.Count;
				container.BeginUpdate();
				container.EndUpdate();
				Assert.Equal(count, layout.Controls.Count);
				Assert.Equal(3, layout.Controls.OfType<CheckBox>().Count());

				// the collapse button leaves the open item open
				container.SelectByKey("b");
				int selected = container.SelectedIndex;
				CheckBox collapse = (CheckBox)Field(container, "_collapseButton");
				typeof(CheckBox).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(collapse, new object[] { EventArgs.Empty });
				Assert.Equal(selected, container.SelectedIndex);
				Assert.True(layout.Controls.OfType<CheckBox>().Single(c => c != collapse && c.Text == "Printers").Checked);
			}
		}

		[Fact]
		public void PlannerLaysOutTwoTasksOnTheirDays()
		{
			var work = new CalendarData();
			var monday = new CalendarTask { Title = "backup", DateStart = new DateTime(2024, 1, 1, 9, 0, 0), DateEnd = new DateTime(2024, 1, 1, 11, 0, 0) };
			var wednesday = new CalendarTask { Title = "audit", DateStart = new DateTime(2024, 1, 3, 14, 0, 0), DateEnd = new DateTime(2024, 1, 3, 15, 0, 0) };
			work.DataList.Add(monday);
			work.DataList.Add(wednesday);
			Calendar.cd.Clear();
			Calendar.cd.Add(work);

			var calendar = new Calendar { Size = new System.Drawing.Size(740, 500) };
			calendar.Style = CalendarStyle.Week;
			calendar.Date = new DateTime(2024, 1, 2);
			calendar.UpdateCalendar();

			// what the panel drew: each task block with its day column and its top (9:00 and 14:00 of a 100-px day)
			var panel = calendar.Controls.Cast<Control>().Single(c => c.GetType().Name == "PanelCalendar");
			var blocks = ((IEnumerable)Field(panel, "isc")).Cast<object>()
				.ToDictionary(b => ((CalendarTask)Field(Field(b, "et"), "calTask")).Title, b => new[] { (int)Field(b, "day"), (int)Field(b, "y") });
			Assert.Equal(2, blocks.Count);
			Assert.Equal(new[] { 1, 37 }, blocks["backup"]); // the week starts on Sunday 31 December
			Assert.Equal(new[] { 3, 58 }, blocks["audit"]);

			// the menu of an important task ticks Important, not Executed
			monday.Important = true;
			object block = ((IEnumerable)Field(panel, "isc")).Cast<object>().Single(b => Field(Field(b, "et"), "calTask") == monday);
			panel.GetType().GetField("Selected").SetValue(panel, Field(block, "et"));
			panel.GetType().GetMethod("calContextMenu_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel, new object[] { null, null });
			var items = panel.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().ToDictionary(i => i.Text, i => i.Checked);
			Assert.True(items["Importante"]);
			Assert.False(items["Ejecutado"]);
		}

		[Fact]
		public void FireBoxTakesADropBesideItsImage()
		{
			using (Form form = new Form())
			{
				FireBox box = new FireBox();
				box.Image = new System.Drawing.Bitmap(42, 42);
				box.Size = new System.Drawing.Size(200, 200);
				int created = 0;
				box.HandleCreated += (s, e) => created++;
				form.Controls.Add(box);
				form.Show();
				Assert.Equal(1, created);

				box.SetDrop(new System.Drawing.Point(150, 150));
				box.EnableWaves = false;
				box.SizeMode = PictureBoxSizeMode.CenterImage;
				box.SetDrop(new System.Drawing.Point(150, 150));
				box.Image = new System.Drawing.Bitmap(22, 22);
				// the fire's bottom rows are drawn four pixels at a time, up to the last column of a width such as 100
				box.Image = new System.Drawing.Bitmap(100, 100);
				form.Close();
			}
		}
	}
}
