using System;

namespace WorkTracer.Properties
{
    /// <summary>
    /// The names and keys the tab control loads: its scroll button images, the window class of the
    /// scroll buttons it hooks, the text of its mode menu and the entries of its saved view state.
    /// A name is its key.
    /// </summary>
    internal static class Resources
    {
        public static string Prev
        {
            get { return "Prev"; }
        }

        public static string Next
        {
            get { return "Next"; }
        }

        public static string PrevDisabled
        {
            get { return "PrevDisabled"; }
        }

        public static string NextDisabled
        {
            get { return "NextDisabled"; }
        }

        /// <summary>The window class of the up-down control that scrolls the tabs.</summary>
        public static string UpDownClassName
        {
            get { return "msctls_updown32"; }
        }

        public static string ModeSelect
        {
            get { return "ModeSelect"; }
        }

        public static string ControlTabState1
        {
            get { return "ControlTabState1="; }
        }

        public static string ControlTabState2
        {
            get { return "ControlTabState2="; }
        }

        public static string ControlStateInterval
        {
            get { return "\n"; }
        }
    }
}
