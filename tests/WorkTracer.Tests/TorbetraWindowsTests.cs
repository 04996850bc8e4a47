using System;
using CyraTia.DataBase;
using Torbetra.Windows.Forms;
using Xunit;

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
			check.CheckState = System.Windows.Forms.CheckState.Unchecked;
			check.SaveState();
			Assert.Equal(false, obj["Active"]);
		}
	}
}
