using System;

namespace WorkTracer.Plugin
{
	/// <summary>
	/// The category a plugin names for itself.
	/// </summary>
	public enum PluginCategory
	{
		Unknown,
		None,
		Builtin,
		Command,
		Common,
		DisplayPage,
		EditorPlugin,
		EmployeeView,
		Equipment,
		Export,
		FolderPlugin,
		General,
		General_View,
		Hardware,
		NetSupport,
		Relative,
		ReportLibrary,
		Reportings,
		Reports,
		ToolBar,
		Tools,
		Vertical,
		WSInformation,
		Workstation,
		WorkstationLookup,
		WorkstationPlugin,
		WorkstationReport,
		Workstations
	}
}
