using System;

namespace WorkTracer.Windows
{
    /// <summary>
    /// A view that saves its layout (selected page, column widths, ...) as a string and restores it from one.
    /// </summary>
    public interface IViewStateSerialize
    {
        string ViewState { get; set; }
    }
}
