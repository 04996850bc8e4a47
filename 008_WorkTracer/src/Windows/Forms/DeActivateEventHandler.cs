using System;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// Called when a popup window loses the user's attention (a click, or another window activated).
    /// </summary>
    public delegate void DeActivateEventHandler();
}
