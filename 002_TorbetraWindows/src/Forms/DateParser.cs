using System;

namespace Torbetra.Windows.Forms
{
	internal class DateParser
	{
		/// <summary>
		/// Parses a valid iso date string to a datetime object and correctly converts it to the local time
		/// </summary>
		public static DateTime ParseDate(string dateParam)
		{
			DateTime newDate;
			string tmpDate = dateParam.Remove(8, 1); // don't need the "T" between the date and the time.
			if (tmpDate.EndsWith("Z")) // has a utc time so the date has to be converted to local time
			{
				// need to have a datetime in local time.
				newDate = DateTime.ParseExact(tmpDate.Remove(tmpDate.Length - 1, 1),"yyyyMMddHHmmss", null);
				newDate = DateTime.SpecifyKind(newDate, DateTimeKind.Utc).ToLocalTime(); // uses the utc offset valid at that date
			}
			else // if it isn't, then it is a local time so no need to convert it.
			{
				newDate = DateTime.ParseExact(tmpDate, "yyyyMMddHHmmss", null);
			}
			return newDate;
		}
	}
}
