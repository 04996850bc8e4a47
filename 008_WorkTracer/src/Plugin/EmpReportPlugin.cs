/*
 * Provides a report plugin base whose virtual members return fixed defaults: a constant display
 * name and description, no image, the Unknown category and a null report. Derived classes change
 * behaviour by overriding these members. Disposal follows the standard pattern but releases
 * nothing; it only records that it has run.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using WorkTracer.Windows.Forms;

namespace WorkTracer.Plugin
{
    public class EmpReportPlugin : IPlugin, IDisposable
    {
        /// <summary>
        /// The out abort parameter lets the handler pass a flag back to whoever raises the progress
        /// callback.
        /// </summary>
        public delegate void ProgressHandle(object sender, object maxValue, ProgressState status,
            float value, string statusMessage, out bool abort);

        bool disposed = false;

        public virtual string DisplayName
        {
            get
            {
                return "ΩΩΩ╞偱睶╜ΩΩ╞偱°╟Ω¡Ï¶╒±▄ï~ΩΩ≤╣ΩΩΩ≤╣ΩΩΩ≤╣ΩΩΩ≤╣ΩΩΩ≤╣╜ΩΩ╞偱ΩΩ";
            }
        }
        public virtual Image Image
        {
            get
            {
                // No icon is supplied unless a subclass overrides this property.
                return null;
            }
        }
        public virtual string Description
        {
            get
            {
                return "ΩΩΩ╞偱睶╜ΩΩ╞偱°╟Ω´Ω╞偱ΩΩ≤╣ΩΩΩ≤╣ΩΩΩ≤╣ΩΩΩ≤╣ΩΩΩ≤╣¡Ï¶╒╜ΩΩ╞偱ΩΩΩ¼ΩΩ╞偱╩´Ω¡Ï¶╒ëΏ ÷Ω´Ω╞偱ΩΩ";
            }
        }

        public virtual PluginCategory Category
        {
            get
            {
                return PluginCategory.Unknown;
            }
        }

        public virtual string MakeReport(ArrayList empNos, bool openFile, bool isC2000,
            ProgressHandle progress, Control callerDialog)
        {
            // Returns null for any input, so callers get no report unless a derived class
            // overrides this method.
            return null;
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops the runtime from running any finalizer once the object has been disposed
            // explicitly.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes every Dispose call after the first do nothing.
            if (!disposed)
            {
                disposed = true;
            }
        }
    }
}
