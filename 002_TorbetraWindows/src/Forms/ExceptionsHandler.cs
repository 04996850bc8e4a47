using System;
using System.Windows.Forms;
using WorkTracer;

namespace Torbetra.Windows.Forms
{
    /// <summary>
    /// A method with no arguments and no result, for Control.Invoke.
    /// </summary>
    public delegate void VoidDelegate();

    /// <summary>
    /// Reports an exception of a window: logged through MessagesStream and, with an owner, shown to the user.
    /// </summary>
    public class ExceptionsHandler
    {
        public static void Exception(Exception e)
        {
            MessagesStream.Exception(e);
        }

        public static void Exception(IWin32Window owner, Exception e)
        {
            MessagesStream.Exception(e);
            MessagesStream.ShowMessageError(owner, e.Message);
        }
    }
}
