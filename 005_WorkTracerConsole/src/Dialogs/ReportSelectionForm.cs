/*
 * Lets the user pick entries from a fixed check-box tree and keep them as an ordered, annotated
 * list that is stored in a named find template. The constructor builds the tree, list columns and
 * images through SetLabels. LoadReport then reads the template's LastFilter.name element into the
 * list and checks the matching tree nodes. Checking or unchecking a leaf adds or removes a list
 * row keyed by a dotted path of node values or texts, and the Up and Down commands reorder the
 * rows. OK calls SaveReport, which writes the rows back in list order. LoadReport must run first,
 * because without a template name SaveReport writes nothing and OK simply closes.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using TreeNodeEx = WorkTracer.Windows.Forms.TreeNodeEx;

namespace Dialogs
{
	internal partial class ReportSelectionForm : Form
	{
		/// <summary>
		/// Template name given to LoadReport and reused by SaveReport and ButtonOK_Click; while it
		/// is null or empty the dialog saves nothing.
		/// </summary>
		string Report = null;

		#region Controls

		private System.Windows.Forms.GroupBox groupBox1;
        private WorkTracer.Windows.Forms.Button buttonX3;
        private WorkTracer.Windows.Forms.Button ButtonOK;
        private WorkTracer.Windows.Forms.TreeView treeViewEx1;
        private WorkTracer.Windows.Forms.ListView listViewEx1;
        private WorkTracer.Windows.Forms.Button buttonX2;
        private WorkTracer.Windows.Forms.Button buttonX4;
		private WorkTracer.Windows.Forms.ContextMenu contextMenu1;
		private WorkTracer.Windows.Forms.MenuItem menuItem_Delete;
		private WorkTracer.Windows.Forms.MenuItem menuItem_Up;
		private WorkTracer.Windows.Forms.MenuItem menuItem_Down;
		private WorkTracer.Windows.Forms.MenuItem menuItem_Rename;
		private WorkTracer.Windows.Forms.MenuItem menuItem_Add;
		private System.ComponentModel.IContainer components = null;

        #endregion Controls

		/// <summary>
		/// Index of the row image in listViewEx1's image list, assigned in SetLabels and given to
		/// every row added by AddItem or LoadReport.
		/// </summary>
		int item_image_index;
		/// <summary>
		/// Tree image indexes, each holding the position returned by treeViewEx1.Images.Add in
		/// SetLabels, so they are valid only after that call.
		/// </summary>
		int nt_image_index;
		int group_image_index;
		int entity_image_index;
		int concern_image_index;
		int unit_image_index;
		int region_image_index;
		int freephone_image_index;
		int freetelephone_image_index;
		int freetelegraph_image_index;
		int network_image_index;
		int user_image_index;
		int server_image_index;
		int switcher_image_index;
		int hub_image_index;

		/// <summary>
		/// Top-level category nodes built in SetLabels; each is attached to the tree only if it is
		/// non-null at the end of the build.
		/// </summary>
		TreeNodeEx Node_Root = null;
		TreeNodeEx Node_All = null;
		TreeNodeEx Node_Workstations = null;
		TreeNodeEx Node_Cars = null;
		TreeNodeEx Node_Networks = null;
		TreeNodeEx Node_Freephones = null;
		TreeNodeEx Node_IpPhones = null;
		TreeNodeEx Node_Routers = null;
		TreeNodeEx Node_WiFi = null;
		TreeNodeEx Node_Mobile = null;
		TreeNodeEx Node_IpAddresses = null;
		TreeNodeEx Node_MacAddresses = null;
		TreeNodeEx Node_Logins = null;

		/// <summary>
		/// Guard set while the code itself changes check marks, so nested AfterCheck events only
		/// refresh the parent's state instead of cascading to children again.
		/// </summary>
		bool TreeUpdating;

		System.Collections.Hashtable TreeItemsHt = new System.Collections.Hashtable();
		System.Collections.Hashtable TreeItemsHt1 = new System.Collections.Hashtable();

		/// <summary>
		/// SetLabels must follow InitializeComponent, because it fills controls that
		/// InitializeComponent creates.
		/// </summary>
		public ReportSelectionForm()
		{
			InitializeComponent();
			SetLabels();

		}

		private void ReportForm_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// The two hashtables are cleared only on an explicit dispose, not when the form is
		/// finalized.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				TreeItemsHt1.Clear();
				TreeItemsHt.Clear();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: ButtonOK and buttonX3 carry DialogResult OK and Cancel and serve as
		/// AcceptButton and CancelButton, so both close the dialog unless a handler resets
		/// DialogResult.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ReportSelectionForm));
            this.treeViewEx1 = new WorkTracer.Windows.Forms.TreeView();
            this.buttonX3 = new WorkTracer.Windows.Forms.Button();
            this.ButtonOK = new WorkTracer.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonX4 = new WorkTracer.Windows.Forms.Button();
            this.buttonX2 = new WorkTracer.Windows.Forms.Button();
            this.listViewEx1 = new WorkTracer.Windows.Forms.ListView();
            this.contextMenu1 = new WorkTracer.Windows.Forms.ContextMenu();
            this.menuItem_Delete = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItem_Add = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItem_Rename = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItem_Up = new WorkTracer.Windows.Forms.MenuItem();
            this.menuItem_Down = new WorkTracer.Windows.Forms.MenuItem();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeViewEx1
            // 
            this.treeViewEx1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.treeViewEx1.BackGroundClear = WorkTracer.Windows.Forms.TreeView.BackGroundClearMode.Top;
            this.treeViewEx1.CheckBoxes = true;
            this.treeViewEx1.EnableMultiSelect = false;
            this.treeViewEx1.EnableNodeMoving = false;
            this.treeViewEx1.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.treeViewEx1.ImageIndex = -1;
            this.treeViewEx1.Indent = 19;
            this.treeViewEx1.ItemHeight = 16;
            this.treeViewEx1.Location = new System.Drawing.Point(16, 24);
            this.treeViewEx1.Name = "treeViewEx1";
            this.treeViewEx1.Quality = WorkTracer.Windows.Forms.ControlQuality.AntiAlias;
            this.treeViewEx1.SecondColor = System.Drawing.Color.DarkGray;
            this.treeViewEx1.SelectedImageIndex = -1;
            this.treeViewEx1.Size = new System.Drawing.Size(238, 361);
            this.treeViewEx1.TabIndex = 2;
            this.treeViewEx1.Theme = WorkTracer.Windows.Forms.ControlThemes.Silver;
            this.treeViewEx1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeViewEx1_AfterCheck);
            this.treeViewEx1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewEx1_AfterSelect);
            // 
            // buttonX3
            // 
            this.buttonX3.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonX3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonX3.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.buttonX3.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonX3.Location = new System.Drawing.Point(539, 399);
            this.buttonX3.Name = "buttonX3";
            this.buttonX3.SecondColor = System.Drawing.Color.DarkGray;
            this.buttonX3.Size = new System.Drawing.Size(75, 20);
            this.buttonX3.TabIndex = 4;
            this.buttonX3.Text = "Отмена";
            this.buttonX3.Click += new System.EventHandler(this.buttonX3_Click);
            // 
            // ButtonOK
            // 
            this.ButtonOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ButtonOK.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.ButtonOK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.ButtonOK.Location = new System.Drawing.Point(463, 399);
            this.ButtonOK.Name = "ButtonOK";
            this.ButtonOK.SecondColor = System.Drawing.Color.DarkGray;
            this.ButtonOK.Size = new System.Drawing.Size(75, 20);
            this.ButtonOK.TabIndex = 4;
            this.ButtonOK.Text = "ОК";
            this.ButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.buttonX4);
            this.groupBox1.Controls.Add(this.buttonX2);
            this.groupBox1.Controls.Add(this.listViewEx1);
            this.groupBox1.Location = new System.Drawing.Point(8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(605, 385);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            // 
            // buttonX4
            // 
            this.buttonX4.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.buttonX4.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.buttonX4.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonX4.Image = ((System.Drawing.Image)(resources.GetObject("buttonX4.Image")));
            this.buttonX4.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonX4.Location = new System.Drawing.Point(354, 353);
            this.buttonX4.Name = "buttonX4";
            this.buttonX4.SecondColor = System.Drawing.Color.DarkGray;
            this.buttonX4.Size = new System.Drawing.Size(93, 19);
            this.buttonX4.TabIndex = 4;
            this.buttonX4.Text = "Down";
            this.buttonX4.Click += new System.EventHandler(this.DownItem_Click);
            // 
            // buttonX2
            // 
            this.buttonX2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.buttonX2.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.buttonX2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonX2.Image = ((System.Drawing.Image)(resources.GetObject("buttonX2.Image")));
            this.buttonX2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonX2.Location = new System.Drawing.Point(256, 353);
            this.buttonX2.Name = "buttonX2";
            this.buttonX2.SecondColor = System.Drawing.Color.DarkGray;
            this.buttonX2.Size = new System.Drawing.Size(93, 19);
            this.buttonX2.TabIndex = 4;
            this.buttonX2.Text = "Up";
            this.buttonX2.Click += new System.EventHandler(this.UpItem_Click);
            // 
            // listViewEx1
            // 
            this.listViewEx1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewEx1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.listViewEx1.ColumnFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.listViewEx1.ColumnHeight = 22;
            this.listViewEx1.ColumnTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.listViewEx1.CommentHeight = 27;
            this.listViewEx1.Editable = true;
            this.listViewEx1.EnableCollumnClick = false;
            this.listViewEx1.EnableFullRowSelect = true;
            this.listViewEx1.EnableMultiSelect = true;
            this.listViewEx1.FirstColor = System.Drawing.Color.DarkGray;
            this.listViewEx1.HotColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(200)))), ((int)(((byte)(208)))), ((int)(((byte)(225)))));
            this.listViewEx1.Image = null;
            this.listViewEx1.ItemHeight = 20;
            this.listViewEx1.ItemTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.listViewEx1.Location = new System.Drawing.Point(248, 14);
            this.listViewEx1.Name = "listViewEx1";
            this.listViewEx1.SecondColor = System.Drawing.Color.DarkGray;
            this.listViewEx1.SelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(208)))), ((int)(((byte)(225)))));
            this.listViewEx1.Size = new System.Drawing.Size(347, 363);
            this.listViewEx1.TabIndex = 0;
            this.listViewEx1.Theme = WorkTracer.Windows.Forms.ControlThemes.Silver;
            this.listViewEx1.ItemClick += new WorkTracer.Windows.Forms.ListView.ItemClickHandler(this.listViewEx1_ItemClick);
            this.listViewEx1.BeforeItemEdit += new WorkTracer.Windows.Forms.ListView.BeforeItemEditHandler(this.listViewEx1_BeforeItemEdit);
            this.listViewEx1.ItemRightClick += new WorkTracer.Windows.Forms.ListView.ItemRightClickHandler(this.listViewEx1_ItemRightClick);
            // 
            // contextMenu1
            // 
            this.contextMenu1.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.contextMenu1.ItemHeight = 20;
            this.contextMenu1.MenuItems.AddRange(new WorkTracer.Windows.Forms.MenuItem[] {
            this.menuItem_Delete,
            this.menuItem_Add,
            this.menuItem_Rename,
            this.menuItem_Up,
            this.menuItem_Down});
            this.contextMenu1.SecondColor = System.Drawing.Color.DarkGray;
            this.contextMenu1.Theme = WorkTracer.Windows.Forms.ControlThemes.Silver;
            this.contextMenu1.WidthMin = 0;
            // 
            // menuItem_Delete
            // 
            this.menuItem_Delete.ID = 0;
            this.menuItem_Delete.Image = null;
            this.menuItem_Delete.Index = 0;
            this.menuItem_Delete.OwnerDraw = true;
            this.menuItem_Delete.Text = "Убрать из Report\'а";
            this.menuItem_Delete.Value = null;
            this.menuItem_Delete.Click += new System.EventHandler(this.menuItem_Delete_Click);
            // 
            // menuItem_Add
            // 
            this.menuItem_Add.ID = 0;
            this.menuItem_Add.Image = null;
            this.menuItem_Add.Index = 1;
            this.menuItem_Add.OwnerDraw = true;
            this.menuItem_Add.Text = "Добавить в Report";
            this.menuItem_Add.Value = null;
            this.menuItem_Add.Click += new System.EventHandler(this.menuItem_Add_Click);
            // 
            // menuItem_Rename
            // 
            this.menuItem_Rename.ID = 0;
            this.menuItem_Rename.Image = null;
            this.menuItem_Rename.Index = 2;
            this.menuItem_Rename.OwnerDraw = true;
            this.menuItem_Rename.Text = "Переименовать";
            this.menuItem_Rename.Value = null;
            // 
            // menuItem_Up
            // 
            this.menuItem_Up.ID = 0;
            this.menuItem_Up.Image = null;
            this.menuItem_Up.Index = 3;
            this.menuItem_Up.OwnerDraw = true;
            this.menuItem_Up.Text = "Вверх";
            this.menuItem_Up.Value = null;
            this.menuItem_Up.Click += new System.EventHandler(this.UpItem_Click);
            // 
            // menuItem_Down
            // 
            this.menuItem_Down.ID = 0;
            this.menuItem_Down.Image = null;
            this.menuItem_Down.Index = 4;
            this.menuItem_Down.OwnerDraw = true;
            this.menuItem_Down.Text = "Вниз";
            this.menuItem_Down.Value = null;
            this.menuItem_Down.Click += new System.EventHandler(this.DownItem_Click);
            // 
            // ReportSelectionForm
            // 
            this.AcceptButton = this.ButtonOK;
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.buttonX3;
            this.ClientSize = new System.Drawing.Size(623, 430);
            this.Controls.Add(this.treeViewEx1);
            this.Controls.Add(this.buttonX3);
            this.Controls.Add(this.ButtonOK);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReportSelectionForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Network Manager: Регистрация";
            this.Load += new System.EventHandler(this.ReportForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		/// <summary>
		/// Builds the image lists, the category tree, the two list columns and the localized texts;
		/// the tree part runs inside a try with an empty catch.
		/// </summary>
		private void SetLabels()
		{
			// The image list must exist before any Images.Add call, because the indexes returned
			// here are what the nodes use later.
			treeViewEx1.ImageList = new ImageList();
			treeViewEx1.ImageList.ImageSize = new System.Drawing.Size(20, 20);

			nt_image_index = treeViewEx1.Images.Add(WorkTracerConsole.Resources.GetResourceImage("nt.images16"));

			entity_image_index = treeViewEx1.Images.Add(WorkTracerConsole.Resources.GetResourceImage("enterprise.images16"));
			group_image_index = treeViewEx1.Images.Add(WorkTracerConsole.Resources.GetResourceImage("network.images16"));
			concern_image_index = treeViewEx1.Images.Add(WorkTracerConsole.Resources.GetResourceImage("concern.images16"));
			unit_image_index = treeViewEx1.Images.Add(WorkTracerConsole.Resources.GetResourceImage("department.images16"));
			region_image_index = treeViewEx1.Images.Add(WorkTracerConsole.Resources.GetResourceImage("building.images16"));
			freephone_image_index = treeViewEx1.Images.Add(WorkTracerConsole.Resources.GetResourceImage("freephone.images16"));
			freetelephone_image_index = treeViewEx1.Images.Add(WorkTracerConsole.Resources.GetResourceImage("freetelephone.images16"));
			freetelegraph_image_index = treeViewEx1.Images.Add(WorkTracerConsole.Resources.GetResourceImage("freetelegraph.images16"));

			network_image_index = treeViewEx1.Images.Add(WorkTracerConsole.Resources.GetResourceImage("server.images16"));
			user_image_index = treeViewEx1.Images.Add(WorkTracerConsole.Resources.GetResourceImage("client.images16"));
			server_image_index = treeViewEx1.Images.Add(WorkTracerConsole.Resources.GetResourceImage("servernetwork.images16"));
			switcher_image_index = treeViewEx1.Images.Add(WorkTracerConsole.Resources.GetResourceImage("switcher.images16"));
			hub_image_index = treeViewEx1.Images.Add(WorkTracerConsole.Resources.GetResourceImage("hub.images16"));

			treeViewEx1.ItemHeight = 18;

			// The top-level nodes are attached to treeViewEx1 only at the end, so a failure while
			// building them leaves the tree empty rather than half filled.
			try
			{
				treeViewEx1.Nodes.Clear();

				Node_Root = new TreeNodeEx(WorkTracerConsole.Resources.GetResourcePhrase("Network"), "Local", group_image_index);

				Node_Root.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("Domains"), "Local");
				Node_Root.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("Services"), "Local");
				Node_Root.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("Deos"), "Local");
				Node_Root.AddToNodes("IIS");
				Node_Root.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("ADs"), "Local");
				Node_Root.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("ADs[U]"), "Local");
				Node_Root.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("ADs[R]"), "Local");
				Node_Root.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("ADs[P]"), "Local");
				Node_Root.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("ADs[G]"), "Local");
				Node_Root.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("ADs[C]"), "Local");
				Node_Root.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("VMWare"), "Local");
                Node_Root.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("Freephones"), "Local");
                Node_Root.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("IpPhones"), (object)"Local");
				Node_Root.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("Routers"), "Local");

				Node_All = new TreeNodeEx(WorkTracerConsole.Resources.GetResourcePhrase("Ads[All]"), "Local", entity_image_index);

				TreeNodeEx cnode_;

				// Each configured entry is read with GetValueFromSprList using '\n' as separator;
				// entries with an empty AdsPath are skipped, and the others become children whose
				// text is the Domain value and whose Value is the AdsPath.
				string[] network_names = CyraTia.DataBase.Workstation.CommonCustomSettings;

				if (network_names != null)
				{
					for (int i = 0; i < network_names.Length; i++)
					{
						if (!WorkTracer.FastString.IsEmpty(network_names[i]))
						{
							string Value = WorkTracer.Tools.GetValueFromSprList(network_names[i], "AdsPath", '\n');

							if (!WorkTracer.FastString.IsEmpty(Value))
							{
								cnode_ = Node_All.AddToNodes(WorkTracer.Tools.GetValueFromSprList(network_names[i], "Domain", '\n'));
								cnode_.Value = Value;
							}
						}
					}
				}

				Node_Workstations = new TreeNodeEx(WorkTracerConsole.Resources.GetResourcePhrase("Networks"), "Local", concern_image_index);

				// Index 0 gets the localized "All" node instead of a name. Because the first and
				// the last entries are both empty strings, the check below adds the extra LAN
				// group to both of those nodes.
				string[] workstation_names = new string[]
				{
					"",
					"Subway",
					"BSS",
					"OSS",
					"ITS",
					"ABC",
					"IVC",
					"SCS",
					"Freetelephone",
					"Freetelegraph",
					"Freephone",
					"WiFi",
					"Others",
					""
				};

				for (int i = 0; i < workstation_names.Length; i++)
				{
					if (i == 0)
					{
						cnode_ = Node_Workstations.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("All[Networks]"), "Local");
					}
					else
					{
						// For a name such as "BSS", the child text becomes "Network[Full]BSS" and
						// the second argument becomes "Network[Short]BSS*".
						cnode_ = Node_Workstations.AddToNodes("Network[Full]" + workstation_names[i] + "", "Network[Short]" + workstation_names[i] + "*");
					}

					cnode_.ImageIndex = concern_image_index;
					cnode_.SelectedImageIndex = concern_image_index;

					cnode_.AddToNodes(new string[]
					{
						"в.хх",
						"в.хх.хх",
						"в.хх.хх.хх",
						"в.хх.хх.з.хх",
						"в.хх.хх.х1-з",
						"в.хх.хх.з",
						"в.хх.хх.з.хх.xx",
						"0.хх.хх.з",
						"0.хх.хх.г1-г2.хх",
						"0.хх.хх.x1-з",
						"0.хх.хх",
						"x.x.x.x/nn",
						"в.хх.з",
						"-"
					}
						);

					// This matches index 0 and the final empty entry; "Subway" alone gets the NMS
					// child below.
					if (workstation_names[i] == "")
					{
						cnode_.AddToNodes(new string[]
						{
							"LAN",
							"LCN",
							"LLN",
							"MCN",
							"MCN*"
						}
							);
					}

					if (workstation_names[i] == "Subway")
					{
						cnode_.AddToNodes(new string[]
						{
							"NMS"
						}
							);
					}
				}

				Node_Mobile = new TreeNodeEx(WorkTracerConsole.Resources.GetResourcePhrase("MobileNetworks"), 1);
				Node_Mobile.ImageIndex = switcher_image_index;
				Node_Mobile.SelectedImageIndex = switcher_image_index;
				Node_Mobile.Value = "Local";
				// Four children are created: i = 0 gives the localized "All" node, and i = 1 to 3
				// give nodes named "0", "1" and "2" (i - 1), each with the same fixed child list.
				for (int i = 0; i < 4; i++)
				{
					if (i == 0)
					{
						cnode_ = Node_Mobile.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("All[Computers]"), "Local");
					}
					else
					{
						cnode_ = Node_Mobile.AddToNodes("" + (i - 1) + "", "" + (i - 1) + "");
					}

					cnode_.ImageIndex = switcher_image_index;
					cnode_.SelectedImageIndex = switcher_image_index;

					cnode_.AddToNodes(new string[]
					{
						"", "", "", "", "", "", "", "", "", "",
						"", "", "", "", "", "", "", "", ""
					}
					);
				}

				Node_WiFi = new TreeNodeEx(WorkTracerConsole.Resources.GetResourcePhrase("WiFi"), 1);
				Node_WiFi.ImageIndex = server_image_index;
				Node_WiFi.SelectedImageIndex = server_image_index;
				Node_WiFi.Value = "Local";
				cnode_ = Node_WiFi.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("All"), "Local");
				cnode_.ImageIndex = server_image_index;
				cnode_.SelectedImageIndex = server_image_index;
				cnode_.AddToNodes(new string[]
					{
						"", "", "", "", "", "", "", "", "", "",
						"", "", "", "", "", "", "", "", ""
					}
				);

				// Uses the same four-child pattern as the mobile branch, with the unit image.
				Node_Cars = new TreeNodeEx(WorkTracerConsole.Resources.GetResourcePhrase("Cars"), 1);
				Node_Cars.ImageIndex = unit_image_index;
				Node_Cars.SelectedImageIndex = unit_image_index;
				Node_Cars.Value = "Local";
				for (int i = 0; i < 4; i++)
				{
					if (i == 0)
					{
						cnode_ = Node_Cars.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("All[Cars]"), "Local");
					}
					else
					{
						cnode_ = Node_Cars.AddToNodes("" + (i - 1) + "", "" + (i - 1) + "");
					}

					cnode_.ImageIndex = unit_image_index;
					cnode_.SelectedImageIndex = unit_image_index;

					cnode_.AddToNodes(new string[]
					{
						"", "", "", "", "", "", "", "", "", "",
						"", "", "", "", "", "", "", "", "", ""
					}
					);
				}

				Node_Routers = new TreeNodeEx(WorkTracerConsole.Resources.GetResourcePhrase("Routers"), 1);
				Node_Routers.ImageIndex = freetelegraph_image_index;
				Node_Routers.SelectedImageIndex = freetelegraph_image_index;
				Node_Routers.Value = "Local";
				// Uses the same four-child pattern, with the freetelegraph image.
				for (int i = 0; i < 4; i++)
				{
					if (i == 0)
					{
						cnode_ = Node_Routers.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("All"), "Local");
					}
					else
					{
						cnode_ = Node_Routers.AddToNodes("" + (i - 1) + "", "" + (i - 1) + "");
					}

					cnode_.ImageIndex = freetelegraph_image_index;
					cnode_.SelectedImageIndex = freetelegraph_image_index;

					cnode_.AddToNodes(new string[]
					{
						"", "", "", "", "", "", "", "", "", "",
						"", "", "", "", "", "", "", "", "", "",
						"", "", "", "", "", "", "", "", "", "",
						"", "", "", "", "", "", "", ""
					}
					);
				}

				Node_Networks = new TreeNodeEx(WorkTracerConsole.Resources.GetResourcePhrase("Networks[Type]"), 1);
				Node_Networks.ImageIndex = network_image_index;
				Node_Networks.SelectedImageIndex = network_image_index;
				Node_Networks.Value = "Local";
				// Only three children are created here: "Servers", then "0" and "1".
				for (int i = 0; i < 3; i++)
				{
					if (i == 0)
					{
						cnode_ = Node_Networks.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("Servers"), "Local");
					}
					else
					{
						cnode_ = Node_Networks.AddToNodes("" + (i - 1) + "", "" + (i - 1) + "");
					}

					cnode_.ImageIndex = network_image_index;
					cnode_.SelectedImageIndex = network_image_index;

					cnode_.AddToNodes(new string[]
					{
						"", "", "", "", "", "", "", "", "", "",
						"", "", "", "", "", "", "", "", "", "",
						"", "", "", "", "", "", "", ""
					}
					);
				}

				Node_IpAddresses = new TreeNodeEx(WorkTracerConsole.Resources.GetResourcePhrase("Ip[Addresses]"), "Local", region_image_index);
				cnode_ = Node_IpAddresses.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("Ip"), "Local");
				cnode_.AddToNodes(new string[]
					{
						"", "", "", "", "", "", "", "", "", "",
						"", "", ""
					}
				);

				Node_Freephones = new TreeNodeEx(WorkTracerConsole.Resources.GetResourcePhrase("Freephones"), "Local", freephone_image_index);
				cnode_ = Node_Freephones.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("All[Freephones]"), "Local");
				cnode_.AddToNodes(new string[]
					{
						"", "", "", "", "", "", "", "", "", "",
						"", "", "", "", "", "", "", "", "", "",
						"", "", "", "", ""
					}
				);

				Node_IpPhones = new TreeNodeEx(WorkTracerConsole.Resources.GetResourcePhrase("IpPhones"), 1);
				Node_IpPhones.ImageIndex = freetelephone_image_index;
				Node_IpPhones.SelectedImageIndex = freetelephone_image_index;
				Node_IpPhones.Value = "Local";
				cnode_ = Node_IpPhones.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("Ip[Phones]"), "Local");
				cnode_.AddToNodes(new string[]
					{
						"", "", "", "", "", "", "", ""
					}
				);

				Node_MacAddresses = new TreeNodeEx(WorkTracerConsole.Resources.GetResourcePhrase("Mac[Addresses]"), "Local", hub_image_index);
				cnode_ = Node_MacAddresses.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("Mac"), "Local");
				cnode_.AddToNodes(new string[]
					{
						"", "", "", "", "", "", ""
					}
				);

				Node_Logins = new TreeNodeEx(WorkTracerConsole.Resources.GetResourcePhrase("Logins"), "Local", user_image_index);
				cnode_ = Node_Logins.AddToNodes(WorkTracerConsole.Resources.GetResourcePhrase("Networks"), "Local");
				cnode_.AddToNodes(new string[]
					{
						"", "", "", "", "", "", "", "", ""
					}
				);

				// The order of these Add calls sets the top-level order shown in the tree.
				if ((Node_Root != null)) treeViewEx1.Nodes.Add(Node_Root);
				if ((Node_All != null)) treeViewEx1.Nodes.Add(Node_All);
				if ((Node_Workstations != null)) treeViewEx1.Nodes.Add(Node_Workstations);
				if ((Node_Cars != null)) treeViewEx1.Nodes.Add(Node_Cars);
				if ((Node_IpAddresses != null)) treeViewEx1.Nodes.Add(Node_IpAddresses);
                if ((Node_Freephones != null)) treeViewEx1.Nodes.Add(Node_Freephones);
				if ((Node_Routers != null)) treeViewEx1.Nodes.Add(Node_Routers);
				if ((Node_Networks != null)) treeViewEx1.Nodes.Add(Node_Networks);
				if ((Node_Logins != null)) treeViewEx1.Nodes.Add(Node_Logins);
				if ((Node_WiFi != null)) treeViewEx1.Nodes.Add(Node_WiFi);
				if ((Node_Mobile != null)) treeViewEx1.Nodes.Add(Node_Mobile);
				if ((Node_MacAddresses != null)) treeViewEx1.Nodes.Add(Node_MacAddresses);
			}
			catch
			{
			}

			// Column 0 holds the dotted path that rows are matched by, and column 1 holds the
			// editable display name.
			listViewEx1.Columns.Add(WorkTracerConsole.Resources.GetResourcePhrase("GroupName"), 150);
			listViewEx1.Columns.Add(WorkTracerConsole.Resources.GetResourcePhrase("Objects"), 150);

			item_image_index = listViewEx1.Images.Add(WorkTracerConsole.Resources.GetResourceImage("treegroup.images16"));

			WorkTracerConsole.Resources.SetPhrases(contextMenu1);

			menuItem_Delete.Image = WorkTracerConsole.Resources.GetResourceImage("mdelete.images16");
			menuItem_Add.Image = WorkTracerConsole.Resources.GetResourceImage("mproperties.images16");

			menuItem_Up.Image = WorkTracerConsole.Resources.GetResourceImage("mup.images16");
			menuItem_Down.Image = WorkTracerConsole.Resources.GetResourceImage("mdown.images16");

			WorkTracerConsole.Resources.SetPhrases(this);
			WorkTracerConsole.Resources.SetPhrases(buttonX3);
			WorkTracerConsole.Resources.SetPhrases(ButtonOK);
			WorkTracerConsole.Resources.SetPhrases(buttonX2);
			WorkTracerConsole.Resources.SetPhrases(buttonX4);
		}

		/// <summary>
		/// When Report is empty, SaveReport returns false but the dialog still closes with OK; only
		/// a failed save of a named template keeps it open.
		/// </summary>
		private void ButtonOK_Click(object sender, System.EventArgs e)
		{
			if (!SaveReport() && !WorkTracer.FastString.IsEmpty(Report))
			{
				// the template could not be saved: the dialog stays open
				DialogResult = System.Windows.Forms.DialogResult.None;
			}
		}

		/// <summary>
		/// Cancel needs no code: the button's DialogResult closes the form, and nothing is written
		/// to the template.
		/// </summary>
		private void buttonX3_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Keeps the list and the check marks in step. Checking a leaf that has a parent adds its
		/// path, unchecking any leaf removes it, then children are set to the node's state and the
		/// parent is rechecked. Nested events raised by these assignments take the TreeUpdating
		/// branch.
		/// </summary>
		private void treeViewEx1_AfterCheck(object sender, TreeViewEventArgs e)
		{
			if (e.Node.Checked)
			{
				if (e.Node.Nodes.Count == 0 && e.Node.Parent != null)
				{
					string path = null;
					string name = null;
					// Walks from the leaf up to the root, using each node's string Value when set
					// and its Text otherwise. A leaf "A" with no Value under a parent whose Value
					// is "P" gives the path "P.A".
					for (TreeNodeEx node = (TreeNodeEx)e.Node; node != null; node = (TreeNodeEx)node.Parent)
					{
						string part = node.Value == null ? node.Text : (string)node.Value;
						if (path == null)
						{
							path = part;
							name = node.Text;
						}
						else
						{
							path = part + "." + path;
							if (!path.StartsWith(""))
							{
								name = node.Text + "" + name;
							}
						}
					}
					AddItem(path, name);
				}
			}
			else if (e.Node.Nodes.Count == 0)
			{
				string path = null;
				for (TreeNodeEx node = (TreeNodeEx)e.Node; node != null; node = (TreeNodeEx)node.Parent)
				{
					string part = node.Value == null ? node.Text : (string)node.Value;
					if (path == null)
					{
						path = part;
					}
					else
					{
						path = part + "." + path;
					}
				}
				RemoveItem(path);
			}

			// In a nested event, only the parent's mark is refreshed and the method returns early,
			// so a cascade reaches direct children only and does not recurse further down.
			if (TreeUpdating)
			{
				if (e.Node.Parent != null && e.Node.Parent.Nodes.Count > 0)
				{
					TreeNode parent = e.Node.Parent;
					int checkedCount = 0;
					for (int i = 0; i < parent.Nodes.Count; i++)
					{
						if (parent.Nodes[i].Checked)
						{
							checkedCount++;
						}
					}
					// The parent ends up checked only when every one of its children is checked;
					// an empty count is ruled out by the check above.
					if (checkedCount > 0 && checkedCount == parent.Nodes.Count)
					{
						parent.Checked = true;
						return;
					}
					parent.Checked = false;
				}
				return;
			}

			// Children are set inside TreeUpdating, so each child's own AfterCheck still adds or
			// removes its row but does not cascade on.
			if (e.Node.Checked)
			{
				TreeUpdating = true;
				for (int i = 0; i < e.Node.Nodes.Count; i++)
				{
					e.Node.Nodes[i].Checked = true;
				}
				TreeUpdating = false;
			}
			else
			{
				TreeUpdating = true;
				for (int i = 0; i < e.Node.Nodes.Count; i++)
				{
					e.Node.Nodes[i].Checked = false;
				}
				TreeUpdating = false;
			}

			// Setting the parent's mark raises its AfterCheck under TreeUpdating, which in turn
			// refreshes the grandparent, so the state climbs up one level per nested event.
			if (e.Node.Parent != null && e.Node.Parent.Nodes.Count > 0)
			{
				TreeUpdating = true;
				TreeNode parent = e.Node.Parent;
				int checkedCount = 0;
				for (int i = 0; i < parent.Nodes.Count; i++)
				{
					if (parent.Nodes[i].Checked)
					{
						checkedCount++;
					}
				}
				if (checkedCount > 0 && checkedCount == parent.Nodes.Count)
				{
					parent.Checked = true;
				}
				else
				{
					parent.Checked = false;
				}
				TreeUpdating = false;
			}
		}

		/// <summary>
		/// Only leaves are looked up. The path is built the same way as in AfterCheck and matched
		/// first against row text, then against row value; the found cell is selected alone and
		/// scrolled into view.
		/// </summary>
		private void treeViewEx1_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (e.Node.Nodes.Count > 0)
			{
				return;
			}

			string path = null;
			for (TreeNodeEx node = (TreeNodeEx)e.Node; node != null; node = (TreeNodeEx)node.Parent)
			{
				string part = node.Value == null ? node.Text : (string)node.Value;
				if (path == null)
				{
					path = part;
				}
				else
				{
					path = part + "." + path;
				}
			}

			int index = listViewEx1.FindByText(path, 0);
			if (index < 0)
			{
				index = listViewEx1.FindByValue(path, 0);
			}
			if (index >= 0)
			{
				listViewEx1.Selection.ItemIndex = index;
				listViewEx1.Selection.ColumnIndex = 0;
				listViewEx1.Selection.ItemsCount = 1;
				listViewEx1.Selection.ColumnsCount = 1;
				listViewEx1.ShowItem(index, 0, true);
				listViewEx1.Refresh();
			}
		}

		/// <summary>
		/// Delete is enabled for any non-empty selection, while Add, Up and Down are enabled only
		/// for exactly one selected row, since they act on Selection.ItemIndex alone.
		/// </summary>
		private void listViewEx1_ItemRightClick(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, System.Drawing.Rectangle bounds)
		{
			if (listViewEx1.Selection.ItemsCount <= 0)
			{
				menuItem_Delete.Enabled = false;
			}
			else
			{
				menuItem_Delete.Enabled = true;
			}

			if (listViewEx1.Selection.ItemsCount == 1)
			{
				menuItem_Add.Enabled = true;
				menuItem_Up.Enabled = true;
				menuItem_Down.Enabled = true;
			}
			else
			{
				menuItem_Add.Enabled = false;
				menuItem_Up.Enabled = false;
				menuItem_Down.Enabled = false;
			}

			// Cursor.Position is in screen coordinates, so it is converted to this form's client
			// coordinates, which the menu is shown relative to.
			contextMenu1.Show(this, this.PointToClient(Cursor.Position));
		}

		/// <summary>
		/// Only column 1, the display name, can be edited; the path in column 0 must stay equal to
		/// the tree path, or the tree and list lookups stop matching.
		/// </summary>
		private void listViewEx1_BeforeItemEdit(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, System.Drawing.Rectangle bounds, out bool cancel)
		{
			cancel = false;
			if (ColumnIndex != 1)
			{
				cancel = true;
			}
		}

		/// <summary>
		/// Selecting the node raises treeViewEx1_AfterSelect, which finds and selects the same row
		/// again.
		/// </summary>
		private void listViewEx1_ItemClick(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, System.Drawing.Rectangle bounds)
		{
			if (listViewEx1.Selection.ItemsCount == 1)
			{
				TreeNode node = FindNode(listViewEx1.Items[ItemIndex].Text);
				if (node != null)
				{
					treeViewEx1.SelectedNode = node;
				}
			}
		}

		/// <summary>
		/// The Up button and the Vwerkh menu item share this handler. Moving is a remove followed
		/// by an insert one place earlier, so a row at index 2 moves to 1; index 0 or no selection
		/// does nothing.
		/// </summary>
		private void UpItem_Click(object sender, System.EventArgs e)
		{
			if (listViewEx1.Selection.ItemIndex < 0 || listViewEx1.Selection.ItemIndex == 0)
			{
				return;
			}

			int index = listViewEx1.Selection.ItemIndex;
			object item = listViewEx1.Items[index];
			listViewEx1.Items.RemoveAt(index);
			listViewEx1.Items.Insert(index - 1, item);
			listViewEx1.Selection.ItemIndex = index - 1;
			listViewEx1.ShowItem(index - 1, 0, false);
			listViewEx1.Refresh();
		}

		/// <summary>
		/// Mirror of UpItem_Click: a row at index 2 moves to 3, and the last row or no selection
		/// does nothing.
		/// </summary>
		private void DownItem_Click(object sender, System.EventArgs e)
		{
			if (listViewEx1.Selection.ItemIndex < 0 || listViewEx1.Selection.ItemIndex == listViewEx1.Items.Count - 1)
			{
				return;
			}

			int index = listViewEx1.Selection.ItemIndex;
			object item = listViewEx1.Items[index];
			listViewEx1.Items.RemoveAt(index);
			listViewEx1.Items.Insert(index + 1, item);
			listViewEx1.Selection.ItemIndex = index + 1;
			listViewEx1.ShowItem(index + 1, 0, false);
			listViewEx1.Refresh();
		}

		/// <summary>
		/// Handles the selected rows from last to first, so removing a row does not shift the
		/// indexes of rows still to be handled. With a selection starting at 3 of length 2, row 4
		/// is handled before row 3.
		/// </summary>
		private void menuItem_Delete_Click(object sender, System.EventArgs e)
		{
			if (listViewEx1.Selection.ItemsCount <= 0)
			{
				return;
			}

			for (int i = listViewEx1.Selection.ItemsCount - 1; i >= 0; i--)
			{
				TreeNode node = FindNode(listViewEx1.Items[listViewEx1.Selection.ItemIndex + i].Text);
				if (node != null)
				{
					// A row whose tree node is found is removed through that node's uncheck, by
					// way of treeViewEx1_AfterCheck; only rows without a matching node are removed
					// directly here.
					if (node.Checked)
					{
						node.Checked = false;
					}
				}
				else
				{
					listViewEx1.Items.RemoveAt(listViewEx1.Selection.ItemIndex + i);
				}
			}

			listViewEx1.Selection.ItemsCount = 0;
			listViewEx1.Refresh();
		}

		/// <summary>
		/// Opens the editor on column 1 of the selected row, the only column that BeforeItemEdit
		/// allows.
		/// </summary>
		private void menuItem_Add_Click(object sender, System.EventArgs e)
		{
			listViewEx1.BeginItemEdit(listViewEx1.Selection.ItemIndex, 1);
		}

		/// <summary>
		/// A row whose column 0 already equals Value is left alone, so a node checked again, or
		/// checked while LoadReport is filling the list, never creates a duplicate. The result is
		/// always true.
		/// </summary>
		private bool AddItem(string Value, string Name)
		{
			if (listViewEx1.FindByText(Value, 0) < 0)
			{
				int index = listViewEx1.Items.Add(new string[] { Value, Name });
				listViewEx1.Items[index].ImageIndex = item_image_index;
				listViewEx1.Refresh();
			}
			return true;
		}

		/// <summary>
		/// Runs under TreeUpdating, so each unchecked node does not cascade or touch its parent;
		/// the recursion visits every node depth first.
		/// </summary>
		private void UncheckAll()
		{
			TreeUpdating = true;
			for (int i = 0; i < treeViewEx1.Nodes.Count; i++)
			{
				UncheckAll(treeViewEx1.Nodes[i]);
			}
			TreeUpdating = false;
		}

		private void UncheckAll(TreeNode node)
		{
			if (node.Checked)
			{
				node.Checked = false;
			}
			for (int i = 0; i < node.Nodes.Count; i++)
			{
				UncheckAll(node.Nodes[i]);
			}
		}

		/// <summary>
		/// Returns false for an empty name, but Report is stored before that check. Otherwise the
		/// list is rebuilt from the template's LastFilter.name children in document order, and the
		/// matching tree nodes are checked.
		/// </summary>
		public bool LoadReport(string Report)
		{
			this.Report = Report;
			if (WorkTracer.FastString.IsEmpty(Report))
			{
				return false;
			}

			UncheckAll();
			treeViewEx1.Visible = true;
			listViewEx1.Items.Clear();

			try
			{
				TreeUpdating = true;
				XmlDocument doc = new XmlDocument();
				// A null resolver keeps LoadXml from fetching external DTDs or entities while it
				// parses the template.
				doc.XmlResolver = null;
				doc.LoadXml(WorkTracer.Reporting.FindTemplate.GetFindTemplate(Report));

				XmlNode root = WorkTracer.XmlTools.GetXmlNode(doc, "WTForm.name");
				XmlNode fields = WorkTracer.XmlTools.GetXmlNode(root, "LastFilter.name");

				if (fields != null)
				{
					for (int i = 0; i < fields.ChildNodes.Count; i++)
					{
						string value = WorkTracer.XmlTools.GetAttirbuteString(fields.ChildNodes[i], "Name");
						// Children without a Name attribute are skipped. A missing Comment falls
						// back to the Name, so both columns are always filled.
						if (value != null && value.Length != 0)
						{
							string name = WorkTracer.XmlTools.GetAttirbuteString(fields.ChildNodes[i], "Comment");
							string value1 = WorkTracer.XmlTools.GetAttirbuteString(fields.ChildNodes[i], "Value");
							string value2 = WorkTracer.XmlTools.GetAttirbuteString(fields.ChildNodes[i], "Color");
							if (name == null || name.Length == 0)
							{
								name = value;
							}

							int index = listViewEx1.Items.Add(new string[listViewEx1.Columns.Count]);
							listViewEx1.Items[index].Text = value;
							listViewEx1.Items[index].ImageIndex = item_image_index;
							listViewEx1.Items[index].Value = value;
							// Value and Color are kept on the column 1 cell so that SaveReport can
							// write them back unchanged.
							listViewEx1.Items[index, 1].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.EditString;
							listViewEx1.Items[index, 1].Text = name;
							listViewEx1.Items[index, 1].Value = value1;
							listViewEx1.Items[index, 1].Value2 = value2;

							// Checking the node runs AfterCheck with TreeUpdating set; its AddItem
							// call finds the row just added and adds nothing.
							TreeNode node = FindNode(value);
							if (node != null)
							{
								node.Checked = true;
							}
						}
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				WorkTracer.MessagesStream.Message(ex.Message);
				return false;
			}
			finally
			{
				// The guard is reset here so that a failed load does not leave later user clicks
				// stuck in the nested-event branch.
				TreeUpdating = false;
			}
		}

		/// <summary>
		/// The template is reloaded fresh, LastFilter.name is emptied and then refilled with one
		/// Filter.name element per row in the current list order. Any exception makes it return
		/// false. If the element is missing, the template is written back as loaded.
		/// </summary>
		private bool SaveReport()
		{
			string report = Report;
			if (WorkTracer.FastString.IsEmpty(report))
			{
				return false;
			}

			try
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(WorkTracer.Reporting.FindTemplate.GetFindTemplate(Report));

				XmlNode root = WorkTracer.XmlTools.GetXmlNode(doc, "WTForm.name");
				XmlNode fields = WorkTracer.XmlTools.GetXmlNode(root, "LastFilter.name");

				if (fields != null)
				{
					fields.InnerText = "";
					int order = 0;
					for (int i = 0; i < listViewEx1.Items.Count; i++)
					{
						string value = listViewEx1.Items[i].Text;
						string name = listViewEx1.Items[i, 1].Text;
						string value1 = listViewEx1.Items[i, 1].Value as string;
						string value2 = listViewEx1.Items[i, 1].Value2 as string;
						if (value == null)
						{
							value = name;
						}

						XmlNode field = fields.AppendChild(doc.CreateElement("Filter.name"));
						// Number is the 1-based list position, so three rows are numbered 1, 2 and
						// 3, which records the order set with Up and Down.
						order++;
						field.Attributes.Append(doc.CreateAttribute("Comment")).Value = name;
						field.Attributes.Append(doc.CreateAttribute("Name")).Value = value;
						field.Attributes.Append(doc.CreateAttribute("Number")).Value = order.ToString();
						field.Attributes.Append(doc.CreateAttribute("Value")).Value = value1;
						field.Attributes.Append(doc.CreateAttribute("Color")).Value = value2;
					}
				}

				WorkTracer.Reporting.FindTemplate.SetFindTemplate(report, doc.OuterXml);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Removes the row of the given column from the list.
		/// </summary>
		private bool RemoveItem(string name)
		{
			// Only the first row whose column 0 equals name is removed; an absent name is a no-op,
			// and the result is always true.
			int i = listViewEx1.FindByText(name, 0);
			if (i >= 0)
			{
				((System.Collections.ArrayList)listViewEx1.Items).RemoveAt(i);
				listViewEx1.Refresh();
			}
			return true;
		}

		/// <summary>
		/// Finds the tree node of a column path (node values or texts joined by '.'), as TemplateFindForm does.
		/// </summary>
		private TreeNode FindNode(string Value)
		{
			if (Value == null)
				return null;
			// At most the first three segments are matched. At each level the first node is taken
			// whose string Value or Text equals the segment, so "A.B.C.D" resolves only A.B.C.
			string[] Parents = Value.Split(new char[] {'.'});
			TreeNodeCollection nodes = treeViewEx1.Nodes;
			TreeNode found = null;
			for (int level = 0; level < Parents.Length && level < 3; level++)
			{
				found = null;
				foreach (TreeNode node in nodes)
				{
					TreeNodeEx ex = node as TreeNodeEx;
					if ((ex != null && ex.Value is string && (string)ex.Value == Parents[level]) || node.Text == Parents[level])
					{
						found = node;
						break;
					}
				}
				if (found == null)
					return null;
				nodes = found.Nodes;
			}
			// A single-segment path returns null, so a top-level node is never returned even when
			// its name matches.
			return Parents.Length > 1 ? found : null;
		}
	}
}
