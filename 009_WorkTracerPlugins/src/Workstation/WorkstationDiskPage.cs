/*
 * Shows one workstation's disk list in a list view, with a status icon, volume details, used and
 * free space and a usage bar for each drive. A combo box lets the user switch between the current
 * list and earlier snapshots of it. UpdateList runs off the UI thread through the base class's
 * UpdateListBegin: it connects to WMI, reads the drives with WMIDisk.GetDisks and merges them into
 * workstationinfo.Disks. UpdateWorkstationInfo then draws either that list or the chosen snapshot.
 * The context menu copies rows to the clipboard, invokes a Win32_Volume method for the selected
 * drives, saves a report or reloads; the second and third run in the background. Progress is
 * reported only while the workstation being worked on is still the page's current WorkstationInfo.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Management;
using System.Diagnostics;

using WorkTracer;
using WorkTracer.Plugin;
using WorkTracer.Data;
using WorkTracer.Windows.WMI;

namespace WorkTracerPlugins.Workstation
{
	public partial class WorkstationDiskPage : WorkstationControlPlugin
	{
		public override string DisplayName
		{
			get
			{
				return l.冼.徝("ᛡᛢ") + "ᙽᙾᙿ";
			}
		}
		public override System.Drawing.Image Image
		{
			get
			{
				return l.冼.徘("integ_1.png");
			}
		}

		public override string Description
		{
			get
			{
				return l.冼.徝("ᚈᚉᚊᚋᚍ");
			}
		}
		public override PluginCategory Category
		{
			get
			{
				return PluginCategory.Hardware;
			}
		}

		/// <summary>
		/// A fixed ordering value of 2, returned as is.
		/// </summary>
		public override int Index
		{
			get
			{
				return 2;
			}
		}

		private const uint Error_SW = 0x00001;
		private const uint Error_IO = 0x00002;
		private const uint Error_RW = 0x00004;
		private const uint Error_CF = 0x00008;
		private const uint Error_EF = 0x00010;
		private const uint Error_ID = 0x00020;
		private const uint Error_GI = 0x00040;
		private const uint Error_EM = 0x00080;
		private const uint Error_AB = 0x00100;
		private const uint Error_CL = 0x00200;
		private const uint Error_MA = 0x00400;
		private const uint Error_EN = 0x00800;
		private const uint Error_IN = 0x01000;
		private const uint Error_EI = 0x02000;

		private WorkTracer.Windows.Forms.ListView ListView;
		private System.Windows.Forms.ProgressBar Progress;
		private WorkTracer.Windows.Forms.Button buttonReLoad;
        private WorkTracer.Windows.Forms.ContextMenu ContextMenu;
		private WorkTracer.Windows.Forms.MenuItem MenuItem_Report;
		private WorkTracer.Windows.Forms.MenuItem MenuItem_Copy;
		private WorkTracer.Windows.Forms.MenuItem MenuItem_MenuSep3;
		private WorkTracer.Windows.Forms.MenuItem MenuItem_MenuSep1;
        private WorkTracer.Windows.Forms.MenuItem MenuItem_PageUpd;
        private WorkTracer.Windows.Forms.MenuItem MenuItem_MenuSep2;
		private WorkTracer.Windows.Forms.MenuItem MenuItem_Defrag;
        private WorkTracer.Windows.Forms.ComboBox ComboBoxTracks;
        private System.Windows.Forms.Label LabelTracks;
        
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Positions returned by ListView.Images.Add in CustomInitialize. UpdateWorkstationInfo
		/// uses them to pick each row's icon, so they are only valid after CustomInitialize has
		/// run.
		/// </summary>
		private int ImageIndex_Disk;
        private int ImageIndex_DiskError;
        private int ImageIndex_DiskWarning;
        private int ImageIndex_DiskLan;
        private int ImageIndex_DiskLanError;
        private int ImageIndex_DiskLanWarning;

    	/// <summary>
    	/// Raised only around the programmatic reselection of ComboBoxTracks in
    	/// UpdateWorkstationInfo.
    	/// </summary>
    	private bool LockUpdate = false;

        /// <summary>
        /// InitializeComponent must run first, because CustomInitialize sets images, texts and
        /// columns on the controls it creates.
        /// </summary>
        public WorkstationDiskPage()
        {
            InitializeComponent();
            CustomInitialize();
        }
        /// <summary>
        /// Disposes the designer container when it exists, then lets the base control release its
        /// own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void WorkstationDiskPage_Load(object sender, System.EventArgs e)
        {

        }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ListView = new WorkTracer.Windows.Forms.ListView();
			this.Progress = new System.Windows.Forms.ProgressBar();
			this.buttonReLoad = new WorkTracer.Windows.Forms.Button();
			this.ContextMenu = new WorkTracer.Windows.Forms.ContextMenu();
			this.MenuItem_Copy = new WorkTracer.Windows.Forms.MenuItem();
			this.MenuItem_MenuSep1 = new WorkTracer.Windows.Forms.MenuItem();
			this.MenuItem_Defrag = new WorkTracer.Windows.Forms.MenuItem();
			this.MenuItem_MenuSep2 = new WorkTracer.Windows.Forms.MenuItem();
			this.MenuItem_Report = new WorkTracer.Windows.Forms.MenuItem();
			this.MenuItem_MenuSep3 = new WorkTracer.Windows.Forms.MenuItem();
			this.MenuItem_PageUpd = new WorkTracer.Windows.Forms.MenuItem();
			this.ComboBoxTracks = new WorkTracer.Windows.Forms.ComboBox();
			this.LabelTracks = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// ListView
			// 
			this.ListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.ListView.ColumnFont = new System.Drawing.Font("宋体", 10F);
			this.ListView.ColumnHeight = 22;
			this.ListView.ColumnTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.ListView.CommentHeight = 26;
			this.ListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ListView.Editable = false;
			this.ListView.EnableCollumnClick = true;
			this.ListView.EnableFullRowSelect = true;
			this.ListView.EnableMultiSelect = true;
			this.ListView.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.ListView.HotColor = System.Drawing.Color.FromArgb(((System.Byte)(100)), ((System.Byte)(200)), ((System.Byte)(208)), ((System.Byte)(225)));
			this.ListView.Image = null;
			this.ListView.ItemHeight = 24;
			this.ListView.ItemTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.ListView.Location = new System.Drawing.Point(0, 0);
			this.ListView.Name = "ListView";
			this.ListView.SecondColor = System.Drawing.Color.DarkGray;
			this.ListView.SelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(200)), ((System.Byte)(208)), ((System.Byte)(225)));
			this.ListView.Size = new System.Drawing.Size(933, 756);
			this.ListView.TabIndex = 0;
			this.ListView.Theme = WorkTracer.Windows.Forms.ControlThemes.Office2000;
			this.ListView.ItemRightClick += new WorkTracer.Windows.Forms.ListView.ItemRightClickHandler(this.ListView_ItemRightClick);
			// 
			// Progress
			// 
			this.Progress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Progress.ForeColor = System.Drawing.Color.RoyalBlue;
			this.Progress.Location = new System.Drawing.Point(678, 712);
			this.Progress.MarqueeAnimationSpeed = 90;
			this.Progress.Name = "Progress";
			this.Progress.Size = new System.Drawing.Size(236, 16);
			this.Progress.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			this.Progress.TabIndex = 5;
			this.Progress.Value = 30;
			this.Progress.Visible = false;
			// 
			// buttonReLoad
			// 
			this.buttonReLoad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonReLoad.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.buttonReLoad.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonReLoad.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonReLoad.Location = new System.Drawing.Point(840, 731);
			this.buttonReLoad.Name = "buttonReLoad";
			this.buttonReLoad.SecondColor = System.Drawing.Color.DarkGray;
			this.buttonReLoad.Size = new System.Drawing.Size(90, 22);
			this.buttonReLoad.TabIndex = 6;
			this.buttonReLoad.Text = "刷新(&R)";
			this.buttonReLoad.Click += new System.EventHandler(this.buttonReLoad_Click);
			// 
			// ContextMenu
			// 
			this.ContextMenu.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.ContextMenu.ItemHeight = 20;
			this.ContextMenu.MenuItems.AddRange(new WorkTracer.Windows.Forms.MenuItem[] {
                                                                                       this.MenuItem_Copy,
                                                                                       this.MenuItem_MenuSep1,
                                                                                       this.MenuItem_Defrag,
                                                                                       this.MenuItem_MenuSep2,
                                                                                       this.MenuItem_Report,
                                                                                       this.MenuItem_MenuSep3,
                                                                                       this.MenuItem_PageUpd});
			this.ContextMenu.SecondColor = System.Drawing.Color.DarkGray;
			this.ContextMenu.Theme = WorkTracer.Windows.Forms.ControlThemes.Office2000;
			this.ContextMenu.WidthMin = 0;
			// 
			// MenuItem_Copy
			// 
			this.MenuItem_Copy.ID = 0;
			this.MenuItem_Copy.Image = null;
			this.MenuItem_Copy.Index = 0;
			this.MenuItem_Copy.OwnerDraw = true;
			this.MenuItem_Copy.Text = "分隔";
			this.MenuItem_Copy.Value = null;
			this.MenuItem_Copy.Click += new System.EventHandler(this.MenuItem_Copy_Click);
			// 
			// MenuItem_MenuSep1
			// 
			this.MenuItem_MenuSep1.ID = 0;
			this.MenuItem_MenuSep1.Image = null;
			this.MenuItem_MenuSep1.Index = 1;
			this.MenuItem_MenuSep1.OwnerDraw = true;
			this.MenuItem_MenuSep1.Text = "ᚊ";
			this.MenuItem_MenuSep1.Value = null;
			// 
			// MenuItem_Defrag
			// 
			this.MenuItem_Defrag.ID = 0;
			this.MenuItem_Defrag.Image = null;
			this.MenuItem_Defrag.Index = 2;
			this.MenuItem_Defrag.OwnerDraw = true;
			this.MenuItem_Defrag.Text = "磁盘";
			this.MenuItem_Defrag.Value = null;
			this.MenuItem_Defrag.Click += new System.EventHandler(this.MenuItem_Defrag_Click);
			// 
			// MenuItem_MenuSep2
			// 
			this.MenuItem_MenuSep2.ID = 0;
			this.MenuItem_MenuSep2.Image = null;
			this.MenuItem_MenuSep2.Index = 3;
			this.MenuItem_MenuSep2.OwnerDraw = true;
			this.MenuItem_MenuSep2.Text = "ᚊ";
			this.MenuItem_MenuSep2.Value = null;
			// 
			// MenuItem_Report
			// 
			this.MenuItem_Report.ID = 0;
			this.MenuItem_Report.Image = null;
			this.MenuItem_Report.Index = 4;
			this.MenuItem_Report.OwnerDraw = true;
			this.MenuItem_Report.Text = "报表(&R)";
			this.MenuItem_Report.Value = null;
			this.MenuItem_Report.Click += new System.EventHandler(this.MenuItem_Report_Click);
			// 
			// MenuItem_MenuSep3
			// 
			this.MenuItem_MenuSep3.ID = 0;
			this.MenuItem_MenuSep3.Image = null;
			this.MenuItem_MenuSep3.Index = 5;
			this.MenuItem_MenuSep3.OwnerDraw = true;
			this.MenuItem_MenuSep3.Text = "ᚊ";
			this.MenuItem_MenuSep3.Value = null;
			// 
			// MenuItem_PageUpd
			// 
			this.MenuItem_PageUpd.ID = 0;
			this.MenuItem_PageUpd.Image = null;
			this.MenuItem_PageUpd.Index = 6;
			this.MenuItem_PageUpd.OwnerDraw = true;
			this.MenuItem_PageUpd.Text = "刷新";
			this.MenuItem_PageUpd.Value = null;
			this.MenuItem_PageUpd.Click += new System.EventHandler(this.MenuItem_PageUpd_Click);
			// 
			// ComboBoxTracks
			// 
			this.ComboBoxTracks.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ComboBoxTracks.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.ComboBoxTracks.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ComboBoxTracks.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.ComboBoxTracks.Image = null;
			this.ComboBoxTracks.Location = new System.Drawing.Point(678, 731);
			this.ComboBoxTracks.Name = "ComboBoxTracks";
			this.ComboBoxTracks.SecondColor = System.Drawing.Color.DarkGray;
			this.ComboBoxTracks.Size = new System.Drawing.Size(156, 21);
			this.ComboBoxTracks.Sorted = true;
			this.ComboBoxTracks.TabIndex = 9;
			this.ComboBoxTracks.Theme = WorkTracer.Windows.Forms.ControlThemes.Office2000;
			this.ComboBoxTracks.SelectionChangeCommitted += new System.EventHandler(this.ComboBoxTracks_SelectionChangeCommitted);
			// 
			// LabelTracks
			// 
			this.LabelTracks.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.LabelTracks.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.LabelTracks.Location = new System.Drawing.Point(564, 735);
			this.LabelTracks.Name = "LabelTracks";
			this.LabelTracks.Size = new System.Drawing.Size(110, 13);
			this.LabelTracks.TabIndex = 10;
			this.LabelTracks.Text = "历史记录:";
			this.LabelTracks.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// WorkstationDiskPage
			// 
			this.Controls.Add(this.LabelTracks);
			this.Controls.Add(this.ComboBoxTracks);
			this.Controls.Add(this.buttonReLoad);
			this.Controls.Add(this.Progress);
			this.Controls.Add(this.ListView);
			this.Name = "WorkstationDiskPage";
			this.Size = new System.Drawing.Size(933, 756);
			this.Load += new System.EventHandler(this.WorkstationDiskPage_Load);
			this.ResumeLayout(false);
		}
		#endregion
		
		/// <summary>
		/// The columns are added in this order, which fixes the cell indices 0 to 5 that
		/// UpdateWorkstationInfo writes into. Icon indices are captured here in the same way.
		/// </summary>
		protected void CustomInitialize()
		{
			this.buttonReLoad.Image = l.冼.徘("reload.png");

            l.冼.徝(this.buttonReLoad);
            l.冼.徝(this.LabelTracks);
			
			ListView.Columns.Add(l.冼.徝("盘符"), 50);
			ListView.Columns.Add(l.冼.徝("卷标"), 200);
			ListView.Columns.Add(l.冼.徝("系统"), 90);
			ListView.Columns.Add(l.冼.徝("已用空间"), 80);
			ListView.Columns.Add(l.冼.徝("剩余空间"), 80);
			ListView.Columns.Add(l.冼.徝("状况 (磁盘使用量)"), 200);
			this.ImageIndex_Disk = this.ListView.Images.Add(l.冼.徘("disk.ico"));
			this.ImageIndex_DiskError = this.ListView.Images.Add(l.冼.徘("diskerror.ico"));
            this.ImageIndex_DiskWarning = this.ListView.Images.Add(l.冼.徘("diskwarning.ico"));
            this.ImageIndex_DiskLan = this.ListView.Images.Add(l.冼.徘("disklan.ico"));
            this.ImageIndex_DiskLanError = this.ListView.Images.Add(l.冼.徘("disklanerror.ico"));
            this.ImageIndex_DiskLanWarning = this.ListView.Images.Add(l.冼.徘("disklanwarning.ico"));


            MenuItem_Defrag.Text = l.冼.徝(MenuItem_Defrag.Text);
            MenuItem_Copy.Text = l.冼.徝(MenuItem_Copy.Text);
            MenuItem_Report.Text = l.冼.徝(MenuItem_Report.Text);
            MenuItem_PageUpd.Text = l.冼.徝(MenuItem_PageUpd.Text);

            MenuItem_Defrag.Image = l.冼.徘("config.ico");
            MenuItem_Copy.Image = l.冼.徘("copy16.ico");
            MenuItem_PageUpd.Image = l.冼.徘("addall.ico");
            MenuItem_Report.Image = l.冼.徘("report14.ico");
            
            // UpdateList raises this event through OnRequiredReload, but only on manual loads.
            RequiredReload += new RequiredReloadHandle(WorkstationControlPlugin_RequiredReload);
        }
        
		/// <summary>
		/// Rebuilds the list from scratch on every call. It shows either workstationinfo.Disks or,
		/// if a history date is selected, the Disks snapshot stored under that date. Any exception
		/// is reported as a message, and the list is still re-sorted and retitled afterwards.
		/// </summary>
		public override void UpdateWorkstationInfo(IWorkstation workstationinfo)
		{
			try
			{
				this.ListView.Items.Clear();
				
				// With no workstation, the history and the title are cleared as well, so nothing
				// stale remains from the previous machine.
				if (workstationinfo == null)
				{
                    this.ComboBoxTracks.Items.Clear();
                    this.ListView.Text = null;
					return;
				}

				bool EnableAutoConnect = WorkTracerDataBaseTools.Settings.EnableAutoConnectAndLoad;
				bool EnableAutoReLoadAfterClean = WorkTracerDataBaseTools.Settings.EnableAutoConnectAndReLoad;

				// No disk data yet: an automatic load starts only when the workstation has changed
				// and the auto-connect setting is on.
				if (workstationinfo.Disks == null || workstationinfo.Disks.Length == 0)
				{
					if (workstationinfo != this.LastWorkstationInfo)
					{
						if (EnableAutoConnect)
						{
							this.UpdateListBegin(this.WorkstationInfo, true);
						}
					}
				}
				else
				{
					CyraTia.DataBase.Workstation _workstationinfo = (CyraTia.DataBase.Workstation)workstationinfo;
					string[] Lists = workstationinfo.Disks;
					// DateTime.MaxValue stands for "no history date chosen". The string entry at
					// the top of the combo box is not a DateTime, so choosing it keeps the current
					// Disks list.
					DateTime SelectedDateTime = DateTime.MaxValue;
					if (ComboBoxTracks.SelectedItem != null && ComboBoxTracks.SelectedItem.GetType() == typeof(DateTime))
						SelectedDateTime = (DateTime)ComboBoxTracks.SelectedItem;
					int SelIndex = ComboBoxTracks.SelectedIndex;
					this.ComboBoxTracks.Items.Clear();
					this.ComboBoxTracks.Items.Add("最新");
					// Every stored value named "Disks" becomes a history entry. The one whose
					// DateTime equals the selected date replaces Lists with its decoded snapshot.
					foreach (CyraTia.DataBase.WorkstationValue WValue in _workstationinfo.WorkstationValues)
					{
						if (WValue.Name == "Disks")
						{
							this.ComboBoxTracks.Items.Add(WValue.DateTime);
							if (SelectedDateTime == WValue.DateTime)
							{
								Lists = WorkTracer.Tools.HtmlDecodeStringList(WValue.Value);
							}
						}
					}
                
					// The old index is restored after the refill. The empty catch absorbs the
					// exception that occurs when the new list is shorter than the old index.
					LockUpdate = true;
					try { this.ComboBoxTracks.SelectedIndex = SelIndex; }
					catch { }
					LockUpdate = false;

					// Each non-empty entry produces one row; empty entries are skipped, so row and
					// entry positions can differ.
					for (int i=0; i<Lists.Length; i++)
					{
						if (FastString.IsEmpty(Lists[i]) == false)
						{
							int Index = this.ListView.Items.Add(new string[this.ListView.Columns.Count]);

							this.ListView.Items[Index].ImageIndex = this.ImageIndex_Disk;
							// The raw entry string is kept as the cell's value, and
							// MenuItem_Copy_Click later reads it back. Fields are extracted by
							// name from entries separated with character 10.
							this.ListView.Items[Index, 0].Value = Lists[i];
							this.ListView.Items[Index, 0].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.Icon;
							this.ListView.Items[Index, 0].Text = Tools.GetValueFromSprList(Lists[i], "DeviceID", (char)10);

							// 故障指示灯
							switch(Tools.GetValueFromSprList(Lists[i], "Error", (char)10))
							{
								// Chooses the icon from the Error field. Values not listed keep
								// the default disk icon set just above.
								case "ᚏ":
									this.ListView.Items[Index].ImageIndex = this.ImageIndex_DiskWarning;
									break;
								case "ᚐ":
									this.ListView.Items[Index].ImageIndex = this.ImageIndex_Disk;
									break;
								case "ᚑ":
									this.ListView.Items[Index].ImageIndex = this.ImageIndex_DiskLanWarning;
									break;
								case "ᚒ":
									this.ListView.Items[Index].ImageIndex = this.ImageIndex_DiskLan;
									break;
								case "ᚓ":
									this.ListView.Items[Index].ImageIndex = this.ImageIndex_DiskLanError;
									break;
							}
							// Evaluated after the Error switch, so a matching Status overrides any
							// icon chosen there with the error icon.
							string Status = Tools.GetValueFromSprList(Lists[i], "Status", (char)10);
							switch(Status)
							{
								case "ᚒ":
									this.ListView.Items[Index].ImageIndex = this.ImageIndex_DiskError;
									break;
							}

							// 磁盘信息
							this.ListView.Items[Index, 1].Text = Tools.GetValueFromSprList(Lists[i], "VolumeName", (char)10);
							this.ListView.Items[Index, 2].Text = Tools.GetValueFromSprList(Lists[i], "FileSystem", (char)10);
							// Only rows that report a file system get the shaded cell colour.
							if (FastString.IsEmpty(this.ListView.Items[Index, 2].Text) == false)
							{
								this.ListView.Items[Index, 2].Color = Color.FromArgb(0xe9, 0xe9, 0xe9);
							}

							string TotalSpace = "";
							string FreeSpace = "";
							this.ListView.Items[Index, 3].Text = Tools.GetValueFromSprList(Lists[i], "UsedSpace", (char)10);
							try
							{
								TotalSpace = Tools.GetValueFromSprList(Lists[i], "Size", (char)10);
								FreeSpace = Tools.GetValueFromSprList(Lists[i], "FreeSpace", (char)10);

								// Size can arrive in two shapes. If it contains the unit marker
								// past its first character, the marked suffixes are removed and
								// the remaining numbers are parsed. Otherwise, Size and FreeSpace
								// are treated as plain byte counts.
								if (TotalSpace != null && FreeSpace != null)
								{
									if (FastString.IndexOf(TotalSpace, "ᚪᛀ") > 0
										|| FastString.IndexOf(TotalSpace, "ᚤᛀ") > 0)
									{
										UInt64 iTotal = UInt64.Parse(
											TotalSpace.Replace("ᙽᚫᛁ", "").Replace("ᙽᚥᛁ", ""));
										UInt64 iFree = UInt64.Parse(
											FreeSpace.Replace("ᙽᚫᛁ", "").Replace("ᙽᚥᛁ", ""));

										float ProgressValue = 0;
										if (iTotal > 0)
										{
											// The used fraction drives the progress bar in column
											// 5. It is skipped when the size is 0, to avoid
											// dividing by zero, and then the bar stays at 0.
											ProgressValue = 1 - (float)iFree / (float)iTotal;
											this.ListView.Items[Index, 5].Value = ProgressValue;
										}

										if (FastString.IsEmpty(TotalSpace) == false)
											TotalSpace = TotalSpace + "ᙽᙾ";
										if (FastString.IsEmpty(FreeSpace) == false)
											FreeSpace = FreeSpace + "ᙽᙾᚇ" + ((int)((1 - ProgressValue) * 100)).ToString() + "ᚂᚇ";
										this.ListView.Items[Index, 5].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.Progress;
									}
									else
									{
										// Byte branch, for example Size 209715200 and FreeSpace
										// 52428800. The free ratio is 0.25, so ProgressValue is
										// 0.75. Dividing by 1048576 gives 200 and 50, and the free
										// text ends with 25.
										UInt64 iTotal = UInt64.Parse(TotalSpace);
										UInt64 iFree = UInt64.Parse(FreeSpace);

										float ProgressValue = 0;
										if (iTotal > 0)
										{
											ProgressValue = 1 - (float)iFree / (float)iTotal;
											this.ListView.Items[Index, 5].Value = ProgressValue;
										}

										if (FastString.IsEmpty(TotalSpace) == false)
											TotalSpace = (UInt64.Parse(TotalSpace) / 1048576).ToString() + "ᙽ" 
												+ l.冼.徝("ᚪᛀ") + "ᙽᙾ";
										if (FastString.IsEmpty(FreeSpace) == false)
											FreeSpace = (UInt64.Parse(FreeSpace) / 1048576).ToString() + "ᙽ" 
												+ l.冼.徝("ᚪᛀ") + "ᙽᙾᚇ" + ((int)((1 - ProgressValue) * 100)).ToString() + "ᚂᚇ";
										this.ListView.Items[Index, 5].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.Progress;
									}
								}
							}
							catch {}

							this.ListView.Items[Index, 4].Text = TotalSpace;
							this.ListView.Items[Index, 4].Alignment = WorkTracer.Windows.Forms.ListView.Item.ItemAlignment.Right;
						
							this.ListView.Items[Index, 5].Text = FreeSpace;
						}
					}
                
					// After drawing existing data, a background refresh starts only for a newly
					// shown workstation and only when the reload setting is enabled.
					if (workstationinfo != this.LastWorkstationInfo)
					{
						if (EnableAutoReLoadAfterClean)
						{
							this.UpdateListBegin(workstationinfo, true);
						}
					}
				}
			}
			catch(Exception ex)
			{
				MessagesStream.Message(ex.Message);
			}

			// Clears the selection so that no old row index points into the rebuilt list.
			this.ListView.Selection.ItemIndex = -1;
			this.ListView.Selection.ColumnIndex = -1;
			this.ListView.SortByColumn(0, true, false);

			this.ListView.Text = l.冼.徝("系统磁盘列表") + "ᙽᚅ" + workstationinfo.ToString() + "ᚄ";
			// When there is still no disk data, the title is replaced with the page name and a
			// no-data notice.
			if (workstationinfo.Disks == null || workstationinfo.Disks.Length == 0)
			{
				this.ListView.Text = this.DisplayName.Trim() + "ᚗᙾ" + l.冼.徝("当前没有获取到数据") + "ᚗᙾ";
			}

			this.ListView.Refresh();
		}

		/// <summary>
		/// A manual reload: the history selection is reset to the first entry, with an empty list
		/// tolerated. UpdateListBegin is called with false, so UpdateList skips the delay and shows
		/// errors as dialogs.
		/// </summary>
		private void buttonReLoad_Click(object sender, System.EventArgs e)
		{
			if (this.WorkstationInfo == null)
			{
				return;
			}

            try
            {
                this.ComboBoxTracks.SelectedIndex = 0;
            }
            catch { }
            this.UpdateListBegin(this.WorkstationInfo, false);
            this.ListView.Focus();
		}
		private void MenuItem_ClearDisks_Click(object sender, System.EventArgs e)
		{
			this.WorkstationInfo.Disks = null;
			this.WorkstationInfo = this.WorkstationInfo;
		}

		/// <summary>
		/// Clicking empty space (item is null) enables every entry except MenuItem_Defrag, because
		/// it needs selected rows. Clicking a row makes every entry visible and enabled. The menu
		/// opens at the cursor, converted to this control's coordinates.
		/// </summary>
		private void ListView_ItemRightClick(WorkTracer.Windows.Forms.ListView.Item item, int index, int columnIndex, System.Drawing.Rectangle itemRectangle)
		{
			if (item == null)
			{
				for (int i=0; i<this.ContextMenu.MenuItems.Count; i++)
				{
					this.ContextMenu.MenuItems[i].Enabled = true;
				}
                MenuItem_Defrag.Enabled = false;
			}
			else
			{
				for (int i=0; i<this.ContextMenu.MenuItems.Count; i++)
				{
					this.ContextMenu.MenuItems[i].Visible = true;
					this.ContextMenu.MenuItems[i].Enabled = true;
				}
			}

			this.ContextMenu.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
		}

		/// <summary>
		/// Copies the selected rows as plain text and as RTF. It assumes the selection is a
		/// contiguous block starting at Selection.ItemIndex and spanning ItemsCount rows. A row
		/// that fails is skipped because of the empty catch, and the rest are still copied.
		/// </summary>
		private void MenuItem_Copy_Click(object sender, System.EventArgs e)
		{
			if (this.ListView.Selection.Item == null)
				return;

			string Clip = "";
			string ClipRtf = "ᚙ.ᚚ";
			for (int i=0; i<this.ListView.Selection.ItemsCount; i++)
			{
				ClipRtf += "ᚗ.ᚘ";

				try
				{
					Clip += (string)this.ListView.Items[this.ListView.Selection.ItemIndex + i].Value;
					Clip += "ᙧ";

					string ImageRtf = ImageTools.CovertToRTF(
						this.ListView.Images[
							this.ListView.Items[this.ListView.Selection.ItemIndex + i, 0].ImageIndex]) + "ᙽ";

					ClipRtf += ImageRtf 
						+ "ᙽᚺᛁ\u1680" + this.ListView.Items[this.ListView.Selection.ItemIndex + i, 1].Text
						+ "ᚙ";

					ClipRtf += "ᛚ" + l.冼.徣((string)this.ListView.Items[this.ListView.Selection.ItemIndex + i].Value)
						.Replace("ᛠ", "ᛘ");
				}
				catch {}
			}
			ClipRtf += "ᛚᙨ";
			// The first Replace turns existing two-character separators into the single form; the
			// second expands every single form. Separators already present are therefore not
			// doubled.
			Clip = Clip.Replace("ᙪᙨ", "ᙧ");
			Clip = Clip.Replace("ᙧ", "ᙪᙨ");

			// 生成数据对象
			try
			{
				DataObject dataObject = new DataObject();
				dataObject.SetData(DataFormats.Text, Clip);
				dataObject.SetData(DataFormats.Rtf, ClipRtf);
				// Passing true keeps the data on the clipboard after this application exits.
				Clipboard.SetDataObject(dataObject, true);
			}
			catch {}
		}

		/// <summary>
		/// Asks for a target file, named by default from the report time and the workstation.
		/// Saving then continues in the background through SaveReport.
		/// </summary>
		private void MenuItem_Report_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.SaveFileDialog openFileDialog = new System.Windows.Forms.SaveFileDialog();
			openFileDialog.Title = l.冼.徝("保存盘点报告文件");
			openFileDialog.Filter = "BMP图像文件 (*.bmp)|*.bmp"
				+ "|Excel97-Excel2003表格文件 (*.xls)|*.xls"
				+ "|Word文档 (*.doc)|*.doc"
				+ "|WorkTracer XML文档 (*.xml)|*.xml"
				+ "|WorkTracer HTML网页 (*.htm)|*.htm"
				+ "|WorkTracer MHTML网页 (*.mht)|*.mht"
				+ "|WorkTracer ART图片文件 (*.art)|*.art"
				+ "|所有文件 (*.*)|*.*";
			openFileDialog.FilterIndex = 0;
			openFileDialog.RestoreDirectory = true;
			openFileDialog.FileName = Tools.GetTimeForReport() + "ᙽ" 
				+ this.WorkstationInfo.ToString() + "ᚇ";

			if( openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK 
				&& openFileDialog.FileName != null )
			{
				this.SaveReport(openFileDialog.FileName);
			}
		}

		private void MenuItem_PageUpd_Click(object sender, System.EventArgs e)
		{
			this.buttonReLoad_Click(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Calls Defrag once per selected row, passing the drive identifier shown in column 0. Each
		/// call starts its own background WMI call.
		/// </summary>
		private void MenuItem_Defrag_Click(object sender, System.EventArgs e)
		{
			for (int i=0; i<this.ListView.Selection.ItemsCount; i++)
			{
				string TargetDisk = this.ListView.Items[this.ListView.Selection.ItemIndex + i, 0].Text;

				this.Defrag(this.WorkstationInfo, TargetDisk);
			}
		}

		/// <summary>
		/// Background loader. An automatic call (CheckUpdateTime true) waits 1000 ms plus a
		/// remainder below 500, derived from l.冼.御(). It then gives up if the user has switched to
		/// another workstation in the meantime.
		/// </summary>
		protected override void UpdateList(IWorkstation workstationinfo, bool CheckUpdateTime)
		{
			if (CheckUpdateTime)
			{
				if (workstationinfo == this.WorkstationInfo)
				{
					this.SetProgress(0);
				}
				System.Threading.Thread.Sleep(1000 + l.冼.御() % 500);
				if (workstationinfo != this.WorkstationInfo)
				{
					return;
				}
			}

			if (workstationinfo == this.WorkstationInfo)
			{
				this.SetProgress(0.0F);
			}

			string ErrorString;
			// Automatic calls pass null instead of this page as the owner. When the connection
			// fails, manual calls show an error dialog. Automatic calls show a tooltip only if the
			// page is visible, still on this workstation, and the error is not the specific
			// WMI-unreachable text.
			ManagementScopeEx scope = WMICommon.ConnectToWMI(CheckUpdateTime ? null : this, workstationinfo.DnsName, out ErrorString);
			if (scope == null)
			{
				if (CheckUpdateTime == false)
				{
					MessagesStream.ShowMessageError(this, ErrorString, l.冼.徝("系统磁盘") + "ᙽ" + workstationinfo.DnsName, 
						workstationinfo != this.WorkstationInfo || CheckUpdateTime);
				}
				if (workstationinfo == this.WorkstationInfo && this.Visible)
				{
					if (CheckUpdateTime && ErrorString != null && ErrorString != l.冼.徝("WMI服务不可访问"))
					{
						WorkTracer.Windows.Forms.ToolTipMessage.ShowToolTipWarning(buttonReLoad, string.Concat(ErrorString, "ᙧ", l.冼.徝("出现未知错误")), string.Concat(workstationinfo.DnsName, "ᚗᙾ", Description));
					}
				}
				return;
			}

			if (workstationinfo == this.WorkstationInfo)
			{
				base.SetProgress(0.0F);
			}

			// Only manual loads raise RequiredReload.
			if (CheckUpdateTime == false)
			{
				OnRequiredReload(this);
			}
            
			string[] Disks = null;
			// The new list is merged with the existing Disks, not substituted for them. The third
			// argument is true only for manual loads.
			if (WMIDisk.GetDisks(scope, out Disks, out ErrorString, new WMICommon.ProgressHandle(this.OnProgress), 
				workstationinfo, workstationinfo))
			{
				workstationinfo.Disks = WMIDisk.MergeList(workstationinfo.Disks, Disks, CheckUpdateTime ? false : true);
			}

			if (workstationinfo == this.WorkstationInfo)
			{
				base.SetProgress(1.0F);
			}
		}

        /// <summary>
        /// The cached delegate below is used with BeginInvoke to run OnDefrag on a thread-pool
        /// thread, so the UI is not blocked.
        /// </summary>
        private delegate void DefragHandle (IWorkstation workstationinfo, string Disk);

		
		private DefragHandle DefragControl = null;
		/// <summary>
		/// Resets the progress to 0 for the current workstation and starts OnDefrag asynchronously.
		/// Nothing waits for the result.
		/// </summary>
		private void Defrag(IWorkstation workstationinfo, string Disk)
		{
            if (this.DefragControl == null)
            {
                this.DefragControl = new DefragHandle(this.OnDefrag);
            }

			if (workstationinfo == this.WorkstationInfo)
			{
				this.SetProgress(0.0F);
			}

			// 启动事件
			DefragControl.BeginInvoke(workstationinfo, Disk, null, null);
		}

		/// <summary>
		/// 磁盘整理
		/// </summary>
		private void OnDefrag(IWorkstation workstationinfo, string Disk)
		{
			// Progress moves through 0.1 after start, 0.4 after connecting and 1.0 on success. The
			// finally block always sets -1, but only if the workstation is still the current one.
			try
			{
				if (workstationinfo == this.WorkstationInfo)
				{
					this.SetProgress(0.1F);
				}

				// 连接
				string ErrorString;
				ManagementScopeEx scope = WMICommon.ConnectToWMI(this, workstationinfo.DnsName, out ErrorString);
				if (scope == null)
				{
					MessagesStream.ShowMessageError(this, ErrorString, l.冼.徝("系统磁盘") + "ᙽ" + workstationinfo.DnsName, 
						workstationinfo != this.WorkstationInfo);
					return;
				}

				if (workstationinfo == this.WorkstationInfo)
				{
					this.SetProgress(0.4F);
				}
				try
				{
					// The method is called on the Win32_Volume class with a one-element string
					// array holding the drive identifier, and its result is cast to UInt32.
					ManagementClass objCommandLine  = new ManagementClass(scope, new ManagementPath("Win32_Volume"), new ObjectGetOptions());
					objCommandLine.GetMethodParameters("ᛡᛢ");
					Object[] methodArgs = new Object[] { new string[] { Disk } };
					UInt32 RetValue = (UInt32)objCommandLine.InvokeMethod("ᛡᛢ", methodArgs);
					if (RetValue == 0)
					{
						if (workstationinfo == this.WorkstationInfo)
						{
							this.SetProgress(1.0F);
						}
					}
					else
					{
						string Error = null;
						// Codes 1 to 4 map to fixed texts. Any other code is turned into text by
						// Win32Exception, which reads it as a Win32 error number.
						switch(RetValue)
						{
							case 0:
								Error = l.冼.徝("操作完成");
								break;
							case 1:
								Error = l.冼.徝("权限不足");
								break;
							case 2:
								Error = l.冼.徝("驱动器不存在");
								break;
							case 3:
								Error = l.冼.徝("无效的路径");
								break;
							case 4:
								Error = l.冼.徝("盘符没有被激活，或不可访问");
								break;
							default:
								Error = new Win32Exception((int)RetValue).Message;
								break;
						}

						MessagesStream.ShowMessageError(this, Error, l.冼.徝("系统磁盘") + "ᙽ" + workstationinfo.DnsName, 
							workstationinfo != this.WorkstationInfo);
					}
				}
				catch (Exception ex)
				{
					MessagesStream.ShowMessageError(this, ex.Message, l.冼.徝("系统磁盘") + "ᙽ" + workstationinfo.DnsName, 
						workstationinfo != this.WorkstationInfo);
				}
			}
			finally
			{
				if (workstationinfo == this.WorkstationInfo)
				{
					this.SetProgress(-1.0F);
				}
			}
		}

        /// <summary>
        /// The cached delegate below runs OnSaveReport on a thread-pool thread via BeginInvoke.
        /// </summary>
        private delegate void SaveReportHandle (string FileName);

		private SaveReportHandle SaveReportControl = null;

		private void SaveReport(string FileName)
		{
            if (this.SaveReportControl == null)
            {
                this.SaveReportControl = new SaveReportHandle(this.OnSaveReport);
            }

			// 启动事件
			this.SaveReportControl.BeginInvoke(FileName, null, null);
		}

		/// <summary>
		/// Builds an XML report from the list view's current contents. The format is chosen by the
		/// first matching extension check, in the order xml, htm, mht, doc, xls, and the check
		/// matches the extension anywhere after the first character. Names matching none of these
		/// leave Result false, so nothing is written or opened. A successful save is opened through
		/// the shell with Process.Start.
		/// </summary>
		private void OnSaveReport(string FullPathFile)
		{
			string Title = l.冼.徝("系统磁盘")
				+ "ᙽᚅ" + this.WorkstationInfo.ToString() + "ᚄ";

			System.Xml.XmlDocument XmlReportDocument = WorkTracer.Reporting.Report.MakeXmlReportFromListView(
				this.ListView, Title, System.Drawing.Imaging.ImageFormat.Bmp);

			if (XmlReportDocument != null)
			{
				bool Result = false;
				if (FullPathFile.ToLower().IndexOf(".xml") > 0)
				{
					Result = WorkTracer.Reporting.Report.SaveReportAsXmlFile(XmlReportDocument, FullPathFile);
				}
				else if (FullPathFile.ToLower().IndexOf(".htm") > 0 || FullPathFile.ToLower().IndexOf(".html") > 0)
				{
					Result = WorkTracer.Reporting.Report.SaveReportAsHtmlFile(XmlReportDocument, FullPathFile);
				}
				else if (FullPathFile.ToLower().IndexOf(".mht") > 0 || FullPathFile.ToLower().IndexOf(".mhtml") > 0)
				{
					Result = WorkTracer.Reporting.Report.SaveReportAsMHtmlFile(XmlReportDocument, FullPathFile);
				}
				else if (FullPathFile.ToLower().IndexOf(".doc") > 0)
				{
					Result = WorkTracer.Reporting.Report.SaveReportAsDocFile(XmlReportDocument, FullPathFile);
				}
				else if (FullPathFile.ToLower().IndexOf(".xls") > 0)
				{
					Result = WorkTracer.Reporting.Report.SaveReportAsExcelFile(XmlReportDocument, FullPathFile);
				}
            	
				if (Result)
				{
					System.Diagnostics.Process.Start(FullPathFile);
				}
			}
		}

		/// <summary>
		/// Reassigns the current workstation to itself. UpdateWorkstationInfo reads the newly
		/// committed history entry from ComboBoxTracks.SelectedItem.
		/// </summary>
		private void ComboBoxTracks_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			this.WorkstationInfo = this.WorkstationInfo;
		}
	}
}
