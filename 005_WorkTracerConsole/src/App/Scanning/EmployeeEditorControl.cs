/*
 * Shows one employee record in an editable form and writes edits straight back to it. The
 * EmployeeInfo setter loads the record into the fields under the updating flag, hands it to each
 * enabled, created plugin, and enables the editors only when the ID is positive. Leaving a field
 * or committing a combo choice runs updateValueEx, which copies changed values back, normalizes
 * the mail and ICQ lists and calls Save. Plugins listed by the kernel each get a menu item and,
 * when created, a tab; setPluginState adds or removes those tabs, and ViewState saves and replays
 * the tab state plus one enabled flag per plugin name.
 */
using CyraTia.DataBase;
using Torbetra.Windows.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using WorkTracer.Windows.Forms;
using WorkTracerConsole;
using WorkTracer.Windows;
using WorkTracerConsole.I18N;

namespace App.Scanning
{
    /// <summary>
    /// Editor surface for a single Employee, with a fixed info tab followed by one tab per enabled
    /// plugin control.
    /// </summary>
    internal class EmployeeEditorControl : WorkTracer.Windows.Forms.UserControl, IViewStateSerialize
    {
        /// <summary>
        /// The record being edited; field edits are written into this object and saved through its
        /// Save method.
        /// </summary>
        private Employee employee;
        private TreeNode node;
        private WorkTracer.Windows.Forms.MenuItem menuItemPlugins;
        /// <summary>
        /// Shared placeholder shown when the employee has no picture; it is compared by reference
        /// and is not disposed when the picture changes.
        /// </summary>
        private Image image_employeeplugin;

        private System.Windows.Forms.Label labelFirstName;
        private System.Windows.Forms.Label labelLastName;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.Label labelCompany;
        private System.Windows.Forms.Label labelDepartment;
        private System.Windows.Forms.Label labelOffice;
        private System.Windows.Forms.PictureBox pictureBox1;
        public WorkTracer.Windows.Forms.TabControl tabControl;
        private WorkTracer.Windows.Forms.TabPageEx tabPageEmployeeInfo;
        private System.Windows.Forms.Label labelMail;
        private System.Windows.Forms.Label labelIcq;
        private System.Windows.Forms.Label labelGender;
        private System.Windows.Forms.Label labelPost;
        private System.Windows.Forms.Label labelState;
        private System.Windows.Forms.TextBox textBoxFirstName;
        private System.Windows.Forms.TextBox textBoxLastName;
        private System.Windows.Forms.TextBox textBoxCompany;
        private System.Windows.Forms.TextBox textBoxDepartment;
        private System.Windows.Forms.TextBox textBoxOffice;
        private System.Windows.Forms.TextBox textBoxMail;
        private System.Windows.Forms.TextBox textBoxICQ;
        private WorkTracer.Windows.Forms.ComboBox comboBoxGender;
        private WorkTracer.Windows.Forms.ComboBox comboBoxPost;
        private WorkTracer.Windows.Forms.ComboBox comboBoxState;
        private System.Windows.Forms.GroupBox groupBoxBaseInfo;
        private WorkTracer.Windows.Forms.Button button_picture;
        private System.Windows.Forms.GroupBox groupBoxWorkInfo;
        private System.Windows.Forms.GroupBox groupBoxContact;
        private System.Windows.Forms.TextBox textBoxDescription;
        private System.Windows.Forms.Label labelLogon;
        private System.Windows.Forms.TextBox textBoxLogonName;
        private System.Windows.Forms.GroupBox groupBoxPicture;
        private System.Windows.Forms.GroupBox groupBoxSeparator;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Set while the setter fills the fields, so updateValueEx ignores events raised during
        /// loading and does not write a half-filled form back into the record.
        /// </summary>
        private bool updating = false;

        [ReadOnly(true), Browsable(false)]
        public Employee EmployeeAsyncMode
        {
            get
            {
                return employee;
            }
            set
            {
                if (this.InvokeRequired)
                {
                    VoidDelegate del = delegate
                    {
                        this.EmployeeInfo = value;
                    };
                    this.Invoke(del);
                }
                else
                {
                    this.EmployeeInfo = value;
                }
            }
        }

        [ReadOnly(true), Browsable(false)]
        public Employee EmployeeInfo
        {
            get
            {
                return employee;
            }
            set
            {
                // In the designer there is no runtime data, so loading is skipped entirely.
                if (this.DesignMode)
                {
                    return;
                }
                employee = value;
                try
                {
                    // Raised before any field is touched and cleared in finally, so even an early
                    // return or an exception leaves change tracking active again.
                    updating = true;
                    // Plugins are updated before the null check below, so they receive null too
                    // when the form is cleared.
                    if (m_plugins_ins != null)
                    {
                        for (int i = 0; i < m_plugins_ins.Length; i++)
                        {
                            if (m_plugins_ins_enabled[i])
                            {
                                if (m_plugins_ins[i] != null)
                                {
                                    m_plugins_ins[i].EmployeeInfo = employee;
                                }
                            }
                        }
                    }
                    if (employee == null)
                    {
                        return;
                    }
                    // Every editing control, including the picture button; records with ID 0 or
                    // below are shown read-only.
                    Control[] ct = new Control[]
                        {
                            button_picture,textBoxLogonName,textBoxFirstName,textBoxLastName,textBoxDescription,textBoxCompany
                            ,textBoxDepartment,textBoxOffice,comboBoxPost,textBoxMail,textBoxICQ,comboBoxGender,comboBoxState
                        };
                    if (employee.ID <= 0)
                    {
                        for (int i = 0; i < ct.Length; i++)
                        {
                            ct[i].Enabled = false;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < ct.Length; i++)
                        {
                            ct[i].Enabled = true;
                        }
                    }
                    // The old picture is disposed unless it is the shared placeholder, because
                    // disposing the placeholder would break it for every later employee without a
                    // picture.
                    if (pictureBox1.Image != null)
                    {
                        if (pictureBox1.Image != (Image)image_employeeplugin)
                        {
                            pictureBox1.Image.Dispose();
                            pictureBox1.Image = null;
                        }
                    }
                    pictureBox1.Image = employee.Image;
                    // The button's caption tracks whether a real picture exists: Upload when only
                    // the placeholder shows, Download when a picture is loaded, matching the two
                    // branches of button_picture_Click.
                    if (pictureBox1.Image == null)
                    {
                        button_picture.Text = KiwiI18NManager.GetString(I18NKeyKiwi.UpLoad);
                        pictureBox1.Image = image_employeeplugin;
                    }
                    else
                    {
                        button_picture.Text = KiwiI18NManager.GetString(I18NKeyKiwi.DownLoad);
                    }
                    textBoxLogonName.Text = employee.DisplayName;
                    textBoxFirstName.Text = employee.FirstName;
                    textBoxLastName.Text = employee.LastName;
                    textBoxDescription.Text = employee.Description;
                    textBoxCompany.Text = employee.Company;
                    textBoxDepartment.Text = employee.Department;
                    textBoxOffice.Text = employee.Office;
                    comboBoxPost.Text = employee.Post;
                    textBoxMail.Text = employee.Mail;
                    // ICQ numbers are joined with "; ", the same format updateValueEx builds for
                    // comparison, so an unedited field is not seen as changed. Example: numbers
                    // 111 and 222 give "111; 222".
                    textBoxICQ.Text = null;
                    if (employee.ICQ != null)
                    {
                        for (int i = 0; i < employee.ICQ.Length; i++)
                        {
                            if (textBoxICQ.Text == null || textBoxICQ.Text.Length == 0)
                            {
                                textBoxICQ.Text = employee.ICQ[i].ToString();
                            }
                            else
                            {
                                textBoxICQ.Text += "; " + employee.ICQ[i].ToString();
                            }
                        }
                    }
                    // The gender and state combos are indexed by enum value, so the item order set
                    // in the constructor must match the enum order; an enum value past the item
                    // count makes the ComboBox throw.
                    comboBoxGender.SelectedIndex = (int)(employee.Gender);
                    comboBoxState.SelectedIndex = (int)(employee.EmployeeState);
                    // Refresh only applies once the window handle exists; before that the control
                    // paints normally when first shown.
                    if (this.Created)
                    {
                        this.Refresh();
                    }
                }
                finally
                {
                    updating = false;
                }
            }
        }

        public TreeNode TreeViewNode
        {
            get
            {
                return node;
            }
            set
            {
                node = value;
            }
        }

        /// <summary>
        /// Built by initializePlugins; it stays null when the kernel reports no plugins.
        /// </summary>
        public System.Windows.Forms.MenuItem MenuItemPlugins
        {
            get
            {
                return menuItemPlugins;
            }
        }

        /// <summary>
        /// The designer sets texts to raw keys, so each label, group and tab is re-texted here with
        /// the localized string for the same key.
        /// </summary>
        public EmployeeEditorControl()
        {
            InitializeComponent();

            groupBoxBaseInfo.Text = KiwiI18NManager.GetString(I18NKeyKiwi.BaseInfo);
            labelLogon.Text = KiwiI18NManager.GetString(I18NKeyKiwi.Logon);
            labelFirstName.Text = KiwiI18NManager.GetString(I18NKeyKiwi.FirstName);
            labelLastName.Text = KiwiI18NManager.GetString(I18NKeyKiwi.LastName);
            labelDescription.Text = KiwiI18NManager.GetString(I18NKeyKiwi.Depiction);
            labelGender.Text = KiwiI18NManager.GetString(I18NKeyKiwi.Gender);
            button_picture.Text = KiwiI18NManager.GetString(I18NKeyKiwi.UpLoad);
            groupBoxWorkInfo.Text = KiwiI18NManager.GetString(I18NKeyKiwi.WorkInfo);
            labelCompany.Text = KiwiI18NManager.GetString(I18NKeyKiwi.Company);
            labelDepartment.Text = KiwiI18NManager.GetString(I18NKeyKiwi.Dept);
            labelOffice.Text = KiwiI18NManager.GetString(I18NKeyKiwi.Office);
            tabPageEmployeeInfo.Text = KiwiI18NManager.GetString(I18NKeyKiwi.UserInfo);
            labelPost.Text = KiwiI18NManager.GetString(I18NKeyKiwi.Post);
            labelMail.Text = KiwiI18NManager.GetString(I18NKeyKiwi.Email);
            labelIcq.Text = KiwiI18NManager.GetString(I18NKeyKiwi.Qq);
            labelState.Text = KiwiI18NManager.GetString(I18NKeyKiwi.Status);
            // Combo items are replaced with localized texts in the same order as the designer
            // items, keeping SelectedIndex aligned with the enum values.
            comboBoxPost.Items.Clear();
            comboBoxPost.Items.AddRange(
                new object[] { 
				KiwiI18NManager.GetString(I18NKeyKiwi.Employee),
				KiwiI18NManager.GetString(I18NKeyKiwi.Administrator),
				KiwiI18NManager.GetString(I18NKeyKiwi.OfficeManager),
				KiwiI18NManager.GetString(I18NKeyKiwi.BranchManager)
				}
                );
            comboBoxState.Items.Clear();
            comboBoxState.Items.AddRange(new object[] {
				KiwiI18NManager.GetString(I18NKeyKiwi.Free),
				KiwiI18NManager.GetString(I18NKeyKiwi.Working),
				KiwiI18NManager.GetString(I18NKeyKiwi.Outsourcing),
				KiwiI18NManager.GetString(I18NKeyKiwi.Leave),
				KiwiI18NManager.GetString(I18NKeyKiwi.Absenteeism)
			});
            comboBoxGender.Items.Clear();
            comboBoxGender.Items.AddRange(new object[] {
				KiwiI18NManager.GetString(I18NKeyKiwi.NotSet),
				KiwiI18NManager.GetString(I18NKeyKiwi.Boy),
				KiwiI18NManager.GetString(I18NKeyKiwi.Girl)
			});
            this.tabPageEmployeeInfo.Image = KiwiI18NManager.GetImage(IconeTypeKiwi.plugin);
            // The placeholder is fetched before initializePlugins, so it exists before any record
            // can be loaded.
            image_employeeplugin = (Image)KiwiI18NManager.GetImage(IconeTypeKiwi.employeeplugin);
            // Plugins are created here with no employee yet, so each starts with a null record
            // until EmployeeInfo is assigned.
            initializePlugins();
            this.Dock = DockStyle.Fill;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout: the info tab holds the base, work and contact groups plus the
        /// picture box and button. Text fields report edits on Leave and the list combos on
        /// SelectionChangeCommitted, all through EmployeeInfoControl_TextChanged, so changes are
        /// saved when focus leaves a field rather than per keystroke.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxBaseInfo = new System.Windows.Forms.GroupBox();
            this.textBoxFirstName = new System.Windows.Forms.TextBox();
            this.labelFirstName = new System.Windows.Forms.Label();
            this.labelLastName = new System.Windows.Forms.Label();
            this.textBoxLastName = new System.Windows.Forms.TextBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.labelLogon = new System.Windows.Forms.Label();
            this.textBoxLogonName = new System.Windows.Forms.TextBox();
            this.labelGender = new System.Windows.Forms.Label();
            this.comboBoxGender = new WorkTracer.Windows.Forms.ComboBox();
            this.button_picture = new WorkTracer.Windows.Forms.Button();
            this.labelCompany = new System.Windows.Forms.Label();
            this.textBoxCompany = new System.Windows.Forms.TextBox();
            this.labelDepartment = new System.Windows.Forms.Label();
            this.textBoxDepartment = new System.Windows.Forms.TextBox();
            this.labelOffice = new System.Windows.Forms.Label();
            this.textBoxOffice = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.tabControl = new WorkTracer.Windows.Forms.TabControl();
            this.tabPageEmployeeInfo = new WorkTracer.Windows.Forms.TabPageEx();
            this.groupBoxWorkInfo = new System.Windows.Forms.GroupBox();
            this.labelState = new System.Windows.Forms.Label();
            this.comboBoxState = new WorkTracer.Windows.Forms.ComboBox();
            this.labelPost = new System.Windows.Forms.Label();
            this.comboBoxPost = new WorkTracer.Windows.Forms.ComboBox();
            this.groupBoxSeparator = new System.Windows.Forms.GroupBox();
            this.groupBoxContact = new System.Windows.Forms.GroupBox();
            this.textBoxMail = new System.Windows.Forms.TextBox();
            this.labelMail = new System.Windows.Forms.Label();
            this.textBoxICQ = new System.Windows.Forms.TextBox();
            this.labelIcq = new System.Windows.Forms.Label();
            this.groupBoxPicture = new System.Windows.Forms.GroupBox();
            this.groupBoxBaseInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabPageEmployeeInfo.SuspendLayout();
            this.groupBoxWorkInfo.SuspendLayout();
            this.groupBoxContact.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxBaseInfo
            // 
            this.groupBoxBaseInfo.Controls.Add(this.textBoxFirstName);
            this.groupBoxBaseInfo.Controls.Add(this.labelFirstName);
            this.groupBoxBaseInfo.Controls.Add(this.labelLastName);
            this.groupBoxBaseInfo.Controls.Add(this.textBoxLastName);
            this.groupBoxBaseInfo.Controls.Add(this.labelDescription);
            this.groupBoxBaseInfo.Controls.Add(this.textBoxDescription);
            this.groupBoxBaseInfo.Controls.Add(this.labelLogon);
            this.groupBoxBaseInfo.Controls.Add(this.textBoxLogonName);
            this.groupBoxBaseInfo.Controls.Add(this.labelGender);
            this.groupBoxBaseInfo.Controls.Add(this.comboBoxGender);
            this.groupBoxBaseInfo.Location = new System.Drawing.Point(8, 8);
            this.groupBoxBaseInfo.Name = "groupBoxBaseInfo";
            this.groupBoxBaseInfo.Size = new System.Drawing.Size(332, 216);
            this.groupBoxBaseInfo.TabIndex = 0;
            this.groupBoxBaseInfo.TabStop = false;
            this.groupBoxBaseInfo.Text = I18NKeyKiwi.BaseInfo;
            // 
            // textBoxFirstName
            // 
            this.textBoxFirstName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxFirstName.Location = new System.Drawing.Point(104, 48);
            this.textBoxFirstName.Name = "textBoxFirstName";
            this.textBoxFirstName.Size = new System.Drawing.Size(216, 20);
            this.textBoxFirstName.TabIndex = 2;
            this.textBoxFirstName.Leave += new System.EventHandler(this.EmployeeInfoControl_TextChanged);
            // 
            // labelFirstName
            // 
            this.labelFirstName.Location = new System.Drawing.Point(4, 48);
            this.labelFirstName.Name = "labelFirstName";
            this.labelFirstName.Size = new System.Drawing.Size(100, 20);
            this.labelFirstName.TabIndex = 0;
            this.labelFirstName.Text = I18NKeyKiwi.FirstName;
            this.labelFirstName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelLastName
            // 
            this.labelLastName.Location = new System.Drawing.Point(4, 72);
            this.labelLastName.Name = "labelLastName";
            this.labelLastName.Size = new System.Drawing.Size(100, 20);
            this.labelLastName.TabIndex = 0;
            this.labelLastName.Text = I18NKeyKiwi.LastName;
            this.labelLastName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxLastName
            // 
            this.textBoxLastName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLastName.Location = new System.Drawing.Point(104, 72);
            this.textBoxLastName.Name = "textBoxLastName";
            this.textBoxLastName.Size = new System.Drawing.Size(216, 20);
            this.textBoxLastName.TabIndex = 3;
            this.textBoxLastName.Leave += new System.EventHandler(this.EmployeeInfoControl_TextChanged);
            // 
            // labelDescription
            // 
            this.labelDescription.Location = new System.Drawing.Point(4, 124);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(100, 20);
            this.labelDescription.TabIndex = 0;
            this.labelDescription.Text = I18NKeyKiwi.Depiction;
            this.labelDescription.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxDescription
            // 
            this.textBoxDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDescription.Location = new System.Drawing.Point(104, 124);
            this.textBoxDescription.Multiline = true;
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.Size = new System.Drawing.Size(216, 80);
            this.textBoxDescription.TabIndex = 5;
            this.textBoxDescription.Leave += new System.EventHandler(this.EmployeeInfoControl_TextChanged);
            // 
            // labelLogon
            // 
            this.labelLogon.Location = new System.Drawing.Point(4, 24);
            this.labelLogon.Name = "labelLogon";
            this.labelLogon.Size = new System.Drawing.Size(100, 20);
            this.labelLogon.TabIndex = 0;
            this.labelLogon.Text = I18NKeyKiwi.Logon;
            this.labelLogon.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxLogonName
            // 
            this.textBoxLogonName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLogonName.Location = new System.Drawing.Point(104, 24);
            this.textBoxLogonName.Name = "textBoxLogonName";
            this.textBoxLogonName.Size = new System.Drawing.Size(216, 20);
            this.textBoxLogonName.TabIndex = 1;
            this.textBoxLogonName.Leave += new System.EventHandler(this.EmployeeInfoControl_TextChanged);
            // 
            // labelGender
            // 
            this.labelGender.Location = new System.Drawing.Point(4, 96);
            this.labelGender.Name = "labelGender";
            this.labelGender.Size = new System.Drawing.Size(100, 21);
            this.labelGender.TabIndex = 0;
            this.labelGender.Text = I18NKeyKiwi.Gender;
            this.labelGender.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxGender
            // 
            this.comboBoxGender.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxGender.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxGender.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxGender.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.comboBoxGender.Image = null;
            this.comboBoxGender.Items.AddRange(new object[] {
            I18NKeyKiwi.NotSet,
            I18NKeyKiwi.Boy,
            I18NKeyKiwi.Girl});
            this.comboBoxGender.Location = new System.Drawing.Point(104, 96);
            this.comboBoxGender.Name = "comboBoxGender";
            this.comboBoxGender.SecondColor = System.Drawing.Color.DarkGray;
            this.comboBoxGender.Size = new System.Drawing.Size(216, 21);
            this.comboBoxGender.TabIndex = 4;
            this.comboBoxGender.Theme = WorkTracer.Windows.Forms.ControlThemes.Custom;
            this.comboBoxGender.SelectionChangeCommitted += new System.EventHandler(this.EmployeeInfoControl_TextChanged);
            // 
            // button_picture
            // 
            this.button_picture.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.button_picture.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.button_picture.Location = new System.Drawing.Point(348, 199);
            this.button_picture.Name = "button_picture";
            this.button_picture.SecondColor = System.Drawing.Color.DarkGray;
            this.button_picture.Size = new System.Drawing.Size(199, 24);
            this.button_picture.TabIndex = 11;
            this.button_picture.Text = I18NKeyKiwi.UpLoad;
            this.button_picture.Click += new System.EventHandler(this.button_picture_Click);
            // 
            // labelCompany
            // 
            this.labelCompany.Location = new System.Drawing.Point(4, 24);
            this.labelCompany.Name = "labelCompany";
            this.labelCompany.Size = new System.Drawing.Size(100, 20);
            this.labelCompany.TabIndex = 0;
            this.labelCompany.Text = I18NKeyKiwi.Company;
            this.labelCompany.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxCompany
            // 
            this.textBoxCompany.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCompany.Location = new System.Drawing.Point(104, 24);
            this.textBoxCompany.Name = "textBoxCompany";
            this.textBoxCompany.Size = new System.Drawing.Size(216, 20);
            this.textBoxCompany.TabIndex = 6;
            this.textBoxCompany.Leave += new System.EventHandler(this.EmployeeInfoControl_TextChanged);
            // 
            // labelDepartment
            // 
            this.labelDepartment.Location = new System.Drawing.Point(4, 48);
            this.labelDepartment.Name = "labelDepartment";
            this.labelDepartment.Size = new System.Drawing.Size(100, 20);
            this.labelDepartment.TabIndex = 0;
            this.labelDepartment.Text = I18NKeyKiwi.Dept;
            this.labelDepartment.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxDepartment
            // 
            this.textBoxDepartment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDepartment.Location = new System.Drawing.Point(104, 48);
            this.textBoxDepartment.Name = "textBoxDepartment";
            this.textBoxDepartment.Size = new System.Drawing.Size(216, 20);
            this.textBoxDepartment.TabIndex = 7;
            // 
            // labelOffice
            // 
            this.labelOffice.Location = new System.Drawing.Point(4, 72);
            this.labelOffice.Name = "labelOffice";
            this.labelOffice.Size = new System.Drawing.Size(100, 20);
            this.labelOffice.TabIndex = 0;
            this.labelOffice.Text = I18NKeyKiwi.Office;
            this.labelOffice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxOffice
            // 
            this.textBoxOffice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxOffice.Location = new System.Drawing.Point(104, 72);
            this.textBoxOffice.Name = "textBoxOffice";
            this.textBoxOffice.Size = new System.Drawing.Size(216, 20);
            this.textBoxOffice.TabIndex = 8;
            this.textBoxOffice.Leave += new System.EventHandler(this.EmployeeInfoControl_TextChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(349, 14);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(196, 183);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageEmployeeInfo);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.EnableShowTabText = true;
            this.tabControl.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.tabControl.ItemSize = new System.Drawing.Size(30, 22);
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SecondColor = System.Drawing.Color.DarkGray;
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(656, 536);
            this.tabControl.TabIndex = 6;
            this.tabControl.Theme = WorkTracer.Windows.Forms.ControlThemes.Custom;
            // 
            // tabPageEmployeeInfo
            // 
            this.tabPageEmployeeInfo.Controls.Add(this.groupBoxWorkInfo);
            this.tabPageEmployeeInfo.Controls.Add(this.groupBoxContact);
            this.tabPageEmployeeInfo.Controls.Add(this.groupBoxBaseInfo);
            this.tabPageEmployeeInfo.Controls.Add(this.pictureBox1);
            this.tabPageEmployeeInfo.Controls.Add(this.groupBoxPicture);
            this.tabPageEmployeeInfo.Controls.Add(this.button_picture);
            this.tabPageEmployeeInfo.Image = null;
            this.tabPageEmployeeInfo.Location = new System.Drawing.Point(4, 26);
            this.tabPageEmployeeInfo.Name = "tabPageEmployeeInfo";
            this.tabPageEmployeeInfo.Size = new System.Drawing.Size(648, 506);
            this.tabPageEmployeeInfo.TabIndex = 0;
            this.tabPageEmployeeInfo.Text = I18NKeyKiwi.UserInfo;
            // 
            // groupBoxWorkInfo
            // 
            this.groupBoxWorkInfo.Controls.Add(this.textBoxDepartment);
            this.groupBoxWorkInfo.Controls.Add(this.labelDepartment);
            this.groupBoxWorkInfo.Controls.Add(this.textBoxCompany);
            this.groupBoxWorkInfo.Controls.Add(this.labelCompany);
            this.groupBoxWorkInfo.Controls.Add(this.textBoxOffice);
            this.groupBoxWorkInfo.Controls.Add(this.labelOffice);
            this.groupBoxWorkInfo.Controls.Add(this.labelState);
            this.groupBoxWorkInfo.Controls.Add(this.comboBoxState);
            this.groupBoxWorkInfo.Controls.Add(this.labelPost);
            this.groupBoxWorkInfo.Controls.Add(this.comboBoxPost);
            this.groupBoxWorkInfo.Controls.Add(this.groupBoxSeparator);
            this.groupBoxWorkInfo.Location = new System.Drawing.Point(8, 236);
            this.groupBoxWorkInfo.Name = "groupBoxWorkInfo";
            this.groupBoxWorkInfo.Size = new System.Drawing.Size(332, 172);
            this.groupBoxWorkInfo.TabIndex = 1;
            this.groupBoxWorkInfo.TabStop = false;
            this.groupBoxWorkInfo.Text = I18NKeyKiwi.WorkInfo;
            // 
            // labelState
            // 
            this.labelState.Location = new System.Drawing.Point(4, 136);
            this.labelState.Name = "labelState";
            this.labelState.Size = new System.Drawing.Size(100, 21);
            this.labelState.TabIndex = 0;
            this.labelState.Text = I18NKeyKiwi.Status;
            this.labelState.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxState
            // 
            this.comboBoxState.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxState.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxState.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxState.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.comboBoxState.Image = null;
            this.comboBoxState.Items.AddRange(new object[] {
            I18NKeyKiwi.Free,
            I18NKeyKiwi.Working,
            I18NKeyKiwi.Outsourcing,
            I18NKeyKiwi.Leave,
            I18NKeyKiwi.Absenteeism});
            this.comboBoxState.Location = new System.Drawing.Point(104, 136);
            this.comboBoxState.Name = "comboBoxState";
            this.comboBoxState.SecondColor = System.Drawing.Color.DarkGray;
            this.comboBoxState.Size = new System.Drawing.Size(216, 21);
            this.comboBoxState.TabIndex = 10;
            this.comboBoxState.Theme = WorkTracer.Windows.Forms.ControlThemes.Custom;
            this.comboBoxState.SelectionChangeCommitted += new System.EventHandler(this.EmployeeInfoControl_TextChanged);
            // 
            // labelPost
            // 
            this.labelPost.Location = new System.Drawing.Point(4, 108);
            this.labelPost.Name = "labelPost";
            this.labelPost.Size = new System.Drawing.Size(100, 21);
            this.labelPost.TabIndex = 0;
            this.labelPost.Text = I18NKeyKiwi.Post;
            this.labelPost.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxPost
            // 
            this.comboBoxPost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxPost.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxPost.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.comboBoxPost.Image = null;
            this.comboBoxPost.Items.AddRange(new object[] {
            I18NKeyKiwi.Employee,
            I18NKeyKiwi.Administrator,
            I18NKeyKiwi.OfficeManager,
            I18NKeyKiwi.BranchManager});
            this.comboBoxPost.Location = new System.Drawing.Point(104, 108);
            this.comboBoxPost.Name = "comboBoxPost";
            this.comboBoxPost.SecondColor = System.Drawing.Color.DarkGray;
            this.comboBoxPost.Size = new System.Drawing.Size(216, 21);
            this.comboBoxPost.TabIndex = 9;
            this.comboBoxPost.Theme = WorkTracer.Windows.Forms.ControlThemes.Custom;
            this.comboBoxPost.Leave += new System.EventHandler(this.EmployeeInfoControl_TextChanged);
            // 
            // groupBoxSeparator
            // 
            this.groupBoxSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSeparator.Location = new System.Drawing.Point(96, 99);
            this.groupBoxSeparator.Name = "groupBoxSeparator";
            this.groupBoxSeparator.Size = new System.Drawing.Size(224, 2);
            this.groupBoxSeparator.TabIndex = 13;
            this.groupBoxSeparator.TabStop = false;
            // 
            // groupBoxContact
            // 
            this.groupBoxContact.Controls.Add(this.textBoxMail);
            this.groupBoxContact.Controls.Add(this.labelMail);
            this.groupBoxContact.Controls.Add(this.textBoxICQ);
            this.groupBoxContact.Controls.Add(this.labelIcq);
            this.groupBoxContact.Location = new System.Drawing.Point(348, 236);
            this.groupBoxContact.Name = "groupBoxContact";
            this.groupBoxContact.Size = new System.Drawing.Size(200, 172);
            this.groupBoxContact.TabIndex = 3;
            this.groupBoxContact.TabStop = false;
            // 
            // textBoxMail
            // 
            this.textBoxMail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxMail.Font = new System.Drawing.Font(DefaultFont.FontFamily, 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.textBoxMail.ForeColor = System.Drawing.Color.Black;
            this.textBoxMail.Location = new System.Drawing.Point(8, 24);
            this.textBoxMail.Multiline = true;
            this.textBoxMail.Name = "textBoxMail";
            this.textBoxMail.Size = new System.Drawing.Size(184, 68);
            this.textBoxMail.TabIndex = 13;
            this.textBoxMail.Leave += new System.EventHandler(this.EmployeeInfoControl_TextChanged);
            // 
            // labelMail
            // 
            this.labelMail.Location = new System.Drawing.Point(12, 12);
            this.labelMail.Name = "labelMail";
            this.labelMail.Size = new System.Drawing.Size(160, 12);
            this.labelMail.TabIndex = 0;
            this.labelMail.Text = I18NKeyKiwi.Email;
            this.labelMail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxICQ
            // 
            this.textBoxICQ.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxICQ.Location = new System.Drawing.Point(8, 108);
            this.textBoxICQ.Multiline = true;
            this.textBoxICQ.Name = "textBoxICQ";
            this.textBoxICQ.Size = new System.Drawing.Size(184, 48);
            this.textBoxICQ.TabIndex = 14;
            this.textBoxICQ.Leave += new System.EventHandler(this.EmployeeInfoControl_TextChanged);
            // 
            // labelIcq
            // 
            this.labelIcq.Location = new System.Drawing.Point(12, 95);
            this.labelIcq.Name = "labelIcq";
            this.labelIcq.Size = new System.Drawing.Size(160, 12);
            this.labelIcq.TabIndex = 0;
            this.labelIcq.Text = I18NKeyKiwi.Qq;
            this.labelIcq.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBoxPicture
            // 
            this.groupBoxPicture.Location = new System.Drawing.Point(348, 8);
            this.groupBoxPicture.Name = "groupBoxPicture";
            this.groupBoxPicture.Size = new System.Drawing.Size(198, 190);
            this.groupBoxPicture.TabIndex = 12;
            this.groupBoxPicture.TabStop = false;
            // 
            // EmployeeEditorControl
            // 
            this.Controls.Add(this.tabControl);
            this.Name = "EmployeeEditorControl";
            this.Size = new System.Drawing.Size(656, 536);
            this.groupBoxBaseInfo.ResumeLayout(false);
            this.groupBoxBaseInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabPageEmployeeInfo.ResumeLayout(false);
            this.groupBoxWorkInfo.ResumeLayout(false);
            this.groupBoxWorkInfo.PerformLayout();
            this.groupBoxContact.ResumeLayout(false);
            this.groupBoxContact.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Parallel per-plugin arrays indexed by the kernel's plugin order: a null instance means
        /// creation failed, and the enabled flag records whether its tab is currently shown.
        /// </summary>
        string[] names = null;
        WorkTracer.Plugin.EmployeeControlPlugin[] m_plugins_ins = null;
        bool[] m_plugins_ins_enabled = null;
        Image[] imags = null;
        string[] descriptions = null;

        /// <summary>
        /// Builds the plugin menu and tabs from the kernel's list; returns false and leaves the
        /// arrays null when the kernel reports failure or returns no names.
        /// </summary>
        bool initializePlugins()
        {
            if (!WorkTracer.Kernel.GetEmployeePlugins(out names, out imags))
            {
                return false;
            }
            if (names == null)
            {
                return false;
            }
            m_plugins_ins = new WorkTracer.Plugin.EmployeeControlPlugin[names.Length];
            m_plugins_ins_enabled = new bool[names.Length];
            descriptions = new string[names.Length];
            EventHandler evh = new EventHandler(menuItem_Click);
            menuItemPlugins = new WorkTracer.Windows.Forms.MenuItem(I18NKeyKiwi.AddonManager);
            menuItemPlugins.Image = KiwiI18NManager.GetImage(IconeTypeKiwi.plugin);
            for (int i = 0; i < names.Length; i++)
            {
                // Every listed plugin gets a menu item, even one that fails to load; such an item
                // stays unchecked and gets no tab.
                WorkTracer.Windows.Forms.MenuItem mi = new WorkTracer.Windows.Forms.MenuItem(names[i], imags[i], evh);
                this.MenuItemPlugins.MenuItems.Add(mi);
                try
                {
                    // A plugin that throws during creation is skipped silently, leaving its slot
                    // null.
                    m_plugins_ins[i] = (WorkTracer.Plugin.EmployeeControlPlugin)WorkTracer.Kernel.CreateEmployeePlugin(names[i]);
                }
                catch
                { }
                // Loaded plugins start enabled: checked in the menu, given a tab titled with the
                // plugin name, and their description recorded.
                if (m_plugins_ins[i] != null)
                {
                    mi.Checked = true;
                    m_plugins_ins_enabled[i] = true;
                    m_plugins_ins[i].EmployeeInfo = employee;
                    WorkTracer.Windows.Forms.TabPageEx tpex = new WorkTracer.Windows.Forms.TabPageEx();
                    tpex.Text = names[i];
                    tpex.Image = imags[i];
                    tpex.Controls.Add(m_plugins_ins[i]);
                    tabControl.TabPages.Add(tpex);
                    descriptions[i] = m_plugins_ins[i].Description;
                }
            }
            return true;
        }

        /// <summary>
        /// Toggles a plugin from its menu item; the item text is the plugin name, so names must be
        /// unique for the lookup in setPluginState to hit the right plugin.
        /// </summary>
        private void menuItem_Click(object sender, EventArgs e)
        {
            WorkTracer.Windows.Forms.MenuItem mi = (WorkTracer.Windows.Forms.MenuItem)sender;
            if (mi.Checked)
            {
                mi.Checked = false;
                setPluginState(mi.Text, false);
            }
            else
            {
                mi.Checked = true;
                setPluginState(mi.Text, true);
            }
        }

        /// <summary>
        /// Returns the control's own arrays rather than copies, so a caller that changes them
        /// changes this control's plugin state too.
        /// </summary>
        public bool GetPluginsInfo(out string[] plugin_names,
            out string[] plugin_descriptions, out Image[] plugin_images,
            out bool[] plugin_enables)
        {
            plugin_names = names;
            plugin_descriptions = descriptions;
            plugin_images = imags;
            plugin_enables = m_plugins_ins_enabled;
            return true;
        }
        /// <summary>
        /// Shows or hides a plugin's tab by name. Hiding finds the first tab whose text equals the
        /// name, detaches the plugin control, removes the tab, unchecks the menu item and clears
        /// the plugin's record; showing builds a fresh tab and passes the current employee.
        /// </summary>
        public void setPluginState(string plugin_name, bool enable)
        {
            // A null or empty name changes nothing.
            if (plugin_name == null || plugin_name.Length == 0)
            {
                return;
            }
            if (!enable)
            {
                for (int i = 0; i < tabControl.TabPages.Count; i++)
                {
                    if (tabControl.TabPages[i].Text == plugin_name)
                    {
                        for (int j = 0; j < names.Length; j++)
                        {
                            if (names[j] != null && names[j] == plugin_name)
                            {
                                if (m_plugins_ins[j] == null)
                                {
                                    break;
                                }
                                // The plugin control is removed from the tab before the tab itself
                                // is removed, so the same instance can be re-added to a new tab
                                // when the plugin is enabled again.
                                tabControl.TabPages[i].Controls.Remove(m_plugins_ins[j]);
                                break;
                            }
                        }
                        tabControl.TabPages.Remove(tabControl.TabPages[i]);
                        break;
                    }
                }
                if (menuItemPlugins != null)
                {
                    for (int i = 0; i < menuItemPlugins.MenuItems.Count; i++)
                    {
                        if (menuItemPlugins.MenuItems[i].Text == plugin_name)
                        {
                            menuItemPlugins.MenuItems[i].Checked = false;
                            break;
                        }
                    }
                }
                for (int i = 0; i < names.Length; i++)
                {
                    if (names[i] == plugin_name)
                    {
                        if (m_plugins_ins[i] == null)
                        {
                            return;
                        }
                        // A disabled plugin is given a null record so it no longer holds the
                        // current employee.
                        m_plugins_ins[i].EmployeeInfo = null;
                        m_plugins_ins_enabled[i] = false;
                        return;
                    }
                }
                return;
            }
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] != null && names[i] == plugin_name)
                {
                    // Enabling an already enabled plugin returns early, so no duplicate tab is
                    // added; a plugin that failed to load cannot be enabled.
                    if (m_plugins_ins_enabled[i])
                    {
                        return;
                    }
                    if (m_plugins_ins[i] == null)
                    {
                        return;
                    }
                    WorkTracer.Windows.Forms.TabPageEx tpex = new WorkTracer.Windows.Forms.TabPageEx();
                    tpex.Text = names[i];
                    tpex.Image = imags[i];
                    try
                    {
                        tpex.Controls.Add(m_plugins_ins[i]);
                    }
                    catch
                    {
                    }
                    tabControl.TabPages.Add(tpex);
                    m_plugins_ins[i].EmployeeInfo = employee;
                    m_plugins_ins_enabled[i] = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Reports whether the named plugin is enabled; an unknown, null or empty name returns
        /// false.
        /// </summary>
        public bool getPluginStates(string plugin_name)
        {
            if (plugin_name == null || plugin_name.Length == 0)
            {
                return false;
            }
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] == plugin_name)
                {
                    if (m_plugins_ins[i] == null)
                    {
                        return true;
                    }
                    else
                    {
                        return m_plugins_ins_enabled[i];
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shared handler for all field events; the sender is ignored because updateValueEx
        /// compares every field at once.
        /// </summary>
        void EmployeeInfoControl_TextChanged(object sender, EventArgs e)
        {
            updateValueEx();
        }

        /// <summary>
        /// Acts as remove or add: when a real picture is shown it is cleared from the record and
        /// saved, and the placeholder returns; otherwise a file dialog picks a new image.
        /// </summary>
        private void button_picture_Click(object sender, EventArgs e)
        {
            if (employee == null)
            {
                return;
            }
            if (pictureBox1.Image != null)
            {
                if (pictureBox1.Image != (Image)image_employeeplugin)
                {
                    pictureBox1.Image.Dispose();
                    pictureBox1.Image = null;
                    employee.Image = null;
                    employee.Save();
                    pictureBox1.Image = image_employeeplugin;
                    button_picture.Text = KiwiI18NManager.GetString(I18NKeyKiwi.UpLoad);
                    return;
                }
            }
            // Reached only when the placeholder or no image is shown.
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Title = KiwiI18NManager.GetString(I18NKeyKiwi.PleaseSelectCurrentEmployeeImage);
            dlg.Filter = KiwiI18NManager.GetString(I18NKeyKiwi.WorkTracerEmployeePicture)
                + @" (*.bmp;*.jpg)|*.bmp;*.jpg|" + KiwiI18NManager.GetString(I18NKeyKiwi.AllFiles) + @" (*.*)|*.*";
            dlg.FilterIndex = 0;
            if (dlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            if (dlg.FileName == null)
            {
                return;
            }

            string pfile = dlg.FileName;
            // Any load or save failure, such as an unreadable image file, is swallowed and leaves
            // the current picture in place.
            try
            {
                Image image = Image.FromFile(pfile);
                employee.Image = image;
                pictureBox1.Image = employee.Image;
                employee.Save();
                button_picture.Text = KiwiI18NManager.GetString(I18NKeyKiwi.DownLoad);
                image.Dispose();
                image = null;
            }
            catch
            {
            }
            dlg.Dispose();
        }

        /// <summary>
        /// Copies every field that differs from the record back into it and saves once at the end;
        /// needup marks any change, needdup marks a display name change.
        /// </summary>
        private void updateValueEx()
        {
            if (updating == true)
            {
                return;
            }
            bool needup = false;
            bool needdup = false;
            if (employee == null)
            {
                return;
            }
            // An empty logon field is not accepted: the old display name is put back and nothing
            // is saved for this field.
            if (employee.DisplayName == null || textBoxLogonName.Text != employee.DisplayName)
            {
                if (textBoxLogonName.Text == null || textBoxLogonName.Text.Length == 0)
                {
                    textBoxLogonName.Text = employee.DisplayName;
                }
                else
                {
                    employee.DisplayName = textBoxLogonName.Text;
                    needup = true;
                    // Only a display name change raises the database update notice.
                    needdup = true;
                }
            }
            if (employee.FirstName == null || textBoxFirstName.Text != employee.FirstName)
            {
                employee.FirstName = textBoxFirstName.Text;
                needup = true;
            }
            if (employee.LastName == null || textBoxLastName.Text != employee.LastName)
            {
                employee.LastName = textBoxLastName.Text;
                needup = true;
            }
            if (employee.Description == null || textBoxDescription.Text != employee.Description)
            {
                employee.Description = textBoxDescription.Text;
                needup = true;
            }

            if (employee.Company == null || employee.Company != textBoxCompany.Text)
            {
                employee.Company = textBoxCompany.Text;
                needup = true;
            }
            if (employee.Department == null || employee.Department != textBoxDepartment.Text)
            {
                employee.Department = textBoxDepartment.Text;
                needup = true;
            }
            if (employee.Office == null || employee.Office != textBoxOffice.Text)
            {
                employee.Office = textBoxOffice.Text;
                needup = true;
            }

            string m = (textBoxMail.Text);
            m = m.Replace(",", ";");

            m = m.Replace(" ", ";");
            m = m.Replace("，", ";");
            m = m.Replace("|", ";");
            m = m.Replace("；", ";");

            // Repeats the replace until no ";;" remains, since one pass turns ";;;;" into ";;"
            // rather than ";".
            for (; m.IndexOf(";;") >= 0; m = m.Replace(";;", ";")) ;
            if (m.Length > 0)
            {
                if (m[m.Length - 1] == ';')
                {
                    m = m.Substring(0, m.Length - 1);
                }
            }

            m = m.Replace(";", "; ");
            if (employee.Mail == null || employee.Mail != m)
            {
                employee.Mail = m;
                // The field is rewritten with the normalized text so the user sees the stored
                // form.
                textBoxMail.Text = m;
                needup = true;
            }
            // ICQ text gets the same separator normalization as mail, giving the "; " format that
            // the old value is rebuilt in below.
            string strIcqNew = (textBoxICQ.Text);
            if (strIcqNew.Length > 0)
            {
                strIcqNew = strIcqNew.Replace(",", ";");
                strIcqNew = strIcqNew.Replace(" ", ";");
                strIcqNew = strIcqNew.Replace("，", ";");
                strIcqNew = strIcqNew.Replace("|", ";");
                strIcqNew = strIcqNew.Replace("；", ";");
                for (; strIcqNew.IndexOf(";;") >= 0; strIcqNew = strIcqNew.Replace(";;", ";")) ;
                if (strIcqNew.Length > 0)
                {
                    if (strIcqNew[strIcqNew.Length - 1] == ';')
                    {
                        strIcqNew = strIcqNew.Substring(0, strIcqNew.Length - 1);
                    }
                }
                strIcqNew = strIcqNew.Replace(";", "; ");
            }
            // The stored numbers are joined with "; " so both sides of the comparison use one
            // format.
            string strOld = null;
            if (employee.ICQ != null)
            {
                if (employee.ICQ.Length > 0)
                {
                    for (int i = 0; i < employee.ICQ.Length; i++)
                    {
                        if (strOld == null)
                        {
                            strOld = employee.ICQ[i].ToString();
                        }
                        else
                        {
                            strOld += "; " + employee.ICQ[i].ToString();
                        }
                    }
                }
            }
            // Rebuilds the list when an entry is added, all entries are cleared, or the text
            // differs from the stored numbers.
            if ((strOld == null && strIcqNew != null && strIcqNew.Length > 0)
                || (strOld != null && (strIcqNew == null || strIcqNew.Length == 0))
                || (strOld != null && strIcqNew != null && strOld != strIcqNew))
            {
                // Each piece still carries the space left by "; "; uint.Parse accepts that
                // surrounding whitespace, so " 456" parses as 456.
                string[] strIcqArray = strIcqNew.Split(new char[] { ';' });
                strIcqNew = "";
                employee.ICQ = null;
                if (strIcqArray != null)
                {
                    // First pass counts valid entries; if none remain the record keeps the null
                    // set above.
                    int n = 0;
                    for (int i = 0; i < strIcqArray.Length; i++)
                    {
                        try
                        {
                            if (strIcqArray[i] != null && strIcqArray[i].Length > 0 && uint.Parse(strIcqArray[i]) > 0)
                            {
                                n++;
                            }
                        }
                        catch
                        {
                        }
                    }
                    if (n > 0)
                    {
                        int j = 0;
                        for (int i = 0; i < strIcqArray.Length; i++)
                        {
                            try
                            {
                                // Entries that are zero or not an unsigned number make uint.Parse
                                // fail or return 0 and are dropped. Example: "123 0 abc"
                                // normalizes to "123; 0; abc" and keeps only "123".
                                if (strIcqArray[i] != null && strIcqArray[i].Length > 0 && uint.Parse(strIcqArray[i]) > 0)
                                {
                                    if (j > 0)
                                    {
                                        strIcqNew += ";";
                                    }
                                    strIcqNew += strIcqArray[i];
                                    j++;
                                }
                            }
                            catch
                            {
                            }
                        }
                        employee.ICQ = strIcqNew;
                    }
                }
                textBoxICQ.Text = strIcqNew;
                needup = true;
            }

            // The selected index maps straight onto the enum value, relying on the item order set
            // in the constructor.
            if ((int)(employee.Gender) != comboBoxGender.SelectedIndex)
            {
                employee.Gender = (WorkTracer.Data.GenderEnum)comboBoxGender.SelectedIndex;
                needup = true;
            }
            if (employee.Post == null || employee.Post != comboBoxPost.Text)
            {
                employee.Post = comboBoxPost.Text;
                needup = true;
            }
            if ((int)(employee.EmployeeState) != comboBoxState.SelectedIndex)
            {
                employee.EmployeeState = (WorkTracer.Data.EmployeeStateEnum)comboBoxState.SelectedIndex;
                needup = true;
            }
            // Saving once after all fields avoids a write per changed field.
            if (needup == true)
            {
                employee.Save();
                if (needdup)
                {
                    WorkTracer.Data.WorkTracerDataBaseTools.OnDBUpdated();
                }
            }
        }

        [ReadOnly(true), Browsable(false)]
        public string ViewState
        {
            // Serializes as the tab control's own state followed by ";name,True;" or
            // ";name,False;" for each plugin. Example: the tab state followed by plugin A enabled
            // and B disabled gives that state plus ";A,True;;B,False;".
            get
            {
                string ret = "";
                WorkTracer.Windows.IViewStateSerialize vs = null;
                vs = tabControl;
                if (vs != null)
                {
                    ret += vs.ViewState;
                }
                for (int i = 0; i < names.Length; i++)
                {
                    // Boolean ToString writes "True" or "False", which the setter compares
                    // case-insensitively.
                    ret += ";" + names[i] + "," + m_plugins_ins_enabled[i].ToString()+";";
                }
                return ret;
            }
            set
            {
                // Null or empty text leaves the current tabs and plugins untouched.
                string vs_old = value;
                if (vs_old == null)
                {
                    return;
                }
                if (vs_old.Length > 0)
                {
                    WorkTracer.Windows.IViewStateSerialize vs = null;
                    vs = (WorkTracer.Windows.IViewStateSerialize)tabControl;
                    if (vs != null)
                    {
                        vs.ViewState = vs_old;
                    }
                    for (int i = 0; i < names.Length; i++)
                    {
                        // Looks up the value stored after "name," with ';' as the separator; only
                        // a value equal to "false" in any case disables the plugin, so a missing
                        // entry enables it.
                        string plugin_state = WorkTracer.Tools.GetValueFromSprList(vs_old, names[i] + ",", ";");
                        if (plugin_state != null && plugin_state.ToLower() == "false")
                        {
                            this.setPluginState(names[i], false);
                        }
                        else
                        {
                            this.setPluginState(names[i], true);
                        }
                    }
                }
            }
        }
    }
}
