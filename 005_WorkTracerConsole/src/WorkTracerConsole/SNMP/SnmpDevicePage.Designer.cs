using c;

namespace WorkTracerConsole.SNMP
{
    partial class SnmpDevicePage
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList mTlaBar_WinFormsImage;
        public WorkTracer.Windows.Forms.TabControl tabControl;
        private WorkTracer.Windows.Forms.TabPageEx mTbpg_Primary;
        private System.Windows.Forms.GroupBox mGbx_Parameters;
        private System.Windows.Forms.TextBox mTbx_Description;
        private System.Windows.Forms.ProgressBar mProgressBar;
        private System.Windows.Forms.TextBox mTbx_DisplayName;
        private WorkTracer.Windows.Forms.Button mBtn_OK;
        private System.Windows.Forms.Label mLbl_Name;
        private WorkTracer.Windows.Forms.ListView mInfoList;
        private System.Windows.Forms.TextBox mTbx_IP;
        private System.Windows.Forms.Label mLbl_Description;
        private System.Windows.Forms.Label mLbl_IPAddress;
        private WorkTracer.Windows.Forms.ComboBox mCbx_Employee;
        private System.Windows.Forms.ToolTip mToolTip;
        private WorkTracer.Windows.Forms.Button mBtn_ShowEmployee;
        private System.Windows.Forms.GroupBox mGbx_Employee;
        private System.Windows.Forms.PictureBox mPbx_Employee;
        private WorkTracer.Windows.Forms.ComboBox mCmb_SnmpDeviceType;
        private System.Windows.Forms.GroupBox mGbx_SnmpDeviceType;
        private System.Windows.Forms.PictureBox mPbx_SnmpDeviceImage;
        private System.Windows.Forms.GroupBox mPanel_ToolBar;
        private WorkTracer.Windows.Forms.ToolBar mTlaBar;
        private WorkTracer.Windows.Forms.ContextMenu mContextMenu;
        private WorkTracer.Windows.Forms.MenuItem mContextMenu_Copy;
        private WorkTracer.Windows.Forms.MenuItem mContextMenu_SelectAll;
        private System.Windows.Forms.Label mLbl_Spare1;
        private System.Windows.Forms.Label mLbl_Spare2;
        private WorkTracer.Windows.Forms.ComboBox mCmb_Spare;
        private System.Windows.Forms.PictureBox mPbx_Spare1;
        private System.Windows.Forms.PictureBox mPbx_Spare2;
        private System.Windows.Forms.TabPage mTbpg_Debug;
        private System.Windows.Forms.TextBox mTbx_XmlContent;
        private System.Windows.Forms.TextBox mTbx_Community;
        private System.Windows.Forms.Label mLbl_Community;
        private WorkTracer.Windows.Forms.TabPageEx mTbpg_Info;
        private WorkTracer.Windows.Forms.ListView mInterfaceList;
        private System.Windows.Forms.ContextMenuStrip mCnm_Interface;
        private System.Windows.Forms.ToolStripMenuItem mCnmi_Copy;
        private WorkTracer.Windows.Forms.TabPageEx mTbpg_Link;
        private WorkTracer.Windows.Forms.ListView mLinkList;
        private System.Windows.Forms.ContextMenuStrip mCnm_Link;
        private System.Windows.Forms.ToolStripMenuItem mCnmi_Copy2;
        private WorkTracer.Windows.Forms.Button mBtn_AddToCalc;
        private WorkTracer.Windows.Forms.Button mBtn_Refresh;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SnmpDevicePage));
            this.mTlaBar_WinFormsImage = new System.Windows.Forms.ImageList(this.components);
            this.mLbl_Spare1 = new System.Windows.Forms.Label();
            this.mLbl_Spare2 = new System.Windows.Forms.Label();
            this.mToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.mCbx_Employee = new WorkTracer.Windows.Forms.ComboBox();
            this.mCmb_SnmpDeviceType = new WorkTracer.Windows.Forms.ComboBox();
            this.mBtn_ShowEmployee = new WorkTracer.Windows.Forms.Button();
            this.mPbx_Employee = new System.Windows.Forms.PictureBox();
            this.tabControl = new WorkTracer.Windows.Forms.TabControl();
            this.mTbpg_Primary = new WorkTracer.Windows.Forms.TabPageEx();
            this.mGbx_Parameters = new System.Windows.Forms.GroupBox();
            this.mTbx_Description = new System.Windows.Forms.TextBox();
            this.mProgressBar = new System.Windows.Forms.ProgressBar();
            this.mTbx_DisplayName = new System.Windows.Forms.TextBox();
            this.mBtn_OK = new WorkTracer.Windows.Forms.Button();
            this.mLbl_Name = new System.Windows.Forms.Label();
            this.mInfoList = new WorkTracer.Windows.Forms.ListView();
            this.mTbx_Community = new System.Windows.Forms.TextBox();
            this.mTbx_IP = new System.Windows.Forms.TextBox();
            this.mLbl_Community = new System.Windows.Forms.Label();
            this.mLbl_Description = new System.Windows.Forms.Label();
            this.mLbl_IPAddress = new System.Windows.Forms.Label();
            this.mGbx_Employee = new System.Windows.Forms.GroupBox();
            this.mGbx_SnmpDeviceType = new System.Windows.Forms.GroupBox();
            this.mPbx_SnmpDeviceImage = new System.Windows.Forms.PictureBox();
            this.mPanel_ToolBar = new System.Windows.Forms.GroupBox();
            this.mTlaBar = new WorkTracer.Windows.Forms.ToolBar();
            this.mTbpg_Info = new WorkTracer.Windows.Forms.TabPageEx();
            this.mInterfaceList = new WorkTracer.Windows.Forms.ListView();
            this.mTbpg_Link = new WorkTracer.Windows.Forms.TabPageEx();
            this.mLinkList = new WorkTracer.Windows.Forms.ListView();
            this.mTbpg_Debug = new System.Windows.Forms.TabPage();
            this.mTbx_XmlContent = new System.Windows.Forms.TextBox();
            this.mCmb_Spare = new WorkTracer.Windows.Forms.ComboBox();
            this.mContextMenu = new WorkTracer.Windows.Forms.ContextMenu();
            this.mContextMenu_Copy = new WorkTracer.Windows.Forms.MenuItem();
            this.mContextMenu_SelectAll = new WorkTracer.Windows.Forms.MenuItem();
            this.mPbx_Spare1 = new System.Windows.Forms.PictureBox();
            this.mPbx_Spare2 = new System.Windows.Forms.PictureBox();
            this.mCnm_Interface = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mCnmi_Copy = new System.Windows.Forms.ToolStripMenuItem();
            this.mCnm_Link = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mCnmi_Copy2 = new System.Windows.Forms.ToolStripMenuItem();
            this.mBtn_AddToCalc = new WorkTracer.Windows.Forms.Button();
            this.mBtn_Refresh = new WorkTracer.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.mPbx_Employee)).BeginInit();
            this.tabControl.SuspendLayout();
            this.mTbpg_Primary.SuspendLayout();
            this.mGbx_Parameters.SuspendLayout();
            this.mGbx_Employee.SuspendLayout();
            this.mGbx_SnmpDeviceType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mPbx_SnmpDeviceImage)).BeginInit();
            this.mPanel_ToolBar.SuspendLayout();
            this.mTbpg_Info.SuspendLayout();
            this.mTbpg_Link.SuspendLayout();
            this.mTbpg_Debug.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mPbx_Spare1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mPbx_Spare2)).BeginInit();
            this.mCnm_Interface.SuspendLayout();
            this.mCnm_Link.SuspendLayout();
            this.SuspendLayout();
            // 
            // mTlaBar_WinFormsImage
            // 
            this.mTlaBar_WinFormsImage.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mTlaBar_WinFormsImage.ImageStream")));
            this.mTlaBar_WinFormsImage.TransparentColor = System.Drawing.Color.Transparent;
            this.mTlaBar_WinFormsImage.Images.SetKeyName(0, "Image0");
            this.mTlaBar_WinFormsImage.Images.SetKeyName(1, "Image1");
            // 
            // mLbl_Spare1
            // 
            this.mLbl_Spare1.Location = new System.Drawing.Point(0, 0);
            this.mLbl_Spare1.Name = "mLbl_Spare1";
            this.mLbl_Spare1.Size = new System.Drawing.Size(100, 23);
            this.mLbl_Spare1.TabIndex = 6;
            // 
            // mLbl_Spare2
            // 
            this.mLbl_Spare2.Location = new System.Drawing.Point(0, 0);
            this.mLbl_Spare2.Name = "mLbl_Spare2";
            this.mLbl_Spare2.Size = new System.Drawing.Size(100, 23);
            this.mLbl_Spare2.TabIndex = 2;
            // 
            // mCbx_Employee
            // 
            this.mCbx_Employee.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.mCbx_Employee.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mCbx_Employee.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
            this.mCbx_Employee.Image = null;
            this.mCbx_Employee.Location = new System.Drawing.Point(241, 177);
            this.mCbx_Employee.Name = "mCbx_Employee";
            this.mCbx_Employee.SecondColor = System.Drawing.Color.DarkGray;
            this.mCbx_Employee.Size = new System.Drawing.Size(213, 21);
            this.mCbx_Employee.Sorted = true;
            this.mCbx_Employee.TabIndex = 8;
            this.mCbx_Employee.Theme = WorkTracer.Windows.Forms.ControlThemes.Custom;
            this.mToolTip.SetToolTip(this.mCbx_Employee, "При переносе страницы на создателем станет то подразделение, на которое SNMP устройство будет перенесено.");
            this.mCbx_Employee.SelectionChangeCommitted += new System.EventHandler(this.mCbx_Employee_SelectionChangeCommitted);
            // 
            // mCmb_SnmpDeviceType
            // 
            this.mCmb_SnmpDeviceType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.mCmb_SnmpDeviceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mCmb_SnmpDeviceType.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
            this.mCmb_SnmpDeviceType.Image = null;
            this.mCmb_SnmpDeviceType.Items.AddRange(new object[] {
            "Тип 1",
            "Тип 2",
            "Тип 3",
            "Тип 4",
            "Тип 5"});
            this.mCmb_SnmpDeviceType.Location = new System.Drawing.Point(8, 177);
            this.mCmb_SnmpDeviceType.Name = "mCmb_SnmpDeviceType";
            this.mCmb_SnmpDeviceType.SecondColor = System.Drawing.Color.DarkGray;
            this.mCmb_SnmpDeviceType.Size = new System.Drawing.Size(224, 21);
            this.mCmb_SnmpDeviceType.TabIndex = 10;
            this.mCmb_SnmpDeviceType.Theme = WorkTracer.Windows.Forms.ControlThemes.Custom;
            this.mToolTip.SetToolTip(this.mCmb_SnmpDeviceType, "Выбирает тип SNMP устройства; после этого будет производиться поиск необходимых OID по заготовленному шаблону.");
            this.mCmb_SnmpDeviceType.SelectionChangeCommitted += new System.EventHandler(this.mCmb_SnmpDeviceType_SelectionChangeCommitted);
            // 
            // mBtn_ShowEmployee
            // 
            this.mBtn_ShowEmployee.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
            this.mBtn_ShowEmployee.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.mBtn_ShowEmployee.Location = new System.Drawing.Point(460, 177);
            this.mBtn_ShowEmployee.Name = "mBtn_ShowEmployee";
            this.mBtn_ShowEmployee.SecondColor = System.Drawing.Color.DarkGray;
            this.mBtn_ShowEmployee.Size = new System.Drawing.Size(25, 21);
            this.mBtn_ShowEmployee.TabIndex = 9;
            this.mToolTip.SetToolTip(this.mBtn_ShowEmployee, "Обновляет все параметры, опирась на существующую информацию об устройстве");
            this.mBtn_ShowEmployee.Click += new System.EventHandler(this.mBtn_ShowEmployee_Click);
            // 
            // mPbx_Employee
            // 
            this.mPbx_Employee.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mPbx_Employee.Location = new System.Drawing.Point(3, 16);
            this.mPbx_Employee.Name = "mPbx_Employee";
            this.mPbx_Employee.Size = new System.Drawing.Size(238, 147);
            this.mPbx_Employee.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.mPbx_Employee.TabIndex = 0;
            this.mPbx_Employee.TabStop = false;
            this.mToolTip.SetToolTip(this.mPbx_Employee, "Двойное нажатие на фотографии также откроет окно с информацией об Ответственном лице.");
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.mTbpg_Primary);
            this.tabControl.Controls.Add(this.mTbpg_Info);
            this.tabControl.Controls.Add(this.mTbpg_Link);
            this.tabControl.Controls.Add(this.mTbpg_Debug);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.EnableShowTabText = true;
            this.tabControl.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
            this.tabControl.ItemSize = new System.Drawing.Size(30, 22);
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SecondColor = System.Drawing.Color.DarkGray;
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(833, 608);
            this.tabControl.TabIndex = 5;
            this.tabControl.Theme = WorkTracer.Windows.Forms.ControlThemes.Custom;
            // 
            // mTbpg_Primary
            // 
            this.mTbpg_Primary.AutoScroll = true;
            this.mTbpg_Primary.AutoScrollMinSize = new System.Drawing.Size(570, 354);
            this.mTbpg_Primary.Controls.Add(this.mGbx_Parameters);
            this.mTbpg_Primary.Controls.Add(this.mCbx_Employee);
            this.mTbpg_Primary.Controls.Add(this.mBtn_ShowEmployee);
            this.mTbpg_Primary.Controls.Add(this.mGbx_Employee);
            this.mTbpg_Primary.Controls.Add(this.mCmb_SnmpDeviceType);
            this.mTbpg_Primary.Controls.Add(this.mGbx_SnmpDeviceType);
            this.mTbpg_Primary.Controls.Add(this.mPanel_ToolBar);
            this.mTbpg_Primary.Image = null;
            this.mTbpg_Primary.Location = new System.Drawing.Point(4, 26);
            this.mTbpg_Primary.Name = "mTbpg_Primary";
            this.mTbpg_Primary.Size = new System.Drawing.Size(825, 578);
            this.mTbpg_Primary.TabIndex = 0;
            this.mTbpg_Primary.Text = "Основное";
            this.mTbpg_Primary.UseVisualStyleBackColor = true;
            // 
            // mGbx_Parameters
            // 
            this.mGbx_Parameters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.mGbx_Parameters.Controls.Add(this.mTbx_Description);
            this.mGbx_Parameters.Controls.Add(this.mProgressBar);
            this.mGbx_Parameters.Controls.Add(this.mTbx_DisplayName);
            this.mGbx_Parameters.Controls.Add(this.mBtn_OK);
            this.mGbx_Parameters.Controls.Add(this.mLbl_Name);
            this.mGbx_Parameters.Controls.Add(this.mInfoList);
            this.mGbx_Parameters.Controls.Add(this.mTbx_Community);
            this.mGbx_Parameters.Controls.Add(this.mTbx_IP);
            this.mGbx_Parameters.Controls.Add(this.mLbl_Community);
            this.mGbx_Parameters.Controls.Add(this.mLbl_Description);
            this.mGbx_Parameters.Controls.Add(this.mLbl_IPAddress);
            this.mGbx_Parameters.Location = new System.Drawing.Point(8, 208);
            this.mGbx_Parameters.Name = "mGbx_Parameters";
            this.mGbx_Parameters.Size = new System.Drawing.Size(477, 362);
            this.mGbx_Parameters.TabIndex = 11;
            this.mGbx_Parameters.TabStop = false;
            // 
            // mTbx_Description
            // 
            this.mTbx_Description.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mTbx_Description.Location = new System.Drawing.Point(111, 90);
            this.mTbx_Description.MaxLength = 1024;
            this.mTbx_Description.Multiline = true;
            this.mTbx_Description.Name = "mTbx_Description";
            this.mTbx_Description.Size = new System.Drawing.Size(353, 68);
            this.mTbx_Description.TabIndex = 3;
            this.mTbx_Description.Leave += new System.EventHandler(this.mTbx_Leave);
            // 
            // mProgressBar
            // 
            this.mProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mProgressBar.Location = new System.Drawing.Point(233, 330);
            this.mProgressBar.MarqueeAnimationSpeed = 90;
            this.mProgressBar.Name = "mProgressBar";
            this.mProgressBar.Size = new System.Drawing.Size(131, 16);
            this.mProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.mProgressBar.TabIndex = 13;
            this.mProgressBar.Value = 30;
            this.mProgressBar.Visible = false;
            // 
            // mTbx_DisplayName
            // 
            this.mTbx_DisplayName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mTbx_DisplayName.Location = new System.Drawing.Point(111, 12);
            this.mTbx_DisplayName.MaxLength = 64;
            this.mTbx_DisplayName.Name = "mTbx_DisplayName";
            this.mTbx_DisplayName.Size = new System.Drawing.Size(353, 20);
            this.mTbx_DisplayName.TabIndex = 1;
            this.mTbx_DisplayName.Tag = "";
            this.mTbx_DisplayName.Leave += new System.EventHandler(this.mTbx_Leave);
            // 
            // mBtn_OK
            // 
            this.mBtn_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mBtn_OK.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
            this.mBtn_OK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.mBtn_OK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.mBtn_OK.Location = new System.Drawing.Point(369, 327);
            this.mBtn_OK.Name = "mBtn_OK";
            this.mBtn_OK.SecondColor = System.Drawing.Color.DarkGray;
            this.mBtn_OK.Size = new System.Drawing.Size(95, 22);
            this.mBtn_OK.TabIndex = 12;
            this.mBtn_OK.Text = "Обновить";
            this.mBtn_OK.Click += new System.EventHandler(this.mBtn_OK_Click);
            // 
            // mLbl_Name
            // 
            this.mLbl_Name.Location = new System.Drawing.Point(8, 14);
            this.mLbl_Name.Name = "mLbl_Name";
            this.mLbl_Name.Size = new System.Drawing.Size(100, 15);
            this.mLbl_Name.TabIndex = 0;
            this.mLbl_Name.Text = "Имя:";
            this.mLbl_Name.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // mInfoList
            // 
            this.mInfoList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mInfoList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.mInfoList.ColumnFont = new System.Drawing.Font("Tahoma", 10F);
            this.mInfoList.ColumnHeight = 24;
            this.mInfoList.ColumnTextColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.mInfoList.CommentHeight = 26;
            this.mInfoList.Editable = false;
            this.mInfoList.EnableCollumnClick = true;
            this.mInfoList.EnableFullRowSelect = true;
            this.mInfoList.EnableMultiSelect = true;
            this.mInfoList.FirstColor = System.Drawing.Color.DarkGray;
            this.mInfoList.HotColor = System.Drawing.Color.FromArgb(100, 200, 208, 225);
            this.mInfoList.Image = null;
            this.mInfoList.ItemHeight = 21;
            this.mInfoList.ItemTextColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.mInfoList.Location = new System.Drawing.Point(9, 164);
            this.mInfoList.Name = "mInfoList";
            this.mInfoList.SecondColor = System.Drawing.Color.DarkGray;
            this.mInfoList.SelectedColor = System.Drawing.Color.FromArgb(200, 208, 225);
            this.mInfoList.Size = new System.Drawing.Size(459, 188);
            this.mInfoList.TabIndex = 0;
            this.mInfoList.Theme = WorkTracer.Windows.Forms.ControlThemes.Custom;
            this.mInfoList.ItemRightClick += new WorkTracer.Windows.Forms.ListView.ItemRightClickHandler(this.mInfoList_ItemRightClick);
            // 
            // mTbx_Community
            // 
            this.mTbx_Community.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mTbx_Community.Location = new System.Drawing.Point(111, 64);
            this.mTbx_Community.MaxLength = 256;
            this.mTbx_Community.Name = "mTbx_Community";
            this.mTbx_Community.PasswordChar = '*';
            this.mTbx_Community.Size = new System.Drawing.Size(353, 20);
            this.mTbx_Community.TabIndex = 2;
            this.mTbx_Community.Leave += new System.EventHandler(this.mTbx_Leave);
            // 
            // mTbx_IP
            // 
            this.mTbx_IP.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mTbx_IP.Location = new System.Drawing.Point(111, 38);
            this.mTbx_IP.MaxLength = 256;
            this.mTbx_IP.Name = "mTbx_IP";
            this.mTbx_IP.Size = new System.Drawing.Size(353, 20);
            this.mTbx_IP.TabIndex = 2;
            this.mTbx_IP.Leave += new System.EventHandler(this.mTbx_Leave);
            // 
            // mLbl_Community
            // 
            this.mLbl_Community.Location = new System.Drawing.Point(8, 63);
            this.mLbl_Community.Name = "mLbl_Community";
            this.mLbl_Community.Size = new System.Drawing.Size(100, 17);
            this.mLbl_Community.TabIndex = 0;
            this.mLbl_Community.Text = "Community:";
            this.mLbl_Community.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // mLbl_Description
            // 
            this.mLbl_Description.BackColor = System.Drawing.Color.Transparent;
            this.mLbl_Description.Location = new System.Drawing.Point(12, 92);
            this.mLbl_Description.Name = "mLbl_Description";
            this.mLbl_Description.Size = new System.Drawing.Size(96, 15);
            this.mLbl_Description.TabIndex = 0;
            this.mLbl_Description.Text = "Описание:";
            this.mLbl_Description.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // mLbl_IPAddress
            // 
            this.mLbl_IPAddress.Location = new System.Drawing.Point(8, 38);
            this.mLbl_IPAddress.Name = "mLbl_IPAddress";
            this.mLbl_IPAddress.Size = new System.Drawing.Size(100, 17);
            this.mLbl_IPAddress.TabIndex = 0;
            this.mLbl_IPAddress.Text = "IP адрес:";
            this.mLbl_IPAddress.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // mGbx_Employee
            // 
            this.mGbx_Employee.Controls.Add(this.mPbx_Employee);
            this.mGbx_Employee.Location = new System.Drawing.Point(241, 8);
            this.mGbx_Employee.Name = "mGbx_Employee";
            this.mGbx_Employee.Size = new System.Drawing.Size(244, 166);
            this.mGbx_Employee.TabIndex = 2;
            this.mGbx_Employee.TabStop = false;
            this.mGbx_Employee.Text = "Ответственное лицо";
            // 
            // mGbx_SnmpDeviceType
            // 
            this.mGbx_SnmpDeviceType.Controls.Add(this.mPbx_SnmpDeviceImage);
            this.mGbx_SnmpDeviceType.Location = new System.Drawing.Point(8, 8);
            this.mGbx_SnmpDeviceType.Name = "mGbx_SnmpDeviceType";
            this.mGbx_SnmpDeviceType.Size = new System.Drawing.Size(227, 166);
            this.mGbx_SnmpDeviceType.TabIndex = 4;
            this.mGbx_SnmpDeviceType.TabStop = false;
            this.mGbx_SnmpDeviceType.Text = "Тип устройства";
            // 
            // mPbx_SnmpDeviceImage
            // 
            this.mPbx_SnmpDeviceImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mPbx_SnmpDeviceImage.Location = new System.Drawing.Point(3, 16);
            this.mPbx_SnmpDeviceImage.Name = "mPbx_SnmpDeviceImage";
            this.mPbx_SnmpDeviceImage.Size = new System.Drawing.Size(221, 147);
            this.mPbx_SnmpDeviceImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.mPbx_SnmpDeviceImage.TabIndex = 1;
            this.mPbx_SnmpDeviceImage.TabStop = false;
            // 
            // mPanel_ToolBar
            // 
            this.mPanel_ToolBar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mPanel_ToolBar.Controls.Add(this.mTlaBar);
            this.mPanel_ToolBar.Location = new System.Drawing.Point(491, 8);
            this.mPanel_ToolBar.Name = "mPanel_ToolBar";
            this.mPanel_ToolBar.Size = new System.Drawing.Size(326, 562);
            this.mPanel_ToolBar.TabIndex = 11;
            this.mPanel_ToolBar.TabStop = false;
            this.mPanel_ToolBar.Text = "Действия";
            // 
            // mTlaBar
            // 
            this.mTlaBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.mTlaBar.AutoSize = false;
            this.mTlaBar.ButtonSize = new System.Drawing.Size(50, 40);
            this.mTlaBar.Divider = false;
            this.mTlaBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mTlaBar.DropDownArrows = true;
            this.mTlaBar.EnableBorderLine = true;
            this.mTlaBar.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
            this.mTlaBar.ImageList = this.mTlaBar_WinFormsImage;
            this.mTlaBar.Location = new System.Drawing.Point(3, 16);
            this.mTlaBar.Name = "mTlaBar";
            this.mTlaBar.RightImage = null;
            this.mTlaBar.SecondColor = System.Drawing.Color.DarkGray;
            this.mTlaBar.ShowToolTips = true;
            this.mTlaBar.Size = new System.Drawing.Size(320, 543);
            this.mTlaBar.TabIndex = 0;
            this.mTlaBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
            this.mTlaBar.Theme = WorkTracer.Windows.Forms.ControlThemes.Custom;
            this.mTlaBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.mTlaBar_ButtonClick);
            // 
            // mTbpg_Info
            // 
            this.mTbpg_Info.Controls.Add(this.mBtn_AddToCalc);
            this.mTbpg_Info.Controls.Add(this.mInterfaceList);
            this.mTbpg_Info.Image = null;
            this.mTbpg_Info.Location = new System.Drawing.Point(4, 26);
            this.mTbpg_Info.Name = "mTbpg_Info";
            this.mTbpg_Info.Size = new System.Drawing.Size(825, 578);
            this.mTbpg_Info.TabIndex = 2;
            this.mTbpg_Info.Text = "Интерфейсы";
            this.mTbpg_Info.UseVisualStyleBackColor = true;
            // 
            // mInterfaceList
            // 
            this.mInterfaceList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.mInterfaceList.ColumnFont = new System.Drawing.Font("Tahoma", 10F);
            this.mInterfaceList.ColumnHeight = 24;
            this.mInterfaceList.ColumnTextColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.mInterfaceList.CommentHeight = 26;
            this.mInterfaceList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mInterfaceList.Editable = false;
            this.mInterfaceList.EnableCollumnClick = true;
            this.mInterfaceList.EnableFullRowSelect = true;
            this.mInterfaceList.EnableMultiSelect = true;
            this.mInterfaceList.FirstColor = System.Drawing.Color.DarkGray;
            this.mInterfaceList.HotColor = System.Drawing.Color.FromArgb(100, 200, 208, 225);
            this.mInterfaceList.Image = null;
            this.mInterfaceList.ItemHeight = 21;
            this.mInterfaceList.ItemTextColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.mInterfaceList.Location = new System.Drawing.Point(0, 0);
            this.mInterfaceList.Name = "mInterfaceList";
            this.mInterfaceList.SecondColor = System.Drawing.Color.DarkGray;
            this.mInterfaceList.SelectedColor = System.Drawing.Color.FromArgb(200, 208, 225);
            this.mInterfaceList.Size = new System.Drawing.Size(825, 578);
            this.mInterfaceList.TabIndex = 1;
            this.mInterfaceList.Theme = WorkTracer.Windows.Forms.ControlThemes.Custom;
            this.mInterfaceList.ItemRightClick += new WorkTracer.Windows.Forms.ListView.ItemRightClickHandler(this.mInterfaceList_ItemRightClick);
            // 
            // mTbpg_Link
            // 
            this.mTbpg_Link.Controls.Add(this.mBtn_Refresh);
            this.mTbpg_Link.Controls.Add(this.mLinkList);
            this.mTbpg_Link.Image = null;
            this.mTbpg_Link.Location = new System.Drawing.Point(4, 26);
            this.mTbpg_Link.Name = "mTbpg_Link";
            this.mTbpg_Link.Size = new System.Drawing.Size(825, 578);
            this.mTbpg_Link.TabIndex = 3;
            this.mTbpg_Link.Text = "Связи";
            this.mTbpg_Link.UseVisualStyleBackColor = true;
            // 
            // mLinkList
            // 
            this.mLinkList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.mLinkList.ColumnFont = new System.Drawing.Font("Tahoma", 10F);
            this.mLinkList.ColumnHeight = 24;
            this.mLinkList.ColumnTextColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.mLinkList.CommentHeight = 26;
            this.mLinkList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mLinkList.Editable = false;
            this.mLinkList.EnableCollumnClick = true;
            this.mLinkList.EnableFullRowSelect = true;
            this.mLinkList.EnableMultiSelect = true;
            this.mLinkList.FirstColor = System.Drawing.Color.DarkGray;
            this.mLinkList.HotColor = System.Drawing.Color.FromArgb(100, 200, 208, 225);
            this.mLinkList.Image = null;
            this.mLinkList.ItemHeight = 21;
            this.mLinkList.ItemTextColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.mLinkList.Location = new System.Drawing.Point(0, 0);
            this.mLinkList.Name = "mLinkList";
            this.mLinkList.SecondColor = System.Drawing.Color.DarkGray;
            this.mLinkList.SelectedColor = System.Drawing.Color.FromArgb(200, 208, 225);
            this.mLinkList.Size = new System.Drawing.Size(825, 578);
            this.mLinkList.TabIndex = 2;
            this.mLinkList.Theme = WorkTracer.Windows.Forms.ControlThemes.Custom;
            this.mLinkList.ItemRightClick += new WorkTracer.Windows.Forms.ListView.ItemRightClickHandler(this.mLinkList_ItemRightClick);
            // 
            // mTbpg_Debug
            // 
            this.mTbpg_Debug.Controls.Add(this.mTbx_XmlContent);
            this.mTbpg_Debug.Location = new System.Drawing.Point(4, 26);
            this.mTbpg_Debug.Name = "mTbpg_Debug";
            this.mTbpg_Debug.Size = new System.Drawing.Size(825, 578);
            this.mTbpg_Debug.TabIndex = 1;
            this.mTbpg_Debug.Text = "Debug";
            this.mTbpg_Debug.UseVisualStyleBackColor = true;
            // 
            // mTbx_XmlContent
            // 
            this.mTbx_XmlContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mTbx_XmlContent.Location = new System.Drawing.Point(0, 0);
            this.mTbx_XmlContent.Multiline = true;
            this.mTbx_XmlContent.Name = "mTbx_XmlContent";
            this.mTbx_XmlContent.Size = new System.Drawing.Size(825, 578);
            this.mTbx_XmlContent.TabIndex = 0;
            // 
            // mCmb_Spare
            // 
            this.mCmb_Spare.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.mCmb_Spare.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
            this.mCmb_Spare.Image = null;
            this.mCmb_Spare.Location = new System.Drawing.Point(0, 0);
            this.mCmb_Spare.Name = "mCmb_Spare";
            this.mCmb_Spare.SecondColor = System.Drawing.Color.DarkGray;
            this.mCmb_Spare.Size = new System.Drawing.Size(121, 21);
            this.mCmb_Spare.TabIndex = 1;
            this.mCmb_Spare.Theme = WorkTracer.Windows.Forms.ControlThemes.Custom;
            // 
            // mContextMenu
            // 
            this.mContextMenu.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
            this.mContextMenu.ItemHeight = 20;
            this.mContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mContextMenu_Copy,
            this.mContextMenu_SelectAll});
            this.mContextMenu.SecondColor = System.Drawing.Color.DarkGray;
            this.mContextMenu.Theme = WorkTracer.Windows.Forms.ControlThemes.Custom;
            this.mContextMenu.WidthMin = 0;
            // 
            // mContextMenu_Copy
            // 
            this.mContextMenu_Copy.ID = 0;
            this.mContextMenu_Copy.Image = null;
            this.mContextMenu_Copy.Index = 0;
            this.mContextMenu_Copy.OwnerDraw = true;
            this.mContextMenu_Copy.Text = "Копировать";
            this.mContextMenu_Copy.Value = null;
            this.mContextMenu_Copy.Visible = false;
            this.mContextMenu_Copy.Click += new System.EventHandler(this.mCnmi_CopyAll_Click);
            // 
            // mContextMenu_SelectAll
            // 
            this.mContextMenu_SelectAll.ID = 0;
            this.mContextMenu_SelectAll.Image = null;
            this.mContextMenu_SelectAll.Index = 1;
            this.mContextMenu_SelectAll.OwnerDraw = true;
            this.mContextMenu_SelectAll.Text = "Выделить все";
            this.mContextMenu_SelectAll.Value = null;
            // 
            // mPbx_Spare1
            // 
            this.mPbx_Spare1.Location = new System.Drawing.Point(0, 0);
            this.mPbx_Spare1.Name = "mPbx_Spare1";
            this.mPbx_Spare1.Size = new System.Drawing.Size(100, 50);
            this.mPbx_Spare1.TabIndex = 4;
            this.mPbx_Spare1.TabStop = false;
            // 
            // mPbx_Spare2
            // 
            this.mPbx_Spare2.Location = new System.Drawing.Point(0, 0);
            this.mPbx_Spare2.Name = "mPbx_Spare2";
            this.mPbx_Spare2.Size = new System.Drawing.Size(100, 50);
            this.mPbx_Spare2.TabIndex = 3;
            this.mPbx_Spare2.TabStop = false;
            // 
            // mCnm_Interface
            // 
            this.mCnm_Interface.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mCnmi_Copy});
            this.mCnm_Interface.Name = "mCnm_Interface";
            this.mCnm_Interface.Size = new System.Drawing.Size(111, 26);
            // 
            // mCnmi_Copy
            // 
            this.mCnmi_Copy.Image = ImageResources.PageWhiteCopy;
            this.mCnmi_Copy.Name = "mCnmi_Copy";
            this.mCnmi_Copy.Size = new System.Drawing.Size(110, 22);
            this.mCnmi_Copy.Text = "Копировать";
            this.mCnmi_Copy.Click += new System.EventHandler(this.mCnmi_Copy_Click);
            // 
            // mCnm_Link
            // 
            this.mCnm_Link.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mCnmi_Copy2});
            this.mCnm_Link.Name = "mCnm_Link";
            this.mCnm_Link.Size = new System.Drawing.Size(111, 26);
            // 
            // mCnmi_Copy2
            // 
            this.mCnmi_Copy2.Image = ImageResources.PageWhiteCopy;
            this.mCnmi_Copy2.Name = "mCnmi_Copy2";
            this.mCnmi_Copy2.Size = new System.Drawing.Size(110, 22);
            this.mCnmi_Copy2.Text = "Копировать";
            this.mCnmi_Copy2.Click += new System.EventHandler(this.mCnmi_Copy3_Click);
            // 
            // mBtn_AddToCalc
            // 
            this.mBtn_AddToCalc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mBtn_AddToCalc.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
            this.mBtn_AddToCalc.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.mBtn_AddToCalc.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.mBtn_AddToCalc.Location = new System.Drawing.Point(727, 553);
            this.mBtn_AddToCalc.Name = "mBtn_AddToCalc";
            this.mBtn_AddToCalc.SecondColor = System.Drawing.Color.DarkGray;
            this.mBtn_AddToCalc.Size = new System.Drawing.Size(95, 22);
            this.mBtn_AddToCalc.TabIndex = 13;
            this.mBtn_AddToCalc.Text = "Обновить";
            this.mBtn_AddToCalc.Click += new System.EventHandler(this.mBtn_AddToCalc_Click);
            // 
            // mBtn_Refresh
            // 
            this.mBtn_Refresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mBtn_Refresh.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
            this.mBtn_Refresh.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.mBtn_Refresh.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.mBtn_Refresh.Location = new System.Drawing.Point(727, 553);
            this.mBtn_Refresh.Name = "mBtn_Refresh";
            this.mBtn_Refresh.SecondColor = System.Drawing.Color.DarkGray;
            this.mBtn_Refresh.Size = new System.Drawing.Size(95, 22);
            this.mBtn_Refresh.TabIndex = 14;
            this.mBtn_Refresh.Text = "Обновить";
            this.mBtn_Refresh.Click += new System.EventHandler(this.mBtn_AddToCalc_Click);
            // 
            // SnmpDevicePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.mLbl_Spare1);
            this.Controls.Add(this.mLbl_Spare2);
            this.Controls.Add(this.mCmb_Spare);
            this.Controls.Add(this.mPbx_Spare1);
            this.Controls.Add(this.mPbx_Spare2);
            this.Name = "SnmpDevicePage";
            this.Size = new System.Drawing.Size(833, 608);
            ((System.ComponentModel.ISupportInitialize)(this.mPbx_Employee)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.mGbx_Parameters.ResumeLayout(false);
            this.mGbx_Parameters.PerformLayout();
            this.mGbx_Employee.ResumeLayout(false);
            this.mGbx_SnmpDeviceType.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mPbx_SnmpDeviceImage)).EndInit();
            this.mPanel_ToolBar.ResumeLayout(false);
            this.mTbpg_Debug.ResumeLayout(false);
            this.mTbpg_Debug.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mPbx_Spare1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mPbx_Spare2)).EndInit();
            this.mCnm_Interface.ResumeLayout(false);
            this.mCnm_Link.ResumeLayout(false);
            this.ResumeLayout(false);
            this.mTbpg_Primary.ResumeLayout(false);
            this.mTbpg_Info.ResumeLayout(false);
            this.mTbpg_Link.ResumeLayout(false);
        }
    }
}
