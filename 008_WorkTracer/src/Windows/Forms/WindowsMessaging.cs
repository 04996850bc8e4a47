using System;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// Window message numbers.
    /// </summary>
    internal static class WindowsMessaging
    {
        /// <summary>The first message number free for a window class's own messages.</summary>
        public const int WM_USER = 0x0400;
    }
}
