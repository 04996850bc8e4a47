/*
 * Hosts a set of settings pages behind a vertical toolbar and shows one page at a time under a
 * header strip that names it. InitializePanel loads the toolbar icons, localizes the button and
 * label texts, creates seven pages, adds them hidden to activePanel and then selects the database
 * page. Every selection goes through button_ButtonClick, whether it comes from a toolbar click,
 * from InitializePanel or from the public select methods. That handler sets the pushed buttons,
 * the header text and the page visibility, and records the shown page in activeControl. ViewState
 * gathers serialized state from some of the pages and from the toolbar.
 */
using System.ComponentModel;
using WorkTracer.Windows;
using WorkTracer.Windows.Forms;
using System.Drawing;
using System.Windows.Forms;

namespace WorkTracerConsole
{
	internal class MainControl: System.Windows.Forms.UserControl,IViewStateSerialize
	{
		private System.ComponentModel.IContainer components;
		private ImageList imageList;
        private WorkTracer.Windows.Forms.Panel activePanel;
        private System.Windows.Forms.Panel configLeftPanel;
        private WorkTracer.Windows.Forms.Label headTitle;
        private WorkTracer.Windows.Forms.Label leftToolBarLable;
        private WorkTracer.Windows.Forms.ToolBar toolBar;
        public ToolBarButton toolBar_Workstations;
        public ToolBarButton toolBar_Employee;
        public ToolBarButton toolBar_License; 
        private ToolBarButton toolBarButton15;
        private ToolBarButton toolBarButton16;
        private ToolBarButton toolBarButton17;
        private ToolBarButton toolBarButton18;
        private ToolBarButton toolBarButton1;
        private ToolBarButton toolBarButton2;
        private ToolBarButton toolBarButton3;
        private ToolBarButton toolBarButton4;
        private ToolBarButton toolBarButton7;
        private ToolBarButton toolBarButtonSpace;
        public ToolBarButton toolBar_SoftUpdate;
        public ToolBarButton toolBar_Protected;
        public AutoConnectSettingsControl WorkstationConfigPage;
        public EmployeeListControl EmployeeConfigPage;
        public UpdatePage UpdateConfigPage;
        public OptionsPanel WatchOfNetworkPage ;
        public TracerSettingsControl EventsPage;
        public DatabaseSettingsControl DataBasePage;
        public LicenseControl LicenseConfigPage;
        /// <summary>
        /// Page currently shown in activePanel. InitializePanel sets it first and after that only
        /// button_ButtonClick changes it. It becomes null after a click on a button that has no
        /// page, such as toolBar_Protected.
        /// </summary>
        private System.Windows.Forms.Control activeControl;


		public MainControl()
		{
			InitializeComponent();
            Dock = DockStyle.Fill;

            InitializePanel();

		}
		/// <summary>
		/// 清理所有正在使用的资源。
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

		#region 组件设计器生成的代码

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainControl));
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.headTitle = new WorkTracer.Windows.Forms.Label();
            this.activePanel = new WorkTracer.Windows.Forms.Panel();
            this.configLeftPanel = new System.Windows.Forms.Panel();
            this.leftToolBarLable = new WorkTracer.Windows.Forms.Label();
            this.toolBar = new WorkTracer.Windows.Forms.ToolBar();
            this.toolBar_Workstations = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton15 = new System.Windows.Forms.ToolBarButton();
            this.toolBar_Employee = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton16 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton18 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
            this.toolBar_SoftUpdate = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton17 = new System.Windows.Forms.ToolBarButton();
            this.toolBar_License = new System.Windows.Forms.ToolBarButton();
            this.toolBar_Protected = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton7 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSpace = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            this.configLeftPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new System.Drawing.Size(24, 24);
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // headTitle
            // 
            this.headTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.headTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.headTitle.EnableShadow = true;
            this.headTitle.FirstColor = System.Drawing.Color.WhiteSmoke;
            this.headTitle.Image = null;
            this.headTitle.Location = new System.Drawing.Point(80, 0);
            this.headTitle.Name = "headTitle";
            this.headTitle.SecondColor = System.Drawing.Color.DarkGray;
            this.headTitle.ShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.headTitle.Size = new System.Drawing.Size(496, 26);
            this.headTitle.TabIndex = 1;
            this.headTitle.Text = "";
            this.headTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.headTitle.Theme = WorkTracer.Windows.Forms.ControlThemes.Strenth;
            // 
            // activePanel
            // 
            this.activePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.activePanel.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.activePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.activePanel.FirstColor = System.Drawing.Color.White;
            this.activePanel.Location = new System.Drawing.Point(80, 26);
            this.activePanel.Name = "activePanel";
            this.activePanel.SecondColor = System.Drawing.Color.LightGray;
            this.activePanel.Size = new System.Drawing.Size(496, 422);
            this.activePanel.TabIndex = 3;
            this.activePanel.Theme = WorkTracer.Windows.Forms.ControlThemes.Strenth;
            // 
            // configLeftPanel
            // 
            this.configLeftPanel.Controls.Add(this.headTitle);
            this.configLeftPanel.Controls.Add(this.leftToolBarLable);
            this.configLeftPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.configLeftPanel.Location = new System.Drawing.Point(0, 0);
            this.configLeftPanel.Name = "configLeftPanel";
            this.configLeftPanel.Size = new System.Drawing.Size(576, 26);
            this.configLeftPanel.TabIndex = 4;
            // 
            // leftToolBarLable
            // 
            this.leftToolBarLable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.leftToolBarLable.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftToolBarLable.EnableShadow = true;
            this.leftToolBarLable.FirstColor = System.Drawing.Color.WhiteSmoke;
            this.leftToolBarLable.Image = null;
            this.leftToolBarLable.Location = new System.Drawing.Point(0, 0);
            this.leftToolBarLable.Name = "leftToolBarLable";
            this.leftToolBarLable.SecondColor = System.Drawing.Color.Silver;
            this.leftToolBarLable.ShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.leftToolBarLable.Size = new System.Drawing.Size(80, 26);
            this.leftToolBarLable.TabIndex = 1;
            this.leftToolBarLable.Text = "";
            this.leftToolBarLable.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.leftToolBarLable.Theme = WorkTracer.Windows.Forms.ControlThemes.Strenth;
            // 
            // toolBar
            // 
            this.toolBar.AutoSize = false;
            this.toolBar.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButton7,
            this.toolBarButton4,
            this.toolBar_Workstations,
            this.toolBarButton15,
            this.toolBar_Employee,
            this.toolBarButton16,
            this.toolBarButton2,
            this.toolBarButton1,
            this.toolBarButton3,
            this.toolBarButtonSpace,
            this.toolBar_SoftUpdate,
            this.toolBarButton17,
            this.toolBar_License,
            this.toolBar_Protected,
            this.toolBarButton18});
            this.toolBar.ButtonSize = new System.Drawing.Size(80, 50);
            this.toolBar.Divider = false;
            this.toolBar.Dock = System.Windows.Forms.DockStyle.Left;
            this.toolBar.DropDownArrows = true;
            this.toolBar.EnableBorderLine = true;
            this.toolBar.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.toolBar.ImageList = this.imageList;
            this.toolBar.Location = new System.Drawing.Point(0, 26);
            this.toolBar.Name = "toolBar";
            this.toolBar.RightImage = null;
            this.toolBar.SecondColor = System.Drawing.Color.DarkGray;
            this.toolBar.ShowToolTips = true;
            this.toolBar.Size = new System.Drawing.Size(80, 422);
            this.toolBar.TabIndex = 5;
            this.toolBar.Theme = WorkTracer.Windows.Forms.ControlThemes.Strenth;
            this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.button_ButtonClick);
            // 
            // toolBar_Workstations
            // 
            this.toolBar_Workstations.ImageIndex = 0;
            this.toolBar_Workstations.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.toolBar_Workstations.Text = "工作站";
            // 
            // toolBarButton15
            // 
            this.toolBarButton15.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBar_Employee
            // 
            this.toolBar_Employee.ImageIndex = 1;
            this.toolBar_Employee.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.toolBar_Employee.Text = "人员管理";
            // 
            // toolBarButton16
            // 
            this.toolBarButton16.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButton18
            // 
            this.toolBarButton18.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButton2
            // 
            this.toolBarButton2.ImageIndex = 5;
            this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.toolBarButton2.Text = "网络监视";
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButton3
            // 
            this.toolBarButton3.ImageIndex = 6;
            this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.toolBarButton3.Text = "事件监视";
            // 
            // toolBarButtonSpace
            // 
            this.toolBarButtonSpace.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBar_SoftUpdate
            // 
            this.toolBar_SoftUpdate.ImageIndex = 2;
            this.toolBar_SoftUpdate.Text = "自动更新";
            // 
            // toolBarButton17
            // 
            this.toolBarButton17.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBar_License
            // 
            this.toolBar_License.ImageIndex = 4;
            this.toolBar_License.Text = "用户授权";
            // 
            // toolBar_Protected
            // 
            this.toolBar_Protected.ImageIndex = 3;
            this.toolBar_Protected.Text = "数据库";
            this.toolBar_Protected.Visible = false;
            // 
            // toolBarButton7
            // 
            this.toolBarButton7.ImageIndex = 7;
            this.toolBarButton7.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.toolBarButton7.Text = "数据库";
            // 
            // toolBarButton4
            // 
            this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // centerPanel
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.activePanel);
            this.Controls.Add(this.toolBar);
            this.Controls.Add(this.configLeftPanel);
            this.ForeColor = System.Drawing.SystemColors.WindowText;
            this.Name = "centerPanel";
            this.Size = new System.Drawing.Size(576, 448);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.centerPanel_Paint);
            this.configLeftPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
    
        private void InitializePanel()
        {
            // The add order lines up with the designer ImageIndex values, from 0 for the
            // workstations button to 7 for the database button, so each icon must keep its
            // position.
            toolBar.Images.Add(ConfigLocalization.GetImage("WorkStationNormal_ico"));
            toolBar.Images.Add(ConfigLocalization.GetImage("People_ico"));
            toolBar.Images.Add(ConfigLocalization.GetImage("NetEditor_ico"));
            toolBar.Images.Add(ConfigLocalization.GetImage("Database_ico"));
            toolBar.Images.Add(ConfigLocalization.GetImage("open_ico"));
            toolBar.Images.Add(ConfigLocalization.GetImage("NetWatch_ico"));
            toolBar.Images.Add(ConfigLocalization.GetImage("EvnView_ico"));
            toolBar.Images.Add(ConfigLocalization.GetImage("data_ico"));

            // The designer texts act as lookup keys. Each one is replaced by its localized form
            // before any header text is derived from it.
            this.leftToolBarLable.Text = ConfigLocalization.GetText(this.leftToolBarLable.Text);
            this.toolBarButton7.Text = ConfigLocalization.GetText(this.toolBarButton7.Text);

            this.toolBar_Workstations.Text = ConfigLocalization.GetText(this.toolBar_Workstations.Text);
            this.toolBar_Employee.Text = ConfigLocalization.GetText(this.toolBar_Employee.Text);
            this.toolBarButton3.Text = ConfigLocalization.GetText(this.toolBarButton3.Text);
            this.toolBarButton2.Text = ConfigLocalization.GetText(this.toolBarButton2.Text);
            this.toolBar_Protected.Text = ConfigLocalization.GetText(this.toolBar_Protected.Text);
            this.toolBar_SoftUpdate.Text = ConfigLocalization.GetText(this.toolBar_SoftUpdate.Text);
            this.toolBar_License.Text = ConfigLocalization.GetText(this.toolBar_License.Text);

           
            // Each page is created once here, and switching pages only toggles visibility, so a
            // page keeps its state across selections.
            WorkstationConfigPage = new AutoConnectSettingsControl();
            EmployeeConfigPage=new EmployeeListControl();
            UpdateConfigPage = new UpdatePage();
            WatchOfNetworkPage = new OptionsPanel();
            EventsPage = new TracerSettingsControl();
            DataBasePage = new DatabaseSettingsControl();
            LicenseConfigPage = new LicenseControl();

            this.activePanel.Controls.Add(this.WorkstationConfigPage);
            this.activePanel.Controls.Add(this.EmployeeConfigPage);
            this.activePanel.Controls.Add(this.UpdateConfigPage);
            this.activePanel.Controls.Add(this.WatchOfNetworkPage);
            this.activePanel.Controls.Add(this.EventsPage);
            this.activePanel.Controls.Add(this.DataBasePage);
            this.activePanel.Controls.Add(this.LicenseConfigPage);


            // Pages start hidden so that only the page chosen by button_ButtonClick is visible.
            this.WorkstationConfigPage.Visible = false;
            this.EmployeeConfigPage.Visible = false;
            this.UpdateConfigPage.Visible = false;
            this.WatchOfNetworkPage.Visible = false;
            this.EventsPage.Visible = false;
            this.DataBasePage.Visible = false;
            this.LicenseConfigPage.Visible = false;

            headTitle.Text = "" + ConfigLocalization.GetText(this.toolBarButton7.Text);

            // activeControl is set to the database page before the synthetic click, so the handler
            // sees no change of page and skips its hide step. It still resets every other button
            // and page.
            this.toolBarButton7.Pushed = true;
            activeControl = DataBasePage;
            DataBasePage.Show();
            this.button_ButtonClick(this, 
                new ToolBarButtonClickEventArgs(this.toolBarButton7));
        }

        private void centerPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            e.Graphics.Clear(System.Drawing.SystemColors.Control);
        }

        private void button_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Stays null when the clicked button maps to no page, as with toolBar_Protected. In
            // that case the current page is hidden and the panel is left empty.
            Control newActivePage=null; 
 			// Only the clicked button stays pushed, including plain push buttons such as the
 			// update and license ones, so the toolbar behaves like a radio group.
 			for(int i=0;i<this.toolBar.Buttons.Count;i++)
			{
				if(this.toolBar.Buttons[i]==e.Button)
				{
					this.toolBar.Buttons[i].Pushed=true;                    
				}
				else
				{
					this.toolBar.Buttons[i].Pushed=false;                        
				}
			}

            // These are independent checks that compare buttons by reference, and at most one
            // matches. For example, clicking the employee button while the database page is shown
            // pushes only that button and sets the header to its localized text. It then hides
            // DataBasePage, shows EmployeeConfigPage and stores it in activeControl.
            if (e.Button == this.toolBarButton7)
            {
                newActivePage = DataBasePage;

                this.headTitle.Text = "" + ConfigLocalization.GetText(this.toolBarButton7.Text);
                this.headTitle.Refresh();
            }
            if (e.Button == this.toolBar_Workstations)
            {
                newActivePage = WorkstationConfigPage;

                this.headTitle.Text = "" + ConfigLocalization.GetText(this.toolBar_Workstations.Text);
                this.headTitle.Refresh();
            }
			if(e.Button==this.toolBar_Employee)
			{
				newActivePage=EmployeeConfigPage;

				this.headTitle.Text="" + ConfigLocalization.GetText(this.toolBar_Employee.Text);
				this.headTitle.Refresh();                
			}
			if(e.Button==this.toolBarButton2)
			{
				newActivePage=WatchOfNetworkPage;

				this.headTitle.Text="" + ConfigLocalization.GetText(this.toolBarButton2.Text);
				this.headTitle.Refresh();
			}
            if (e.Button == this.toolBarButton3)
            {
                newActivePage = EventsPage;

                this.headTitle.Text = "" + ConfigLocalization.GetText(this.toolBarButton3.Text);
                this.headTitle.Refresh();
            }

			// toolBar_Protected only changes the header text. The designer hides this button, and
			// a click on it leaves newActivePage null.
			if(e.Button==this.toolBar_Protected)
			{                
                this.headTitle.Text = "" + ConfigLocalization.GetText(this.toolBar_Protected.Text);
                this.headTitle.Refresh(); 
			}
            if (e.Button == this.toolBar_SoftUpdate)
            {
                newActivePage = UpdateConfigPage;

                this.headTitle.Text = "" + ConfigLocalization.GetText(this.toolBar_SoftUpdate.Text);
                this.headTitle.Refresh();
            }
            if ( e.Button == this.toolBar_License )
            {
                newActivePage = LicenseConfigPage;

                this.headTitle.Text = "" + ConfigLocalization.GetText( this.toolBar_License.Text );
                this.headTitle.Refresh();
            }
			// Clicking the current button again keeps its page visible instead of hiding it and
			// showing it again.
			if(activeControl !=null  && newActivePage !=activeControl)                                 
			{
				activeControl.Hide();
			}

			if(newActivePage !=null)                
			{
				newActivePage.Show();                
			}
			// This sweep hides every other child of activePanel, including any page shown outside
			// this handler, so exactly one page, or none, stays visible.
			for(int i=0;i<this.activePanel.Controls.Count;i++)
			{
				if(this.activePanel.Controls[i]!=newActivePage)
				{
					this.activePanel.Controls[i].Hide();				
				}
			}
			activeControl=newActivePage;
		}

        /// <summary>
        /// These entry points replay a toolbar click, so callers outside the control get the same
        /// button, header and page updates as a user click.
        /// </summary>
        public void selectLicense()
        {
            this.button_ButtonClick(this, new ToolBarButtonClickEventArgs(this.toolBar_License));
        }

        public void selectDatabaseConnection()
        {
            this.button_ButtonClick(this, new ToolBarButtonClickEventArgs(this.toolBarButton7));
        }

        public void OpenNetworkConfigure()
        {
            this.button_ButtonClick(this, new ToolBarButtonClickEventArgs(this.toolBarButton2));
        }
		/// <summary>
		/// Reading joins the serialized state of the workstation, employee, update and license
		/// pages, then the toolbar, with no separator between them. Any of these that does not
		/// implement IViewStateSerialize is skipped, and the network, events and database pages are
		/// not read. Assigning a value has no effect.
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public string ViewState
		{
			set
			{
			}
			get
			{
				string viewState="";
 				IViewStateSerialize ivss=null;
				

				ivss=this.WorkstationConfigPage as IViewStateSerialize;
				if(ivss!=null)
				{
					viewState+=ivss.ViewState;
				}	
				ivss=this.EmployeeConfigPage as IViewStateSerialize;
				if(ivss!=null)
				{
					viewState+=ivss.ViewState;
				}	
				ivss=this.UpdateConfigPage as IViewStateSerialize;
				if(ivss!=null)
				{
					viewState+=ivss.ViewState;
				}
                ivss = this.LicenseConfigPage as IViewStateSerialize;
                if ( ivss != null )
                {
                    viewState += ivss.ViewState;
                }
				ivss=this.toolBar as IViewStateSerialize;
				if(ivss!=null)
				{
					viewState+=ivss.ViewState;
				}

				return viewState;
			}
		}
	}
}
