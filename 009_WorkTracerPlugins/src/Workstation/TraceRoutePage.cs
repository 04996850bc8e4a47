/*
 * Embeds a trace-route dialog in this tree plugin page the first time the page becomes visible, as
 * a borderless child form filling the page.
 */
using System;
using System.Windows.Forms;

using System.Windows.Forms;

using WorkTracer;
using WorkTracer.Plugin;
using WorkTracer.Windows.Forms;

namespace WorkTracerPlugins.Workstation
{
	/// <summary>
	/// WorkTracerPlugins.Workstation.TraceRoutePage에 대한 요약 설명입니다.
	/// </summary>
	public partial class TraceRoutePage : WorkTracer.Plugin.TreePlugin
	{
		private void TraceRoutePage_Load(object sender, System.EventArgs e)
		{
		}

		private void TraceRoutePage_VisibleChanged(object sender, System.EventArgs e)
		{
			// The null check builds the dialog only once; later visibility changes reuse it.
			if (this.Visible && this.dlgTraceRoute == null)
			{
				this.dlgTraceRoute = new WorkTracerPlugins.Workstation.Dialogs.DlgTraceRoute();
				
				this.dlgTraceRoute.ShowInTaskbar = false;
				this.dlgTraceRoute.FormBorderStyle = FormBorderStyle.None;
				this.dlgTraceRoute.bt_Close.Visible = false;
				this.dlgTraceRoute.SettingsVisible = true;
				// A top-level form cannot be added as a child control, so TopLevel must be false
				// before Controls.Add.
				this.dlgTraceRoute.TopLevel = false;
	
				this.Controls.Add(this.dlgTraceRoute);
				this.dlgTraceRoute.Show();
				this.dlgTraceRoute.Dock = DockStyle.Fill;
			}
		}
	}
}
