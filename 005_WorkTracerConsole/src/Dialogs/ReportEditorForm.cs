/*
 * Drives a dialog for choosing which fields a report template lists. A check-box tree of field
 * categories is built once at construction, and an ordered two-column list holds the chosen
 * entries. SetReport loads the Item children of the template's Report node into the list and
 * checks the matching tree nodes. After that, checking or unchecking tree leaves adds or removes
 * list rows keyed by a path built from the node up to its root. The Apply button writes the list
 * back to the template in list order through SaveTemplateValue. The isInitilize flag is shared by
 * SetReport, UnCheckTree and the AfterCheck handler, and it limits how far check changes cascade.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using WorkTracer;
using WorkTracer.Reporting;
using CyraTia.DataBase;

namespace Dialogs
{
	/// <summary>
	///  添加工作网络到报表的管理
	/// </summary>
	internal class ReportEditorForm: Form
	{

		/// <summary>
		/// Set by SetReport, even when empty; SaveTemplateValue does nothing and returns false
		/// while this is empty, so SetReport must be called before Apply.
		/// </summary>
		private string ReportName = null;				// 存储当前报表报表ID
		/// <summary>
		/// Filled from the NetworkType attribute of the Report node when SetReport loads a
		/// template.
		/// </summary>
		private string P_Network = null;				// 当前的网络类型

		private GroupBox groupBox1;
		/// <summary>
		/// DialogResult is Cancel, so clicking this closes the dialog without saving.
		/// </summary>
		private WorkTracer.Windows.Forms.Button butCancel;
		/// <summary>
		/// DialogResult is OK, so the dialog closes after the click handler has run
		/// SaveTemplateValue.
		/// </summary>
		private WorkTracer.Windows.Forms.Button butApply;
		/// <summary>
		/// Check-box tree whose leaves map to list rows through the path strings built in
		/// treeView1_AfterCheck and parsed in GetNode.
		/// </summary>
		private WorkTracer.Windows.Forms.TreeView treeView1;
		/// <summary>
		/// Column 0 holds the key path, which can't be edited; column 1 holds the display name,
		/// with ReportValue in Value and ReportKind in Value2.
		/// </summary>
		private WorkTracer.Windows.Forms.ListView listView1;
		private WorkTracer.Windows.Forms.Button button3;
		private WorkTracer.Windows.Forms.Button button4;
		/// <summary>
		/// Context menu for the list, shown from listView1_ItemRightClick; move up and move down
		/// reuse the button handlers.
		/// </summary>
		private WorkTracer.Windows.Forms.ContextMenu menu1;
		private WorkTracer.Windows.Forms.MenuItem menuRemove;
		private WorkTracer.Windows.Forms.MenuItem menuEdit;
		private WorkTracer.Windows.Forms.MenuItem menuMoveDown;
		private WorkTracer.Windows.Forms.MenuItem menuMoveUp;
		private WorkTracer.Windows.Forms.MenuItem menuRemoveAll;
		private System.ComponentModel.IContainer components;

		// 图标索引
		private int m_CommNetItemImage;
		/// <summary>
		/// Each image index is the position returned by Images.Add in InitializeControls, so it
		/// depends on the order of those calls.
		/// </summary>
		private int m_CommNetDefault;
		private int m_CommNetALL;
		private int m_CommNetCustom;
		private int m_CommNetCommon;
		private int m_ExtNetMessage;
		private int m_ExtNetMember;
		private int m_ExtNetIPAddress;
		private int m_ExtNetDllInfo;
		private int m_ExtNetFile;
		private int m_ExtNetData;
		private int m_ExtNetSignal;
		private int m_ExtNetWrite;
		private int m_ExtNetResult;
		private int m_ExtNetMacAddress;

		// 树的根节点
		private WorkTracer.Windows.Forms.TreeNodeEx m_CommonNetwork;
		/// <summary>
		/// The top-level nodes are kept in fields so that InitializeControls can build each group
		/// first and then add the groups to the tree in a fixed order.
		/// </summary>
		private WorkTracer.Windows.Forms.TreeNodeEx m_Network;
		private WorkTracer.Windows.Forms.TreeNodeEx m_AllNetwork;
		private WorkTracer.Windows.Forms.TreeNodeEx m_ExtNetNetMessage;
		private WorkTracer.Windows.Forms.TreeNodeEx m_ExtNetNetMember;
		private WorkTracer.Windows.Forms.TreeNodeEx m_ExtNetNetIPAddress;
		private WorkTracer.Windows.Forms.TreeNodeEx m_ExtNetNetDllInfo;
		private WorkTracer.Windows.Forms.TreeNodeEx m_ExtNetNetFile;
		private WorkTracer.Windows.Forms.TreeNodeEx m_ExtNetNetData;
		private WorkTracer.Windows.Forms.TreeNodeEx m_ExtNetNetSignal;
		private WorkTracer.Windows.Forms.TreeNodeEx m_ExtNetNetWrite;
		private WorkTracer.Windows.Forms.TreeNodeEx m_ExtNetNetResult;
		private WorkTracer.Windows.Forms.TreeNodeEx m_ExtNetNetMacAddress;

		/// <summary>
		/// Both tables are cleared in Dispose.
		/// </summary>
		private Hashtable m_LsCommNet = new Hashtable();
		private Hashtable m_LsExtNet = new Hashtable();

		// 网络操作窗体
		public ReportEditorForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must run after InitializeComponent, because it configures treeView1, listView1 and
			// the menu items created there.
			InitializeControls();
		}


		private void ReportEditorForm_Load(object sender, System.EventArgs e)
		{
		}

		// 重载父类的释放函数
		protected override void Dispose( bool disposing )
		{
			// Managed members are released only on the explicit Dispose path, not from
			// finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}

				// Clearing the tables drops their references before the base form releases its
				// handles.
				m_LsCommNet.Clear();
				m_LsExtNet.Clear();
			}
			// The base dispose runs last so the child controls are still valid while this form's
			// own cleanup runs.
			base.Dispose( disposing );
		}

		#region 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ReportEditorForm));
			treeView1 = new WorkTracer.Windows.Forms.TreeView();
			this.butCancel = new WorkTracer.Windows.Forms.Button();
			this.butApply = new WorkTracer.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.button4 = new WorkTracer.Windows.Forms.Button();
			this.button3 = new WorkTracer.Windows.Forms.Button();
			this.listView1 = new WorkTracer.Windows.Forms.ListView();
			this.menu1 = new WorkTracer.Windows.Forms.ContextMenu();
			this.menuRemove = new WorkTracer.Windows.Forms.MenuItem();
			this.menuRemoveAll = new WorkTracer.Windows.Forms.MenuItem();
			this.menuMoveUp = new WorkTracer.Windows.Forms.MenuItem();
			this.menuMoveDown = new WorkTracer.Windows.Forms.MenuItem();
			this.menuEdit = new WorkTracer.Windows.Forms.MenuItem();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeView1
			// 
			this.treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.treeView1.BackGroundClear = WorkTracer.Windows.Forms.TreeView.BackGroundClearMode.Clear;
			this.treeView1.CheckBoxes = true;
			this.treeView1.EnableNodeMoving = false;
			this.treeView1.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.treeView1.ImageIndex = -1;
			this.treeView1.Indent = 19;
			this.treeView1.ItemHeight = 16;
			this.treeView1.Location = new System.Drawing.Point(16, 24);
			this.treeView1.Name = "treeView1";
			this.treeView1.Quality = WorkTracer.Windows.Forms.ControlQuality.Highest;
			this.treeView1.SecondColor = System.Drawing.Color.DarkGray;
			this.treeView1.SelectedImageIndex = -1;
			this.treeView1.Size = new System.Drawing.Size(238, 361);
			this.treeView1.TabIndex = 2;
			this.treeView1.Theme = WorkTracer.Windows.Forms.ControlThemes.BrushAluminium;
			this.treeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCheck);
			this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
			// 
			// butCancel
			// 
			this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.butCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.butCancel.Location = new System.Drawing.Point(539, 399);
			this.butCancel.Name = "butCancel";
			this.butCancel.SecondColor = System.Drawing.Color.DarkGray;
			this.butCancel.Size = new System.Drawing.Size(75, 20);
			this.butCancel.TabIndex = 4;
			this.butCancel.Text = "取消";
			this.butCancel.Click += new System.EventHandler(this.button1_Click);
			// 
			// butApply
			// 
			this.butApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.butApply.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.butApply.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.butApply.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.butApply.Location = new System.Drawing.Point(463, 399);
			this.butApply.Name = "butApply";
			this.butApply.SecondColor = System.Drawing.Color.DarkGray;
			this.butApply.Size = new System.Drawing.Size(75, 20);
			this.butApply.TabIndex = 4;
			this.butApply.Text = "应用";
			this.butApply.Click += new System.EventHandler(this.button2_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.button4);
			this.groupBox1.Controls.Add(this.button3);
			this.groupBox1.Controls.Add(this.listView1);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(605, 385);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			// 
			// button4
			// 
			this.button4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.button4.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.button4.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.button4.Image = ((System.Drawing.Image)(resources.GetObject("button4.Image")));
			this.button4.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.button4.Location = new System.Drawing.Point(354, 353);
			this.button4.Name = "button4";
			this.button4.SecondColor = System.Drawing.Color.DarkGray;
			this.button4.Size = new System.Drawing.Size(93, 19);
			this.button4.TabIndex = 4;
			this.button4.Text = "下移";
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// button3
			// 
			this.button3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.button3.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.button3.Image = ((System.Drawing.Image)(resources.GetObject("button3.Image")));
			this.button3.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.button3.Location = new System.Drawing.Point(256, 353);
			this.button3.Name = "button3";
			this.button3.SecondColor = System.Drawing.Color.DarkGray;
			this.button3.Size = new System.Drawing.Size(93, 19);
			this.button3.TabIndex = 4;
			this.button3.Text = "上移";
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// listView1
			// 
			this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.listView1.ColumnFont = new System.Drawing.Font("宋体", 10F);
			this.listView1.ColumnHeight = 22;
			this.listView1.ColumnTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.listView1.CommentHeight = 27;
			this.listView1.Editable = true;
			this.listView1.EnableCollumnClick = false;
			this.listView1.EnableFullRowSelect = true;
			this.listView1.EnableMultiSelect = true;
			this.listView1.FirstColor = System.Drawing.Color.DarkGray;
			this.listView1.HotColor = System.Drawing.Color.FromArgb(((System.Byte)(100)), ((System.Byte)(200)), ((System.Byte)(208)), ((System.Byte)(225)));
			this.listView1.Image = null;
			this.listView1.ItemHeight = 20;
			this.listView1.ItemTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.listView1.Location = new System.Drawing.Point(248, 14);
			this.listView1.Name = "listView1";
			this.listView1.SecondColor = System.Drawing.Color.DarkGray;
			this.listView1.SelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(200)), ((System.Byte)(208)), ((System.Byte)(225)));
			this.listView1.Size = new System.Drawing.Size(347, 363);
			this.listView1.TabIndex = 0;
			this.listView1.Theme = WorkTracer.Windows.Forms.ControlThemes.BrushAluminium;
			this.listView1.ItemClick += new WorkTracer.Windows.Forms.ListView.ItemClickHandler(this.OnSelItem);
			this.listView1.BeforeItemEdit += new WorkTracer.Windows.Forms.ListView.BeforeItemEditHandler(this.OnBeforeEditItem);
			this.listView1.ItemRightClick += new WorkTracer.Windows.Forms.ListView.ItemRightClickHandler(this.listView1_ItemRightClick);
			// 
			// menu1
			// 
			this.menu1.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.menu1.MenuItems.AddRange(new WorkTracer.Windows.Forms.MenuItem[] {
																					  this.menuRemove,
																					  this.menuEdit,
																					  this.menuRemoveAll,
																					  this.menuMoveUp,
																					  this.menuMoveDown});
			this.menu1.SecondColor = System.Drawing.Color.DarkGray;
			this.menu1.Theme = WorkTracer.Windows.Forms.ControlThemes.BrushAluminium;
			// 
			// menuRemove
			// 
			this.menuRemove.ID = 0;
			this.menuRemove.Image = null;
			this.menuRemove.Index = 0;
			this.menuRemove.OwnerDraw = true;
			this.menuRemove.Text = "移除";
			this.menuRemove.Value = null;
			this.menuRemove.Click += new System.EventHandler(this.menuRemove_Click);
			// 
			// menuRemoveAll
			// 
			this.menuRemoveAll.ID = 0;
			this.menuRemoveAll.Image = null;
			this.menuRemoveAll.Index = 2;
			this.menuRemoveAll.OwnerDraw = true;
			this.menuRemoveAll.Text = "清空";
			this.menuRemoveAll.Value = null;
			// 
			// menuMoveUp
			// 
			this.menuMoveUp.ID = 0;
			this.menuMoveUp.Image = null;
			this.menuMoveUp.Index = 3;
			this.menuMoveUp.OwnerDraw = true;
			this.menuMoveUp.Text = "上移";
			this.menuMoveUp.Value = null;
			this.menuMoveUp.Click += new System.EventHandler(this.button3_Click);
			// 
			// menuMoveDown
			// 
			this.menuMoveDown.ID = 0;
			this.menuMoveDown.Image = null;
			this.menuMoveDown.Index = 4;
			this.menuMoveDown.OwnerDraw = true;
			this.menuMoveDown.Text = "下移";
			this.menuMoveDown.Value = null;
			this.menuMoveDown.Click += new System.EventHandler(this.button4_Click);
			// 
			// menuEdit
			// 
			this.menuEdit.Index = 1;
			this.menuEdit.Text = "编辑";
			this.menuEdit.Click += new System.EventHandler(this.menuEdit_Click);
			// 
			// BaseNetTitle
			// 
			this.AcceptButton = this.butApply;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.butCancel;
			this.ClientSize = new System.Drawing.Size(623, 430);
			this.Controls.Add(this.treeView1);
			this.Controls.Add(this.butCancel);
			this.Controls.Add(this.butApply);
			this.Controls.Add(this.groupBox1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BaseNetTitle";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "工作网络";
			this.Load += new System.EventHandler(this.ReportEditorForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region 初始化系统提供的工作网络
		// 初始化系统提供的工作网络
		private void InitializeControls()
		{
			// Replaces any image list on the tree; the 20×20 size must be set before images are
			// added, or they are stored at the default size.
			treeView1.ImageList = new System.Windows.Forms.ImageList();
			treeView1.ImageList.ImageSize = new Size(20,20);
			// Add returns the new image's position, which is stored and later given to nodes as
			// ImageIndex.
			m_CommNetDefault = treeView1.Images.Add(WorkTracerConsole.Tools.GetImage("IDB_STATE"));
			m_CommNetCustom = treeView1.Images.Add(WorkTracerConsole.Tools.GetImage("IDB_STATECUSTOM"));
			m_CommNetALL = treeView1.Images.Add(WorkTracerConsole.Tools.GetImage("IDB_STATEALL"));
			m_CommNetCommon = treeView1.Images.Add(WorkTracerConsole.Tools.GetImage("IDB_STATECOMMON"));
			m_ExtNetMessage = treeView1.Images.Add(WorkTracerConsole.Tools.GetImage("IDB_MESSAGE"));
			m_ExtNetMember = treeView1.Images.Add(WorkTracerConsole.Tools.GetImage("IDB_FOLDER"));
			m_ExtNetIPAddress = treeView1.Images.Add(WorkTracerConsole.Tools.GetImage("IDB_IPADDRESS"));
			m_ExtNetDllInfo = treeView1.Images.Add(WorkTracerConsole.Tools.GetImage("IDB_DLLINFO"));
			m_ExtNetFile = treeView1.Images.Add(WorkTracerConsole.Tools.GetImage("IDB_FILE"));
			m_ExtNetData = treeView1.Images.Add(WorkTracerConsole.Tools.GetImage("IDB_DATA"));
			m_ExtNetSignal = treeView1.Images.Add(WorkTracerConsole.Tools.GetImage("IDB_SIGNAL"));
			m_ExtNetWrite = treeView1.Images.Add(WorkTracerConsole.Tools.GetImage("IDB_WRITE"));
			m_ExtNetResult = treeView1.Images.Add(WorkTracerConsole.Tools.GetImage("IDB_RESULT"));
			m_ExtNetMacAddress = treeView1.Images.Add(WorkTracerConsole.Tools.GetImage("IDB_MAC"));
			// Overrides the item height of 16 set in InitializeComponent, to fit the 20-pixel
			// images more closely.
			treeView1.ItemHeight = 18;
			
			// Any exception while the groups are built is swallowed. A failure before the final
			// Add calls leaves the tree without those groups, while the list and menu setup after
			// the catch still runs.
			try
			{
				treeView1.Nodes.Clear();

				// ALL
				{
					// The three-argument constructor takes display text, a value tag and an image
					// index. Child paths use the value tag in place of the text wherever a value
					// is set.
					this.m_AllNetwork = new WorkTracer.Windows.Forms.TreeNodeEx(WorkTracerConsole.Tools.LoadTracerString("IDS_ALL"),CyraTia.DataBase.Workstation.TagNetworkALL,m_CommNetALL);
					this.m_AllNetwork.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_DATE"),CyraTia.DataBase.Workstation.TagNetDataDate);
					this.m_AllNetwork.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_TIME"),CyraTia.DataBase.Workstation.TagNetDataTime);
					this.m_AllNetwork.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_IPADD"),CyraTia.DataBase.Workstation.TagNetIPAddress);
					this.m_AllNetwork.AddToNodes(CyraTia.DataBase.Workstation.TagNetIPConfig);
					this.m_AllNetwork.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_LANGUAGE"),CyraTia.DataBase.Workstation.TagNetNameE);
					this.m_AllNetwork.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_CLANGUAGE"),CyraTia.DataBase.Workstation.TagNetNameC);
					this.m_AllNetwork.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_ERGROUPNAME"),CyraTia.DataBase.Workstation.TagNetParentGroup);
					this.m_AllNetwork.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_GROUPNAME"),CyraTia.DataBase.Workstation.TagNetGroup);
					this.m_AllNetwork.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_AERGROUPNAME"),CyraTia.DataBase.Workstation.TagNetParentAirline);
					this.m_AllNetwork.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_AGROUPNAME"),CyraTia.DataBase.Workstation.TagNetAirline);
					this.m_AllNetwork.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_COMPUTERNAME"),CyraTia.DataBase.Workstation.TagNetComputerName);
					this.m_AllNetwork.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_MAINGROUP"),CyraTia.DataBase.Workstation.TagNetMainDomain);
					this.m_AllNetwork.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_SIGNAL"),CyraTia.DataBase.Workstation.TagNetSignalStrength);
					this.m_AllNetwork.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_NETTYPE"),CyraTia.DataBase.Workstation.TagNetworkType);
				}
				
				//Custom
				{
					// Custom group, built from the configured CommonCustomSettings strings.
					this.m_Network = new WorkTracer.Windows.Forms.TreeNodeEx(WorkTracerConsole.Tools.LoadTracerString("IDS_CUSTOMER"),CyraTia.DataBase.Workstation.TagNetworkCustom,m_CommNetCustom);
					string[] p_Custometr = CyraTia.DataBase.Workstation.CommonCustomSettings;
					// A null settings array simply leaves the Custom group without children.
					if (p_Custometr != null)
					{
						for(int i=0;i<p_Custometr.Length;i++)
						{
							if (!WorkTracer.FastString.IsEmpty(p_Custometr[i]))
							{
								// Each setting is a '\n'-separated list; its "Value" entry becomes
								// the node's Value and its "Name" entry the node's text.
								string pTrueValue = WorkTracer.Tools.GetValueFromSprList(p_Custometr[i],"Value",'\n');
								// Settings whose Value is empty are skipped, so every custom leaf
								// carries a non-null Value that feeds path building.
								if (!WorkTracer.FastString.IsEmpty(pTrueValue))
								{
									WorkTracer.Windows.Forms.TreeNodeEx m_FX = m_Network.AddToNodes(WorkTracer.Tools.GetValueFromSprList(p_Custometr[i],"Name",'\n'));
									m_FX.Value = pTrueValue;
								}
							}
						}
					}
				}
				
				// COMMON
				{
					this.m_CommonNetwork = new WorkTracer.Windows.Forms.TreeNodeEx(WorkTracerConsole.Tools.LoadTracerString("IDS_COMMONNET"),CyraTia.DataBase.Workstation.TagNetworkCommon,m_CommNetCommon);
					// Entry 0 is an empty placeholder; at i == 0 the loop builds a different node
					// (IDS_VALUE text, TagNetDayRest value) instead of using the array text.
					string[] CommonNodes = new string[] {"", "星期序数","工作时段","时间区段","工作日","工作月","工作年","班次","星期名","月名","季名","日期","时间戳","小时" };
					for(int i=0;i<CommonNodes.Length;i++)
					{
						WorkTracer.Windows.Forms.TreeNodeEx m_FX;
						if (i==0)
						{
							m_FX = m_CommonNetwork.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_VALUE"),CyraTia.DataBase.Workstation.TagNetDayRest);		
						}
						else
						{							
							// For the other entries, the text is wrapped in RtfToken on both sides
							// and the value in the TagNetTagNetFixStart and TagNetTagNetFixEnd
							// tags, so the same name yields different text and value strings.
							m_FX = m_CommonNetwork.AddToNodes(CyraTia.DataBase.Workstation.RtfToken + CommonNodes[i] + CyraTia.DataBase.Workstation.RtfToken,CyraTia.DataBase.Workstation.TagNetTagNetFixStart + CommonNodes[i] + CyraTia.DataBase.Workstation.TagNetTagNetFixEnd);							
						}
						m_FX.ImageIndex				= m_CommNetCommon;
						m_FX.SelectedImageIndex		= m_CommNetCommon;
						// Every common node gets the same fourteen leaf children; the two checks
						// below add extra leaves for two specific entries only.
						m_FX.AddToNodes(new string [] {"上午","下午","夜间","凌晨","昨今明","上旬","中旬","下旬","正常班","半休班","两休班","加班","全天","节假日"});
						if (CommonNodes[i] == "时间区段")
						{
							m_FX.AddToNodes(new string [] {"清晨","早晨","黎明","3段制","休息"});
						}
						if (CommonNodes[i] == "小时")
						{
							m_FX.AddToNodes(new string[] {"01"});
						}
					}
				}

				// RESULT
				{

					// The root's image and Value are set after construction, so paths under this
					// group start with PoNetResult.
					this.m_ExtNetNetResult= new WorkTracer.Windows.Forms.TreeNodeEx(WorkTracerConsole.Tools.LoadTracerString("IDS_RESULT"),1);
					this.m_ExtNetNetResult.ImageIndex			= m_ExtNetResult;
					this.m_ExtNetNetResult.SelectedImageIndex	= m_ExtNetResult;
					this.m_ExtNetNetResult.Value				= WorkTracer.Reporting.Fields.PoNetResult;

					// Four children: i == 0 is the general result node; i = 1..3 are numbered 0..2
					// by (i-1). For example, i = 2 gives text RtfToken+"1"+RtfToken and value
					// TagNetResultStart+"1"+TagNetResultEnd.
					for(int i=0;i<4;i++)
					{
						WorkTracer.Windows.Forms.TreeNodeEx m_FX;
						if (i==0)
						{
							m_FX = m_ExtNetNetResult.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_RESULT"),CyraTia.DataBase.Workstation.TagNetResult);
						}
						else
						{			
							m_FX = m_ExtNetNetResult.AddToNodes(WorkTracer.Reporting.Fields.RtfToken + (i-1).ToString() + WorkTracer.Reporting.Fields.RtfToken,WorkTracer.Reporting.Fields.TagNetResultStart + (i-1).ToString() + WorkTracer.Reporting.Fields.TagNetResultEnd);							
						}
						m_FX.ImageIndex				= m_ExtNetResult;
						m_FX.SelectedImageIndex		= m_ExtNetResult;
						// Each result child gets the same list of field leaves, so only the
						// numbered parent tells the paths apart.
						m_FX.AddToNodes(new string [] {"文件名","描述信息","文件相对路径","文件大小","文件修改日期",
						@"修改时间戳","新文件名","新文件名(派生类)","文件扩展名","版本号","软件名称","签名","网络类型","IP地址","MAC","I操作时间戳","数据时间戳","结果代码","数据结果"});
					}
				}

				// WRITE
				{
					// The write group has a single child with no numbered variants.
					this.m_ExtNetNetWrite = new WorkTracer.Windows.Forms.TreeNodeEx(WorkTracerConsole.Tools.LoadTracerString("IDS_WRITEFILE"),1);
					this.m_ExtNetNetWrite.ImageIndex			= m_ExtNetWrite;
					this.m_ExtNetNetWrite.SelectedImageIndex	= m_ExtNetWrite;
					this.m_ExtNetNetWrite.Value					= WorkTracer.Reporting.Fields.PoNetWrite;
					WorkTracer.Windows.Forms.TreeNodeEx m_FX = m_ExtNetNetWrite.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_WRITEFILE"),CyraTia.DataBase.Workstation.TagNetWrite);
					m_FX.ImageIndex				= m_ExtNetWrite;
					m_FX.SelectedImageIndex		= m_ExtNetWrite;
					m_FX.AddToNodes(new string [] {"文件名","最后一次修改文件","文件相对路径","文件大小","文件修改日期",
					@"修改时间戳","新文件名","新文件名(派生类)","文件扩展名","版本号","软件名称","签名","网络类型","IP地址","MAC","I操作时间戳","数据时间戳","结果代码","数据结果"});					
				}

				// MESSAGE
				{
					// Built like the result group, but with the Workstation message tokens and
					// tags: one general node plus numbered nodes 0..2.
					this.m_ExtNetNetMessage= new WorkTracer.Windows.Forms.TreeNodeEx(WorkTracerConsole.Tools.LoadTracerString("IDS_MESS"),1);
					this.m_ExtNetNetMessage.ImageIndex			= m_ExtNetMessage;
					this.m_ExtNetNetMessage.SelectedImageIndex	= m_ExtNetMessage;
					this.m_ExtNetNetMessage.Value				= WorkTracer.Reporting.Fields.PoNetMessage;
					for(int i=0;i<4;i++)
					{
						WorkTracer.Windows.Forms.TreeNodeEx m_FX;
						if (i==0)
						{
							m_FX = m_ExtNetNetMessage.AddToNodes( WorkTracerConsole.Tools.LoadTracerString("IDS_MESS"),CyraTia.DataBase.Workstation.TagNetMessage);
						}
						else
						{			
							m_FX = m_ExtNetNetMessage.AddToNodes(CyraTia.DataBase.Workstation.RtfToken + (i-1).ToString() + CyraTia.DataBase.Workstation.RtfToken,CyraTia.DataBase.Workstation.TagNetMessageStart + (i-1).ToString() + CyraTia.DataBase.Workstation.TagNetMessageEnd);							
						}
						m_FX.ImageIndex				= m_ExtNetMessage;
						m_FX.SelectedImageIndex		= m_ExtNetMessage;
						m_FX.AddToNodes(new string[] {"消息内容","输出描述信息","输出代码","代码对应值","消除代码","消除对应值","上一条消息","网络类型","软件名称","IP地址","MAC",
						"消息时间戳","消息类型","消息来源","消息级别","发送者","接收者","文件名","签名","I操作时间戳"});
					}
				}

				// FILE
				{
					// The root's Value is TagNetFile; the children follow the same
					// general-plus-0..2 pattern with the soft-file tags.
					this.m_ExtNetNetFile= new WorkTracer.Windows.Forms.TreeNodeEx(WorkTracerConsole.Tools.LoadTracerString("IDS_SYSDATA"),1);
					this.m_ExtNetNetFile.ImageIndex			= m_ExtNetFile;
					this.m_ExtNetNetFile.SelectedImageIndex	= m_ExtNetFile;
					this.m_ExtNetNetFile.Value				= CyraTia.DataBase.Workstation.TagNetFile;
					for(int i=0;i<4;i++)
					{
						WorkTracer.Windows.Forms.TreeNodeEx m_FX;
						if (i==0)
						{
							m_FX = m_ExtNetNetFile.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_SYSDATA"),CyraTia.DataBase.Workstation.TagNetSoftFile);
						}
						else
						{			
							m_FX = m_ExtNetNetFile.AddToNodes(CyraTia.DataBase.Workstation.RtfToken + (i-1).ToString() + CyraTia.DataBase.Workstation.RtfToken,CyraTia.DataBase.Workstation.TagNetSoftFileStart + (i-1).ToString() + CyraTia.DataBase.Workstation.TagNetSoftFileEnd);							
						}
						m_FX.ImageIndex				= m_ExtNetFile;
						m_FX.SelectedImageIndex		= m_ExtNetFile;
						m_FX.AddToNodes(new string[] {"文件名","原文件名","绝对路径","大小","更改日期","操作代码","包含&字段","文件扩展名","软件名称","签名","IP地址","MAC",
						"相对路径","创建日期","访问日期","版本号","描述信息","注释","法律版权","产品名称","签名中的公司名称","特殊生成",
						"生成标记","生成脚本名称","文件属性","只读","隐藏","系统","存档","所有者","校验码","备注",
						"网络类型","I操作时间戳","数据时间戳","结果代码","数据结果","新文件名"});
					}
				}

				// DATA
				{
					// The loop runs to 3, so the data group gets the general node plus numbered
					// nodes 0 and 1 only.
					this.m_ExtNetNetData= new WorkTracer.Windows.Forms.TreeNodeEx(WorkTracerConsole.Tools.LoadTracerString("IDS_STREAM"),1);
					this.m_ExtNetNetData.ImageIndex			= m_ExtNetData;
					this.m_ExtNetNetData.SelectedImageIndex	= m_ExtNetData;
					this.m_ExtNetNetData.Value				= WorkTracer.Reporting.Fields.PoNetData;
					for(int i=0;i<3;i++)
					{
						WorkTracer.Windows.Forms.TreeNodeEx m_FX;
						if (i==0)
						{
							m_FX = m_ExtNetNetData.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_STREAM"),CyraTia.DataBase.Workstation.TagNetData);
						}
						else
						{			
							m_FX = m_ExtNetNetData.AddToNodes(WorkTracer.Reporting.Fields.RtfToken + (i-1).ToString() + WorkTracer.Reporting.Fields.RtfToken,WorkTracer.Reporting.Fields.TagNetDataStart + (i-1).ToString() + WorkTracer.Reporting.Fields.TagNetDataEnd);							
						}
						m_FX.ImageIndex				= m_ExtNetData;
						m_FX.SelectedImageIndex		= m_ExtNetData;
						m_FX.AddToNodes(new string[] {"结果输出值","标准测试结果","输出描述信息","输出代码","代码对应值","消除代码","消除对应值","数据列数","上一条消息","网络类型","软件名称","IP地址","MAC",
						"数据时间戳","数据类型","数据长度","数据来源","数据单位","最小值","最大值","平均值","上限","下限","采样次数","采样间隔","结果代码","数据结果","I操作时间戳"});
					}
				}

				// MEMBERSHIP
				{
					// Membership, IP address, MAC and signal groups each have one intermediate
					// node with a flat list of leaves.
					this.m_ExtNetNetMember= new WorkTracer.Windows.Forms.TreeNodeEx(WorkTracerConsole.Tools.LoadTracerString("IDS_GROUPMESSAGE"),CyraTia.DataBase.Workstation.TagNetMember,m_ExtNetMember);
					WorkTracer.Windows.Forms.TreeNodeEx m_FX = m_ExtNetNetMember.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_TYPENO"),CyraTia.DataBase.Workstation.TagNetMemberType);
					m_FX.AddToNodes(new string[] {"站点ID","工作小组ID","班组ID","工种名",
					"级别","员工ID编号","姓名","E_MAIL","工种ID","等级ID","新员工ID","组编码","级别编码"});
				}

				// IPAddress
				{
					this.m_ExtNetNetIPAddress= new WorkTracer.Windows.Forms.TreeNodeEx(WorkTracerConsole.Tools.LoadTracerString("IDS_IPADDRESS"),CyraTia.DataBase.Workstation.TagNetIPAddress,m_ExtNetIPAddress);
					WorkTracer.Windows.Forms.TreeNodeEx m_FX = m_ExtNetNetIPAddress.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_IPCONFIG"),CyraTia.DataBase.Workstation.TagNetIPConfig);
					m_FX.AddToNodes(new string[] {"IP地址","子网掩码","默认网关","DNS服务器","备用DNS服务器","DHCP服务器","DHCP启用","MAC","网卡名称","网卡描述",
					"连接名称","连接状态","连接速度","网络类型","域名","主机名","WINS服务器","IPv6地址","租约获得时间","租约过期时间",
					"接收字节数","发送字节数","信号强度","SSID","网络ID"});
				}

				// SOFT
				{
					// The root's Value is set to TagNetSoft after construction rather than through
					// the three-argument constructor.
					this.m_ExtNetNetDllInfo = new WorkTracer.Windows.Forms.TreeNodeEx(WorkTracerConsole.Tools.LoadTracerString("IDS_INFO"),1);
					this.m_ExtNetNetDllInfo.ImageIndex			= m_ExtNetDllInfo;
					this.m_ExtNetNetDllInfo.SelectedImageIndex	= m_ExtNetDllInfo;
					this.m_ExtNetNetDllInfo.Value				= CyraTia.DataBase.Workstation.TagNetSoft;
					WorkTracer.Windows.Forms.TreeNodeEx m_FX = m_ExtNetNetDllInfo.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_FILE"),CyraTia.DataBase.Workstation.TagNetSoftDllFile);
					m_FX.AddToNodes(new string[] {"路径","名称","大小","版本","更改日期","文件创建年月","签名","签名中的公司名称"});
				}

				// MacAddress
				{
					this.m_ExtNetNetMacAddress= new WorkTracer.Windows.Forms.TreeNodeEx(WorkTracerConsole.Tools.LoadTracerString("IDS_MAC"),CyraTia.DataBase.Workstation.TagNetMacAddress,m_ExtNetMacAddress);
					// The intermediate MAC node uses TagNetComputerName as its value, the same tag
					// used for a leaf in the ALL group.
					WorkTracer.Windows.Forms.TreeNodeEx m_FX = m_ExtNetNetMacAddress.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_MACINFO"),CyraTia.DataBase.Workstation.TagNetComputerName);
					m_FX.AddToNodes(new string[] {"MAC地址","网卡名称","网卡描述","厂商","连接状态","网络类型","IP地址"});
				}

				// Signal
				{
					this.m_ExtNetNetSignal= new WorkTracer.Windows.Forms.TreeNodeEx(WorkTracerConsole.Tools.LoadTracerString("IDS_SIGNAL"),CyraTia.DataBase.Workstation.TagNetSignalStrength,m_ExtNetSignal);
					WorkTracer.Windows.Forms.TreeNodeEx m_FX = m_ExtNetNetSignal.AddToNodes(WorkTracerConsole.Tools.LoadTracerString("IDS_NETTYPE"),CyraTia.DataBase.Workstation.TagNetworkType);
					m_FX.AddToNodes(new string[] {"信号强度","信号质量","SSID","信道","频率","加密方式","连接速度","网络类型","网卡名称"});
				}
	
				// The order of these Adds sets the top-level order shown in the tree; the null
				// checks skip any group whose construction did not complete.
				if( this.m_AllNetwork 	!= null)							treeView1.Nodes.Add(this.m_AllNetwork);
				if( this.m_Network	 	!= null)							treeView1.Nodes.Add(this.m_Network);
				if( this.m_CommonNetwork!= null)							treeView1.Nodes.Add(this.m_CommonNetwork);
				if( this.m_ExtNetNetMessage!= null)							treeView1.Nodes.Add(this.m_ExtNetNetMessage);
				if( this.m_ExtNetNetMember!= null)							treeView1.Nodes.Add(this.m_ExtNetNetMember);
				if( this.m_ExtNetNetIPAddress!= null)						treeView1.Nodes.Add(this.m_ExtNetNetIPAddress);
				if( this.m_ExtNetNetFile!= null)							treeView1.Nodes.Add(this.m_ExtNetNetFile);
				if( this.m_ExtNetNetData!= null)							treeView1.Nodes.Add(this.m_ExtNetNetData);
				if( this.m_ExtNetNetSignal!= null)							treeView1.Nodes.Add(this.m_ExtNetNetSignal);
				if( this.m_ExtNetNetWrite!= null)							treeView1.Nodes.Add(this.m_ExtNetNetWrite);
				if( this.m_ExtNetNetResult!= null)							treeView1.Nodes.Add(this.m_ExtNetNetResult);
				if( this.m_ExtNetNetMacAddress!= null)						treeView1.Nodes.Add(this.m_ExtNetNetMacAddress);
				

			}
			catch
			{
			}

			// LIST VIEW
			listView1.Columns.Add(WorkTracerConsole.Tools.LoadTracerString("IDS_MACRO"),150);
			// The second column is what SetReport fills and SaveTemplateValue reads through index
			// 1, so the column order matters.
			listView1.Columns.Add(WorkTracerConsole.Tools.LoadTracerString("IDS_COMMENTS"),150);
			// A single image index shared by every list row.
			m_CommNetItemImage = listView1.Images.Add(WorkTracerConsole.Tools.GetImage("IDB_NET"));

			// MENU
			{
				// The menu is initialised before the item images are assigned below.
				WorkTracerConsole.Tools.IniMenu(menu1);
				
				// RES
				menuRemove.Image	= WorkTracerConsole.Tools.GetImage("IDB_REMOVE");
				menuEdit.Image		= WorkTracerConsole.Tools.GetImage("IDB_REF");
				menuMoveDown.Image	= WorkTracerConsole.Tools.GetImage("IDB_DOWN");
				menuMoveUp.Image	= WorkTracerConsole.Tools.GetImage("IDB_UP");
			}

			// Applies the shared control styling to the form and to each button separately.
			WorkTracerConsole.Tools.IniControl(this);
			WorkTracerConsole.Tools.IniControl(butCancel);
			WorkTracerConsole.Tools.IniControl(butApply);
			WorkTracerConsole.Tools.IniControl(button3);
			WorkTracerConsole.Tools.IniControl(button4);
		}
		#endregion

		// 取消
		private void button1_Click(object sender, System.EventArgs e)
		{
		}

		// 应用到报表模版
		private void button2_Click(object sender, System.EventArgs e)
		{
			// The Boolean result isn't checked; the button's DialogResult of OK closes the dialog
			// whether or not the save succeeded.
			SaveTemplateValue();
		}

		// 上移选中项
		private void button3_Click(object sender, System.EventArgs e)
		{
			// Only the item at Selection.ItemIndex moves. Index 0 is already the top, so nothing
			// happens there.
			if (this.listView1.Selection.ItemIndex > 0)
			{
				int p_Index = this.listView1.Selection.ItemIndex;
				// The row is removed and reinserted one place higher. For example, the item at 3
				// moves to 2, and the selection and scroll follow it to 2.
				object p_Check = this.listView1.Items[p_Index];
				this.listView1.Items.RemoveAt(p_Index);
				this.listView1.Items.Insert(p_Index-1,p_Check);
				this.listView1.Selection.ItemIndex = p_Index - 1;
				this.listView1.ShowItem(p_Index-1,0,false);
				this.listView1.Refresh();
			}
		}

		// 下移选中项
		private void button4_Click(object sender, System.EventArgs e)
		{
			// Returns when nothing is selected or the item is already last. With five items, index
			// 4 returns, and index 2 moves to 3.
			if (this.listView1.Selection.ItemIndex < 0 || this.listView1.Selection.ItemIndex == listView1.Items.Count -1)	return;
			int p_Index = this.listView1.Selection.ItemIndex;
			object p_Check = this.listView1.Items[p_Index];
			this.listView1.Items.RemoveAt(p_Index);
			this.listView1.Items.Insert(p_Index+1,p_Check);
			this.listView1.Selection.ItemIndex = p_Index + 1;
			this.listView1.ShowItem(p_Index+1,0,false);
			this.listView1.Refresh();
		}

		// 移除选中项，树中有对应节点时取消其选中
		private void menuRemove_Click(object sender, System.EventArgs e)
		{
			// The selection is treated as a range from ItemIndex to ItemIndex+ItemsCount-1. The
			// loop walks it from the end so that removing a row doesn't shift the rows still to be
			// visited.
			if (listView1.Selection.ItemsCount <= 0) return;
			for(int i = listView1.Selection.ItemsCount -1 ;i>=0;i--)
			{
				// GetNode parses the row's key text to find the tree node it came from.
				TreeNode p_Check = GetNode(this.listView1.Items[listView1.Selection.ItemIndex + i].Text);
				if ( p_Check != null)
				{
					if (p_Check.Checked)
					{
						// Unchecking fires treeView1_AfterCheck, which for a leaf removes the list
						// row whose text equals the node's rebuilt path; the row isn't removed
						// here in that case.
						p_Check.Checked = false;
					}
				}
				else
				{
					// Rows with no matching tree node, such as custom keys loaded from a template,
					// are removed directly.
					listView1.Items.RemoveAt(listView1.Selection.ItemIndex + i);
				}
			}			
			// The selection is reset so the menu and move handlers don't act on indices of rows
			// that no longer exist.
			listView1.Selection.ItemsCount = 0;
			listView1.Refresh();
		}

		// 添加到列表
		private bool AddToCheckList(string Value,string Name)
		{
			// Duplicate keys are refused by searching column 0 for the exact text; the method
			// returns true whether or not a row was added.
			if ( listView1.FindByText(Value,0) < 0)
			{
				int p_Index	= listView1.Items.Add(new string[2] {Value,Name});
				listView1.Items[p_Index].ImageIndex = m_CommNetItemImage ;
				listView1.Refresh();
			}
			return true;
		}

		// 从列表中移除
		private bool RemoveFromCheckList(string name)
		{
			// Removes only the first row whose column 0 text matches; returns true even when
			// nothing was found.
			int p_Index	= listView1.FindByText(name,0);
			if (p_Index >= 0)
			{
				this.listView1.Items.RemoveAt(p_Index);
				this.listView1.Refresh();
			}
			return true;
		}

		// 载入报表中已选择的宏
		public bool SetReport(string Report)
		{
			// The name is stored before the empty check, so an empty name also disables any later
			// save.
			this.ReportName = Report;
			if (WorkTracer.FastString.IsEmpty(Report))
			{
				return false;
			}
			// UnCheckTree runs with isInitilize set, and the list is cleared afterwards, so
			// leftovers from a previous report don't survive either step.
			UnCheckTree();
			treeView1.Visible = true;
			listView1.Items.Clear();	
			
			// 读取模版
			try
			{
				// While the flag is set, the AfterCheck events raised below by p_f.Checked = true
				// only update parent check states. They don't push checks down to child nodes.
				this.isInitilize = true;
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.LoadXml(ReportTemplate.GetReportTemplate(Report));
				if ( xmlDoc == null) return false;
				// 定位起始节点
				
				XmlNode pReport = XmlTools.GetXmlNode(xmlDoc,"Report");
				// Items are read from direct children of the Report node; children without a "key"
				// attribute are ignored.
				XmlNode xmlNode = pReport;	// 字段直接位于 Report 下 (key, name), 与 ReportTemplate 写入和读取的相同
				if ( xmlNode != null)
				{
					P_Network = XmlTools.GetAttirbuteString(xmlNode,"NetworkType");
					for (int i=0;i<xmlNode.ChildNodes.Count;i++)
					{
						string p_key = XmlTools.GetAttirbuteString(xmlNode.ChildNodes[i],"key");
						if (p_key !=null && p_key.Length != 0)
						{
							string p_ReportKey	= XmlTools.GetAttirbuteString(xmlNode.ChildNodes[i],"name"); 
							string p_ReportValue= XmlTools.GetAttirbuteString(xmlNode.ChildNodes[i],"ReportValue");
							string p_ReportKind	= XmlTools.GetAttirbuteString(xmlNode.ChildNodes[i],"ReportKind");
							
							// Templates without a name attribute show the key as the display name.
							if (p_ReportKey == null || p_ReportKey.Length == 0)
							{
								p_ReportKey = p_key;
							}
							// The row is created with one empty string per column, and its cells
							// are then filled one by one.
							int p_Inr = listView1.Items.Add(new string[listView1.Columns.Count]);
							listView1.Items[p_Inr].Text = p_key;
							listView1.Items[p_Inr].ImageIndex = m_CommNetItemImage;
							listView1.Items[p_Inr].Value = p_key;
							// Column 1 is marked as an editable text box that also carries Value2,
							// so ReportValue and ReportKind survive until the next save.
							listView1.Items[p_Inr,1].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.TextBox| WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.Value2;
							listView1.Items[p_Inr,1].Text = p_ReportKey;
							listView1.Items[p_Inr,1].Value = p_ReportValue;
							listView1.Items[p_Inr,1].Value2 = p_ReportKind;

							// Checking the matching node fires AfterCheck, which calls
							// AddToCheckList; FindByText then finds the row just added, so no
							// duplicate appears.
							TreeNode p_f = GetNode(p_key);
							if (p_f != null)
							{
								p_f.Checked = true;
							}
						}
					}
				}
				return true;
			}
			catch
			{
				// A parse or lookup failure returns false, and any rows added before the failure
				// stay in the list.
				return false;
			}
			finally
			{
				this.isInitilize = false;
			}

		}

		// 将选择的宏应用到当前的模版文件
		private bool SaveTemplateValue()
		{
			// Without a report name set by SetReport there is no template to write to.
			if (WorkTracer.FastString.IsEmpty(ReportName))
			{
				return false;
			}
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				// The template is loaded fresh, so only the Report node's content is replaced and
				// the rest of the document is kept as stored.
				xmlDoc.LoadXml(ReportTemplate.GetReportTemplate(this.ReportName));
				XmlNode pReport = XmlTools.GetXmlNode(xmlDoc,"Report");
				XmlNode xmlNode = pReport;	// 字段直接位于 Report 下 (key, name), 与 ReportTemplate 写入和读取的相同
				// Setting InnerText removes the Report node's child elements but keeps its
				// attributes, such as NetworkType.
				xmlNode.InnerText = "";
				if (xmlNode != null)
				{
					int p_order = 0;
					// One Item element is written per list row in the current list order. ORDER
					// counts from 1, so three rows get 1, 2 and 3.
					for(int i=0;i<listView1.Items.Count;i++)
					{
						string p_Key	= listView1.Items[i].Text;
						string p_RKey	= listView1.Items[i,1].Text;
						string p_RValue = listView1.Items[i,1].Value as string;
						string p_RKine	= listView1.Items[i,1].Value2 as string;
						// A row without key text falls back to its display name as the key.
						if (p_Key == null)
						{
							p_Key = p_RKey;
						}
						XmlNode xmlItem = xmlNode.AppendChild(xmlDoc.CreateElement("Item"));
						p_order ++;
						xmlItem.Attributes.Append(xmlDoc.CreateAttribute("key")).Value = p_Key;
						xmlItem.Attributes.Append(xmlDoc.CreateAttribute("name")).Value = p_RKey;
						xmlItem.Attributes.Append(xmlDoc.CreateAttribute("ReportValue")).Value = p_RValue;
						xmlItem.Attributes.Append(xmlDoc.CreateAttribute("ORDER")).Value = p_order.ToString();
						xmlItem.Attributes.Append(xmlDoc.CreateAttribute("ReportKind")).Value = p_RKine;
					}
				}
				
				// The whole document is written back under the same report name.
				ReportTemplate.SetReportTemplate(this.ReportName,xmlDoc.OuterXml);
				return true;
			}
			catch
			{
				return false;
			}
		}
		#region 树显示格式-begin
		// 存储选择信息，解决重复的选择问题
		private bool isInitilize = false;
		// 设置起所有的东西都没有
		private void UnCheckTree()
		{
			// The flag stops AfterCheck from cascading checks to children while every node is
			// cleared.
			isInitilize = true;
			for(int i=0; i<treeView1.Nodes.Count; i++)
			{
				UnChecked(treeView1.Nodes[i]);
			}
			isInitilize = false;
		}

		// 递归取消选中
		private void UnChecked(TreeNode node)
		{
			// Only checked nodes are assigned, so AfterCheck fires just for nodes whose state
			// actually changes from checked.
			if( node.Checked)
			{
				node.Checked = false;
			}
			for(int i=0;i<node.Nodes.Count;i++)
			{
				UnChecked(node.Nodes[i]);
			}			
		}

		// 网络类型选择
		private void treeView1_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// A leaf is a node with no children and a parent; only leaves add rows, and top-level
			// nodes never do.
			if (e.Node.Checked)
			{
				// 选中叶子节点时加入列表
				if (e.Node.Nodes.Count == 0 && e.Node.Parent != null)
				{
					string p_Value = null;
					string p_Name = null;
					WorkTracer.Windows.Forms.TreeNodeEx p_Node = (WorkTracer.Windows.Forms.TreeNodeEx)e.Node;
					// Walks from the leaf up to the root. Each node contributes its Value, or its
					// Text when Value is null, joined by CoonCatToken. For example, leaf text L
					// under value G under root value R gives R+token+G+token+L.
					for(;p_Node != null;p_Node = (WorkTracer.Windows.Forms.TreeNodeEx)p_Node.Parent)
					{
						if (p_Value == null)
						{
							p_Value = (p_Node.Value == null ? p_Node.Text : (string)p_Node.Value);
							p_Name = p_Node.Text;
						}
						else
						{
							p_Value = (p_Node.Value == null ? p_Node.Text : (string)p_Node.Value) + WorkTracer.Reporting.Fields.CoonCatToken + p_Value;
							// The display name gains a node's text only while the accumulated
							// value does not start with TagNetworkALL, so names in the ALL group
							// stay shorter than their keys.
							if (!p_Value.StartsWith(CyraTia.DataBase.Workstation.TagNetworkALL))
							{
								p_Name = p_Node.Text + WorkTracer.Reporting.Fields.CoonCatToken + p_Name;
							}
						}
					}
					AddToCheckList(p_Value,p_Name);
				}
			}
			else
			{
				// 取消叶子节点时从列表移除
				if (e.Node.Nodes.Count == 0)
				{
					string p_Path = null;
					WorkTracer.Windows.Forms.TreeNodeEx p_Node = (WorkTracer.Windows.Forms.TreeNodeEx)e.Node;
					for(;p_Node != null;p_Node = (WorkTracer.Windows.Forms.TreeNodeEx)p_Node.Parent)
					{
						if (p_Path == null)
						{
							p_Path = (p_Node.Value == null ? p_Node.Text : (string)p_Node.Value);
						}
						else
						{
							p_Path = (p_Node.Value == null ? p_Node.Text : (string)p_Node.Value) + WorkTracer.Reporting.Fields.CoonCatToken + p_Path;
						}
					}
					RemoveFromCheckList(p_Path);
				}
			}

			// Events raised while the flag is set (by SetReport, UnCheckTree or the cascades
			// below) only recompute the parent's check state and then return.
			if (isInitilize)
			{
				// 根据子节点的状态更新父节点
				if (e.Node.Parent == null || e.Node.Parent.Nodes.Count <= 0) return;
				TreeNode p_Parent = e.Node.Parent;
				int p_checked = 0;
				for(int l=0;l<p_Parent.Nodes.Count;l++)
				{
					if (p_Parent.Nodes[l].Checked)
					{
						p_checked = p_checked + 1;
					}
				}
				// The parent is checked only when all its children are checked. For example, 3 of
				// 3 checked gives true, and 2 of 3 gives false.
				if (p_checked > 0 && p_checked == p_Parent.Nodes.Count)
				{
					p_Parent.Checked = true;
				}
				else
				{
					p_Parent.Checked = false;
				}
				return;
			}

			// For a check made by the user, the new state is pushed to the direct children only.
			// Each child's own AfterCheck runs under the flag, adding or removing its row and
			// rechecking this node.
			isInitilize = true;
			if (e.Node.Checked)
			{
				for(int i=0; i<e.Node.Nodes.Count;i++)
				{
					e.Node.Nodes[i].Checked = true;
				}
			}
			else
			{
				for(int i=0; i<e.Node.Nodes.Count;i++)
				{
					e.Node.Nodes[i].Checked = false;
				}
			}
			isInitilize = false;

			// The node's own parent is then recomputed with the same all-children rule, again
			// under the flag so its event doesn't cascade further.
			if (e.Node.Parent != null && e.Node.Parent.Nodes.Count > 0)
			{
				isInitilize = true;
				TreeNode p_pp = e.Node.Parent;
				int p_checked = 0;
				for(int l=0;l<p_pp.Nodes.Count;l++)
				{
					if (p_pp.Nodes[l].Checked)
					{
						p_checked = p_checked + 1;
					}
				}
				if (p_checked > 0 && p_checked == p_pp.Nodes.Count)
				{
					p_pp.Checked = true;
				}
				else
				{
					p_pp.Checked = false;
				}
				isInitilize = false;
			}
		}
		#endregion 树显示格式-end


		#region 点击树显示图标-begin
		// 为了实现编辑地方列表框定位显示
		private void treeView1_AfterSelect(object sender,TreeViewEventArgs e)
		{
			// 只处理叶子节点
			if (e.Node.Nodes.Count > 0) return;
			// Builds the same Value-or-Text path as treeView1_AfterCheck, so a selected leaf finds
			// the row that checking it would have created.
			string p_Path = null;
			WorkTracer.Windows.Forms.TreeNodeEx p_Node = (WorkTracer.Windows.Forms.TreeNodeEx)e.Node;
			// 跟随父节点走
			for(;p_Node != null;p_Node = (WorkTracer.Windows.Forms.TreeNodeEx)p_Node.Parent)
			{
				if ( p_Path == null)
				{
					p_Path = (p_Node.Value == null ? p_Node.Text : (string)p_Node.Value);
				}
				else
				{
					p_Path = (p_Node.Value == null ? p_Node.Text : (string)p_Node.Value) + WorkTracer.Reporting.Fields.CoonCatToken + p_Path;
				}
			}
			// 从现有的项目中查找
			int p_Index = listView1.FindByText(p_Path,0);
			// Falls back to matching the rows' Value, which SetReport sets to the key.
			if (p_Index < 0)
			{
				p_Index = listView1.FindByValue(p_Path,0);
			}
			// 显示
			if (p_Index >= 0)
			{	
				// Selects exactly the first cell of the found row and scrolls it into view.
				listView1.Selection.ItemIndex = p_Index;
				listView1.Selection.ColumnIndex = 0;
				listView1.Selection.ItemsCount = 1;
				listView1.Selection.ColumnsCount = 1;
				listView1.ShowItem(p_Index,0,true);
				listView1.Refresh();
			}
		}
		#endregion 点击树显示图标-end




		#region 右键菜单-begin
		// 工作网络右键菜单
		private void listView1_ItemRightClick(WorkTracer.Windows.Forms.ListView.Item item,int ItemIndex,int ColumnIndex,System.Drawing.Rectangle bounds)
		{
			// Remove works on any selection; edit and the move actions act on a single row, so
			// they are enabled only when exactly one row is selected.
			if (listView1.Selection.ItemsCount <= 0)
			{
				menuRemove.Enabled = false;
			}
			else
			{
				menuRemove.Enabled = true;
			}

			if (listView1.Selection.ItemsCount == 1)
			{
				
				menuEdit.Enabled = true;
				menuMoveUp.Enabled = true;
				menuMoveDown.Enabled = true;
			}
			else
			{
				menuEdit.Enabled = false;
				menuMoveUp.Enabled = false;
				menuMoveDown.Enabled = false;
			}
			// The cursor's screen position is converted to this form's coordinates before the menu
			// is shown.
			menu1.Show(this,this.PointToClient(System.Windows.Forms.Cursor.Position));
		}	

		// 在列表中编辑
		private void OnBeforeEditItem(WorkTracer.Windows.Forms.ListView.Item item,int ItemIndex,int ColumnIndex,System.Drawing.Rectangle bounds ,out bool cancel)
		{
			// Only column 1, the display name, can be edited; the column 0 key must keep matching
			// the tree paths.
			cancel = false;
			if (ColumnIndex != 1  )
			{
				cancel = true;
				return ;
			}
		}

		// 选择某一项的时侯，所列表要，定位
		private void OnSelItem(WorkTracer.Windows.Forms.ListView.Item item,int ItemIndex,int ColumnIndex,System.Drawing.Rectangle bounds)
		{
			// Syncs the tree selection only for a single selected row. Selecting the node fires
			// AfterSelect, which selects the same row again.
			if (listView1.Selection.ItemsCount == 1)
			{
				TreeNode p_Node = GetNode(listView1.Items[ItemIndex].Text);
				if ( p_Node != null)
				{
					treeView1.SelectedNode = p_Node;
				}
			}
		}
		#endregion 右键菜单-end

		// 编辑菜单
		private void menuEdit_Click(object sender, System.EventArgs e)
		{
			// Starts editing the name cell of the current row, the only column OnBeforeEditItem
			// allows.
			listView1.BeginItemEdit(listView1.Selection.ItemIndex,1);
		}
		#region 查找节点-begin
		// 查找合适的节点
		private TreeNode GetNode(string Value)
		{
			// The key is split on '.', and each part is matched against a node's Value or Text,
			// going one level deeper per part. Fewer than two parts returns null.
			if (Value == null) return null;
			string[] p_control = Value.Split('.');
			if ( p_control == null || p_control.Length < 2) return null;
			for(int i=0;i<this.treeView1.Nodes.Count;i++)
			{
				WorkTracer.Windows.Forms.TreeNodeEx p_child = (WorkTracer.Windows.Forms.TreeNodeEx)treeView1.Nodes[i];
				if ( !((p_child.Value != null && (string)p_child.Value == p_control[0]) || p_child.Text == p_control[0]))
				{
					continue;
				}
				for(int l=0;l<p_child.Nodes.Count;l++)
				{
					WorkTracer.Windows.Forms.TreeNodeEx p_2nd = (WorkTracer.Windows.Forms.TreeNodeEx)p_child.Nodes[l];
					if ( !((p_2nd.Value != null && (string)p_2nd.Value == p_control[1]) || p_2nd.Text == p_control[1]))
					{
						continue;
					}
					// A two-part key such as "R.G" returns the second-level node G under the
					// top-level node R.
					if (p_control.Length < 3)
					{
						return p_2nd;
					}
					for(int j=0;j<p_2nd.Nodes.Count;j++)
					{
						WorkTracer.Windows.Forms.TreeNodeEx p_3rd = (WorkTracer.Windows.Forms.TreeNodeEx)p_2nd.Nodes[j];
						// A third-level node is returned only for exactly three parts, so keys
						// with four or more parts match nothing and fall through to null.
						if ( ((p_3rd.Value != null && (string)p_3rd.Value == p_control[2]) || p_3rd.Text == p_control[2]) && p_control.Length < 4)
						{
							return p_3rd;
						}
					}
				}
			}
			return null;
		}		
		#endregion 查找节点-begin		
	}
}
