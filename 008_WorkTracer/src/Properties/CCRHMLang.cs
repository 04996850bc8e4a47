using System;

namespace WorkTracer.Properties
{
    /// <summary>
    /// The texts of the calculator box: the digit an empty box shows, the characters that replace it when typed,
    /// and the names of its parts and images (a name is its key).
    /// </summary>
    internal static class CCRHMLang
    {
        public static string TextDigit
        {
            get { return "0"; }
        }

        public static string CalcSymbol
        {
            get { return "0123456789"; }
        }

        public static string ConstValueTxtbox
        {
            get { return "ConstValueTxtbox"; }
        }

        public static string SplitPan
        {
            get { return "SplitPan"; }
        }

        public static string ValueTextBox
        {
            get { return "ValueTextBox"; }
        }

        public static string PointDropDown
        {
            get { return "PointDropDown"; }
        }

        public static string PointDropDown2
        {
            get { return "PointDropDown2"; }
        }

        public static string PointDropDown3
        {
            get { return "PointDropDown3"; }
        }
    }
}
