namespace Torbetra.Windows.Forms
{
    /// <summary>
    /// Windows API calls of the data layer, under the name its callers use; each hands on to WorkTracer.Win32
    /// </summary>
    public static class Win32
    {
        /// <summary>
        /// Milliseconds since the system started
        /// </summary>
        public static uint GetTickCount()
        {
            return WorkTracer.Win32.GetTickCount();
        }
    }
}
