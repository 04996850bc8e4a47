using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using System.Windows.Forms;

using WorkTracer;
using WorkTracer.Plugin;
using WorkTracer.Windows.Forms;
using PluginResource = WorkTracer.Localization.Resources;

namespace WorkTracerPlugins.Workstation
{
	/// <summary>
	/// WorkTracerPlugins.Workstation.TraceRoutePage에 대한 요약 설명입니다.
	/// </summary>
	public partial class TraceRoutePage : WorkTracer.Plugin.TreePlugin
	{
		private WorkTracerPlugins.Workstation.Dialogs.DlgTraceRoute dlgTraceRoute = null;
		private System.ComponentModel.Container components = null;

		#region Plugin member variables

		public override string DisplayName
		{
			get
			{
				return PluginResource.GetString("CPT_TraceRouteName");
			}
		}

		public override System.Drawing.Image Image
		{
			get
			{
				return PluginResource.GetImage("TaskWork.ICO");
			}
		}

		public override string Description
		{
			get
			{
				return PluginResource.GetString("CPT_TraceRouteDesc");
			}
		}

		public override PluginCategory Category
		{
			get
			{
				return PluginCategory.FolderPlugin;
			}
		}

		public override string TreeGroup
		{
			get
			{
				return "Common";
			}
		}
		#endregion

		public TraceRoutePage()
		{
			InitializeComponent();
			CustomInitialize();
			this.Visible = false;
		}

		/// <summary>
		/// 사용하고 있는 모든 리소스를 정리합니다.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다.
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// TraceRoutePage
			// 
			this.Name = "TraceRoutePage";
			this.Size = new System.Drawing.Size(976, 602);
			this.Load += new System.EventHandler(this.TraceRoutePage_Load);
			this.VisibleChanged += new System.EventHandler(this.TraceRoutePage_VisibleChanged);
		}
		#endregion

		protected void CustomInitialize()
		{
		}
	}
}
