using System;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// How carefully a WorkTracer control draws itself; Low skips the costly parts.
    /// </summary>
    public enum ControlQuality
    {
        Minimum,
        Low,
        HighSpeed,
        Standart,
        AntiAlias,
        Highest,
    }
}
