using System;
using System.Windows.Forms;

namespace Torbetra.Windows.Forms
{
    /// <summary>
    /// Приостанавливает раскладку элемента управления на время пакета изменений: using (ControlUpdate.Lock(control)) { ... }.
    /// </summary>
    public class ControlUpdate : IDisposable
    {
        private Control control;

        private ControlUpdate(Control control)
        {
            this.control = control;
            control.SuspendLayout();
        }

        public static ControlUpdate Lock(Control control)
        {
            return new ControlUpdate(control);
        }

        public void Dispose()
        {
            control.ResumeLayout(true);
            control.Invalidate(true);
        }
    }
}
