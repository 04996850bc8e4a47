using System;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// Where a balloon tooltip stands relative to the point that it shows.
    /// </summary>
    public enum BalloonAlignment
    {
        TopLeft,
        TopMiddle,
        TopRight,
        LeftMiddle,
        RightMiddle,
        BottomLeft,
        BottomMiddle,
        BottomRight,
    }
}
