using System;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// A control whose drawing quality can be chosen.
    /// </summary>
    public interface IControlQuality
    {
        ControlQuality Quality { get; set; }
    }
}
