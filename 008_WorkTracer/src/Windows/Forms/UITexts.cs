using System;
using System.Globalization;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// The texts of the DatePicker's time of day: the culture names that take the Korean morning text,
    /// and the morning text of every other culture.
    /// </summary>
    internal static class UITexts
    {
        public static string KorLCID
        {
            get { return "ko-KR"; }
        }

        public static string KorLCID2
        {
            get { return "ko"; }
        }

        public static string LCIDdefaultAMPM
        {
            get { return DateTimeFormatInfo.InvariantInfo.AMDesignator; }
        }
    }
}
