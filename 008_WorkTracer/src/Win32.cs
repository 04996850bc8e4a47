using System;
using System.Drawing;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace WorkTracer
{
	/// <summary>
	/// Windows API entries the code calls. Where .NET offers the same, the body is managed.
	/// </summary>
	public class Win32
	{
		public const int WM_DESTROY = 0x0002;
		public const int WM_PAINT = 0x000F;
		public const int WM_CLOSE = 0x0010;
		public const int WM_ERASEBKGND = 0x0014;
		public const uint GW_HWNDNEXT = 2;
		public const uint GW_CHILD = 5;

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct PAINTSTRUCT
		{
			public IntPtr hdc;
			public int fErase;
			public RECT rcPaint;
			public int fRestore;
			public int fIncUpdate;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public byte[] rgbReserved;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private class NETRESOURCE
		{
			public int dwScope;
			public int dwType;
			public int dwDisplayType;
			public int dwUsage;
			public string lpLocalName;
			public string lpRemoteName;
			public string lpComment;
			public string lpProvider;
		}

		private const int RESOURCETYPE_DISK = 1;

		[DllImport("mpr.dll", CharSet = CharSet.Auto)]
		private static extern int WNetAddConnection2(NETRESOURCE netResource, string password, string username, int flags);
		[DllImport("mpr.dll", CharSet = CharSet.Auto)]
		private static extern int WNetCancelConnection2(string name, int flags, bool force);

		/// <summary>Connects to the share \\host\share with the given account.</summary>
		public static bool OpenRemoteShare(string remotePath, string user, string password)
		{
			NETRESOURCE resource = new NETRESOURCE();
			resource.dwType = RESOURCETYPE_DISK;
			resource.lpRemoteName = remotePath;
			return WNetAddConnection2(resource, password, user, 0) == 0;
		}

		public static bool CloseRemoteShare(string remotePath)
		{
			return WNetCancelConnection2(remotePath, 0, true) == 0;
		}

		public static uint GetTickCount()
		{
			return unchecked((uint)Environment.TickCount);
		}

		public static int IsDebuggerPresent()
		{
			return Debugger.IsAttached ? 1 : 0;
		}

		public static bool IsRemoteSession()
		{
			return System.Windows.Forms.SystemInformation.TerminalServerSession;
		}

		/// <summary>Whether the handle is a window of this program that still exists.</summary>
		public static bool IsWindow(IntPtr hWnd)
		{
			return hWnd != IntPtr.Zero && System.Windows.Forms.NativeWindow.FromHandle(hWnd) != null;
		}

		/// <summary>Whether the handle is a window of this program that is shown.</summary>
		public static bool IsWindowVisible(IntPtr hWnd)
		{
			System.Windows.Forms.Control control = hWnd == IntPtr.Zero ? null : System.Windows.Forms.Control.FromHandle(hWnd);
			return control != null && control.Visible;
		}

		[DllImport("user32.dll", EntryPoint = "GetAsyncKeyState")]
		static extern short GetAsyncKeyStateNative(int vKey);

		/// <summary>
		/// Whether a key is down; where the system has none to tell (no user32 outside Windows) WinForms answers for
		/// the mouse buttons, Shift, Ctrl and Alt, and every other key is "up" (0).
		/// </summary>
		public static short GetAsyncKeyState(int vKey)
		{
			try
			{
				return GetAsyncKeyStateNative(vKey);
			}
			catch (EntryPointNotFoundException)
			{
				return KeyStateFromWinForms(vKey);
			}
			catch (DllNotFoundException)
			{
				return KeyStateFromWinForms(vKey);
			}
		}

		static short KeyStateFromWinForms(int vKey)
		{
			System.Windows.Forms.Keys modifiers = System.Windows.Forms.Control.ModifierKeys;
			System.Windows.Forms.MouseButtons buttons = System.Windows.Forms.Control.MouseButtons;
			bool down;
			switch (vKey)
			{
				case 0x01: down = (buttons & System.Windows.Forms.MouseButtons.Left) != 0; break;
				case 0x02: down = (buttons & System.Windows.Forms.MouseButtons.Right) != 0; break;
				case 0x04: down = (buttons & System.Windows.Forms.MouseButtons.Middle) != 0; break;
				case 0x10: case 0xA0: case 0xA1: down = (modifiers & System.Windows.Forms.Keys.Shift) != 0; break;
				case 0x11: case 0xA2: case 0xA3: down = (modifiers & System.Windows.Forms.Keys.Control) != 0; break;
				case 0x12: case 0xA4: case 0xA5: down = (modifiers & System.Windows.Forms.Keys.Alt) != 0; break;
				default: down = false; break;
			}
			return down ? unchecked((short)0x8000) : (short)0;
		}
		[DllImport("user32.dll")]
		public static extern IntPtr BeginPaint(IntPtr hWnd, ref PAINTSTRUCT ps);
		[DllImport("user32.dll")]
		public static extern bool EndPaint(IntPtr hWnd, ref PAINTSTRUCT ps);
		[DllImport("user32.dll", EntryPoint = "GetUpdateRect")]
		static extern int GetUpdateRectNative(IntPtr hWnd, ref RECT rect, bool erase);

		/// <summary>
		/// The window's update region; where the system has none to give (no user32 outside Windows) it answers 0,
		/// "no update region", and the control paints through WinForms' own WM_PAINT handling.
		/// </summary>
		public static int GetUpdateRect(IntPtr hWnd, ref RECT rect, bool erase)
		{
			try
			{
				return GetUpdateRectNative(hWnd, ref rect, erase);
			}
			catch (EntryPointNotFoundException)
			{
				return 0;
			}
			catch (DllNotFoundException)
			{
				return 0;
			}
		}
		[DllImport("user32.dll")]
		public static extern bool InvalidateRect(IntPtr hWnd, ref RECT rect, bool erase);
		[DllImport("user32.dll")]
		public static extern bool ValidateRect(IntPtr hWnd, ref RECT rect);
		[DllImport("user32.dll")]
		public static extern bool GetClientRect(IntPtr hWnd, ref RECT rect);
		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hWnd, ref RECT rect);
		// The same calls for callers that hand a Rectangle in: its X, Y, Width and Height receive left, top, right and bottom.
		[DllImport("user32.dll")]
		public static extern bool InvalidateRect(IntPtr hWnd, ref Rectangle rect, bool erase);
		[DllImport("user32.dll")]
		public static extern bool ValidateRect(IntPtr hWnd, ref Rectangle rect);
		[DllImport("user32.dll")]
		public static extern bool GetClientRect(IntPtr hWnd, ref Rectangle rect);
		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hWnd, ref Rectangle rect);
		[DllImport("user32.dll")]
		public static extern IntPtr GetWindowDC(IntPtr hWnd);
		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
		/// <summary>
		/// The first child (GW_CHILD) or the next sibling (GW_HWNDNEXT) of a window, among the program's controls.
		/// </summary>
		public static IntPtr GetWindow(IntPtr hWnd, uint cmd)
		{
			System.Windows.Forms.Control control = System.Windows.Forms.Control.FromHandle(hWnd);
			if (control == null)
				return IntPtr.Zero;
			if (cmd == GW_CHILD)
				return control.Controls.Count > 0 ? control.Controls[0].Handle : IntPtr.Zero;
			if (cmd == GW_HWNDNEXT && control.Parent != null)
			{
				int index = control.Parent.Controls.IndexOf(control);
				return index + 1 < control.Parent.Controls.Count ? control.Parent.Controls[index + 1].Handle : IntPtr.Zero;
			}
			return IntPtr.Zero;
		}
		[DllImport("user32.dll")]
		public static extern IntPtr GetParent(IntPtr hWnd);
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int GetClassName(IntPtr hWnd, StringBuilder className, int maxCount);
		/// <summary>
		/// The class of a window of the program: the type name of its control.
		/// </summary>
		public static int GetClassName(IntPtr hWnd, char[] className, int maxCount)
		{
			System.Windows.Forms.Control control = System.Windows.Forms.Control.FromHandle(hWnd);
			string name = control == null ? "" : control.GetType().Name;
			int length = Math.Min(name.Length, Math.Min(maxCount, className.Length));
			name.CopyTo(0, className, 0, length);
			return length;
		}
		[DllImport("user32.dll")]
		public static extern IntPtr GetForegroundWindow();
		[DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
		static extern bool SetForegroundWindowNative(IntPtr hWnd);

		/// <summary>
		/// Brings the window to the front; where user32 has no such entry (outside Windows) the program's own form
		/// that holds the handle is activated.
		/// </summary>
		public static bool SetForegroundWindow(IntPtr hWnd)
		{
			try
			{
				return SetForegroundWindowNative(hWnd);
			}
			catch (EntryPointNotFoundException)
			{
			}
			catch (DllNotFoundException)
			{
			}
			System.Windows.Forms.Control control = System.Windows.Forms.Control.FromHandle(hWnd);
			System.Windows.Forms.Form form = control == null ? null : control.FindForm();
			if (form == null)
				return false;
			form.Activate();
			return true;
		}
		[DllImport("user32.dll", EntryPoint = "SetFocus")]
		static extern IntPtr SetFocusNative(IntPtr hWnd);

		/// <summary>
		/// Gives the window the keyboard focus and answers the one that had it; where user32 has no such entry
		/// (outside Windows) the program's own control of that handle is focused.
		/// </summary>
		public static IntPtr SetFocus(IntPtr hWnd)
		{
			try
			{
				return SetFocusNative(hWnd);
			}
			catch (EntryPointNotFoundException)
			{
			}
			catch (DllNotFoundException)
			{
			}
			System.Windows.Forms.Control control = System.Windows.Forms.Control.FromHandle(hWnd);
			System.Windows.Forms.Form form = control == null ? null : control.FindForm();
			System.Windows.Forms.Control before = form == null ? null : form.ActiveControl;
			if (control != null)
				control.Focus();
			return before == null ? IntPtr.Zero : before.Handle;
		}
		[DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint = "FindWindow")]
		static extern IntPtr FindWindowNative(string className, string windowName);

		/// <summary>
		/// The window of that class and title (null matches any); where user32 has no such entry (outside Windows)
		/// only the program's own open forms are searched, the class being the type name of the form.
		/// </summary>
		public static IntPtr FindWindow(string className, string windowName)
		{
			try
			{
				return FindWindowNative(className, windowName);
			}
			catch (EntryPointNotFoundException)
			{
			}
			catch (DllNotFoundException)
			{
			}
			foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms)
			{
				if ((className == null || form.GetType().Name == className) && (windowName == null || form.Text == windowName))
					return form.Handle;
			}
			return IntPtr.Zero;
		}
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
	}
}
