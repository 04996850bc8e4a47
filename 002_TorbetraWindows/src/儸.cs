namespace 儸
{
    /// <summary>
    /// String helper of the code's string hiding: hands its argument back unchanged.
    /// </summary>
    public class 兢
    {
        public static string 嚛(string s)
        {
            return s;
        }
    }
}
