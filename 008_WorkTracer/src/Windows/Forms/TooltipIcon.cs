using System;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// The icon beside a balloon tooltip's title (the TTM_SETTITLE icon values).
    /// </summary>
    public enum TooltipIcon
    {
        None = 0,
        Info = 1,
        Warning = 2,
        Error = 3,
    }
}
