/*
 * Holds one repeat rule (frequency, interval and end time) and converts it to and from a
 * semicolon-separated KEY=VALUE string. Parse goes through the pieces in order and sets only the
 * fields whose keys it recognises, so a later duplicate key overrides an earlier one. Unknown keys
 * and frequency values are written to the console, and the field keeps its previous value.
 */
using System;

namespace Torbetra.Windows.Forms
{
	/// <summary>Условия повтора.</summary>
	public class CalendarRule
	{
		/// <summary>Тип повтора.</summary>
		public FrequenceOfTask Type;
		/// <summary>Интервальный промежуток повтора.</summary>
		public int Interval;
		/// <summary>До какого времени повторять задание.</summary>
		public DateTime Until;

		public override string ToString()
		{
			return string.Format("FREQ={0};INTERVAL={1};UNTIL={2}",Type,Interval,Until);
		}

		/// <summary>Распарсить строку.</summary>
		public void Parse(string value)
		{
			foreach(string key in value.Split(';'))
			{
				// Keys match case-insensitively. A piece with no '=' makes IndexOf return -1, so
				// Substring throws ArgumentOutOfRangeException; the empty piece left by a trailing
				// ';' does this too.
				switch(key.Substring(0,key.IndexOf('=')).ToLower())
				{
					case "freq":
						switch(key.Substring(key.IndexOf('=')+1).ToLower())
						{
							case "daily":
								Type = FrequenceOfTask.Daily;
								break;
							case "weekly":
								Type = FrequenceOfTask.Weekly;
								break;
							case "monthly":
								Type = FrequenceOfTask.Monthly;
								break;
							case "yearly":
								Type = FrequenceOfTask.Yearly;
								break;
							default:
								Console.WriteLine("Type of frequence is undefined: {0}",key);
								break;
						};
						break;
					case "interval":
						// int.Parse throws FormatException on a non-numeric value, and that stops
						// the parse of any later pieces.
						Interval = int.Parse(key.Substring(key.IndexOf('=')+1).ToLower());
						break;
					case "until":
						Until = DateParser.ParseDate(key.Substring(key.IndexOf('=')+1));
						break;
					default:
						Console.WriteLine("Type of rule is undefined: {0}",key);
						break;
				}
			}
		}
	}
}
