namespace Torbetra.Windows.Forms
{
    /// <summary>
    /// Перевод текстов библиотеки: через WorkTracer.Tools.Translate; текст без перевода остается ключом.
    /// </summary>
    internal static class lang
    {
        public static string GetText(string key)
        {
            return WorkTracer.Tools.Translate(key);
        }
    }
}
