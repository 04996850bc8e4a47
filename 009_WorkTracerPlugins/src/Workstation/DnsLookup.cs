using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Windows.Forms;
using WorkTracer.Plugin;
using WorkTracerPlugins.Workstation.Dialogs;

namespace WorkTracerPlugins.Workstation
{
	/// <summary>
	/// DnsLookup에 대한 요약 설명입니다.
	/// </summary>
	public class DnsLookup : TreePlugin
	{
		private DlgDnsLookup m_dlgDnsLookup = null; // 네트워크 스캔 창
		private System.ComponentModel.Container components = null;

		public override string DisplayName
		{
			get { return i18n._T(TextTable.ID.MenuPluginDnsLookup); }
		}
		public override System.Drawing.Image Image
		{
			get { return WorkTracerPlugins.Properties.Resources.dns; }
		}
		public override string Description
		{
			get { return i18n._T(TextTable.ID.PluginDnsLookup); }
		}
		public override PluginCategory Category
		{
			get { return PluginCategory.WorkstationLookup; }
		}
		public override string TreeGroup
		{
			get { return "WorkStationEnumG"; }
		}

		public DnsLookup()
		{
			InitializeComponent();
			CustomInitialize();
			base.Visible = false;
		}

		/// <summary>
		/// 사용하고 있는 모든 리소스를 정리합니다.
		/// </summary>
		protected override void Dispose(bool bIsDiposing)
		{
			if (bIsDiposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(bIsDiposing);
		}

		#region InitializeComponent

		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다.
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// DnsLookup
			// 
			this.Name = "네트워크 스캔";
			this.Size = new System.Drawing.Size(976, 602);
			this.Load += new System.EventHandler(this.SubnetCopy_Load);
			this.VisibleChanged += new EventHandler(OnChanged_Visible);
		}

		private void SubnetCopy_Load(object sender, System.EventArgs e)
		{

		}

		#endregion

		protected void CustomInitialize()
		{

		}

		private void OnChanged_Visible(object sender, EventArgs e)
		{
			if (base.Visible && m_dlgDnsLookup == null)
			{
				// 네트워크 스캔 다이얼로그 생성
				m_dlgDnsLookup = new DlgDnsLookup();
				m_dlgDnsLookup.ShowInTaskbar = false;
				m_dlgDnsLookup.FormBorderStyle = FormBorderStyle.None;
				m_dlgDnsLookup.Dock = DockStyle.Fill;
				m_dlgDnsLookup.bt_Close.Visible = false;

				m_dlgDnsLookup.TopLevel = false;
				this.Controls.Add(m_dlgDnsLookup);
				m_dlgDnsLookup.Show();
			}
		}
	}
}
