using System;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// A control that draws itself in one of the <see cref="ControlThemes"/>.
    /// </summary>
    public interface IControlTheme
    {
        ControlThemes Theme { get; set; }

        ControlThemes SupportedThemes { get; }
    }
}
