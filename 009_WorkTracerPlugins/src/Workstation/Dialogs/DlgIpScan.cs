using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Threading;
using System.Net;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml;
using System.Management;
using System.DirectoryServices;
using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows.Forms.AD;
using WorkTracer.Windows.Forms.Controls;
using CyraTia.DataBase;
using Torbetra.Windows.Forms;
using Torbetra.Windows;


namespace WorkTracerPlugins.Workstation.Dialogs
{
	public partial class DlgIpScan : System.Windows.Forms.Form
	{
		private RenneVan.NetScanClass NetScan;
		private RenneVan._INetScanEvents_HostInfoEnumFuncEventHandler NetScanEvent;
		private UInt32[] NetSupportZonesAddr = null;
		private UInt32[] NetSupportZonesMask = null;

		private bool ScanningNow = false;

		private WorkTracer.Windows.Forms.Label labelInfo;
		private System.Windows.Forms.GroupBox groupBoxParameters;
		private System.Windows.Forms.CheckBox checkBoxSliceComments;
		private WorkTracer.Windows.Forms.Button buttonShowHide;
		private WorkTracer.Windows.Forms.Button buttonStart;
		private System.Windows.Forms.Panel panel;
		private WorkTracer.Windows.Forms.ListView listViewResult;
		private System.Windows.Forms.Label labelIPEnd;
		private System.Windows.Forms.Label labelIPStart;
		private WorkTracer.Windows.Forms.ComboBox comboBoxZones;
		private System.Windows.Forms.Label labelZone;
		private WorkTracer.Windows.Forms.Controls.IPEditBox maskedTextBoxIPStart;
		private WorkTracer.Windows.Forms.Controls.IPEditBox maskedTextBoxIPEnd;
		public System.Windows.Forms.CheckBox checkBoxResolveSnmp;
		private System.Windows.Forms.ContextMenuStrip contextMenu;
		private System.Windows.Forms.ToolStripMenuItem menuItemAddSnmp2;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem menuItemCopy2;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripMenuItem menuItemSaveReport2;
		private System.Windows.Forms.ToolStripMenuItem menuItemAdd2;
		private System.Windows.Forms.ToolStripMenuItem menuItemAddSnmp3;
		private System.Windows.Forms.ToolStripMenuItem menuItemAdd;
		private System.Windows.Forms.ToolStripMenuItem menuItemAddSnmp;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem menuItemCopy;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem menuItemSaveReport;
		private System.ComponentModel.IContainer components;

		private int imageSnmp;

		private bool ScannerStarted = false;
		private bool ReleaseInputAfterStop = false;
		private SaveStringDelegate SaveStringDelegateInstance;
		private int ScanningCount = 0;
		private string scanDescription;
		private Dictionary<string, RenneVan.SNMPXMLInfoClass> SnmpInfos = new Dictionary<string, RenneVan.SNMPXMLInfoClass>();

		public class IPStatus
		{
			public const UInt32 IP_STATUS_BASE = 11000;
			public const UInt32 IP_SUCCESS = 0;
			public const UInt32 IP_BUF_TOO_SMALL = 11001;
			public const UInt32 IP_DEST_NET_UNREACHABLE = 11002;
			public const UInt32 IP_DEST_HOST_UNREACHABLE = 11003;
			public const UInt32 IP_DEST_PROT_UNREACHABLE = 11004;
			public const UInt32 IP_DEST_PORT_UNREACHABLE = 11005;
			public const UInt32 IP_NO_RESOURCES = 11006;
			public const UInt32 IP_BAD_OPTION = 11007;
			public const UInt32 IP_HW_ERROR = 11008;
			public const UInt32 IP_PACKET_TOO_BIG = 11009;
			public const UInt32 IP_REQ_TIMED_OUT = 11010;
			public const UInt32 IP_BAD_REQ = 11011;
			public const UInt32 IP_BAD_ROUTE = 11012;
			public const UInt32 IP_TTL_EXPIRED_TRANSIT = 11013;
			public const UInt32 IP_TTL_EXPIRED_REASSEM = 11014;
			public const UInt32 IP_PARAM_PROBLEM = 11015;
			public const UInt32 IP_SOURCE_QUENCH = 11016;
			public const UInt32 IP_OPTION_TOO_BIG = 11017;
			public const UInt32 IP_BAD_DESTINATION = 11018;

			public static string GetIpStatusString(UInt32 ipStatus)
			{
				switch (ipStatus)
				{
					case 0: return "Succ";
					case 11001: return "Err:BufSmall";
					case 11002: return "Err:NetUnreach";
					case 11003: return "Err:HostUnreach";
					case 11004: return "Err:ProtUnreach";
					case 11005: return "Err:PortUnreach";
					case 11006: return "Err:NoResources";
					case 11007: return "Err:BadOption";
					case 11008: return "Err:HW";
					case 11009: return "Err:BigPack";
					case 11010: return "Err:Timou";
					case 11011: return "Err:BadReq";
					case 11012: return "Err:BadRoute";
					case 11013: return "Err:TransitExpired";
					case 11014: return "Err:ReassembExpired";
					case 11015: return "Err:BadParam";
					case 11016: return "Err:NetCongestion";
					case 11017: return "Err:BigOption";
					case 11018: return "Err:BadDestination";
				}
				return null;
			}
		}

		public bool get_SettingsVisible()
		{
			return groupBoxParameters.Visible;
		}
		public void set_SettingsVisible(bool value)
		{
			if (value)
			{
				groupBoxParameters.Visible = true;

				labelInfo.Height = 178;
				buttonShowHide.Image = 
					Torbetra.Data.Configuration.Instance.CreateImageFromStringResourceReference("hide16");
			}
			else
			{
				groupBoxParameters.Visible = false;
				labelInfo.Height = 32;

				buttonShowHide.Image = 
					Torbetra.Data.Configuration.Instance.CreateImageFromStringResourceReference("show16");
			}
		}

		public DlgIpScan()
		{
			InitializeComponent();

			CustomInitialize();
		}

		private void DlgIpScan_Load(object sender, System.EventArgs e)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.labelInfo = new WorkTracer.Windows.Forms.Label();
			this.groupBoxParameters = new System.Windows.Forms.GroupBox();
			this.maskedTextBoxIPEnd = new WorkTracer.Windows.Forms.Controls.IPEditBox();
			this.maskedTextBoxIPStart = new WorkTracer.Windows.Forms.Controls.IPEditBox();
			this.comboBoxZones = new WorkTracer.Windows.Forms.ComboBox();
			this.checkBoxResolveSnmp = new System.Windows.Forms.CheckBox();
			this.checkBoxSliceComments = new System.Windows.Forms.CheckBox();
			this.labelIPEnd = new System.Windows.Forms.Label();
			this.labelIPStart = new System.Windows.Forms.Label();
			this.labelZone = new System.Windows.Forms.Label();
			this.panel = new System.Windows.Forms.Panel();
			this.listViewResult = new WorkTracer.Windows.Forms.ListView();
			this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemAddSnmp = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.menuItemCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.menuItemSaveReport = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemAdd2 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemAddSnmp2 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.menuItemCopy2 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.menuItemSaveReport2 = new System.Windows.Forms.ToolStripMenuItem();
			this.buttonStart = new WorkTracer.Windows.Forms.Button();
			this.buttonShowHide = new WorkTracer.Windows.Forms.Button();
			this.menuItemAddSnmp3 = new System.Windows.Forms.ToolStripMenuItem();
			this.groupBoxParameters.SuspendLayout();
			this.panel.SuspendLayout();
			this.contextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelInfo
			// 
			this.labelInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.labelInfo.EnableShadow = true;
			this.labelInfo.FirstColor = System.Drawing.Color.White;
			this.labelInfo.Image = null;
			this.labelInfo.Location = new System.Drawing.Point(0, 200);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.SecondColor = System.Drawing.Color.LightGray;
			this.labelInfo.ShadowColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.labelInfo.Size = new System.Drawing.Size(644, 178);
			this.labelInfo.TabIndex = 4;
			this.labelInfo.TabStop = false;
			this.labelInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelInfo.Theme = WorkTracer.Windows.Forms.ControlThemes.Blue;
			// 
			// groupBoxParameters
			// 
			this.groupBoxParameters.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.groupBoxParameters.Controls.Add(this.maskedTextBoxIPEnd);
			this.groupBoxParameters.Controls.Add(this.maskedTextBoxIPStart);
			this.groupBoxParameters.Controls.Add(this.comboBoxZones);
			this.groupBoxParameters.Controls.Add(this.checkBoxResolveSnmp);
			this.groupBoxParameters.Controls.Add(this.checkBoxSliceComments);
			this.groupBoxParameters.Controls.Add(this.labelIPEnd);
			this.groupBoxParameters.Controls.Add(this.labelIPStart);
			this.groupBoxParameters.Controls.Add(this.labelZone);
			this.groupBoxParameters.Location = new System.Drawing.Point(4, 206);
			this.groupBoxParameters.Name = "groupBoxParameters";
			this.groupBoxParameters.Size = new System.Drawing.Size(638, 142);
			this.groupBoxParameters.TabIndex = 9;
			this.groupBoxParameters.TabStop = false;
			this.groupBoxParameters.Text = "Para*meeLK";
			this.groupBoxParameters.Enter += new System.EventHandler(this.TestValuesForComboBoxZone);
			// 
			// maskedTextBoxIPEnd
			// 
			this.maskedTextBoxIPEnd.IP = 0u;
			this.maskedTextBoxIPEnd.Location = new System.Drawing.Point(118, 72);
			this.maskedTextBoxIPEnd.Name = "maskedTextBoxIPEnd";
			this.maskedTextBoxIPEnd.Size = new System.Drawing.Size(201, 20);
			this.maskedTextBoxIPEnd.TabIndex = 48;
			this.maskedTextBoxIPEnd.Enter += new System.EventHandler(this.TestValuesForComboBoxZone);
			// 
			// maskedTextBoxIPStart
			// 
			this.maskedTextBoxIPStart.IP = 0u;
			this.maskedTextBoxIPStart.Location = new System.Drawing.Point(118, 47);
			this.maskedTextBoxIPStart.Name = "maskedTextBoxIPStart";
			this.maskedTextBoxIPStart.Size = new System.Drawing.Size(201, 20);
			this.maskedTextBoxIPStart.TabIndex = 47;
			this.maskedTextBoxIPStart.Enter += new System.EventHandler(this.TestValuesForComboBoxZone);
			// 
			// comboBoxZones
			// 
			this.comboBoxZones.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.comboBoxZones.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxZones.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.comboBoxZones.Image = null;
			this.comboBoxZones.Location = new System.Drawing.Point(118, 20);
			this.comboBoxZones.Name = "comboBoxZones";
			this.comboBoxZones.SecondColor = System.Drawing.Color.DarkGray;
			this.comboBoxZones.Size = new System.Drawing.Size(201, 21);
			this.comboBoxZones.TabIndex = 45;
			this.comboBoxZones.Theme = WorkTracer.Windows.Forms.ControlThemes.Blue;
			this.comboBoxZones.SelectionChangeCommitted += new System.EventHandler(this.comboBoxZones_SelectionChangeCommitted);
			// 
			// checkBoxResolveSnmp
			// 
			this.checkBoxResolveSnmp.Location = new System.Drawing.Point(118, 117);
			this.checkBoxResolveSnmp.Name = "checkBoxResolveSnmp";
			this.checkBoxResolveSnmp.Size = new System.Drawing.Size(224, 16);
			this.checkBoxResolveSnmp.TabIndex = 41;
			this.checkBoxResolveSnmp.Text = "Get*SnmpkL";
			this.checkBoxResolveSnmp.Enter += new System.EventHandler(this.TestValuesForComboBoxZone);
			// 
			// checkBoxSliceComments
			// 
			this.checkBoxSliceComments.Checked = true;
			this.checkBoxSliceComments.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxSliceComments.Location = new System.Drawing.Point(118, 98);
			this.checkBoxSliceComments.Name = "checkBoxSliceComments";
			this.checkBoxSliceComments.Size = new System.Drawing.Size(224, 16);
			this.checkBoxSliceComments.TabIndex = 41;
			this.checkBoxSliceComments.Text = "Slic*eCoBN";
			this.checkBoxSliceComments.Enter += new System.EventHandler(this.TestValuesForComboBoxZone);
			// 
			// labelIPEnd
			// 
			this.labelIPEnd.Location = new System.Drawing.Point(11, 72);
			this.labelIPEnd.Name = "labelIPEnd";
			this.labelIPEnd.Size = new System.Drawing.Size(102, 20);
			this.labelIPEnd.TabIndex = 40;
			this.labelIPEnd.Text = "IP *Ending:sr";
			this.labelIPEnd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelIPStart
			// 
			this.labelIPStart.Location = new System.Drawing.Point(11, 47);
			this.labelIPStart.Name = "labelIPStart";
			this.labelIPStart.Size = new System.Drawing.Size(102, 20);
			this.labelIPStart.TabIndex = 39;
			this.labelIPStart.Text = "IP *Befinning:zB";
			this.labelIPStart.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelZone
			// 
			this.labelZone.Location = new System.Drawing.Point(11, 20);
			this.labelZone.Name = "labelZone";
			this.labelZone.Size = new System.Drawing.Size(102, 21);
			this.labelZone.TabIndex = 39;
			this.labelZone.Text = "Nets*upport network zone:|e";
			this.labelZone.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// panel
			// 
			this.panel.Controls.Add(this.listViewResult);
			this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel.Location = new System.Drawing.Point(0, 0);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(644, 200);
			this.panel.TabIndex = 17;
			// 
			// listViewResult
			// 
			this.listViewResult.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.listViewResult.ColumnFont = new System.Drawing.Font("Tahoma", 10f);
			this.listViewResult.ColumnHeight = 22;
			this.listViewResult.ColumnTextColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.listViewResult.CommentHeight = 26;
			this.listViewResult.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewResult.Editable = true;
			this.listViewResult.EnableCollumnClick = true;
			this.listViewResult.EnableFullRowSelect = true;
			this.listViewResult.EnableMultiSelect = true;
			this.listViewResult.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.listViewResult.HotColor = System.Drawing.Color.FromArgb(100, 200, 208, 225);
			this.listViewResult.Image = null;
			this.listViewResult.ItemHeight = 20;
			this.listViewResult.ItemTextColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.listViewResult.Location = new System.Drawing.Point(0, 0);
			this.listViewResult.Name = "listViewResult";
			this.listViewResult.SecondColor = System.Drawing.Color.DarkGray;
			this.listViewResult.SelectedColor = System.Drawing.Color.FromArgb(200, 208, 225);
			this.listViewResult.Size = new System.Drawing.Size(644, 200);
			this.listViewResult.TabIndex = 0;
			this.listViewResult.Theme = WorkTracer.Windows.Forms.ControlThemes.Blue;
			this.listViewResult.ItemRightClick += new WorkTracer.Windows.Forms.ListView.ItemRightClickHandler(this.listViewResult_ItemRightClick);
			// 
			// contextMenu
			// 
			this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.menuItemAdd,
				this.menuItemAddSnmp,
				this.toolStripSeparator1,
				this.menuItemCopy,
				this.toolStripSeparator2,
				this.menuItemSaveReport});
			this.contextMenu.Name = "contextMenu";
			this.contextMenu.Size = new System.Drawing.Size(186, 104);
			// 
			// menuItemAdd
			// 
			this.menuItemAdd.Image = WorkTracerPlugins.Properties.Resources.Workstation16;
			this.menuItemAdd.Name = "menuItemAdd";
			this.menuItemAdd.Size = new System.Drawing.Size(185, 22);
			this.menuItemAdd.Text = "Add to Workstations";
			this.menuItemAdd.Click += new System.EventHandler(this.menuItemAdd_Click);
			// 
			// menuItemAddSnmp
			// 
			this.menuItemAddSnmp.Image = WorkTracerPlugins.Properties.Resources.SnmpDevice16;
			this.menuItemAddSnmp.Name = "menuItemAddSnmp";
			this.menuItemAddSnmp.Size = new System.Drawing.Size(185, 22);
			this.menuItemAddSnmp.Text = "Add to SNMP Devices";
			this.menuItemAddSnmp.Click += new System.EventHandler(this.menuItemAddSnmp_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(182, 6);
			// 
			// menuItemCopy
			// 
			this.menuItemCopy.Image = WorkTracerPlugins.Properties.Resources.Copy16;
			this.menuItemCopy.Name = "menuItemCopy";
			this.menuItemCopy.Size = new System.Drawing.Size(185, 22);
			this.menuItemCopy.Text = "Copy";
			this.menuItemCopy.Click += new System.EventHandler(this.menuItemCopy_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(182, 6);
			// 
			// menuItemSaveReport
			// 
			this.menuItemSaveReport.Image = WorkTracerPlugins.Properties.Resources.Report16;
			this.menuItemSaveReport.Name = "menuItemSaveReport";
			this.menuItemSaveReport.Size = new System.Drawing.Size(185, 22);
			this.menuItemSaveReport.Text = "Save as Report...";
			this.menuItemSaveReport.Click += new System.EventHandler(this.saveAsReport_Click);
			// 
			// menuItemAdd2
			// 
			this.menuItemAdd2.Image = WorkTracerPlugins.Properties.Resources.Workstation16;
			this.menuItemAdd2.Name = "menuItemAdd2";
			this.menuItemAdd2.Size = new System.Drawing.Size(185, 22);
			this.menuItemAdd2.Text = "Add to Workstations";
			// 
			// menuItemAddSnmp2
			// 
			this.menuItemAddSnmp2.Image = WorkTracerPlugins.Properties.Resources.SnmpDevice16;
			this.menuItemAddSnmp2.Name = "menuItemAddSnmp2";
			this.menuItemAddSnmp2.Size = new System.Drawing.Size(185, 22);
			this.menuItemAddSnmp2.Text = "Add to SNMP Devices";
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(182, 6);
			// 
			// menuItemCopy2
			// 
			this.menuItemCopy2.Image = WorkTracerPlugins.Properties.Resources.Copy16;
			this.menuItemCopy2.Name = "menuItemCopy2";
			this.menuItemCopy2.Size = new System.Drawing.Size(185, 22);
			this.menuItemCopy2.Text = "Copy";
			this.menuItemCopy2.Click += new System.EventHandler(this.menuItemCopy_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(182, 6);
			// 
			// menuItemSaveReport2
			// 
			this.menuItemSaveReport2.Image = WorkTracerPlugins.Properties.Resources.Report16;
			this.menuItemSaveReport2.Name = "menuItemSaveReport2";
			this.menuItemSaveReport2.Size = new System.Drawing.Size(185, 22);
			this.menuItemSaveReport2.Text = "Save as Report...";
			this.menuItemSaveReport2.Click += new System.EventHandler(this.saveAsReport_Click);
			// 
			// buttonStart
			// 
			this.buttonStart.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.buttonStart.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.buttonStart.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonStart.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonStart.Location = new System.Drawing.Point(7, 352);
			this.buttonStart.Name = "buttonStart";
			this.buttonStart.SecondColor = System.Drawing.Color.DarkGray;
			this.buttonStart.Size = new System.Drawing.Size(143, 21);
			this.buttonStart.TabIndex = 14;
			this.buttonStart.Text = "Star*tCn";
			this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
			this.buttonStart.Enter += new System.EventHandler(this.TestValuesForComboBoxZone);
			// 
			// buttonShowHide
			// 
			this.buttonShowHide.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.buttonShowHide.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.buttonShowHide.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonShowHide.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonShowHide.Location = new System.Drawing.Point(155, 352);
			this.buttonShowHide.Name = "buttonShowHide";
			this.buttonShowHide.SecondColor = System.Drawing.Color.DarkGray;
			this.buttonShowHide.Size = new System.Drawing.Size(143, 21);
			this.buttonShowHide.TabIndex = 15;
			this.buttonShowHide.Text = "Settings";
			this.buttonShowHide.Click += new System.EventHandler(this.buttonShowHide_Click);
			// 
			// menuItemAddSnmp3
			// 
			this.menuItemAddSnmp3.Image = WorkTracerPlugins.Properties.Resources.SnmpDevice16;
			this.menuItemAddSnmp3.Name = "menuItemAddSnmp3";
			this.menuItemAddSnmp3.Size = new System.Drawing.Size(185, 22);
			this.menuItemAddSnmp3.Text = "Add to SNMP Devices";
			// 
			// DlgIpScan
			// 
			this.AcceptButton = this.buttonStart;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(644, 378);
			this.Controls.Add(this.panel);
			this.Controls.Add(this.buttonShowHide);
			this.Controls.Add(this.buttonStart);
			this.Controls.Add(this.groupBoxParameters);
			this.Controls.Add(this.labelInfo);
			this.Name = "DlgIpScan";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Ipsc*anST";
			this.Load += new System.EventHandler(this.DlgIpScan_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.DlgIpScan_Closing);
			this.groupBoxParameters.ResumeLayout(false);
			this.panel.ResumeLayout(false);
			this.contextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}


		protected void CustomInitialize()
		{
			listViewResult.Columns.Add(new string[] {
				Torbetra.Localization.StringLocalizer.Instance.LocalizeString("shih*qigj"),
				Torbetra.Localization.StringLocalizer.Instance.LocalizeString("IP Ind*exKt"),
				Torbetra.Localization.StringLocalizer.Instance.LocalizeString("Snmp*SlohZ") });
			listViewResult.Columns[0].Width = 100;
			listViewResult.Columns[1].Width = 300;
			listViewResult.Columns[2].Width = 400;

			imageSnmp = listViewResult.Images.Add(Torbetra.Data.Configuration.Instance.
				CreateImageFromStringResourceReference("SnmpDevice16"));
			
			
			Torbetra.Localization.StringLocalizer.Instance.LocalizeString(buttonStart);
			Torbetra.Localization.StringLocalizer.Instance.LocalizeString(buttonShowHide);
			Torbetra.Localization.StringLocalizer.Instance.LocalizeString(this);
			Torbetra.Localization.StringLocalizer.Instance.LocalizeString(groupBoxParameters);
			Torbetra.Localization.StringLocalizer.Instance.LocalizeString(checkBoxSliceComments);
			Torbetra.Localization.StringLocalizer.Instance.LocalizeString(checkBoxResolveSnmp);
			Torbetra.Localization.StringLocalizer.Instance.LocalizeString(labelIPStart);
			Torbetra.Localization.StringLocalizer.Instance.LocalizeString(labelIPEnd);
			Torbetra.Localization.StringLocalizer.Instance.LocalizeString(labelZone);


			buttonStart.Image = Torbetra.Data.Configuration.Instance.CreateImageFromStringResourceReference("RunScan");
			buttonShowHide.Image = Torbetra.Data.Configuration.Instance.CreateImageFromStringResourceReference("StopScan");

			set_SettingsVisible(true);
			try
			{
				InitNetScanClass();
			}
			catch
			{
				Enabled = false;
			}

			try
			{
				InitNetZones();
			}
			catch
			{
			}
		}


		protected void InitNetZones()
		{
			ArrayList list1 = new ArrayList();
			ArrayList list2 = new ArrayList();
			RenneVan.NetInfoClass NetInfo = new RenneVan.NetInfoClass();
			XmlDocument doc = new XmlDocument();
			XmlAttribute attr = null;
			string addr = null;
			string mask = null;

			comboBoxZones.Items.Add(Torbetra.Localization.StringLocalizer.Instance.LocalizeString("(Not|r-hO*Selected)wC"));

			try
			{
				string str = NetInfo.GetAdaptersXmlInfo();

				doc.LoadXml(str);
				XmlNode xml1 = doc.FirstChild;
				if (xml1 == null || xml1.Name != "interfaces")
					throw new Exception();

				foreach (System.Xml.XmlNode xml2 in xml1.ChildNodes)
				{
					if (xml2.Name != "adapter")
						continue;

					foreach (System.Xml.XmlNode xml3 in xml2.ChildNodes)
					{
						if (xml3.Name != "ip")
							continue;

						attr = xml3.Attributes["address"];
						if (attr != null)
							addr = attr.Value;
						attr = xml3.Attributes["mask"];
						if (attr != null)
							mask = attr.Value;

						UInt32 addrInt = StringToIP(addr);
						UInt32 maskInt = StringToIP(mask);
						addrInt = addrInt & maskInt;

						bool was = false;
						for (int i = 0; i < list1.Count; i++)
						{
							if ((UInt32)list1[i] == addrInt && (UInt32)list2[i] == maskInt)
							{
								was = true;
								break;
							}
						}

						if (!was)
						{
							list1.Add(addrInt);
							list2.Add(maskInt);
						}

					}
				}

				NetSupportZonesAddr = (UInt32[])list1.ToArray(typeof(UInt32));
				NetSupportZonesMask = (UInt32[])list2.ToArray(typeof(UInt32));

				for (int i = 0; i < NetSupportZonesAddr.Length; i++)
				{
					comboBoxZones.Items.Add(
						IPToString(NetSupportZonesAddr[i]) + " - " + IPToString(NetSupportZonesMask[i]));
				}
			}
			catch
			{
			}

			if (comboBoxZones.Items.Count > 1)
				comboBoxZones.SelectedIndex = 1;
			else
				comboBoxZones.SelectedIndex = 0;

			comboBoxZones_SelectionChangeCommitted(comboBoxZones, EventArgs.Empty);
		}



		private void DlgIpScan_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (ScanningNow)
				DialogStopScan();
		}


		private void listViewResult_ItemRightClick(
			WorkTracer.Windows.Forms.ListView.Item item, int column, int iSelected, Rectangle bounds)
		{
			if (item == null)
				contextMenu.Enabled = false;
			else
				contextMenu.Enabled = true;

			contextMenu.Show(this, this.PointToClient(Cursor.Position));
		}

		private void buttonStart_Click(object sender, System.EventArgs e)
		{
			if (!ScanningNow)
			{
				ReleaseInputAfterStop = false;

				listViewResult.Items.Clear();

				uint flags = 8;
				if (checkBoxSliceComments.Checked)
					flags |= 2;

				UInt32 start = maskedTextBoxIPStart.IP;
				UInt32 end = maskedTextBoxIPEnd.IP;

				if (start <= end)
				{
					try
					{
						ScanStart( start, end, flags, 0xFFFFFFFF );
						ScanningNow = true;
						ScannerStarted = true;

						MessagesStream.Message(
							Torbetra.Localization.StringLocalizer.Instance.LocalizeString("BegiIw*nts2"),
							Torbetra.Localization.StringLocalizer.Instance.LocalizeString("IPSc*anmj"));

						buttonStart.Image =
							Torbetra.Data.Configuration.Instance.CreateImageFromStringResourceReference("StopScan");
						buttonStart.Text =
							Torbetra.Localization.StringLocalizer.Instance.LocalizeString("Stop*piE");

						listViewResult.Text =
							"IP S*canningds2CE" +
								Torbetra.Localization.StringLocalizer.Instance.LocalizeString("IP*s:mZ") + " " +
								maskedTextBoxIPStart.Text + " u*ntil:c@" +
								maskedTextBoxIPEnd.Text;

						groupBoxParameters.Enabled = false;
					}
					catch (Exception e1)
					{
						MessagesStream.ShowMessageInfo(null, e1.Message,
							Torbetra.Localization.StringLocalizer.Instance.LocalizeString("IP S*canuW"),true);
						listViewResult.Text =
							"IP S*canning fIr*ledE" + 
							Torbetra.Localization.StringLocalizer.Instance.LocalizeString(" Err*or:AJ") + " " + e1.Message;
						ScanningNow = false;
					}
				}
				else
				{
					listViewResult.Text =
						"IP S*canning fIr*ledE" + 
						Torbetra.Localization.StringLocalizer.Instance.LocalizeString(" Err*or:AJ") + " " + 
						Torbetra.Localization.StringLocalizer.Instance.LocalizeString("Wron*g addressOE");
				}

				listViewResult.Refresh();
				listViewResult.Focus();
			}
			else
			{
				if (ScanningCount > 0)
				{
					ReleaseInputAfterStop = true;
					if (ScannerStarted)
						ScanStop();
				}
				else
				{
					ReleaseInputAfterStop = false;
					ScanningNow = false;

					if (ScannerStarted)
						ScanStop();
					
					if (!Created)
						return;

					if (ScannerStarted)
					{
						listViewResult.Text =
							Torbetra.Localization.StringLocalizer.Instance.LocalizeString("Scan*ning staop<[") + " " + 
							Torbetra.Localization.StringLocalizer.Instance.LocalizeString("IP*s:mZ") + " " + 
							maskedTextBoxIPStart.Text + " u*ntil:c@" +
							maskedTextBoxIPEnd.Text;
						listViewResult.Refresh();
					}

					ScannerStarted = false;
					groupBoxParameters.Enabled = true;
					buttonStart.Image =
						Torbetra.Data.Configuration.Instance.CreateImageFromStringResourceReference("RunScan");
					buttonStart.Text =
						Torbetra.Localization.StringLocalizer.Instance.LocalizeString("Star*tCn");

					listViewResult.Focus();
				}
			}
		}

		private void DialogStopScan()
		{
			if (ScannerStarted)
			{
				ScanStop();
				ScannerStarted = false;
			}

			if (ScanningCount > 0)
			{
				ReleaseInputAfterStop = true;
				buttonStart.Enabled = false;
			}
			else
			{
				ReleaseInputAfterStop = false;
				buttonStart.Enabled = true;
				ScanningNow = false;

				if (ScannerStarted)
					ScanStop();
				
				if (!Created)
					return;

				if (ScannerStarted)
				{
					listViewResult.Text = 
						Torbetra.Localization.StringLocalizer.Instance.LocalizeString("Scan*ning staop<[") + " " + 
						Torbetra.Localization.StringLocalizer.Instance.LocalizeString("IP*s:mZ") + " " + 
						maskedTextBoxIPStart.Text + 
						" u*ntil:c@" +
						maskedTextBoxIPEnd.Text;
					listViewResult.Refresh();
				}

				ScannerStarted = false;
				groupBoxParameters.Enabled = true;
				buttonStart.Image =
					Torbetra.Data.Configuration.Instance.CreateImageFromStringResourceReference("RunScan");
				buttonStart.Text =
					Torbetra.Localization.StringLocalizer.Instance.LocalizeString("Star*tCn");

				listViewResult.Focus();
			}
		}

		private void buttonShowHide_Click(object sender, System.EventArgs e)
		{
			set_SettingsVisible(!get_SettingsVisible());
		}



		private void NetScanEventHandler(
			UInt32 code, UInt32 addr, UInt32 mask, string param1, string param2, out bool stopScan)
		{
			stopScan = false;

			switch (code)
			{
				case 0:
					BeginInvoke(new FoundDelegate(AddFound), new object[] { addr, param1, param2});
					break;
				case 1:
					ScannerStarted = false;
					BeginInvoke(new VoidDelegate2(ScanFinished),
						new object[] { Torbetra.Localization.StringLocalizer.Instance.LocalizeString("IPDe*bicesu") });
					break;
				case 2:
					ScannerStarted = false;
					BeginInvoke(new VoidDelegate2(ScanFinished),
						new object[] { Torbetra.Localization.StringLocalizer.Instance.LocalizeString("IPDe*bicesu") });
					break;
				case 3:
					ScannerStarted = false;
					BeginInvoke(new VoidDelegate2(ScanFinished),
						new object[] { Torbetra.Localization.StringLocalizer.Instance.LocalizeString("IPDe*bicesu") });
					break;
				default:
					ScannerStarted = false;
					BeginInvoke(new VoidDelegate2(ScanFinished),
						new object[] { Torbetra.Localization.StringLocalizer.Instance.LocalizeString("IPDe*bicesu") });
					break;
			}
		}
		
		private delegate void FoundDelegate(UInt32 addr, string str1, string str2);

		private void AddFound(UInt32 addr, string str1, string str2)
		{
			AddFound(addr, str1, str2, null);
		}

		private void AddFound(UInt32 addr, string str1, string str2, string extraInfo)
		{
			if (!Created)
				return;

			if (str1 == null || str1.Length == 0)
				str1 = "";
			if (str2 == null)
				str2 = "";

			try
			{
				WorkTracer.Windows.Forms.ListView.Item item = new WorkTracer.Windows.Forms.ListView.Item(
					new string[] { IPToString(addr), str1, extraInfo });

				item.Value = addr;
				bool found = true;

				if (!found || listViewResult.Items.Count == 0)
				{
					listViewResult.Items.Add(item);
				}
				else
				{
					bool insert = false;

					for (int i = 0; i < listViewResult.Items.Count; i++)
					{
						if (listViewResult.Items[i].Value == null)
							continue;

						UInt32 ui1 = (UInt32)listViewResult.Items[i].Value;

						if (IPCmp(ui1, addr) > 0)
						{
							listViewResult.Items.Insert(i, item);
							insert = true;
							break;
						}
					}

					if (!insert)
						listViewResult.Items.Add(item);
				}
				
				listViewResult.Refresh();
			}
			catch
			{
			}
			
			if (checkBoxResolveSnmp.Checked)
				UpdateInfo(IPToString(addr));
		}

		private delegate void VoidDelegate2(string caption);

		private delegate void SaveStringDelegate(string fileName);

		private void ScanFinished(string caption)
		{
			MessagesStream.Message(caption,
				Torbetra.Localization.StringLocalizer.Instance.LocalizeString("IPSc*anmj"));

			if (ScanningNow)
			{
				DialogStopScan();
			}

			if (!Created)
				return;

			listViewResult.Text = caption + "" + Torbetra.Localization.StringLocalizer.Instance.LocalizeString(" IP*s:mZ") + " " + 
										maskedTextBoxIPStart.Text + 
										" u*ntil:c@" +
										maskedTextBoxIPEnd.Text;
			listViewResult.Refresh();
		}



		private void comboBoxZones_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			if (NetSupportZonesAddr != null && comboBoxZones.SelectedIndex > 0
					&& comboBoxZones.SelectedIndex <= NetSupportZonesAddr.Length)
			{
				uint addr = NetSupportZonesAddr[comboBoxZones.SelectedIndex - 1];
				uint mask = NetSupportZonesMask[comboBoxZones.SelectedIndex - 1];
				uint addrStart = addr & mask;
				uint addrEnd = addr | (~mask);

				maskedTextBoxIPStart.Text = IPToString(addrStart);
				maskedTextBoxIPEnd.Text = IPToString(addrEnd);
			}
		}

		private void TestValuesForComboBoxZone(object sender, System.EventArgs e)
		{
			if (NetSupportZonesAddr != null && comboBoxZones.SelectedIndex > 0
				&& comboBoxZones.SelectedIndex <= NetSupportZonesAddr.Length)
			{
				uint addr = NetSupportZonesAddr[comboBoxZones.SelectedIndex - 1];
				uint mask = NetSupportZonesMask[comboBoxZones.SelectedIndex - 1];
				uint addrStart = addr & mask;
				uint addrEnd = addr | (~mask);

				if (rev(maskedTextBoxIPStart.IP) < rev(addrStart)
					|| rev(maskedTextBoxIPStart.IP) > rev(addrEnd))
				{
					comboBoxZones.SelectedIndex = 0;
					comboBoxZones_SelectionChangeCommitted(this, EventArgs.Empty);
				}
				if (rev(maskedTextBoxIPEnd.IP) < rev(addrStart)
					 || rev(maskedTextBoxIPEnd.IP) > rev(addrEnd))
				{
					comboBoxZones.SelectedIndex = 0;
					comboBoxZones_SelectionChangeCommitted(this, EventArgs.Empty);
				}
			}
		}

		private UInt32 rev(UInt32 ip)
		{
			UInt32 res = 0;
			res = ((ip >> 24) & 0xFF) | (((ip >> 16) & 0xFF) << 8) | (((ip >> 8) & 0xFF) << 16) | ((ip & 0xFF) << 24);
			return res;
		}

		private void menuItemAdd_Click(object sender, System.EventArgs e)
		{
			if (listViewResult.Selection.ItemsCount == 0 || listViewResult.Selection.ColumnsCount == 0)
				return;

			ADComputersImport.Workstation[] works = new ADComputersImport.Workstation[listViewResult.Selection.ItemsCount];

			try
			{
				for (int i = 0; i < listViewResult.Selection.ItemsCount; i++)
				{
					works[i] = new ADComputersImport.Workstation();

					works[i].IP = listViewResult.Items[i + listViewResult.Selection.ItemIndex, 0].Text;
					works[i].DnsName = listViewResult.Items[i + listViewResult.Selection.ItemIndex, 1].Text;
					if (works[i].DnsName == null || works[i].DnsName.Length == 0)
						works[i].DnsName = works[i].IP;
					works[i].Name = listViewResult.Items[i + listViewResult.Selection.ItemIndex, 1].Text;
					if (works[i].Name == null || works[i].Name.Length == 0)
						works[i].Name = "IP-" + works[i].IP;
				}

				WorkTracerDataBaseTools.OnWorkstationsImport(works, "IPSc*anoq");
			}
			catch
			{
			}
		}

		private void menuItemAddSnmp_Click(object sender, System.EventArgs e)
		{
			if (listViewResult.Selection.ItemsCount == 0 || listViewResult.Selection.ColumnsCount == 0)
				return;

			try
			{
				List<ISnmpDevice> snmps = new List<ISnmpDevice>();

				for (int i = 0; i < listViewResult.Selection.ItemsCount; i++)
				{
					ISnmpDevice device = CyraTia.DataBase.SnmpDevice.CreateInstance();

					device.IP = listViewResult.Items[i + listViewResult.Selection.ItemIndex, 0].Text;
					device.DisplayName = listViewResult.Items[i + listViewResult.Selection.ItemIndex, 1].Text;
					if (string.IsNullOrEmpty(device.DisplayName))
						device.DisplayName = device.IP;
					device.XmlContent = listViewResult.Items[i + listViewResult.Selection.ItemIndex, 2].Text;

					bool was = false;
					lock (WorkTracerDataBaseTools.SnmpDevices)
					{
						foreach(ISnmpDevice snmp in WorkTracerDataBaseTools.SnmpDevices)
						{
							if (snmp.IP == device.IP)
							{
								was = true;
								break;
							}
						}
					}

					if (!was)
						snmps.Add(device);
				}

				WorkTracerDataBaseTools.OnSnmpDevicesImport(snmps, "IPSc*anoq");
			}
			catch
			{
			}
		}

		private void menuItemCopy_Click(object sender, System.EventArgs e)
		{
			if (listViewResult.Selection.ItemsCount == 0)
				return;

			try
			{
				string copystr = "";

				for (int i = 0; i < listViewResult.Selection.ItemsCount; i++)
				{
					if (i > 0)
						copystr += "\r\n";

					for (int j = 0; j < listViewResult.Selection.ColumnsCount; j++)
					{
						if (j > 0)
							copystr += "\t";

						string str = listViewResult.Items[i + listViewResult.Selection.ItemIndex,
							j + listViewResult.Selection.ColumnIndex].Text;
						if (str != null)
							copystr += str;
					}
				}

				copystr = copystr.Replace("<", " ");
				copystr = copystr.Replace(">", " ");

				System.Windows.Forms.Clipboard.SetDataObject(copystr, true);
			}
			catch
			{
			}
		}

		private void saveAsReport_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
			sfd.Title = Torbetra.Localization.StringLocalizer.Instance.LocalizeString("Save*HtmMl");
			sfd.Filter = "*.html|*.html";
			sfd.FilterIndex = 0;
			sfd.RestoreDirectory = true;
			sfd.FileName = Tools.GetTimeForReport() + "IpScanResult";

			if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK && sfd.FileName != null)
			{
				SaveReportAsync(sfd.FileName);
			}
			
			sfd.Dispose();
		}




		private void ScanZones(UInt32 start, UInt32 end, UInt32 flags, UInt32 timeout)
		{
		}

		private void ScanStart(UInt32 start, UInt32 end, UInt32 flags, UInt32 timeout)
		{
			NetScan.Start(start, end, flags, timeout);
		}

		private void ScanStop()
		{
			try
			{
				StopNetScan();
			}
			catch
			{
			}
		}

		private void StopNetScan()
		{
			NetScan.stop();
		}





		public static int IPCmp(UInt32 ip1, UInt32 ip2)
		{
			if ((ip1 & 0xFF) > (ip2 & 0xFF))
				return 1;
			if ((ip1 & 0xFF) < (ip2 & 0xFF))
				return -1;
			if (((ip1 >> 8) & 0xFF) > ((ip2 >> 8) & 0xFF))
				return 1;
			if (((ip1 >> 8) & 0xFF) < ((ip2 >> 8) & 0xFF))
				return -1;
			if (((ip1 >> 16) & 0xFF) > ((ip2 >> 16) & 0xFF))
				return 1;
			if (((ip1 >> 16) & 0xFF) < ((ip2 >> 16) & 0xFF))
				return -1;
			if (((ip1 >> 24) & 0xFF) > ((ip2 >> 24) & 0xFF))
				return 1;
			if (((ip1 >> 24) & 0xFF) < ((ip2 >> 24) & 0xFF))
				return -1;
			
			return 0;
		}

		public static string IPToString(UInt32 nIP)
		{
			try
			{
				return new IPAddress(nIP).ToString();
			}
			catch
			{
				return "";
			}
		}

		public static UInt32 StringToIP(string IP)
		{
			try
			{
				return (UInt32)IPAddress.Parse(IP).Address;
			}
			catch
			{
				return 0;
			}
		}



		private void SaveReportAsync(string fileName)
		{
			if (SaveStringDelegateInstance == null)
				SaveStringDelegateInstance = new SaveStringDelegate(SaveStringThread);
			SaveStringDelegateInstance.BeginInvoke(fileName, null, null);
		}

		private void SaveStringThread(string fileName)
		{
			string title = Torbetra.Localization.StringLocalizer.Instance.LocalizeString("IP S*canningds2CE") + " " +
				maskedTextBoxIPStart.Text + " u*ntil:c@" + maskedTextBoxIPEnd.Text;

			XmlDocument xml = WorkTracer.Reporting.Report.MakeXmlReportFromListView(
				listViewResult, title, null);
			if (xml == null)
				return;

			bool success = false;

			if (fileName.ToLower().IndexOf(".xml") > 0)
			{
				success = WorkTracer.Reporting.Report.SaveReportAsXmlFile(xml, fileName);
			}
			else if (fileName.ToLower().IndexOf(".html") > 0 || fileName.ToLower().IndexOf(".htm") > 0)
			{
				success = WorkTracer.Reporting.Report.SaveReportAsHtmlFile(xml, fileName);
			}
			else if (fileName.ToLower().IndexOf(".mhtml") > 0 || fileName.ToLower().IndexOf(".mht") > 0)
			{
				success = WorkTracer.Reporting.Report.SaveReportAsMHtmlFile(xml, fileName);
			}
			else if (fileName.ToLower().IndexOf(".doc") > 0)
			{
				success = WorkTracer.Reporting.Report.SaveReportAsDocFile(xml, fileName);
			}
			else if (fileName.ToLower().IndexOf(".xls") > 0)
			{
				success = WorkTracer.Reporting.Report.SaveReportAsExcelFile(xml, fileName);
			}

			if (success)
			{
				System.Diagnostics.Process.Start(fileName);
			}
		}


		public void UpdateInfo(string ip)
		{
			SnmpThread snmp = new SnmpThread();
			snmp.IP = ip;
			snmp.dlg = this;

			try
			{
				int listItemCount = listViewResult.Items.Count;

				for (int i = 0; i < listItemCount; i++)
				{
					if (listViewResult.Items[i].Text == snmp.IP)
					{
						listViewResult.Items[i, 2].Text = "WaitoqxZO*rU";
						
						break;
					}
				}
				listViewResult.RefreshAsynk();
			}
			catch
			{
			}

			ThreadPool.UnsafeQueueUserWorkItem(new WaitCallback(snmp.InfoThread), null);
		}

		private sealed partial class SnmpThread
		{
			public DlgIpScan dlg;
			public string IP;
			public SnmpThread()
			{
			}
		}

		private void UpdateInfoFinished(uint code, string str, int ip, uint flags)
		{
			string ipStr = null;
			VoidDelegate unlockInputAfterStop = null;

			try
			{
				ScanningCount--;

				ipStr = IPToString((uint)ip);
				string chackValue = "Wait*ing...Zc7";

				if (SnmpInfos.ContainsKey(ipStr.ToLower()))
					SnmpInfos.Remove(ipStr.ToLower());

				try
				{
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(str);

					XmlNode xml1 = doc.SelectSingleNode("/dev");

					chackValue = xml1.Attributes["chack"].Value;
				}
				catch
				{
				}


				int itemCount = listViewResult.Items.Count;
				for (int i = 0; i < itemCount; i++)
				{
					if (listViewResult.Items[i].Text == ipStr)
					{
						if (chackValue != "0")
						{
							listViewResult.Items[i, 0].ImageIndex = imageSnmp;
						}
						
						listViewResult.Items[i, 2].Text = chackValue;

						listViewResult.Items[i, 1].Value = str;
						listViewResult.Items[i, 1].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.String;

						break;
					}
				}

				listViewResult.RefreshAsynk();
			}
			catch
			{
			}

			if (ScanningCount <= 0 && Created && ReleaseInputAfterStop)
			{
				if (unlockInputAfterStop == null)
					unlockInputAfterStop = new VoidDelegate(UnlockInput);
				Invoke(unlockInputAfterStop);
			}
		}

		private void UnlockInput()
		{
			try
			{
				DialogStopScan();
			}
			catch
			{
			}
		}
	}
}
