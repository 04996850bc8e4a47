namespace Torbetra.Windows.Forms
{
    internal class Const
    {
        /// <summary>
        /// String helper of the code's string hiding: hands its argument back unchanged.
        /// </summary>
        internal class RF
        {
            public static string slogan(string s)
            {
                return s;
            }
        }
    }
}
