using System;
using WorkTracer;

namespace WorkTracerPlugins.Workstation.Dialogs
{
	public partial class DlgCommandLine
	{
		protected void CustomInitialize()
		{
			this.Text = Tools.Translate(this.Text);
			this.lbl_CommmandLine.Text = Tools.Translate(this.lbl_CommmandLine.Text);
			this.bt_Run.Text = Tools.Translate(this.bt_Run.Text);
			this.bt_Cancel.Text = Tools.Translate(this.bt_Cancel.Text);
		}
	}
}
