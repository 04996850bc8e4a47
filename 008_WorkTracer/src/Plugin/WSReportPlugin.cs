/*
 * Provides a base report plugin whose members return fixed values: the display name and
 * description come from calls to 刉.漢, the image is null, the category is Unknown, and MakeReport
 * returns null without using its arguments. Every property and MakeReport are virtual, so
 * subclasses can override them. Disposal follows the standard pattern, and a flag makes later
 * Dispose calls skip the release block.
 */
using WorkTracer.Data;
using WorkTracer.Windows.Forms;
using 儼;

namespace WorkTracer.Plugin
{
    using System;
    using System.Drawing;
    using System.Collections;
    using System.Windows.Forms;

 
    public class WSReportPlugin : IPlugin, IDisposable
    {
        #region 초기화&종료
        /// <summary>
        /// Set once by Dispose(bool); while it is true, further Dispose calls do nothing.
        /// </summary>
        private bool disposed;

        public virtual string DisplayName
        {
            get { return 刉.漢("\u5647\u5647\u5643\u5643\u5640\u5643\u5647\u0449\u062b\u0908\u0654\u0d16\u0481\u04f1\u0a8c\u055f\u0358\u03fd\u0e7f\u0f5b\u08e9\u05ac\u0a71\u077b\u0924\u0161\u06f0\u0f0b\u0a8b\u00db\u0fd3\u019d\u00b0\u0c81\u00dc\u0f4d\u09d3\u0170\u0b28\u0768\u0ec6"); }
        }
        public virtual Image Image
        {
            get { return null; }
        }

        public virtual string Description
        {
            get { return 刉.漢("\u09f3\u09f0\u0af4\u0af4\u0af6\u0af4\u09f3\u06ad\u06b3\u0070\u0075\u003c\u008e\u06b3\u05bf\u0480\u07d5\u02b8\u07ef\u082d\u0174\u09cc\u0579\u052a\u086b\u04c9\u0546\u04bd\u0b21\u09ee\u0014\u020b\u01c3\u04f8\u07da\u013e\u0b9d\u0c2a"); }
        }
        public virtual PluginCategory Category
        {
            get { return PluginCategory.Unknown; }
        }
        #endregion

      
        /// <summary>
        /// Because cancel is an out parameter, every handler must assign it before returning.
        /// </summary>
        public delegate void ProgressHandle(object sender, IWorkstation workstation, ProgressState state, float progress, string message, out bool cancel);

        /// <summary>
        /// This implementation builds nothing and returns null; progressHandler is never invoked
        /// and owner is unused.
        /// </summary>
        public virtual string MakeReport(ArrayList workstations, bool includeDetails, bool includeSummary, ProgressHandle progressHandler, Control owner)
        {
            return null;
        }

        #region IDispose 자동생성 메서드

        /// <summary>
        /// 실행되고 있는 모든 리소스의 사용을 해제합니다.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Stops the runtime from finalizing this object after explicit disposal.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 실행되고 있는 리소스를 해제합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 해제해야 하는 경우 true이고, 그렇지 않으면 false입니다.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                }
                catch
                {
                    /// 예외처리는 진행하지 않습니다.
                }
                finally
                {
                    // Set in finally so the object counts as disposed even if the release code
                    // throws.
                    disposed = true;
                }
            }
        }
        #endregion
    }
}
