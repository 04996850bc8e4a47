using System;
using System.Drawing;

namespace WorkTracer.Plugin
{
	/// <summary>
	/// What every plugin of the program shows: its name, icon, description and category.
	/// </summary>
	public interface IPlugin
	{
		string DisplayName { get; }
		Image Image { get; }
		string Description { get; }
		PluginCategory Category { get; }
	}
}
