namespace Torbetra.Windows.Forms
{
    /// <summary>
    /// String helper of the code's string hiding: hands its argument back unchanged.
    /// </summary>
    internal class FormatCore
    {
        public static string GetDateTimeCode(string s)
        {
            return s;
        }
    }
}
