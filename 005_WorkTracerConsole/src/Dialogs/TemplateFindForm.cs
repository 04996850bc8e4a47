/*
 * A dialog for building an ordered list of report columns from a fixed tree of report categories
 * and saving that list into a named find template. InitializeMyComponent fills the checkable tree
 * once. LoadTemplate must be called before the dialog is shown: it reads the template's last
 * filter into the two-column list and checks the matching tree nodes. Checking a leaf adds its
 * dot-joined path to the list and unchecking removes it; the list can then be reordered, edited in
 * its second column or trimmed, and OK writes it back through SaveFilter. The shared
 * updatingChecks flag keeps check changes made in code from cascading through the tree again.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using WorkTracer;

namespace Dialogs
{
	
	internal partial class TemplateFindForm : Form
	{
		private System.Collections.Hashtable itemTable = new System.Collections.Hashtable(); 
		private System.Collections.Hashtable nodeTable = new System.Collections.Hashtable(); 
		/// <summary>
		/// Set by LoadTemplate and read by SaveFilter, so the save goes to the template that was
		/// loaded; an empty name makes SaveFilter do nothing.
		/// </summary>
		private string templateName;
		private System.Windows.Forms.GroupBox groupBox;
		private WorkTracer.Windows.Forms.Button cancelButton;
		private WorkTracer.Windows.Forms.Button okButton;
		private WorkTracer.Windows.Forms.TreeView reportsTreeView;
		private WorkTracer.Windows.Forms.ListView columnsListView;
		private WorkTracer.Windows.Forms.Button upButton;
		private WorkTracer.Windows.Forms.Button downButton;
		private WorkTracer.Windows.Forms.ContextMenu itemsContextMenu;
		private WorkTracer.Windows.Forms.MenuItem deleteMenuItem;
		private WorkTracer.Windows.Forms.MenuItem upMenuItem;
		private WorkTracer.Windows.Forms.MenuItem downMenuItem;
		private WorkTracer.Windows.Forms.MenuItem separatorMenuItem;
		private WorkTracer.Windows.Forms.MenuItem editMenuItem;
		private System.ComponentModel.IContainer components; 
		/// <summary>
		/// Image position of the single icon given to every list row, returned by
		/// columnsListView.Images.Add.
		/// </summary>
		private int columnImageIndex;
		/// <summary>
		/// The tree image fields below hold the positions returned by reportsTreeView.Images.Add in
		/// InitializeMyComponent; the category nodes take their ImageIndex and SelectedImageIndex
		/// from them.
		/// </summary>
		private int closedImageIndex;
		private int additionalOpenedImageIndex;
		private int additionalClosedImageIndex;
		private int closedGrayImageIndex;
		private int openedImageIndex;
		private int workTimeImageIndex;
		private int todaysPlansImageIndex;
		private int inventarizationImageIndex;
		private int preparedRestrictionsImageIndex;
		private int filteredReportsImageIndex;
		private int savedReportsImageIndex;
		private int afterRegistrationImageIndex;     
		private int rowNumberingImageIndex;
		private int timeSlicesImageIndex;
		/// <summary>
		/// Top-level category nodes, built in InitializeMyComponent and then added to
		/// reportsTreeView in a separate, fixed display order.
		/// </summary>
		private WorkTracer.Windows.Forms.TreeNodeEx workLoadNode;
		private WorkTracer.Windows.Forms.TreeNodeEx statisticsNode;
		private WorkTracer.Windows.Forms.TreeNodeEx tabsNode; 
		private WorkTracer.Windows.Forms.TreeNodeEx lastPeriodNode;
		private WorkTracer.Windows.Forms.TreeNodeEx timeModeNode;
		private WorkTracer.Windows.Forms.TreeNodeEx todaysPlansNode;
		private WorkTracer.Windows.Forms.TreeNodeEx inventarizationNode;
		private WorkTracer.Windows.Forms.TreeNodeEx lastMonthNode;
		private WorkTracer.Windows.Forms.TreeNodeEx lastYearNode;
		private WorkTracer.Windows.Forms.TreeNodeEx limitationsNode;
		private WorkTracer.Windows.Forms.TreeNodeEx lastWeekNode;
		private WorkTracer.Windows.Forms.TreeNodeEx lastDayNode;
		private WorkTracer.Windows.Forms.TreeNodeEx savedNode;  
		/// <summary>
		/// True while the code itself changes check states. AfterCheck handlers that run during
		/// that time still add or remove list rows and update the parent's check, but they do not
		/// push the change down to children.
		/// </summary>
		private bool updatingChecks;
                
		public TemplateFindForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Must run after InitializeComponent, because it fills the tree, list and menu
			// controls that the designer code creates.
			InitializeMyComponent();
		}		
		

		private void TemplateFindForm_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
					components.Dispose();

				// Both tables are emptied only on an explicit Dispose, after the designer
				// components have been released.
				nodeTable.Clear(); 
				itemTable.Clear(); 
				
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TemplateFindForm));
			this.reportsTreeView = new WorkTracer.Windows.Forms.TreeView();
			this.cancelButton = new WorkTracer.Windows.Forms.Button();
			this.okButton = new WorkTracer.Windows.Forms.Button();
			this.groupBox = new System.Windows.Forms.GroupBox();
			this.downButton = new WorkTracer.Windows.Forms.Button();
			this.upButton = new WorkTracer.Windows.Forms.Button();
			this.columnsListView = new WorkTracer.Windows.Forms.ListView();
			this.itemsContextMenu = new WorkTracer.Windows.Forms.ContextMenu();
			this.deleteMenuItem = new WorkTracer.Windows.Forms.MenuItem();
			this.editMenuItem = new WorkTracer.Windows.Forms.MenuItem();
			this.separatorMenuItem = new WorkTracer.Windows.Forms.MenuItem();
			this.upMenuItem = new WorkTracer.Windows.Forms.MenuItem();
			this.downMenuItem = new WorkTracer.Windows.Forms.MenuItem();
			this.groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// reportsTreeView
			// 
			this.reportsTreeView.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                |System.Windows.Forms.AnchorStyles.Left));
			this.reportsTreeView.BackGroundClear = WorkTracer.Windows.Forms.TreeView.BackGroundClearMode.BinaryTransparency;
			this.reportsTreeView.CheckBoxes = true;
			this.reportsTreeView.EnableMultiSelect = false;
			this.reportsTreeView.EnableNodeMoving = false;
			this.reportsTreeView.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.reportsTreeView.ImageIndex = -1;
			this.reportsTreeView.Indent = 19;
			this.reportsTreeView.ItemHeight = 16;
			this.reportsTreeView.Location = new System.Drawing.Point(16, 24);
			this.reportsTreeView.Name = "treeView1";
			this.reportsTreeView.Quality = WorkTracer.Windows.Forms.ControlQuality.HighSpeed;
			this.reportsTreeView.SecondColor = System.Drawing.Color.DarkGray;
			this.reportsTreeView.SelectedImageIndex = -1;
			this.reportsTreeView.Size = new System.Drawing.Size(238, 361);
			this.reportsTreeView.TabIndex = 2;
			this.reportsTreeView.Theme = WorkTracer.Windows.Forms.ControlThemes.GripGreen;
			this.reportsTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterCheck);
			this.reportsTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterSelect);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cancelButton.Location = new System.Drawing.Point(539, 399);
			this.cancelButton.Name = "button1";
			this.cancelButton.SecondColor = System.Drawing.Color.DarkGray;
			this.cancelButton.Size = new System.Drawing.Size(75, 20);
			this.cancelButton.TabIndex = 4;
			this.cancelButton.Text = "";
			this.cancelButton.Click += new System.EventHandler(this.Button_Cancel_Click);
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.okButton.Location = new System.Drawing.Point(463, 399);
			this.okButton.Name = "button1";
			this.okButton.SecondColor = System.Drawing.Color.DarkGray;
			this.okButton.Size = new System.Drawing.Size(75, 20);
			this.okButton.TabIndex = 4;
			this.okButton.Text = "";
			this.okButton.Click += new System.EventHandler(this.Button_OK_Click);
			// 
			// groupBox
			// 
			this.groupBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                |System.Windows.Forms.AnchorStyles.Left) 
                |System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox.Controls.Add(this.downButton);
			this.groupBox.Controls.Add(this.upButton);
			this.groupBox.Controls.Add(this.columnsListView);
			this.groupBox.Location = new System.Drawing.Point(8, 8);
			this.groupBox.Name = "groupBox1";
			this.groupBox.Size = new System.Drawing.Size(605, 385);
			this.groupBox.TabIndex = 5;
			this.groupBox.TabStop = false;
			// 
			// downButton
			// 
			this.downButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.downButton.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.downButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.downButton.Image = ((System.Drawing.Image) (resources.GetObject("忌.Image")));
			this.downButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.downButton.Location = new System.Drawing.Point(354, 353);
			this.downButton.Name = "button4";
			this.downButton.SecondColor = System.Drawing.Color.DarkGray;
			this.downButton.Size = new System.Drawing.Size(93, 19);
			this.downButton.TabIndex = 4;
			this.downButton.Text = "";
			this.downButton.Click += new System.EventHandler(this.Button_Down_Click);
			// 
			// upButton
			// 
			this.upButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.upButton.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.upButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.upButton.Image = ((System.Drawing.Image) (resources.GetObject("忋.Image")));
			this.upButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.upButton.Location = new System.Drawing.Point(256, 353);
			this.upButton.Name = "button3";
			this.upButton.SecondColor = System.Drawing.Color.DarkGray;
			this.upButton.Size = new System.Drawing.Size(93, 19);
			this.upButton.TabIndex = 4;
			this.upButton.Text = "";
			this.upButton.Click += new System.EventHandler(this.Button_Up_Click);
			// 
			// columnsListView
			// 
			this.columnsListView.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                |System.Windows.Forms.AnchorStyles.Left) 
                |System.Windows.Forms.AnchorStyles.Right)));
			this.columnsListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.columnsListView.ColumnFont = new System.Drawing.Font("Verdana", 10F);
			this.columnsListView.ColumnHeight = 22;
			this.columnsListView.ColumnTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.columnsListView.CommentHeight = 27;
			this.columnsListView.Editable = true;
			this.columnsListView.EnableCollumnClick = false;
			this.columnsListView.EnableFullRowSelect = true;
			this.columnsListView.EnableMultiSelect = true;
			this.columnsListView.FirstColor = System.Drawing.Color.DarkGray;
			this.columnsListView.HotColor = System.Drawing.Color.FromArgb(((System.Byte)(100)), ((System.Byte)(200)), ((System.Byte)(208)), ((System.Byte)(225)));
			this.columnsListView.Image = null;
			this.columnsListView.ItemHeight = 20;
			this.columnsListView.ItemTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.columnsListView.Location = new System.Drawing.Point(248, 14);
			this.columnsListView.Name = "listView1";
			this.columnsListView.SecondColor = System.Drawing.Color.DarkGray;
			this.columnsListView.SelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(200)), ((System.Byte)(208)), ((System.Byte)(225)));
			this.columnsListView.Size = new System.Drawing.Size(347, 363);
			this.columnsListView.TabIndex = 0;
			this.columnsListView.Theme = WorkTracer.Windows.Forms.ControlThemes.GripGreen;
			this.columnsListView.ItemClick += new WorkTracer.Windows.Forms.ListView.ItemClickHandler(this.ListView_ItemClick);
			this.columnsListView.BeforeItemEdit += new WorkTracer.Windows.Forms.ListView.BeforeItemEditHandler(this.ListView_BeforeItemEdit);
			this.columnsListView.ItemRightClick += new WorkTracer.Windows.Forms.ListView.ItemRightClickHandler(this.ListView_ItemRightClick);
			// 
			// itemsContextMenu
			// 
			this.itemsContextMenu.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.itemsContextMenu.ItemHeight = 20;
			this.itemsContextMenu.MenuItems.AddRange(new WorkTracer.Windows.Forms.MenuItem[] {
              this.deleteMenuItem,
              this.editMenuItem,
              this.separatorMenuItem,
              this.upMenuItem,
              this.downMenuItem});
			this.itemsContextMenu.SecondColor = System.Drawing.Color.DarkGray;
			this.itemsContextMenu.Theme = WorkTracer.Windows.Forms.ControlThemes.GripGreen;
			this.itemsContextMenu.WidthMin = 0;
			// 
			// deleteMenuItem
			// 
			this.deleteMenuItem.ID = 0;
			this.deleteMenuItem.Image = null;
			this.deleteMenuItem.Index = 0;
			this.deleteMenuItem.OwnerDraw = true;
			this.deleteMenuItem.Text = "";
			this.deleteMenuItem.Value = null;
			this.deleteMenuItem.Click += new System.EventHandler(this.DeleteMenuItem_Click);
			// 
			// editMenuItem
			// 
			this.editMenuItem.ID = 0;
			this.editMenuItem.Image = null;
			this.editMenuItem.Index = 1;
			this.editMenuItem.OwnerDraw = true;
			this.editMenuItem.Text = "";
			this.editMenuItem.Value = null;
			this.editMenuItem.Click += new System.EventHandler(this.Edit);
			// 
			// separatorMenuItem
			// 
			this.separatorMenuItem.ID = 0;
			this.separatorMenuItem.Image = null;
			this.separatorMenuItem.Index = 2;
			this.separatorMenuItem.OwnerDraw = true;
			this.separatorMenuItem.Text = "-";
			this.separatorMenuItem.Value = null;
			// 
			// upMenuItem
			// 
			this.upMenuItem.ID = 0;
			this.upMenuItem.Image = null;
			this.upMenuItem.Index = 3;
			this.upMenuItem.OwnerDraw = true;
			this.upMenuItem.Text = "";
			this.upMenuItem.Value = null;
			this.upMenuItem.Click += new System.EventHandler(this.Button_Up_Click);
			// 
			// downMenuItem
			// 
			this.downMenuItem.ID = 0;
			this.downMenuItem.Image = null;
			this.downMenuItem.Index = 4;
			this.downMenuItem.OwnerDraw = true;
			this.downMenuItem.Text = "";
			this.downMenuItem.Value = null;
			this.downMenuItem.Click += new System.EventHandler(this.Button_Down_Click);
			// 
			// TemplateFindForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(623, 430);
			this.Controls.Add(this.reportsTreeView);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.groupBox);
			this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReportForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "";
			this.Load += new System.EventHandler(this.TemplateFindForm_Load);
			this.groupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Инициализация пользовательской комнонеты. 
		/// Загружается список отчетов, задаются стили отображения TreeView и ListView
		/// </summary>
		private void InitializeMyComponent()
		{
			#region Setting the tree nodes to display. Definition of the ImageList object
			//загружаем список отчетов

			//создаем и настраиваем палитру изображений 
			this.reportsTreeView.ImageList = new System.Windows.Forms.ImageList();
			// A new image list is attached before any icon is added, so the first Images.Add
			// returns position 0 and each later call returns the next position, which the matching
			// field keeps.
			this.reportsTreeView.ImageList.ImageSize = new System.Drawing.Size(20, 20);
			
			//добавляем в палитру изображения
			closedImageIndex = this.reportsTreeView.Images.Add(WorkTracerConsole.凃.掊("Reports.TreeViewReports.Closed.ico"));
			additionalClosedImageIndex = this.reportsTreeView.Images.Add(WorkTracerConsole.凃.掊("Reports.TreeViewReports.AdditionalClosed.ico"));
			additionalOpenedImageIndex = this.reportsTreeView.Images.Add(WorkTracerConsole.凃.掊("Reports.TreeViewReports.AdditionalOpened.ico"));
			closedGrayImageIndex = this.reportsTreeView.Images.Add(WorkTracerConsole.凃.掊("Reports.TreeViewReports.ClosedGray.ico"));
			openedImageIndex = this.reportsTreeView.Images.Add(WorkTracerConsole.凃.掊("Reports.TreeViewReports.Opened.ico"));   
			workTimeImageIndex = this.reportsTreeView.Images.Add(WorkTracerConsole.凃.掊("Reports.TreeViewReports.WorkTime.ico"));
			todaysPlansImageIndex = this.reportsTreeView.Images.Add(WorkTracerConsole.凃.掊("Reports.TreeViewReports.TodaysPlans.ico"));
			inventarizationImageIndex = this.reportsTreeView.Images.Add(WorkTracerConsole.凃.掊("Reports.TreeViewReports.Inventarization.ico"));
			preparedRestrictionsImageIndex = this.reportsTreeView.Images.Add(WorkTracerConsole.凃.掊("Reports.TreeViewReports.PrepearedRestrictions.ico"));
			filteredReportsImageIndex = this.reportsTreeView.Images.Add(WorkTracerConsole.凃.掊("Reports.TreeViewReports.FilteredReports.ico"));
			savedReportsImageIndex = this.reportsTreeView.Images.Add(WorkTracerConsole.凃.掊("Reports.TreeViewReports.SavedReports.ico"));
			afterRegistrationImageIndex = this.reportsTreeView.Images.Add(WorkTracerConsole.凃.掊("Reports.TreeViewReports.ReportsAfterRegistration.ico"));
			rowNumberingImageIndex = this.reportsTreeView.Images.Add(WorkTracerConsole.凃.掊("Reports.TreeViewReports.RowNumbering.ico"));
			timeSlicesImageIndex = this.reportsTreeView.Images.Add(WorkTracerConsole.凃.掊("Reports.TreeViewReports.TimeSlices.ico"));

			// Replaces the item height of 16 set by the designer, giving room for the 20x20 icons.
			this.reportsTreeView.ItemHeight = 18;
			
			//добавление отчетов в корневой каталог
			try
			{
				// Every node below is built inside this try. Roots are attached to the tree only
				// at the end, so an exception while building leaves the tree empty, and the empty
				// catch lets the list and menu setup still run.
				reportsTreeView.Nodes.Clear();
        
				// Each node's text comes from 凃.掎 for a key, and the key itself goes in as the
				// second argument. TreeView_AfterCheck joins the Value of each node, or its Text
				// when Value is null, into the list path.
				tabsNode = new WorkTracer.Windows.Forms.TreeNodeEx
                    (WorkTracerConsole.凃.掎("Tabs.Name"), 
					"Tabs.Name",additionalOpenedImageIndex);

				tabsNode.AddToNodes
					(WorkTracerConsole.凃.掎("Tab.FirstCollection.Name"),
					"Tab.FirstCollection.Name");

				tabsNode.AddToNodes
					(WorkTracerConsole.凃.掎("Tab.SecondCollection.Name"),
					"Tab.SecondCollection.Name");

                tabsNode.AddToNodes
                    (WorkTracerConsole.凃.掎("Tab.NetworkElements.Name"),
                    "Tab.NetworkElements.Name");

                // An entry with only an empty text, placed among the tab children.
                tabsNode.AddToNodes
                    ("");

                tabsNode.AddToNodes
                    (WorkTracerConsole.凃.掎("Tab.AdditionalCollection.Name"),
                    "Tab.AdditionalCollection.Name");

				tabsNode.AddToNodes
					(WorkTracerConsole.凃.掎("Tab.Processors.Name"),
					"Tab.Processors.Name");

				tabsNode.AddToNodes
					(WorkTracerConsole.凃.掎("Tab.WorkTime.Name"),
					"Tab.WorkTime.Name");

				tabsNode.AddToNodes
					(WorkTracerConsole.凃.掎("Tab.Resources.Name"),
					"Tab.Resources.Name");

				tabsNode.AddToNodes
					(WorkTracerConsole.凃.掎("Tab.Operation.Name"), 
					"Tab.Operation.Name");

				tabsNode.AddToNodes
					(WorkTracerConsole.凃.掎("Tab.PriorityOperation.Name"),
					"Tab.PriorityOperation.Name");

				tabsNode.AddToNodes
					(WorkTracerConsole.凃.掎("Tab.Reaction.Name"),
					"Tab.Reaction.Name");

				tabsNode.AddToNodes
					(WorkTracerConsole.凃.掎("Tab.Enterprises.Name"), 
					"Tab.Enterprises.Name");

				tabsNode.AddToNodes
					(WorkTracerConsole.凃.掎("Tab.WorkPlan.Name"),
					"Tab.WorkPlan.Name");

				tabsNode.AddToNodes
					(WorkTracerConsole.凃.掎("Tab.NonworkingPeriod.Name"),
					"Tab.NonworkingPeriod.Name");
        
				statisticsNode = new WorkTracer.Windows.Forms.TreeNodeEx
					(WorkTracerConsole.凃.掎("Reports.Statistics.Name"),
					"Reports.Statistics.Name",additionalClosedImageIndex);
        
				WorkTracer.Windows.Forms.TreeNodeEx node;
				// Each non-empty entry of CommonCustomSettings is searched with
				// GetValueFromSprList for the key "Name" using '\n' as the separator; only entries
				// that give a non-empty name become children.
				string[] StatisticsReportsList = CyraTia.DataBase.Workstation.CommonCustomSettings;
				if (StatisticsReportsList != null)
				{for (int i=0; i<StatisticsReportsList.Length; i++)
				 {if (!WorkTracer.FastString.IsEmpty(StatisticsReportsList[i]))
			      {string ReportName = WorkTracer.Tools.GetValueFromSprList(StatisticsReportsList[i],"Name",'\n');
				   // Entries whose name comes back empty are skipped, so no blank child appears
				   // under the statistics node.
				   if (!WorkTracer.FastString.IsEmpty(ReportName))
			       {

				       node = statisticsNode.AddToNodes
					       (WorkTracer.Tools.GetValueFromSprList(StatisticsReportsList[i],"Name",'\n'));
				       // Setting Value means paths built for this child use the report name taken
				       // from the settings, not the node text.
				       node.Value=ReportName;
			       }
                  }
                 }
				}

				workLoadNode = new WorkTracer.Windows.Forms.TreeNodeEx
					(WorkTracerConsole.凃.掎("Reports.WorkLoad.Name"), 
					"Reports.WorkLoad.Name",closedGrayImageIndex);

				// Fourteen entries. Index 0 is empty and stands for the whole-period child; each
				// other entry builds the key "Reports.<entry>.Name", so "Mon" gives
				// "Reports.Mon.Name". That key is used directly as the text and is not passed
				// through 凃.掎.
				string[] SuffixList = new string[] 
				{"","Sun","Mon","Tue","Wed","Thu","Fri","Sat",
					"Sunday","Monday","Tuesday","Wednesday","Thursday","Friday"};
        
				for (int i = 0; i < SuffixList.Length; i++)
				{
					// Only the first child gets a text from 凃.掎; the others show their raw key.
					if (i==0)
					{node = workLoadNode.AddToNodes(WorkTracerConsole.凃.掎("Reports.ForThePeriod"),"Reports.ForThePeriod");}
					else
					{node = workLoadNode.AddToNodes("Reports."+SuffixList[i]+".Name", 
						"Reports."+SuffixList[i]+".Name");}
					// Every workload child gets the same gray icon as its root.
					node.ImageIndex = closedGrayImageIndex;
					node.SelectedImageIndex = closedGrayImageIndex;
					// The fourteen leaf keys that every workload child receives.
					node.AddToNodes(new string[] 
									 {"Tab.Processors.Name",
									  "Tab.Operation.Name",
									  "Tab.PriorityOperation.Name",
									  "Tab.Reaction.Name",
									  "Tab.Resources.Name",
									  "Tab.Enterprises.Name",
									  "Tab.WorkPlan.Name",
									  "Tab.Task.Name",
									  "Tab.WorkTime.Name",
									  "Tab.WorkingTask.Name",                                   
									  "Tab.PeriodsOfTheProcessor.Name",
										"Tab.DocumentsDisposalOrders.Name",
										"Tab.ApprovingDocuments.Name",
										"Reports.TransitiveDTS.Name"});
					// Only the child for index 0, whose entry is empty, gets these extra leaves.
					if (SuffixList[i]== "" )
					{
						node.AddToNodes(new string[]
											  {"Tab.MaterialReport.Name",
                                              "Tab.ManagementOfDeceleration.Name",
                                              "Tab.Workload.Name", 
                                              "Tab.PathsNE.Name",
                                              "Reports.RegTaskSentence.Name"});
					}
					if (SuffixList[i]== "" )
					{
						node.AddToNodes(new string[] {"Reports.TransitiveDTS.Name"});
					}
				}

				// Built with a text and the number 1, then given its icon and Value separately,
				// unlike the roots built with a key and an image index.
				lastDayNode = new WorkTracer.Windows.Forms.TreeNodeEx
					(WorkTracerConsole.凃.掎("Reports.ForTheLast.Name"),1);
				lastDayNode.ImageIndex = rowNumberingImageIndex;
				lastDayNode.SelectedImageIndex = rowNumberingImageIndex;
				// This fixed Value becomes the first part of every path built under this root, in
				// place of the node text. The week, period and month roots receive the same
				// string.
				lastDayNode.Value = "Цифровой вариант";
				node = lastDayNode.AddToNodes
				(WorkTracerConsole.凃.掎("Reports.ForTheLast.Day.Name"),
				"Reports.ForTheLast.Day.Name");
				node.ImageIndex = rowNumberingImageIndex;
				node.SelectedImageIndex = rowNumberingImageIndex;
				node.AddToNodes
					(new string[] {"Tab.Processors.Name",
									"Tab.Operation.Name",
									"Tab.PriorityOperation.Name",
									"Tab.Reaction.Name",
									"Tab.Resources.Name",
							        "Tab.Enterprises.Name",
									"Tab.WorkPlan.Name",
									"Tab.NonworkingPeriod.Name",
						            "Tab.Task.Name",
									"Tab.WorkTime.Name",
									"Tab.WorkingTask.Name",
						            "Tab.InventarizationPeriod.Name",
						            "Tab.PeriodsOfTheProcessor.Name",
									"Tab.ManagementOfDeceleration.Name",
									"Reports.TransitiveDTS.Name",
                                    "Reports.MechanismOfDeceleration.Name",
                                    "Reports.TemporalSlices.Name",
                                    "Tab.Workload.Name",
									"Tab.DocumentsDisposalOrders.Name"});
        
				lastWeekNode = new WorkTracer.Windows.Forms.TreeNodeEx
					(WorkTracerConsole.凃.掎("Reports.ForTheLast.Week.Name"),1);
				lastWeekNode.ImageIndex = afterRegistrationImageIndex;
				lastWeekNode.SelectedImageIndex = afterRegistrationImageIndex;
				lastWeekNode.Value = "Цифровой вариант";
              
				// Four children. Iteration 0 uses a text from 凃.掎 and the key
				// "Reports.ForTheLast.Week.Name". Iterations 1 to 3 use suffixes 0 to 2, so i=2
				// gives the text "Reports.ForTheLast.Week.Name1.Name" and the key
				// "Reports.ForTheLast.Week.Name1".
				for (int i=0; i<4; i++)
				{
					if (i==0)
					{node = lastWeekNode.AddToNodes(WorkTracerConsole.凃.掎("Reports.ForTheLast.Week.Last.Name"),
						"Reports.ForTheLast.Week.Name");}
					else
					{node = lastWeekNode.AddToNodes("Reports.ForTheLast.Week.Name"+(i-1)+".Name",
										"Reports.ForTheLast.Week.Name"+(i-1));}
					node.ImageIndex = afterRegistrationImageIndex;
					node.SelectedImageIndex = afterRegistrationImageIndex;
					node.AddToNodes(new string[] 
									 {"Tab.Processors.Name",
									  "Tab.Operation.Name",
									  "Tab.PriorityOperation.Name",
									  "Tab.Reaction.Name",
									  "Tab.Resources.Name",
									  "Tab.Enterprises.Name",
									  "Tab.WorkPlan.Name",
									  "Tab.NonworkingPeriod.Name",
									  "Tab.Task.Name",
									  "Tab.WorkTime.Name",
									  "Tab.WorkingTask.Name",
									  "Tab.InventarizationPeriod.Name",
									  "Tab.PeriodsOfTheProcessor.Name",
									  "Tab.ManagementOfDeceleration.Name",
									  "Reports.TransitiveDTS.Name",
									  "Reports.TemporalSlices.Name",
									  "Tab.Workload.Name",
									  "Tab.DocumentsDisposalOrders.Name",
									  "Tab.ApprovingDocuments.Name"});
				}
				// Same four-child pattern as the week root, with a leaf list that adds the manual
				// delay tab.
				lastPeriodNode = new WorkTracer.Windows.Forms.TreeNodeEx
					(WorkTracerConsole.凃.掎("Reports.ForTheLast.Period.Name"),1);
				lastPeriodNode.ImageIndex = openedImageIndex;
				lastPeriodNode.SelectedImageIndex = openedImageIndex;
				lastPeriodNode.Value = "Цифровой вариант";
              
				for (int i=0; i<4; i++)
				{
					if (i==0)
					{node = lastPeriodNode.AddToNodes(WorkTracerConsole.凃.掎("Reports.ForTheLast.Period.Last.Name"),
						"Reports.ForTheLast.Period.Name");}
					else
					{node = lastPeriodNode.AddToNodes("Reports.ForTheLast.Period.Name"+(i-1)+".Name",
						"Reports.ForTheLast.Period.Name"+(i-1));}
					node.ImageIndex = openedImageIndex;
					node.SelectedImageIndex = openedImageIndex;
					node.AddToNodes(new string[] 
									 {"Tab.Processors.Name",
									  "Tab.Operation.Name",
									  "Tab.PriorityOperation.Name",
									  "Tab.Reaction.Name",
									  "Tab.Resources.Name",
									  "Tab.Enterprises.Name",
									  "Tab.WorkPlan.Name",
									  "Tab.NonworkingPeriod.Name",
									  "Tab.Task.Name",
									  "Tab.WorkTime.Name",
									  "Tab.WorkingTask.Name",
									  "Tab.InventarizationPeriod.Name",
									  "Tab.PeriodsOfTheProcessor.Name",
									  "Tab.ManagementOfDeceleration.Name",
									  "Reports.TransitiveDTS.Name",
									  "Reports.TemporalSlices.Name",
									  "Tab.Workload.Name",
									  "Tab.DocumentsDisposalOrders.Name",
									  "Tab.ApprovingDocuments.Name",
									  "Tab.ManualDelay.Name"});
				}
				// Same four-child pattern as the week root, with the longest leaf list of all the
				// roots.
				lastMonthNode = new WorkTracer.Windows.Forms.TreeNodeEx
					(WorkTracerConsole.凃.掎("Reports.ForTheLast.Month.Name"),1);
				lastMonthNode.ImageIndex = preparedRestrictionsImageIndex;
				lastMonthNode.SelectedImageIndex = preparedRestrictionsImageIndex;
				lastMonthNode.Value = "Цифровой вариант";
              
				for (int i=0; i<4; i++)
				{
					if (i==0)
					{node = lastMonthNode.AddToNodes(WorkTracerConsole.凃.掎("Reports.ForTheLast.Month.Last.Name"),
						"Reports.ForTheLast.Month.Name");}
					else
					{node = lastMonthNode.AddToNodes("Reports.ForTheLast.Month.Name"+(i-1)+".Name",
						"Reports.ForTheLast.Month.Name"+(i-1));}
					node.ImageIndex = preparedRestrictionsImageIndex;
					node.SelectedImageIndex = preparedRestrictionsImageIndex;
					node.AddToNodes(new string[] 
									 {"Tab.Processors.Name",
									  "Tab.Operation.Name",
									  "Tab.PriorityOperation.Name",
									  "Tab.Reaction.Name",
									  "Tab.Resources.Name",
									  "Tab.Enterprises.Name",
									  "Tab.WorkPlan.Name",
									  "Tab.NonworkingPeriod.Name",
									  "Tab.Task.Name",
									  "Tab.WorkTime.Name",
									  "Tab.WorkingTask.Name",
									  "Tab.InventarizationPeriod.Name",
									  "Tab.PeriodsOfTheProcessor.Name",
									  "Tab.ManagementOfDeceleration.Name",
									  "Reports.TransitiveDTS.Name",
									  "Reports.TemporalSlices.Name",
									  "Tab.Workload.Name",
									  "Tab.DocumentsDisposalOrders.Name",
									  "Tab.ApprovingDocuments.Name",
									  "Tab.ManualDelay.Name",
									  "Tab.MaterialReport.Name",
									  "Tab.PathsNE.Name",
									  "Reports.RegTaskSentence.Name",
									  "Reports.MechanismOfDeceleration.Name",
									  "Reports.NetworkElementReports.Name",
									  "Tab.NetworkElements.Name",
									  "Tab.FirstCollection.Name",
									  "Tab.SecondCollection.Name",
									  "Tab.AdditionalCollection.Name",
									  "Tab.Timings.Name",
									  "Tab.Statistics.Name",
									  "Tab.Events.Name",
									  "Tab.Messages.Name",
									  "Tab.Users.Name",
									  "Tab.Workstations.Name",
									  "Tab.Documents.Name",
									  "Tab.Journal.Name",
									  "Tab.Schedule.Name"});
				}
				// Only three iterations here, so the children use suffixes 0 and 1 after the first
				// one.
				lastYearNode = new WorkTracer.Windows.Forms.TreeNodeEx
					(WorkTracerConsole.凃.掎("Reports.ForTheLast.Year.Name"),1);
				lastYearNode.ImageIndex = filteredReportsImageIndex;
				lastYearNode.SelectedImageIndex = filteredReportsImageIndex;
				lastYearNode.Value = "Цифровой вариант";
              
				for (int i=0; i<3; i++)
				{
					if (i==0)
					{node = lastYearNode.AddToNodes(WorkTracerConsole.凃.掎("Reports.ForTheLast.Year.Last.Name"),
						"Reports.ForTheLast.Year.Name");}
					else
					{node = lastYearNode.AddToNodes("Reports.ForTheLast.Year.Name"+(i-1)+".Name",
						"Reports.ForTheLast.Year.Name"+(i-1));}
					node.ImageIndex = filteredReportsImageIndex;
					node.SelectedImageIndex = filteredReportsImageIndex;
					node.AddToNodes(new string[] 
									  {"Tab.Processors.Name",
									   "Tab.Operation.Name",
									   "Tab.PriorityOperation.Name",
									   "Tab.Reaction.Name",
									   "Tab.Resources.Name",
									   "Tab.Enterprises.Name",
									   "Tab.WorkPlan.Name",
									   "Tab.NonworkingPeriod.Name",
									   "Tab.Task.Name",
									   "Tab.WorkTime.Name",
									   "Tab.WorkingTask.Name",
									   "Tab.InventarizationPeriod.Name",
									   "Tab.PeriodsOfTheProcessor.Name",
									   "Tab.ManagementOfDeceleration.Name",
									   "Reports.TransitiveDTS.Name",
									   "Reports.TemporalSlices.Name",
									   "Tab.Workload.Name",
									   "Tab.DocumentsDisposalOrders.Name",
									   "Tab.ApprovingDocuments.Name",
									   "Tab.ManualDelay.Name",
									   "Tab.MaterialReport.Name",
									   "Tab.PathsNE.Name",
									   "Reports.RegTaskSentence.Name",
									   "Reports.MechanismOfDeceleration.Name",
									   "Reports.NetworkElementReports.Name",
									   "Tab.NetworkElements.Name",
									   "Tab.FirstCollection.Name",
									   "Tab.SecondCollection.Name"});
				}
				// This root and the next three have one time-period child each, holding a fixed
				// list of leaves.
				timeModeNode = new WorkTracer.Windows.Forms.TreeNodeEx
					(WorkTracerConsole.凃.掎("Reports.TimeMode.Name"),"Reports.TimeMode.Name",workTimeImageIndex);
				node = timeModeNode.AddToNodes(WorkTracerConsole.凃.掎("Reports.TimePeriod.Name"),
					"Reports.TimePeriod.Name");
				node.AddToNodes(new string[] 
								  {"Tab.Processors.Name",
								   "Tab.Operation.Name",
								   "Tab.PriorityOperation.Name",
								   "Tab.Reaction.Name",
								   "Tab.Resources.Name",
								   "Tab.Enterprises.Name",
								   "Tab.WorkPlan.Name",
								   "Tab.InventarizationPeriod.Name",
								   "Tab.PeriodsOfTheProcessor.Name",
								   "Tab.ManagementOfDeceleration.Name",
								   "Tab.Workload.Name",
								   "Tab.MaterialReport.Name",
								   "Tab.PathsNE.Name"});
				todaysPlansNode = new WorkTracer.Windows.Forms.TreeNodeEx
					(WorkTracerConsole.凃.掎("Reports.TodaysPlans.Name"),"Reports.TodaysPlans.Name",todaysPlansImageIndex);
				node = todaysPlansNode.AddToNodes(WorkTracerConsole.凃.掎("Reports.TimePeriod.Name"),"Reports.TimePeriod.Name");
				node.AddToNodes(new string[] 
									 {"Tab.Processors.Name",
									  "Tab.Operation.Name",
									  "Tab.PriorityOperation.Name",
									  "Tab.Reaction.Name",
									  "Tab.Resources.Name",
									  "Tab.Enterprises.Name",
									  "Tab.WorkPlan.Name",
									  "Tab.NonworkingPeriod.Name",
									  "Tab.InventarizationPeriod.Name",
									  "Tab.PeriodsOfTheProcessor.Name",
									  "Tab.ManagementOfDeceleration.Name",
									  "Tab.Workload.Name",
									  "Tab.MaterialReport.Name",
									  "Tab.PathsNE.Name",
									  "Tab.Task.Name",
									  "Tab.WorkTime.Name",
									  "Tab.WorkingTask.Name",
									  "Reports.TransitiveDTS.Name",
									  "Reports.TemporalSlices.Name",
									  "Tab.DocumentsDisposalOrders.Name",
									  "Tab.ApprovingDocuments.Name",
									  "Tab.ManualDelay.Name",
									  "Reports.RegTaskSentence.Name",
									  "Reports.MechanismOfDeceleration.Name",
									  "Reports.NetworkElementReports.Name"});
				// Built like the last-day root, with its own fixed Value string that becomes the
				// first part of its paths.
				inventarizationNode = new WorkTracer.Windows.Forms.TreeNodeEx
					(WorkTracerConsole.凃.掎("Reports.Inventarization.Name"),1);
				inventarizationNode.ImageIndex = inventarizationImageIndex;
				inventarizationNode.SelectedImageIndex = inventarizationImageIndex;
				inventarizationNode.Value = "Zadannii chislov variant";
				node = inventarizationNode.AddToNodes(WorkTracerConsole.凃.掎("Reports.ByPartition.Name"),
					"Reports.ByPartition.Name");
				node.AddToNodes(new string[] 
									  {"Tab.Processors.Name",
									   "Tab.Operation.Name",
									   "Tab.PriorityOperation.Name",
									   "Tab.Reaction.Name",
									   "Tab.Resources.Name",
									   "Tab.WorkPlan.Name",
									   "Tab.InventarizationPeriod.Name",
									   "Tab.PeriodsOfTheProcessor.Name",
									   });
				// Same single-child pattern as the time-mode root, with a shorter leaf list.
				limitationsNode = new WorkTracer.Windows.Forms.TreeNodeEx
					(WorkTracerConsole.凃.掎("Reports.Limitations.Name"),"Reports.Limitations.Name",savedReportsImageIndex);
				node = limitationsNode.AddToNodes(WorkTracerConsole.凃.掎("Reports.TimePeriod.Name"),"Reports.TimePeriod.Name");
				node.AddToNodes(new string[] 
									  {"Tab.Processors.Name",
									   "Tab.Operation.Name",
									   "Tab.PriorityOperation.Name",
									   "Tab.Reaction.Name",
									   "Tab.Resources.Name",
									   "Tab.Enterprises.Name",
									   "Tab.WorkPlan.Name",
									   "Tab.NonworkingPeriod.Name",
									   "Tab.InventarizationPeriod.Name"});
				// Uses the time-slices icon and seven leaves under its time-period child.
				savedNode = new WorkTracer.Windows.Forms.TreeNodeEx
					(WorkTracerConsole.凃.掎("Reports.Saved.Name"),"Reports.Saved.Name",timeSlicesImageIndex);
				node = savedNode.AddToNodes(WorkTracerConsole.凃.掎("Reports.TimePeriod.Name"),"Reports.TimePeriod.Name");
				node.AddToNodes(new string[] 
					{	"Tab.Processors.Name",
						"Tab.Operation.Name",
						"Tab.PriorityOperation.Name",
						"Tab.Reaction.Name",
						"Tab.Resources.Name",
						"Tab.Enterprises.Name",
						"Tab.Task.Name"});
        
				#endregion
        
				#region Unified the tree and list list to the form items
				// The order of these Add calls sets the order of the roots on screen, which
				// differs from the order they were built in.
				if(tabsNode!=null)
					reportsTreeView.Nodes.Add(tabsNode); 
				if(statisticsNode!=null)
					reportsTreeView.Nodes.Add(statisticsNode); 
				if(workLoadNode!=null)
					reportsTreeView.Nodes.Add(workLoadNode); 
				if(lastPeriodNode!=null)
					reportsTreeView.Nodes.Add(lastPeriodNode); 
				if(timeModeNode!=null)
					reportsTreeView.Nodes.Add(timeModeNode); 
				if(todaysPlansNode!=null)
					reportsTreeView.Nodes.Add(todaysPlansNode); 
				if(lastMonthNode!=null)
					reportsTreeView.Nodes.Add(lastMonthNode); 
				if(lastYearNode!=null)
					reportsTreeView.Nodes.Add(lastYearNode); 
				if(limitationsNode!=null)
					reportsTreeView.Nodes.Add(limitationsNode); 
				if(lastWeekNode!=null)
					reportsTreeView.Nodes.Add(lastWeekNode); 
				if(lastDayNode!=null)
					reportsTreeView.Nodes.Add(lastDayNode); 	
				if (savedNode!=null) 
					reportsTreeView.Nodes.Add(savedNode);
                       
			}
			catch
			{}
			
			#endregion
        
			#region Setting of the List view
            //настройка колонок списка
			columnsListView.Columns.Add(WorkTracerConsole.凃.掎("Reports.ListView.Name"),150);
			// Column 0 holds the node path that FindNode and FindByText match against; column 1
			// holds the display name, the only column the user may edit.
			columnsListView.Columns.Add(WorkTracerConsole.凃.掎("Lists.Users.Values.Header"),150);
            //ImageList палитра ListView
			columnImageIndex = columnsListView.Images.Add(WorkTracerConsole.凃.掊("Reports.NamesColumn.ico"));

			#endregion
        
			#region Items settings контекстного меню
			// The context menu is passed to 凃.掎 before the icons are assigned to its items.
			WorkTracerConsole.凃.掎(this.itemsContextMenu);
			
			this.deleteMenuItem.Image  = WorkTracerConsole.凃.掊("ContextMenu.Insert.ico");
			this.editMenuItem.Image  = WorkTracerConsole.凃.掊("ContextMenu.Edit.ico");
			this.upMenuItem.Image  = WorkTracerConsole.凃.掊("Lists.UserForms.Up.ico");
			this.downMenuItem.Image  = WorkTracerConsole.凃.掊("Lists.UserForms.Down.ico");

            //локализация надписей формы и кнопок
			WorkTracerConsole.凃.掎(this);
			WorkTracerConsole.凃.掎(this.cancelButton);
			WorkTracerConsole.凃.掎(this.okButton);
			WorkTracerConsole.凃.掎(this.upButton);
			WorkTracerConsole.凃.掎(this.downButton);

			#endregion
		}

		/// <summary>
		/// Обработчик события - нажатие на кнопку сохранения изменений в headers list.
		/// </summary>
		private void Button_OK_Click(object sender, System.EventArgs e)
		{
			// The OK button's DialogResult closes the dialog whatever SaveFilter returns, so a
			// failed save is not shown to the user.
			SaveFilter();
		}

		/// <summary>
		/// Does nothing. The Cancel DialogResult closes the dialog without calling SaveFilter, so
		/// the template keeps its previous filter.
		/// </summary>
		private void Button_Cancel_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Обработчик события - изменение состояния переключателька TreeView.
		/// </summary>
		private void TreeView_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			//если узел отмечен
			if(e.Node.Checked)
			{
				// Only a leaf that has a parent adds a row, so checking a category node adds
				// nothing for itself.
				if(e.Node.Nodes.Count==0 && e.Node.Parent != null)
				{
					//получаем имя добавляемого отчета вместе со всеми его родителями
					WorkTracer.Windows.Forms.TreeNodeEx node = 
						(WorkTracer.Windows.Forms.TreeNodeEx)e.Node;
					string Temp = null;
					string TempName = null;
					while (node!=null)
					{
						// The walk starts at the leaf and prepends each ancestor. With parts C
						// (root), B and A (leaf), Temp becomes "C.B.A".
						if (Temp==null)
						{
							Temp = (string)((node.Value==null) 
								? node.Text : node.Value);
							TempName = node.Text;
						}
						else
						{
							Temp = (string)((node.Value==null)
								? node.Text : node.Value) + "." + Temp;
							// After an ancestor's part is prepended, the display name skips that
							// ancestor's text when Temp now starts with "Tab.Task.Name". The
							// machine path in Temp always gets every level.
							if (!Temp.StartsWith("Tab.Task.Name"))
							{
								TempName = node.Text + "." + TempName;
							}
						}
						node = (WorkTracer.Windows.Forms.TreeNodeEx)node.Parent;
					}
					// AddItem does nothing if the path is already in column 0, so checking again
					// never duplicates a row.
					AddItem(Temp,TempName);
				}
			}
				//если узел не отмечен
			else
			{
				// Unlike the checked branch, this one does not require a parent, so a root without
				// children also removes its own path.
				if(e.Node.Nodes.Count==0)
				{
					//получаем имя удаляемого сборочного имени отчета
					WorkTracer.Windows.Forms.TreeNodeEx node = 
						(WorkTracer.Windows.Forms.TreeNodeEx)e.Node;
					string Temp = null;
					while (node!=null)
					{
						if (Temp==null)
						{
							Temp = (string)((node.Value==null) 
								? node.Text : node.Value);
						}
						else
						{
							Temp = (string)((node.Value==null)
								? node.Text : node.Value) + "." + Temp;
						}
						node = (WorkTracer.Windows.Forms.TreeNodeEx)node.Parent;
					}
					// Builds the same path as the add branch, so the row found is the one that
					// checking this node created or LoadTemplate restored.
					RemoveItem(Temp);
				}
			}
			//в зависимости от состояния e.Node.Checked удаляем или добавляем 
			//item в ListView

            //при программной отметке только обновляем состояние родителя
			if(updatingChecks)
			{
				// The parent ends up checked only when all of its children are checked. With 3
				// children: 3 checked gives true, 2 gives false, and 0 gives false because k>0
				// fails.
				if(e.Node.Parent!=null && e.Node.Parent.Nodes.Count>0)
				{
					TreeNode node = e.Node.Parent;
					int k=0;
					for (int i=0;i<node.Nodes.Count;i++)
						if(node.Nodes[i].Checked) 
							k++;
					if(k>0 && k==node.Nodes.Count)
						node.Checked = true;
					else
						node.Checked = false;
				}
				// Returning here means a change made in code reaches only the node itself and its
				// parent chain, never its children.
				return;
			}

			if(e.Node.Checked)
			{
				// Setting the flag first makes each child's handler skip this cascade, so checking
				// a category checks only its direct children.
				updatingChecks = true;
				for (int i=0;i<e.Node.Nodes.Count;i++)
					e.Node.Nodes[i].Checked = true;
				updatingChecks = false;
			}
			else
			{
				updatingChecks = true;
				for (int i=0;i<e.Node.Nodes.Count;i++)
					e.Node.Nodes[i].Checked = false;
				updatingChecks = false;
			}

			// Setting the parent's Checked runs its handler with the flag set, and that handler
			// updates the next parent up, so the change climbs to the root.
			if(e.Node.Parent!=null && e.Node.Parent.Nodes.Count>0)
			{
				updatingChecks = true;
				TreeNode node = e.Node.Parent;
				int k=0;
				for (int i=0;i<node.Nodes.Count;i++)
					if(node.Nodes[i].Checked) 
						k++;
				if(k>0 && k==node.Nodes.Count)
					node.Checked = true;
				else
					node.Checked = false;
				updatingChecks = false;
			}
		}

		/// <summary>
		/// Обработчик события - выделение элемента ListView.
		/// </summary>
		private void ListView_ItemClick(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, System.Drawing.Rectangle bounds)
		{
			// Tree selection follows the list only when exactly one row is selected.
			if(columnsListView.Selection.ItemsCount==1)
			{
				// Selecting the node raises TreeView_AfterSelect, which selects the same row again
				// by its path.
				TreeNode node = FindNode(columnsListView.Items[ItemIndex].Text);
				if(node!=null)
					reportsTreeView.SelectedNode = node;
			}
		}

		/// <summary>
		/// Обработчик события - перемещение элемента списка вверх.
		/// </summary>
		private void Button_Up_Click(object sender, System.EventArgs e)
		{
			//перемещение элемента ListView вверх
			if(columnsListView.Selection.ItemIndex<0 || columnsListView.Selection.ItemIndex==0)
				return;
			// Swaps the row with the one above it. For n=3, the row is removed at 3 and inserted
			// at 2, and the selection moves with it.
			int n = columnsListView.Selection.ItemIndex;
			object item = columnsListView.Items[n];
			((ArrayList)columnsListView.Items).RemoveAt(n);
			((ArrayList)columnsListView.Items).Insert(n-1,item);
			columnsListView.Selection.ItemIndex=n-1;
			// Scrolls so the moved row stays visible after the swap.
			columnsListView.ShowItem(n-1,0,false);
			((System.Windows.Forms.Control)columnsListView).Refresh();
		}

		/// <summary>
		/// Обработчик события - перемещение элемента списка вниз.
		/// </summary>
		private void Button_Down_Click(object sender, System.EventArgs e)
		{
			//перемещение элемента ListView вниз
			if(columnsListView.Selection.ItemIndex<0 || columnsListView.Selection.ItemIndex== 
				((ArrayList)columnsListView.Items).Count-1)
				return;
			// Mirrors Button_Up_Click. The guard stops at the last index; for n=1 in a four-row
			// list, the row moves to 2.
			int n = columnsListView.Selection.ItemIndex;
			object item = columnsListView.Items[n];
			((ArrayList)columnsListView.Items).RemoveAt(n);
			((ArrayList)columnsListView.Items).Insert(n+1,item);
			columnsListView.Selection.ItemIndex=n+1;
			columnsListView.ShowItem(n+1,0,false);
			((System.Windows.Forms.Control)columnsListView).Refresh();
		}

		/// <summary>
		/// Обработчик события - удаление элемента списка.
		/// </summary>
		private void DeleteMenuItem_Click(object sender, System.EventArgs e)
		{
			//удаляем выделенные элементы ListView
			if(columnsListView.Selection.ItemsCount<=0)
				return;
			// Treats the selection as the rows ItemIndex to ItemIndex+ItemsCount-1 and walks them
			// from the last one back. Removing higher rows first keeps the lower indices still to
			// be visited valid.
			for (int i=columnsListView.Selection.ItemsCount-1;i>=0;i--)
			{
				// Rows whose path matches a tree node are removed by unchecking that node; rows
				// without a node are removed directly.
				TreeNode node = FindNode(columnsListView.Items[columnsListView.Selection.ItemIndex+i].Text);
				if(node!=null)
				{
					// Unchecking raises TreeView_AfterCheck, which calls RemoveItem for the path.
					// If the node is already unchecked, nothing happens and the row stays.
					if(node.Checked)
						node.Checked = false;
				}
				else  ((ArrayList)columnsListView.Items).RemoveAt(columnsListView.Selection.ItemIndex+i);
			};
			// Clears the selection, since the indices it referred to may no longer exist.
			columnsListView.Selection.ItemsCount=0;
			((System.Windows.Forms.Control)columnsListView).Refresh();
		}

		/// <summary>
		/// Обработчик события - редактирование значения элемента списка.
		/// </summary>
		private void Edit(object sender, System.EventArgs e)
		{
			//редактируем второй подэлемент ListView
			columnsListView.BeginItemEdit(columnsListView.Selection.ItemIndex,1);
		}

		/// <summary>
		/// Обработчик события - вывод контекстного меню.
		/// </summary>
		private void ListView_ItemRightClick(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, System.Drawing.Rectangle bounds)
		{
			// Delete works on any non-empty selection.
			if(columnsListView.Selection.ItemsCount<=0)
				  deleteMenuItem.Enabled=false;
			else  deleteMenuItem.Enabled=true;

			// Edit and move act on Selection.ItemIndex alone, so they are enabled only for a
			// single selected row.
			if(columnsListView.Selection.ItemsCount==1)
			{
				editMenuItem.Enabled=true;
				upMenuItem.Enabled=true;
				downMenuItem.Enabled=true;
			}
			else
			{
				editMenuItem.Enabled=false;
				upMenuItem.Enabled=false;
				downMenuItem.Enabled=false;
			}
			//задаем местоположение вывода контекстного меню
			itemsContextMenu.Show(this,this.PointToClient(Cursor.Position));
		}

		/// <summary>
		/// Обработчик события - перед редактированием одного из подэлементов.
		/// </summary>
		private void ListView_BeforeItemEdit(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, System.Drawing.Rectangle bounds, out bool cancel)
		{
			// Together with Edit, this limits editing to column 1. An edit on column 0 would
			// change the path that links the row to its tree node.
			cancel=false;
			if(ColumnIndex!=1)cancel=true;
		}
		
		/// <summary>
		/// Добавление элемента TreeView в ListView.
		/// </summary>
		/// <param name="Value">Значение добавляемого элемента.</param>
		/// <param name="Name">Полное имя для отображения во втором колонке.</param>
		/// <returns>true - если успешно.</returns>
		private bool AddItem(string Value, string Name)
		{
			// A row is added only when column 0 does not already hold this path.
			if(columnsListView.FindByText(Value,0)<0)
			{
				int i = columnsListView.Items.Add(new string[]{Value,Name});
				columnsListView.Items[i].ImageIndex = columnImageIndex;
				columnsListView.Refresh();
			}
			// Always returns true, whether or not a row was added.
			return true;  
		}

		/// <summary>
		/// Удаление элемента из ListView.
		/// </summary>
		/// <param name="name">Значение удаляемого элемента.</param>
		/// <returns>true - если успешно.</returns>
		private bool RemoveItem(string name)
		{
			// Removes only the first row whose column 0 matches; it does nothing when the path is
			// not found.
			int i = columnsListView.FindByText(name,0);
			if(i>=0)
			{
				((ArrayList)columnsListView.Items).RemoveAt(i);
				columnsListView.Refresh();
			}
			return true;  
		}

		/// <summary>
		/// Обнуление состояния всех элементов.
		/// </summary>
		private void ClearChecks()
		{
			// With the flag set, each unchecked leaf still removes its row, but no node cascades
			// to its children; the recursive overload visits every node itself.
			updatingChecks = true;
			for (int i=0;i<reportsTreeView.Nodes.Count;i++) ClearChecks(reportsTreeView.Nodes[i]);
			updatingChecks = false;
		}

		/// <summary>
		/// Обнуление состояния данного элемента и всех его подэлементов.
		/// </summary>
		private void ClearChecks(System.Windows.Forms.TreeNode node)
		{
			// Each node and then each of its children is cleared, depth first.
			if(node.Checked) node.Checked = false;
			for (int i=0;i<node.Nodes.Count;i++) ClearChecks(node.Nodes[i]);
		}

		/// <summary>
		/// Подготовка диалога: загрузка последнего фильтра шаблона.
		/// </summary>
		/// <param name="Report">Имя шаблона отчета.</param>
		/// <returns>true - если успешно.</returns>
		public bool LoadTemplate(string Report)
		{ 
			// Stored before the empty check, so an empty name also stops a later SaveFilter.
			templateName=Report;

			if(WorkTracer.FastString.IsEmpty(Report))
				return false;
			// Unchecking first removes the rows tied to checked leaves; the Clear that follows
			// removes any rows left over.
			ClearChecks();
			reportsTreeView.Visible = true; 
			((ArrayList)columnsListView.Items).Clear();

			try
			{
				// Stays set until the finally block, so checking nodes for restored rows neither
				// cascades nor changes the parents' check state through the full path.
				updatingChecks = true;
                //получаем шаблон поиска отчета
				XmlDocument xd = new XmlDocument();
				// With no resolver, external DTDs and entities named in the template are not
				// fetched while it loads.
				xd.XmlResolver = null;
				xd.LoadXml(WorkTracer.Reporting.FindTemplate.GetFindTemplate(Report));
				if(xd == null) return false;


				// The filter lives under WTForm.name/LastFilter.name; without that node, nothing
				// is restored and the method still returns true.
				XmlNode xn = WorkTracer.XmlTools.GetXmlNode(xd,"WTForm.name");
				XmlNode xn2 = WorkTracer.XmlTools.GetXmlNode(xn,"LastFilter.name");

				if (xn2!=null)
				{
					for (int i = 0;  i < xn2.ChildNodes.Count;  i++)
					{
						// Attribute mapping: Name fills column 0's Text and Value; Comment fills
						// column 1's Text; the XML Value goes to column 1's Value and Color to its
						// Value2. SaveFilter writes the same attributes back.
						string Item = WorkTracer.XmlTools.GetAttirbuteString
							(xn2.ChildNodes[i],"Name");
						if (!WorkTracer.FastString.IsEmpty(Item))
						{
							string Value =  WorkTracer.XmlTools.GetAttirbuteString
								(xn2.ChildNodes[i],"Comment");
							string Name = WorkTracer.XmlTools.GetAttirbuteString
								(xn2.ChildNodes[i],"Value");
							string Color = WorkTracer.XmlTools.GetAttirbuteString
								(xn2.ChildNodes[i],"Color");
							// A missing Comment makes column 1 show the path itself.
							if (WorkTracer.FastString.IsEmpty(Value)) 
								Value = Item;
							// The row is created with one empty string per column, and its cells
							// are then filled one by one.
							int k = columnsListView.Items.Add(new string[columnsListView.Columns.Count]);
							columnsListView.Items[k].Text = Item;
							columnsListView.Items[k].ImageIndex = columnImageIndex;
							columnsListView.Items[k].Value = Item;
							columnsListView.Items[k,1].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.XmlAttribute;
							columnsListView.Items[k,1].Text = Value;
							columnsListView.Items[k,1].Value = Name;
							columnsListView.Items[k,1].Value2=Color;
							// Checking the node raises AfterCheck, whose AddItem finds this row's
							// path already in column 0 and adds no second row.
							TreeNode node2 = FindNode(Item);
							if (node2!=null)
							    node2.Checked = true;
						}
					}
				}
				return true;
			}
			catch (Exception exeption)
			{
				// Any failure while loading or parsing is reported through MessagesStream, and the
				// method returns false.
				WorkTracer.MessagesStream.Message
					(exeption.Message);         		
				return false;
			}
			finally
			{
				// Resets the flag even after an exception, so later user clicks cascade normally.
				updatingChecks = false;
			}
		}
		
		/// <summary>
		/// Вызывается перед завершением работы диалога.
		/// </summary>
		/// <returns>true - если успешно.</returns>
		private bool SaveFilter()
		{
			//Сохраняем последний фильтр формы
			string Report =templateName;
			// Without a template name from LoadTemplate, nothing is written.
			if(WorkTracer.FastString.IsEmpty(Report))
				return false;
			try
			{
				XmlDocument xd = new XmlDocument();
				xd.XmlResolver = null;
				xd.LoadXml
					(WorkTracer.Reporting.FindTemplate.GetFindTemplate(templateName));

				// Re-reads the stored template rather than keeping the one LoadTemplate read, then
				// replaces only its filter node.
				XmlNode xn = WorkTracer.XmlTools.GetXmlNode(xd,"WTForm.name");

				//получим узел, где будем сохранять фильтр
				XmlNode xn2 = WorkTracer.XmlTools.GetXmlNode(xn,"LastFilter.name");
				// Removes the previously saved Filter.name children before the current rows are
				// appended.
				xn2.InnerText="";

				//создаем узлы 
				if (xn2!=null)
				{
					int y=0;
					// Rows are written in list order, so the order set with the up and down
					// actions is what gets saved.
					for (int i=0; i<((ArrayList)columnsListView.Items).Count; i++)
					{
						string Item = columnsListView.Items[i].Text;
						string Name = columnsListView.Items[i,1].Text;
						string Colomn = columnsListView.Items[i,1].Value as string;
						string Color = columnsListView.Items[i,1].Value2 as string;

						// A row with no column 0 text is saved under its display name.
						if (Item == null) Item = Name;
						XmlNode xn3=xn2.AppendChild(xd.CreateElement
							("Filter.name"));
						// Number is the 1-based position: three rows are saved as 1, 2 and 3.
						// LoadTemplate does not read it back and relies on element order.
						y=y+1;
						xn3.Attributes.Append(xd.CreateAttribute
							("Comment")).Value = Name;
						xn3.Attributes.Append(xd.CreateAttribute
							("Name")).Value = Item;
						xn3.Attributes.Append(xd.CreateAttribute
							("Value")).Value = Colomn; 
						xn3.Attributes.Append(xd.CreateAttribute
							("Number")).Value = y.ToString();
						xn3.Attributes.Append(xd.CreateAttribute
							("Color")).Value = Color;
					}
				}

				// Stores the whole modified document under the same template name.
				WorkTracer.Reporting.FindTemplate.SetFindTemplate
					(Report,xd.OuterXml);
				return true;
			} 
			catch 
			{
				// Any failure returns false without a message, leaving the stored template as it
				// was.
				return false;
			}
		}

		/// <summary>
		/// Selecting a field of the tree selects its row in the list, as in ReportSelectionForm.
		/// </summary>
		private void TreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Category nodes have no row of their own, so only leaves are looked up.
			if (e.Node.Nodes.Count > 0)
				return;
			string path = null;
			for (TreeNode node = e.Node; node != null; node = node.Parent)
			{
				WorkTracer.Windows.Forms.TreeNodeEx ex = node as WorkTracer.Windows.Forms.TreeNodeEx;
				// Uses the same Value-or-Text rule as TreeView_AfterCheck; a node that is not a
				// TreeNodeEx contributes its Text.
				string part = (ex == null || ex.Value == null) ? node.Text : (string)ex.Value;
				path = path == null ? part : part + "." + path;
			}
			// Selects and scrolls to the row only when the path is already in the list; otherwise
			// the list is left unchanged.
			int index = columnsListView.FindByText(path, 0);
			if (index >= 0)
			{
				columnsListView.Selection.ItemIndex = index;
				columnsListView.Selection.ColumnIndex = 0;
				columnsListView.ShowItem(index, 0, true);
				columnsListView.Refresh();
			}
		}

		/// <summary>
		/// Рекурсивный поиск TreeViewItem с заданным Value.
		/// </summary>
		/// <param name="Value">Значение колонки в Xml шаблоне.</param>
		/// <returns></returns>
		private TreeNode FindNode(string Value)
		{
			// A null text, for example from an empty row, finds no node.
			return Value == null ? null : FindNode(reportsTreeView.Nodes, Value);
		}

		/// <summary>
		/// The node among these and their children whose values (or texts), joined by '.' as TreeView_AfterCheck joins
		/// them, give the path; a value may hold dots itself.
		/// </summary>
		private TreeNode FindNode(TreeNodeCollection nodes, string path)
		{
			// Siblings are tried in order, and the first exact match wins, even if it is a
			// category node rather than a leaf.
			foreach (TreeNode node in nodes)
			{
				WorkTracer.Windows.Forms.TreeNodeEx ex = node as WorkTracer.Windows.Forms.TreeNodeEx;
				string part = (ex == null || ex.Value == null) ? node.Text : (string)ex.Value;
				if (path == part)
					return node;
				// Uses prefix matching instead of splitting on '.', because a part may itself hold
				// dots. For path "A.B.C" and a node whose part is "A.B", the search goes into its
				// children with "C". If that subtree fails, the later siblings are still tried.
				TreeNode found = path.StartsWith(part + ".") ? FindNode(node.Nodes, path.Substring(part.Length + 1)) : null;
				if (found != null)
					return found;
			}
			// Reached when no node at this level, or below it, matches the path.
			return null;
		}

	}
}
