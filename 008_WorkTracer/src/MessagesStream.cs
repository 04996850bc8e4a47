using System;
using System.Windows.Forms;

namespace WorkTracer
{
	/// <summary>
	/// The program's message log: writes messages and errors to the trace, hands logged events
	/// to whoever listens, and shows the dialog boxes the code asks for.
	/// </summary>
	public class MessagesStream
	{
		public delegate void LogMessageProviderHandle(int code, string name, string type, string message, string extra);
		public static event LogMessageProviderHandle LogMessageProvider;

		public static void Message(string message)
		{
			System.Diagnostics.Trace.WriteLine(message);
		}

		public static void Message(string source, string message)
		{
			Message(source + ": " + message);
		}

		public static void MessageError(string message)
		{
			Message(message);
		}

		public static void MessageError(string source, string message)
		{
			Message(source, message);
		}

		public static void Exception(Exception exception)
		{
			if (exception != null)
				Message(exception.ToString());
		}

		public static void LogMessage(int code, string name, string type, string message, string extra)
		{
			Message(name, message);
			LogMessageProviderHandle handler = LogMessageProvider;
			if (handler != null)
				handler(code, name, type, message, extra);
		}

		private static void Show(IWin32Window owner, string message, string caption, MessageBoxIcon icon, bool silent)
		{
			Message(caption, message);
			if (silent)
				return;
			MessageBox.Show(owner, message, caption, MessageBoxButtons.OK, icon);
		}

		public static void ShowMessageError(string message)
		{
			Show(null, message, "", MessageBoxIcon.Error, false);
		}

		public static void ShowMessageError(IWin32Window owner, string message)
		{
			Show(owner, message, "", MessageBoxIcon.Error, false);
		}

		public static void ShowMessageError(IWin32Window owner, string message, string caption)
		{
			Show(owner, message, caption, MessageBoxIcon.Error, false);
		}

		public static void ShowMessageError(IWin32Window owner, string message, string caption, bool silent)
		{
			Show(owner, message, caption, MessageBoxIcon.Error, silent);
		}

		public static void ShowMessageInfo(string message)
		{
			Show(null, message, "", MessageBoxIcon.Information, false);
		}

		public static void ShowMessageInfo(IWin32Window owner, string message)
		{
			Show(owner, message, "", MessageBoxIcon.Information, false);
		}

		public static void ShowMessageInfo(IWin32Window owner, string message, string caption)
		{
			Show(owner, message, caption, MessageBoxIcon.Information, false);
		}

		public static void ShowMessageInfo(IWin32Window owner, string message, string caption, bool silent)
		{
			Show(owner, message, caption, MessageBoxIcon.Information, silent);
		}

		/// <summary>Debug details go to the log only.</summary>
		public static void ShowMessageDebug(IWin32Window owner, string message, string caption)
		{
			Message(caption, message);
		}

		public static void ShowMessageDebug(IWin32Window owner, string message, string caption, bool silent)
		{
			Message(caption, message);
		}

		public static void ShowMessageException(IWin32Window owner, string message, string caption)
		{
			Show(owner, message, caption, MessageBoxIcon.Error, false);
		}
	}
}
