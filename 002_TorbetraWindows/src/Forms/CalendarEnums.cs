namespace Torbetra.Windows.Forms
{
	/// <summary>Вид календаря: день, неделя, месяц.</summary>
	public enum CalendarStyle
	{
		Day,
		Week,
		Month
	}

	/// <summary>Вид навигатора ModernCalendar.</summary>
	public enum MonthCalendarStyle
	{
		Week,
		Month
	}

	/// <summary>Значок задачи.</summary>
	public enum CalendarTaskIcon
	{
		None,
		Action,
		Info,
		Meet,
		Question,
		Warning
	}

	/// <summary>Частота повтора задачи (FREQ).</summary>
	public enum FrequenceOfTask
	{
		Daily,
		Weekly,
		Monthly,
		Yearly
	}
}
