using System;
using System.Windows.Forms;

namespace WorkTracerConsole
{
	/// <summary>
	/// The network watch page of the settings (MainControl): no options of its own yet.
	/// </summary>
	internal class OptionsPanel : WorkTracer.Windows.Forms.UserControl
	{
		public OptionsPanel()
		{
			Dock = DockStyle.Fill;
		}
	}

	/// <summary>
	/// The event watch page of the settings (MainControl): no options of its own yet.
	/// </summary>
	internal class TracerSettingsControl : WorkTracer.Windows.Forms.UserControl
	{
		public TracerSettingsControl()
		{
			Dock = DockStyle.Fill;
		}
	}
}
