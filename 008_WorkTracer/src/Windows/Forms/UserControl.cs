using System;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// The base of the console's settings pages.
    /// </summary>
    public class UserControl : System.Windows.Forms.UserControl
    {
    }
}
