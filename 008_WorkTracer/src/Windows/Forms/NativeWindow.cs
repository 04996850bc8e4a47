/*
 * Subclasses a window so that DeActivated fires when a mouse button is pressed in it, or when it
 * gets a non-client activation more than 500 ms after message 0x1. Handlers fire once: the
 * delegate is cleared after each call, so subscribers must add themselves again.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// Native window that reports deactivation on a mouse click or a non-client activation.
    /// </summary>
    internal class NativeWindow : System.Windows.Forms.NativeWindow
    {
        private const int WM_LBUTTONDOWN = 0x201;
        private const int WM_RBUTTONDOWN = 0x204;
        private const int WM_KILLFOCUS = 0x8;
        private DeActivateEventHandler m_deactivateEvent;
        private uint lastActivateTicks = 0;

        public event DeActivateEventHandler DeActivated
        {
            // Synchronized locks the instance, so concurrent adds and removes do not lose
            // handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_deactivateEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_deactivateEvent -= value;
            }
        }
        
        protected override void WndProc(ref Message m)
        {
            
            if (m.Msg == 0x1)
            {
                // Stamps the tick count used by the 500 ms check below.
                lastActivateTicks = Win32.GetTickCount();
            }

            if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN)
            {
                if (m_deactivateEvent != null)
                {
                    m_deactivateEvent();
                    m_deactivateEvent = null;
                }
            }

            // The 500 ms window ignores a non-client activation that arrives right after the stamp
            // above.
            if (m.Msg == WM_NCACTIVATE && ((Win32.GetTickCount() - lastActivateTicks) > 500)
                                       && m_deactivateEvent != null)
            {
                m_deactivateEvent();
                m_deactivateEvent = null;
            }
            // The message always reaches default processing after any event has been raised.
            base.WndProc(ref m);
        }

        public const int WM_NCACTIVATE = 0x86;

    }
}
