namespace WorkTracer.Localization
{
    /// <summary>
    /// The calendar's texts, through the program's one translation (Tools.Translate): a key with no
    /// translation comes back as the key's name.
    /// </summary>
    public static class Text
    {
        public static string Get(kUString key)
        {
            return Tools.Translate(key.ToString());
        }

        public static string Get(kFilesI key)
        {
            return Tools.Translate(key.ToString());
        }
    }
}
