using System;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// The kind of a balloon message that NotifyIconEx shows.
    /// </summary>
    public enum BalloonToolTipType
    {
        None,
        Info,
        Warning,
        Error,
    }
}
