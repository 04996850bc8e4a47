/*
 * Holds one calendar entry for display: its text fields, start and end times, an optional
 * recurrence rule, and a set of drawing colors derived from one base color. Start and end can be
 * set as DateTime or as strings converted by DateTimeToStringConvertor. Setting Duration
 * recomputes the end from the current start, so start must be set first. IsInDate decides whether
 * the entry falls on a given day, either directly or through its recurrence rule. Setting Color
 * recalculates every derived color at once, and the constructor does this with gray so that all
 * colors start filled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Torbetra.Windows.Forms
{
	public class CalendarTask
	{
		public enum CalendarTaskType : uint
		{
			None = 0,
			Task,
			Note,
			ContractView
		}
		Color Color_BorderLeft, Color_BorderRight, Color_BgUnselectedRight;
		Color Color_Text, Color_BgSelectedRight, Color_BgSelectedLeft;
		CalendarTaskIcon calendarTaskIcon;
		string summary;
		string title;
		string customer;
		string linkName;
		String linkValue;
		bool disabledMove;
		bool important;
		public DateTime start;
		public DateTime end;
		bool executed;
		string duration;
		CalendarRule rRule;
		String uid;

		public CalendarTaskType Type = CalendarTaskType.Task;
		public CalendarTaskIcon CalendarTaskIcon
		{
			get { return calendarTaskIcon; }
			set { calendarTaskIcon = value; }
		}

		public string Summary
		{
			get { return summary; }
			set { summary = value; }
		}

		public string Title
		{
			get { return title; }
			set { title = value; }
		}

		public string Customer
		{
			get { return customer; }
			set { customer = value; }
		}

		public string LinkName
		{
			get { return linkName; }
			set { linkName = value; }
		}

		public string LinkValue
		{
			get { return linkValue; }
			set { linkValue = value; }
		}

		public bool DisabledMove
		{
			get { return disabledMove; }
			set { disabledMove = value; }
		}

		public bool Important
		{
			get { return important; }
			set { important = value; }
		}

		public DateTime DateStart
		{
			get { return start; }
			set { start = value; }
		}

		public string Start
		{
			get { return start.ToString(); }
			set { start = DateTimeToStringConvertor.StringToDate(value); }
		}

		public DateTime DateEnd
		{
			get { return end; }
			set { end = value; }
		}

		public string End
		{
			get
			{
				// A year of 1 marks an end that was never set (the default DateTime), and it is
				// shown as an empty string.
				if (end.Year == 1)
					return string.Empty;
				return end.ToString();
			}
			set { end = DateTimeToStringConvertor.StringToDate(value); }
		}

		public bool Executed
		{
			get { return executed; }
			set { executed = value; }
		}

		public string Duration
		{
			get { return duration; }
			set
			{
				// Only durations beginning with PT change the end; any other value is stored as
				// is. For example, PT2H gives start plus 2 hours, PT1H30M gives start plus 1 hour
				// 30 minutes, and PT45M, having no H, gives start plus 45 minutes.
				if (value.StartsWith("PT"))
				{
					if (value.EndsWith("H"))
					{
						string dur = value.Remove(0, 2);
						dur = dur.Remove(dur.Length - 1, 1);

						end = start.AddHours(int.Parse(dur));
					}
					if (value.EndsWith("M"))
					{
						string dur = value.Remove(0, 2);
						dur = dur.Remove(dur.Length - 1, 1);
						int hours = dur.IndexOf('H');

						end = start.AddHours(hours < 0 ? 0 : int.Parse(dur.Substring(0, hours))).AddMinutes(int.Parse(dur.Substring(hours + 1)));
					}
				}
				duration = value;
			}
		}

		public CalendarRule RRule
		{
			get { return rRule; }
			set { rRule = value; }
		}

		public String UID
		{
			get { return uid; }
			set { uid = value; }
		}

		public CalendarTask()
		{
			Color = Color.Gray;
		}
		public override string ToString()
		{
			return string.Format(
				"-–{0} Date: {1}-{2} Duration: {3}; UID: {4}, RRULE: {5}", summary, start, end, duration, uid, rRule);
		}

		public bool IsInDate(DateTime date)
		{
			// Any entry first matches its own calendar day, compared by day, month and year.
			if (start.ToString("ddMMyyyy") == date.ToString("ddMMyyyy"))
				return true;
			if (rRule == null)
				return false;

			// Repeats count only after the start and before Until, where MinValue means no end
			// date; an interval below 1 is treated as 1.
			if (start < date && (rRule.Until == DateTime.MinValue || date < rRule.Until))
			{
				int interval = Math.Max(1, rRule.Interval);
				int days = (date.Date - start.Date).Days;
				int months = (date.Year - start.Year) * 12 + date.Month - start.Month;
				switch (rRule.Type)
				{
					case FrequenceOfTask.Daily:
						return days % interval == 0;
					case FrequenceOfTask.Weekly:
						// Example: weekly every 2 weeks from a Monday. A Monday 14 days later
						// gives 14 / 7 = 2, and 2 % 2 = 0, so it matches.
						if (start.DayOfWeek == date.DayOfWeek && days / 7 % interval == 0)
							return true;
						break;
					case FrequenceOfTask.Monthly:
						if (start.Day == date.Day && months % interval == 0)
							return true;
						break;
					case FrequenceOfTask.Yearly:
						if (start.Month == date.Month && start.Day == date.Day && months / 12 % interval == 0)
							return true;
						break;
				}
			}
			return false;
		}

		public Color Color
		{
			get { return Color_BgSelectedLeft; }
			set
			{
				// Alpha is forced to 255. The lighter right shade adds 100 to each channel, capped
				// at 255, so (200, 50, 10) becomes (255, 150, 110).
				Color_BgSelectedLeft = Color.FromArgb(255, value.R, value.G, value.B);

				int diff = 100;
				int r, g, b;
				if (Color.R + diff > 255)
					r = 255;
				else
					r = Color.R + diff;

				if (Color.G + diff > 255)
					g = 255;
				else
					g = Color.G + diff;

				if (Color.B + diff > 255)
					b = 255;
				else
					b = Color.B + diff;

				Color_BgSelectedRight = Color.FromArgb(Color.A, r, g, b);

				// Text is white when the channel average is below 128, otherwise black; for (200,
				// 50, 10) the average is 86, giving white. The border reuses the text color.
				int valueR = (Color.R + Color.G + Color.B) / 3;
				if (valueR < 128)
					Color_Text = Color.White;
				else
					Color_Text = Color.Black;
				Color_BorderLeft = ColorText;
				Color_BgUnselectedRight = Color_BgSelectedRight;
			}
		}

		public Color ColorText
		{
			get
			{
				return Color_Text;
			}
		}

		public Color ColorBgSelectedLeft
		{
			get
			{
				return Color_BgSelectedLeft;
			}
		}

		public Color ColorBgSelectedRight
		{
			get
			{
				return Color_BgSelectedRight;
			}
		}

		public Color ColorBgUnselected
		{
			get
			{
				return Color_BgUnselectedRight;
			}
		}

		public Color ColorBorder
		{
			get
			{
				return Color_BorderLeft;
			}
		}
	}
}
