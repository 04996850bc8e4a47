namespace Torbetra.Windows.Forms
{
    /// <summary>
    /// Windows API calls of the data layer, with their managed equivalents
    /// </summary>
    public static class Win32
    {
        /// <summary>
        /// Milliseconds since the system started
        /// </summary>
        public static uint GetTickCount()
        {
            return (uint)System.Environment.TickCount;
        }
    }
}
