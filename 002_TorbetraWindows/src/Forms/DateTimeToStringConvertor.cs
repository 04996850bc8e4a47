using System;

namespace Torbetra.Windows.Forms
{
	/// <summary>Обратное преобразование для CalendarTask.Start/End (строка из DateTime.ToString()).</summary>
	internal class DateTimeToStringConvertor
	{
		public static DateTime StringToDate(string value)
		{
			if (String.IsNullOrEmpty(value))
				return DateTime.MinValue;
			return DateTime.Parse(value);
		}
	}
}
