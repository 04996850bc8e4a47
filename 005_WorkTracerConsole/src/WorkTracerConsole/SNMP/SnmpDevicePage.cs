/*
 * Shows one SNMP device record in a tabbed page and writes the user's edits back to it. Assigning
 * SnmpDeviceInfo refills the text boxes, the owner combo and photo, and parses the record's
 * XmlContent into three lists: root attributes, interfaces and links. Leaving a text box or
 * pressing OK runs SnmpDeviceInfo_Sync, which copies changed fields into the record and saves it.
 * Polling goes through _SnmpDevice_Update: it shows the progress bar, calls UpdateInfo2 and Save,
 * then assigns the property again so the lists are rebuilt. The IsUpdate flag keeps the combo
 * handlers idle while the setter fills controls, and InitByMenu mirrors a menu onto the tool bar.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;

using Torbetra.Windows.Forms;
using CyraTia.DataBase;

using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Windows;
using WorkTracer.Windows.Forms;


namespace WorkTracerConsole.SNMP
{
    public partial class SnmpDevicePage : WorkTracer.Windows.Forms.UserControl
    {
        /// <summary>
        /// The record shown on the page. Assigning null hides the progress bar and returns, so the
        /// controls keep whatever the previous record put there.
        /// </summary>
        private SnmpDevice m_SnmpDeviceInfo;
        /// <summary>
        /// Placeholder photo loaded once in InitLocal. Code that disposes the employee photo
        /// compares against this reference first, so the shared placeholder is never disposed.
        /// </summary>
        private System.Drawing.Image m_Mem_NoPhoto;

        /// <summary>
        /// Each image index comes from Images.Add on one particular list in InitLocal and is only
        /// meaningful for that list: the first seven for mInfoList, ConnectionGood and
        /// ConnectionBad for mInterfaceList, ARPEntry for mLinkList.
        /// </summary>
        private int mImageIndex_Info;
        private int mImageIndex_InterfaceOK;
        private int mImageIndex_Link;
        private int mImageIndex_Interface;
        private int mImageIndex_Unknown;
        private int mImageIndex_ARP;
        private int mImageIndex_MAC;
        private int mImageIndex_ConnectionGood;
        private int mImageIndex_ConnectionBad;
        private int mImageIndex_ARPEntry;

        /// <summary>
        /// Maps each tool bar button to the menu item it was made from. It is created only when
        /// InitByMenu gets a non-null menu, so it stays null after the constructor's
        /// InitByMenu(null).
        /// </summary>
        private Hashtable m_ToolBarItemTable;
        /// <summary>
        /// True while the SnmpDeviceInfoSave setter fills controls; the combo
        /// SelectionChangeCommitted handlers return at once while it is set, so the setter's own
        /// changes never save to the record.
        /// </summary>
        private bool IsUpdate;

        /// <summary>
        /// Устанавливает текущую информацию
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public SnmpDevice SnmpDeviceInfo
        {
            get { return m_SnmpDeviceInfo; }

            set
            {
                // The record can be assigned from another thread. Invoke is synchronous, so the
                // caller waits until the controls have been refilled on the UI thread.
                if (InvokeRequired)
                {
                    Invoke(new VoidDelegate(delegate { SnmpDeviceInfoSave = value; }));
                    return;
                }

                SnmpDeviceInfoSave = value;
            }
        }

        /// <summary>
        /// Устаналивает текущую информацию
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        private SnmpDevice SnmpDeviceInfoSave
        {
            get { return m_SnmpDeviceInfo; }

            set
            {
                // In the designer there is no data to show, so nothing is filled.
                if (DesignMode)
                {
                    return;
                }

                if (value != null)
                {
                    // The cache is keyed by this page's type name and the device ID as text, for
                    // example ("SnmpDevicePage", "42"). If it reports true, the progress bar is
                    // shown and the refresh buttons disabled; otherwise they are restored.
                    if (AsyncCallsCache.Check(this.GetType().Name, value.ID.ToString()) == true)
                    {
                        SetProgress(0);
                    }
                    else
                    {
                        SetProgress(-1);
                    }
                }
                else
                {
                    SetProgress(-1);
                }

                // The try/finally clears IsUpdate on every exit, including the early return for
                // null and any exception while parsing or filling.
                try
                {
                    this.IsUpdate = true;
                    SnmpDevice info;

                    // The previous record is kept so that step 1028 can tell whether a different
                    // object was assigned. The comparison is by reference.
                    info = m_SnmpDeviceInfo;
                    m_SnmpDeviceInfo = value;

                    if (m_SnmpDeviceInfo == null)
                    {
                        return;
                    }

                    // The owner combo is rebuilt only when its item count differs from the
                    // employee count plus one for the blank first entry. For example, 12 employees
                    // need 13 items; if there are already 13, the items are kept even if the
                    // employees changed. The lock holds the shared collection steady while it is
                    // copied.
                    if (mCbx_Employee.Items.Count != WorkTracerDataBaseTools.Employees.Count + 1)
                    {
                        lock (WorkTracerDataBaseTools.Employees)
                        {
                            mCbx_Employee.Items.Clear();
                            // The blank entry stands for no owner; choosing it makes
                            // mCbx_Employee_SelectionChangeCommitted show the placeholder and set
                            // OwnerID to -1.
                            mCbx_Employee.Items.Add("");

                            for (int i = 0; i < WorkTracerDataBaseTools.Employees.Count; i++)
                            {
                                mCbx_Employee.Items.Add(WorkTracerDataBaseTools.Employees[i]);
                            }
                        }
                    };

                    // These controls change editability with the record's ID. The community box is
                    // not in the list, so it stays editable in both cases.
                    Control[] edit_ctrl = {
                        mCmb_SnmpDeviceType, 

                        mTbx_DisplayName,
                        mTbx_IP,

                        mCbx_Employee,

                        mTbx_Description,
                    };

                    // For a negative ID the text boxes stay enabled but read-only, so their text
                    // can still be selected and copied, while the combos are disabled. For any
                    // other ID everything is enabled and writable.
                    if (m_SnmpDeviceInfo.ID < 0)
                    {
                        for (int i = 0; i < edit_ctrl.Length; i++)
                        {
                            if (edit_ctrl[i] is System.Windows.Forms.TextBox)
                            {
                                edit_ctrl[i].Enabled = true;
                                (edit_ctrl[i] as System.Windows.Forms.TextBox).ReadOnly = true;
                            }
                            else
                            {
                                edit_ctrl[i].Enabled = false;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < edit_ctrl.Length; i++)
                        {
                            if (edit_ctrl[i] is System.Windows.Forms.TextBox)
                            {
                                edit_ctrl[i].Enabled = true;
                                (edit_ctrl[i] as System.Windows.Forms.TextBox).ReadOnly = false;
                            }
                            else
                            {
                                edit_ctrl[i].Enabled = true;
                            }
                        }
                    }

                    // InitLocal leaves exactly one item in this combo, so index 0 always exists.
                    mCmb_SnmpDeviceType.SelectedIndex = 0;

                    // Setting a TextBox's Text to null leaves it empty, so missing fields show as
                    // blank boxes.
                    mTbx_DisplayName.Text = m_SnmpDeviceInfo.DisplayName;
                    mTbx_IP.Text = m_SnmpDeviceInfo.IP;
                    mTbx_Community.Text = m_SnmpDeviceInfo.Community;
                    mTbx_Description.Text = m_SnmpDeviceInfo.Description;
                    mTbx_XmlContent.Text = m_SnmpDeviceInfo.XmlContent;


                    // All three lists are emptied before parsing, so a record without XML shows
                    // empty lists rather than the previous device's rows.
                    mInfoList.Items.Clear();
                    mInfoList.SortByColumn(-1, false, false);

                    mInterfaceList.Items.Clear();
                    mInterfaceList.SortByColumn(-1, false, false);

                    mLinkList.Items.Clear();
                    mLinkList.SortByColumn(-1, false, false);
                    
                    XmlDocument xml = new XmlDocument();
                    // With no resolver, LoadXml fetches no external DTDs or entities named in the
                    // stored XML.
                    xml.XmlResolver = null;
                    
                    // Set only when at least one interface or link element is found. Root
                    // attributes alone do not count, so a record with only device attributes still
                    // qualifies for the automatic poll at step 1026.
                    bool info_loaded_flag = false;
                    if (!String.IsNullOrEmpty(m_SnmpDeviceInfo.XmlContent))
                    {
                        // Any failure while parsing is reported through MessagesStream and stops
                        // the parse, but rows added before it stay. For example, XML that has
                        // SNMPInfo and Interfaces but no Links shows the interfaces; then
                        // SelectSingleNode returns null, the foreach throws, and the exception is
                        // caught here.
                        try
                        {
                            xml.LoadXml(m_SnmpDeviceInfo.XmlContent);

                            XmlNode xml_info = xml.SelectSingleNode("/SNMPInfo");

                            foreach (XmlAttribute xml_item in xml_info.Attributes)
                            {
                                // Each attribute of the root element becomes a two-cell row: the
                                // attribute name passes through SafeDelayedStringConvert and the
                                // value is shown as it is.
                                mInfoList.Items.Add(new string[] {StringLibrary.SafeDelayedStringConvert(xml_item.Name), xml_item.Value});
                            }

                            // Cells are taken from these attribute names in this order and matched
                            // to the columns by position. A missing attribute leaves a null cell
                            // and adds no line to the hint.
                            string[] interface_cols = { "Index", "Description", "Type", "Mtu", "Speed", "PhysAddress", "AdminStatus", "Status", "IP" };

                            XmlNode xml_interfaces = xml.SelectSingleNode("/SNMPInfo/Interfaces");
                            int item_gid = this.mImageIndex_ConnectionGood;
                            foreach (XmlNode xml_child in xml_interfaces.ChildNodes)
                            {
                                info_loaded_flag = true;
                                item_gid = this.mImageIndex_ConnectionGood;
                                string[] cols = new string[interface_cols.Length];
                                // The hint collects one "Name: value" line per attribute that is
                                // present, for example "Index: 1\r\nDescription: eth0\r\n". It
                                // becomes the row's Value, which the copy handlers later read as
                                // plain text.
                                string hint = "";

                                for (int col = 0; col < interface_cols.Length; col++)
                                {
                                    if (xml_child.Attributes[interface_cols[col]] != null)
                                    {
                                        cols[col] = xml_child.Attributes[interface_cols[col]].Value;
                                        hint += interface_cols[col] + ": " + cols[col] + "\r\n";

                                        if (interface_cols[col] == "IP" && cols[col] == "127.0.0.1")
                                        {
                                            item_gid = mImageIndex_ConnectionBad;
                                        }
                                    }
                                }

                                // The row is then reached as the last item to set its image, hint
                                // and value type, which relies on Add appending at the end.
                                mInterfaceList.Items.Add(cols);
                                mInterfaceList.Items[mInterfaceList.Items.Count - 1].ImageIndex = item_gid;
                                mInterfaceList.Items[mInterfaceList.Items.Count - 1].Value = hint;
                                mInterfaceList.Items[mInterfaceList.Items.Count - 1].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.Html;
                            }

                            // Link elements follow the same pattern with three attributes, but
                            // their image is set afterwards in step 974 rather than per row.
                            string[] link_cols = { "PhysAddress", "Type", "IP" };
                            XmlNode xml_link = xml.SelectSingleNode("/SNMPInfo/Links");
                            foreach (XmlNode xml_child in xml_link.ChildNodes)
                            {
                                info_loaded_flag = true;
                                string[] cols = new string[link_cols.Length];
                                string hint = "";

                                for (int col = 0; col < link_cols.Length; col++)
                                {
                                    if (xml_child.Attributes[link_cols[col]] != null)
                                    {
                                        cols[col] = xml_child.Attributes[link_cols[col]].Value;
                                        hint += link_cols[col] + ": " + xml_child.Attributes[link_cols[col]].Value + "\r\n";
                                    }
                                }

                                mLinkList.Items.Add(cols);
                                mLinkList.Items[mLinkList.Items.Count - 1].Value = hint;
                                mLinkList.Items[mLinkList.Items.Count - 1].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.Html;
                            }
                        }
                        catch (Exception e)
                        {
                            MessagesStream.Exception(e);
                        }
                    }


                    // Info and link rows all get one fixed image once parsing ends; interface
                    // images were chosen per row above.
                    for (int i = 0; i < mInfoList.Items.Count; i++)
                    {
                        mInfoList.Items[i].ImageIndex = this.mImageIndex_Info;
                    }

                    for (int i = 0; i < mLinkList.Items.Count; i++)
                    {
                        mLinkList.Items[i].ImageIndex = this.mImageIndex_ARPEntry;
                    }


                    mInfoList.Refresh();
                    mInterfaceList.Refresh();
                    mLinkList.Refresh();

                    // The device picture is loaded when none is shown yet and then kept for later
                    // records.
                    if (mCmb_SnmpDeviceType.SelectedIndex != 0 || mPbx_SnmpDeviceImage.Image == null)
                    {
                        mPbx_SnmpDeviceImage.Image = WorkTracerResources.Instance.GetImageByKey("snmp_device");
                        mCmb_SnmpDeviceType.SelectedIndex = 0;
                    }

                    // Before the photo changes, the previous employee photo is disposed unless it
                    // is the shared placeholder, which must stay usable for other records.
                    if (mPbx_Employee.Image != null && mPbx_Employee.Image != m_Mem_NoPhoto)
                    {
                        mPbx_Employee.Image.Dispose();
                        mPbx_Employee.Image = null;
                    }

                    mCbx_Employee.SelectedIndex = -1;
                    mPbx_Employee.Image = null;

                    // Only a positive OwnerID is looked up; zero or a negative value, such as the
                    // -1 set when the blank entry is chosen, leaves no owner selected. The loop
                    // has no break, so if the ID appears twice the last match is selected.
                    if (m_SnmpDeviceInfo.OwnerID > 0)
                    {
                        for (int i = 0; i < mCbx_Employee.Items.Count; i++)
                        {
                            if (mCbx_Employee.Items[i] is Employee && ((Employee) mCbx_Employee.Items[i]).ID == m_SnmpDeviceInfo.OwnerID)
                            {
                                mCbx_Employee.SelectedIndex = i;

                                if (((Employee) (mCbx_Employee.Items[mCbx_Employee.SelectedIndex])).Photo != null)
                                {
                                    try
                                    {
                                        // If reading the employee's Image throws, the picture
                                        // stays null and step 1021 puts the placeholder in its
                                        // place.
                                        mPbx_Employee.Image = ((Employee)(mCbx_Employee.Items[mCbx_Employee.SelectedIndex])).Image;
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }

                    if (mPbx_Employee.Image == null && mPbx_Employee.Image != m_Mem_NoPhoto)
                    {
                        mPbx_Employee.Image = m_Mem_NoPhoto;
                    }

                    // The device is polled automatically only when the record has no XML or
                    // nothing was parsed from it, a different object was assigned, and the
                    // auto-connect setting is on. The poll assigns SnmpDeviceInfo again, which
                    // re-enters this setter; that pass sees the same object at step 810, so it
                    // does not poll a second time.
                    if (String.IsNullOrEmpty(m_SnmpDeviceInfo.XmlContent) || !info_loaded_flag)
                    {
                        if (info != m_SnmpDeviceInfo)
                        {
                            if (WorkTracerDataBaseTools.Settings.EnableAutoConnectAndLoad == true)
                            {
                                _SnmpDevice_Update(m_SnmpDeviceInfo, true);
                            }
                        }
                    }
                }
                finally
                {
                    this.IsUpdate = false;
                }
            }
        }

        public SnmpDevicePage()
        {
            // InitLocal uses the controls, so it must run after InitializeComponent.
            InitializeComponent();
            InitLocal();
            this.Dock = DockStyle.Fill;
        }

        private void InitLocal()
        {
            if (DesignMode)
            {
                return;
            }

            mBtn_OK.Image = WorkTracerResources.Instance.GetImageByKey("accept");
            mBtn_AddToCalc.Image = WorkTracerResources.Instance.GetImageByKey("accept");
            mBtn_Refresh.Image = WorkTracerResources.Instance.GetImageByKey("arrow_refresh");

            // The buttons, panels, labels and menus are passed to SafeDelayedStringConvert after
            // creation, as the tooltip and column texts are.
            StringLibrary.SafeDelayedStringConvert(mBtn_OK);
            StringLibrary.SafeDelayedStringConvert(mBtn_AddToCalc);
            StringLibrary.SafeDelayedStringConvert(mBtn_Refresh);
            StringLibrary.SafeDelayedStringConvert(mPanel_ToolBar);

            mTbpg_Primary.Image = WorkTracerResources.Instance.GetImageByKey("information");
            mTbpg_Info.Image = WorkTracerResources.Instance.GetImageByKey("note");
            mTbpg_Link.Image = WorkTracerResources.Instance.GetImageByKey("data_link");

            // The Debug tab is removed from the tab control, so mTbx_XmlContent is still filled by
            // the setter but is not reachable by the user.
            tabControl.TabPages.Remove(mTbpg_Debug);

            // реализуем стуктуру страницы
            mInfoList.Columns.Add(StringLibrary.SafeDelayedStringConvert("Name"), 160);
            mInfoList.Columns.Add(StringLibrary.SafeDelayedStringConvert("Value"), 250);

            // These images go into mInfoList's image list; the returned positions are stored for
            // later use as ImageIndex values.
            mImageIndex_Info = mInfoList.Images.Add(WorkTracerResources.Instance.GetImageByKey("information"));
            mImageIndex_Interface = mInfoList.Images.Add(WorkTracerResources.Instance.GetImageByKey("computer"));
            mImageIndex_InterfaceOK = mInfoList.Images.Add(WorkTracerResources.Instance.GetImageByKey("user_client"));
            mImageIndex_Link = mInfoList.Images.Add(WorkTracerResources.Instance.GetImageByKey("data_link"));
            mImageIndex_Unknown = mInfoList.Images.Add(WorkTracerResources.Instance.GetImageByKey("unknown"));
            mImageIndex_ARP = mInfoList.Images.Add(WorkTracerResources.Instance.GetImageByKey("web"));
            mImageIndex_MAC = mInfoList.Images.Add(WorkTracerResources.Instance.GetImageByKey("maximize_sm"));

            mToolTip.SetToolTip(mCbx_Employee, StringLibrary.SafeDelayedStringConvert("При переносе страницы на создателем станет то подразделение, на которое SNMP устройство будет перенесено."));

            StringLibrary.SafeDelayedStringConvert(mTbpg_Primary);

            mToolTip.SetToolTip(mBtn_ShowEmployee, StringLibrary.SafeDelayedStringConvert("Обновляет все параметры, опирась на существующую информацию об устройстве"));

            StringLibrary.SafeDelayedStringConvert(mGbx_Employee);
            StringLibrary.SafeDelayedStringConvert(mLbl_Name);
            StringLibrary.SafeDelayedStringConvert(mLbl_IPAddress);
            StringLibrary.SafeDelayedStringConvert(mLbl_Description);

            mToolTip.SetToolTip(mCmb_SnmpDeviceType, StringLibrary.SafeDelayedStringConvert("Выбирает тип SNMP устройства; после этого будет производиться поиск необходимых OID по заготовленному шаблону."));

            StringLibrary.SafeDelayedStringConvert(mGbx_SnmpDeviceType);

            mToolTip.SetToolTip(mPbx_Employee, StringLibrary.SafeDelayedStringConvert("Двойное нажатие на фотографии также откроет окно с информацией об Ответственном лице."));

            // The five placeholder items from the designer are replaced by a single entry, which
            // is why the setter can always select index 0.
            mCmb_SnmpDeviceType.Items.Clear();
            mCmb_SnmpDeviceType.Items.AddRange(new object[]
            {
                StringLibrary.SafeDelayedStringConvert("Сетевые устройства (роутеры, коммутаторы и т.п.)"),
            });

            mBtn_ShowEmployee.Image = WorkTracerResources.Instance.GetImageByKey("page_white_copy");

            m_Mem_NoPhoto = WorkTracerResources.Instance.GetImageByKey("Person_NoPhoto");

            mContextMenu_Copy.Image = WorkTracerResources.Instance.GetImageByKey("page_white_copy");
            mContextMenu_SelectAll.Image = WorkTracerResources.Instance.GetImageByKey("bullet_black");

            // The nine columns must follow the order of interface_cols in the setter, because
            // cells are placed by position.
            mInterfaceList.Columns.Add(StringLibrary.SafeDelayedStringConvert("Index"), 80);
            mInterfaceList.Columns.Add(StringLibrary.SafeDelayedStringConvert("Description"), 250);
            mInterfaceList.Columns.Add(StringLibrary.SafeDelayedStringConvert("Type"), 150);
            mInterfaceList.Columns.Add(StringLibrary.SafeDelayedStringConvert("Mtu"), 100);
            mInterfaceList.Columns.Add(StringLibrary.SafeDelayedStringConvert("Speed"), 120);
            mInterfaceList.Columns.Add(StringLibrary.SafeDelayedStringConvert("PhysAddress"), 110);
            mInterfaceList.Columns.Add(StringLibrary.SafeDelayedStringConvert("Status"), 100);
            mInterfaceList.Columns.Add(StringLibrary.SafeDelayedStringConvert("Admin Status"), 90);
            mInterfaceList.Columns.Add(StringLibrary.SafeDelayedStringConvert("IP"), 50);

            // Added to mInterfaceList's own image list, so these indices are independent of the
            // ones in mInfoList.
            mImageIndex_ConnectionGood = mInterfaceList.Images.Add(WorkTracerResources.Instance.GetImageByKey("user_client"));
            mImageIndex_ConnectionBad = mInterfaceList.Images.Add(WorkTracerResources.Instance.GetImageByKey("unknown"));


            mLinkList.Columns.Add(StringLibrary.SafeDelayedStringConvert("PhysAddress"), 250);
            mLinkList.Columns.Add(StringLibrary.SafeDelayedStringConvert("Type"), 250);
            mLinkList.Columns.Add(StringLibrary.SafeDelayedStringConvert("IP Address"), 150);

            mImageIndex_ARPEntry = mLinkList.Images.Add(WorkTracerResources.Instance.GetImageByKey("computer"));


            StringLibrary.SafeDelayedStringConvert(mContextMenu);
            StringLibrary.SafeDelayedStringConvert(mCnm_Interface);
            StringLibrary.SafeDelayedStringConvert(mCnm_Link);

            // With a null menu this only clears the tool bar and returns, so the button table
            // stays null until a real menu is passed.
            InitByMenu(null);
        }

        /// <summary>
        /// Rebuilds the tool bar from a menu's drop-down items, skipping items whose text is "-"
        /// and disabled items; every item kept must be a ToolStripMenuItem, as the casts require.
        /// An item with children gets a separator, a " &gt;" suffix and a disabled button; then its
        /// children are appended flat by InitByMenuRecur. Every kept item is followed by two
        /// disabled blank buttons and a separator. For example, "Open", "-", "Tools" with two
        /// children gives Open, blank, blank, separator, Tools &gt;, separator, child1, child2,
        /// blank, blank, separator.
        /// </summary>
        public void InitByMenu(ToolStripMenuItem menu)
        {
            mTlaBar.Buttons.Clear();

            if (menu == null)
            {
                return;
            }

            // A new table is made for each real menu, so buttons from an earlier menu can no
            // longer be looked up.
            m_ToolBarItemTable = new Hashtable();

            int item;
            int separator;
            for (int i = 0; i < menu.DropDownItems.Count; i++)
            {
                if (menu.DropDownItems[i].Text == "-")
                {
                    continue;
                }

                if (menu.DropDownItems[i].Enabled == false)
                {
                    continue;
                }

                item = mTlaBar.Buttons.Add(menu.DropDownItems[i].Text);
                // Buttons are new objects each time, so Hashtable.Add cannot meet a duplicate key
                // here.
                m_ToolBarItemTable.Add(mTlaBar.Buttons[item], menu.DropDownItems[i]);

                int image_index = mTlaBar.Images.Add(((ToolStripMenuItem) (menu.DropDownItems[i])).Image);
                mTlaBar.Buttons[item].ImageIndex = image_index;

                if (((ToolStripMenuItem)(menu.DropDownItems[i])).DropDownItems.Count > 0)
                {
                    separator = mTlaBar.Buttons.Add("");
                    mTlaBar.Buttons[separator].Style = ToolBarButtonStyle.Separator;

                    mTlaBar.Buttons[item].Text += " >";
                    mTlaBar.Buttons[item].Enabled = false;
                    InitByMenuRecur((ToolStripMenuItem)(menu.DropDownItems[i]));
                }

                separator = mTlaBar.Buttons.Add("");
                mTlaBar.Buttons[separator].Enabled = false;

                separator = mTlaBar.Buttons.Add("");
                mTlaBar.Buttons[separator].Enabled = false;

                separator = mTlaBar.Buttons.Add("");
                mTlaBar.Buttons[separator].Style = ToolBarButtonStyle.Separator;
            }
        }

        /// <summary>
        /// Adds one submenu's enabled items, except "-" entries, as plain buttons with their images
        /// and records them in the button table. It adds no spacers and does not descend into
        /// deeper submenus.
        /// </summary>
        public void InitByMenuRecur(ToolStripMenuItem menu)
        {
            int item;
            for (int i = 0; i < menu.DropDownItems.Count; i++)
            {
                if (menu.DropDownItems[i].Text == "-")
                {
                    continue;
                }

                if (menu.DropDownItems[i].Enabled == false)
                {
                    continue;
                }

                item = mTlaBar.Buttons.Add(menu.DropDownItems[i].Text);
                m_ToolBarItemTable.Add(mTlaBar.Buttons[item], menu.DropDownItems[i]);

                int image_index = mTlaBar.Images.Add(((ToolStripMenuItem) (menu.DropDownItems[i])).Image);
                mTlaBar.Buttons[item].ImageIndex = image_index;
            }

        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // The panel is anchored on all sides, so it narrows with the page; below 100 pixels it
            // is hidden, for example at a width of 80, and it reappears once wide enough.
            if (mPanel_ToolBar.Width < 100)
            {
                mPanel_ToolBar.Visible = false;
                return;
            }

            mPanel_ToolBar.Visible = true;
        }

        public void OnRequiredReload()
        {
        }

        void mTlaBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // Separators, blank spacer buttons and disabled headers for submenus are not in the
            // table, so clicks on them are ignored.
            if (!m_ToolBarItemTable.Contains(e.Button))
            {
                return;
            }

            ((ToolStripMenuItem) m_ToolBarItemTable[e.Button]).Enabled = true;
            ((ToolStripMenuItem) m_ToolBarItemTable[e.Button]).PerformClick();
        }


        /// <summary>
        /// The Select All item is enabled only when rows are selected; the menu opens at the
        /// cursor, converted to this page's client coordinates.
        /// </summary>
        void mInfoList_ItemRightClick(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, Rectangle bounds)
        {
            if (mInfoList.Selection.ItemsCount <= 0)
            {
                mContextMenu_SelectAll.Enabled = false;
            }
            else
            {
                mContextMenu_SelectAll.Enabled = true;
            }

            mContextMenu.Show(this, PointToClient(Cursor.Position));
        }

        /// <summary>
        /// With no selection the whole interface menu is disabled rather than one item; the link
        /// list below works the same way.
        /// </summary>
        void mInterfaceList_ItemRightClick(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, Rectangle bounds)
        {
            if (mInterfaceList.Selection.ItemsCount <= 0)
            {
                mCnm_Interface.Enabled = false;
            }
            else
            {
                mCnm_Interface.Enabled = true;
            }

            mCnm_Interface.Show(this, PointToClient(Cursor.Position));
        }

        void mLinkList_ItemRightClick(WorkTracer.Windows.Forms.ListView.Item item, int ItemIndex, int ColumnIndex, Rectangle bounds)
        {
            if (mLinkList.Selection.ItemsCount <= 0)
            {
                mCnm_Link.Enabled = false;
            }
            else
            {
                mCnm_Link.Enabled = true;
            }

            mCnm_Link.Show(this, PointToClient(Cursor.Position));
        }



        /// <summary>
        /// Copies the selected interface rows to the clipboard as plain text and as a formatted
        /// string. Rows are taken from Selection.ItemIndex onward for Selection.ItemsCount rows, so
        /// with ItemIndex 3 and a count of 2, rows 3 and 4 are copied.
        /// </summary>
        void mCnmi_Copy_Click(object sender, EventArgs e)
        {
            if (mInterfaceList.Selection.ItemsCount == 0)
            {
                return;
            }

            try
            {
                string text = "";
                string html = Html.HtmlClip.Header;
                string html_icon;

                for (int i = 0; i < mInterfaceList.Selection.ItemsCount; i++)
                {
                    html += Html.HtmlClip.RowBegin;
                    // A failure on one row drops the rest of that row and moves on to the next;
                    // the row-begin marker has already been added.
                    try
                    {
                        // The plain text is each row's hint from the setter, followed by a
                        // carriage return.
                        text += (string)mInterfaceList.Items[mInterfaceList.Selection.ItemIndex + i].Value;
                        text += "\r";

                        html_icon = ImageTools.CovertToRTF(mInterfaceList.Images[mInterfaceList.Items[mInterfaceList.Selection.ItemIndex + i, 0].ImageIndex]) + " ";

                        html += html_icon + Html.HtmlClip.CollumnBegin + mInterfaceList.Items[mInterfaceList.Selection.ItemIndex + i, 0].Text + Html.HtmlClip.CollumnEnd;
                        html += Html.HtmlClip.CollumnBegin + "<pre>";
                        html += StringLibrary.ToRtf((string)mInterfaceList.Items[mInterfaceList.Selection.ItemIndex + i].Value).Replace("\r\n", "<br>");
                    }
                    catch
                    {

                    }
                }

                html += Html.HtmlClip.Footer;
                // Line breaks are unified by collapsing CRLF to CR and then expanding every CR to
                // CRLF. For example, "Index: 1\r\n\r" becomes "Index: 1\r\r" and then "Index:
                // 1\r\n\r\n".
                text = text.Replace("\r\n", "\r");
                text = text.Replace("\r", "\r\n");


                try
                {
                    DataObject ido = new DataObject();
                    ido.SetData(DataFormats.Text, text);
                    ido.SetData(DataFormats.Rtf, html);
                    // Passing true keeps the data on the clipboard after the application exits.
                    // Clipboard errors are swallowed, so a failed copy shows nothing to the user.
                    Clipboard.SetDataObject(ido, true);
                }
                catch
                {

                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Copies the selected info rows as "Name:Value" lines plus a table string. Unlike the
        /// other copy handlers, it has one catch around everything, so any failure leaves the
        /// clipboard unchanged.
        /// </summary>
        void mCnmi_CopyAll_Click(object sender, EventArgs e)
        {
            if (mInfoList.Selection.ItemsCount == 0)
            {
                return;
            }

            try
            {
                string text = "";

                string html = Html.HtmlClip.Header;
                html += Html.HtmlClip.RowBegin;
                html += "<table width=\"100%\" cellpadding=0 cellspacing=0>";
                string html_icon;

                // Rows are read from Selection.ItemIndex onward, the same way the interface copy
                // does.
                for (int i = 0; i < mInfoList.Selection.ItemsCount; i++)
                {
                    text += mInfoList.Items[mInfoList.Selection.ItemIndex + i, 0].Text + ":";
                    text += mInfoList.Items[mInfoList.Selection.ItemIndex + i, 1].Text;
                    text += "\r";

                    html_icon = ImageTools.CovertToRTF(mInfoList.Images[mInfoList.Items[mInfoList.Selection.ItemIndex + i, 0].ImageIndex]) + " ";
                    html += "<tr>";
                    html += "<td>" + html_icon + mInfoList.Items[mInfoList.Selection.ItemIndex + i, 0].Text + ":&nbsp;" + "&nbsp;" + "</td>";
                    html += "<td>" + mInfoList.Items[mInfoList.Selection.ItemIndex + i, 1].Text + "&nbsp;" + "</td>";
                    html += "</tr>";
                    html += "\r";
                }
                html += Html.HtmlClip.RowEnd;
                html += Html.HtmlClip.RowEnd;

                text = text.Replace("\r\n", "\r");
                text = text.Replace("\r", "\r\n");

                DataObject ido = new DataObject();
                ido.SetData(DataFormats.Text, text);
                ido.SetData(DataFormats.Rtf, html);
                Clipboard.SetDataObject(ido, true);

            }
            catch
            {

            }

        }

        /// <summary>
        /// Copies the selected link rows the same way mCnmi_Copy_Click copies interfaces: hint text
        /// per row, a formatted string, and CRLF-normalised line breaks.
        /// </summary>
        void mCnmi_Copy3_Click(object sender, EventArgs e)
        {
            if (mLinkList.Selection.ItemsCount == 0)
            {
                return;
            }

            try
            {
                string text = "";
                string html = Html.HtmlClip.Header;
                string html_icon;

                for (int i = 0; i < mLinkList.Selection.ItemsCount; i++)
                {
                    html += Html.HtmlClip.RowBegin;
                    try
                    {
                        text += (string)mLinkList.Items[mLinkList.Selection.ItemIndex + i].Value;
                        text += "\r";

                        html_icon = ImageTools.CovertToRTF(mLinkList.Images[mLinkList.Items[mLinkList.Selection.ItemIndex + i, 0].ImageIndex]) + " ";

                        html += html_icon + Html.HtmlClip.CollumnBegin + mLinkList.Items[mLinkList.Selection.ItemIndex + i, 0].Text + Html.HtmlClip.CollumnEnd;
                        html += Html.HtmlClip.CollumnBegin + "<pre>";
                        html += StringLibrary.ToRtf((string)mLinkList.Items[mLinkList.Selection.ItemIndex + i].Value).Replace("\r\n", "<br>");
                    }
                    catch
                    {

                    }
                }

                html += Html.HtmlClip.Footer;
                text = text.Replace("\r\n", "\r");
                text = text.Replace("\r", "\r\n");


                try
                {
                    DataObject ido = new DataObject();
                    ido.SetData(DataFormats.Text, text);
                    ido.SetData(DataFormats.Rtf, html);
                    Clipboard.SetDataObject(ido, true);
                }
                catch
                {

                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Acts only on a user choice with a record loaded, and only when the record is not already
        /// Default: the type is set to Default and saved synchronously, and then the
        /// database-updated notification is raised.
        /// </summary>
        void mCmb_SnmpDeviceType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (IsUpdate)
            {
                return;
            }

            if (SnmpDeviceInfo == null)
            {
                return;
            }

            if (m_SnmpDeviceInfo.SnmpDeviceType == SnmpDeviceTypeEnum.Default)
            {
                return;
            }

            mPbx_SnmpDeviceImage.Image = WorkTracerResources.Instance.GetImageByKey("");

            m_SnmpDeviceInfo.SnmpDeviceType = SnmpDeviceTypeEnum.Default;
            m_SnmpDeviceInfo.Save();

            WorkTracerDataBaseTools.OnDBUpdated();
        }

        /// <summary>
        /// Ignored during the setter's refill or with no record loaded. Choosing the blank entry
        /// shows the placeholder and sets OwnerID to -1, then returns without calling a save.
        /// Choosing an employee stores its ID, starts SaveAsync, and swaps in that employee's photo
        /// or the placeholder.
        /// </summary>
        void mCbx_Employee_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (IsUpdate)
            {
                return;
            }

            if (SnmpDeviceInfo == null)
            {
                return;
            }

            if ((mCbx_Employee.Items[mCbx_Employee.SelectedIndex]) is Employee == false)
            {
                // The old photo is disposed before it is replaced unless it is the shared
                // placeholder.
                if (mPbx_Employee.Image != null && mPbx_Employee.Image != m_Mem_NoPhoto)
                {
                    mPbx_Employee.Image.Dispose();
                    mPbx_Employee.Image = null;
                }

                mPbx_Employee.Image = m_Mem_NoPhoto;
                SnmpDeviceInfo.OwnerID = -1;
                return;
            }

            SnmpDeviceInfo.OwnerID = ((Employee) (mCbx_Employee.Items[mCbx_Employee.SelectedIndex])).ID;
            SnmpDeviceInfo.SaveAsync();

            try
            {
                if (mPbx_Employee.Image != null && mPbx_Employee.Image != m_Mem_NoPhoto)
                {
                    mPbx_Employee.Image.Dispose();
                    mPbx_Employee.Image = null;
                }

                // If reading the employee's Image throws, the picture is left empty rather than
                // showing the placeholder.
                if (((Employee)(mCbx_Employee.Items[mCbx_Employee.SelectedIndex])).Photo != null)
                {
                    try
                    {
                        mPbx_Employee.Image = ((Employee)(mCbx_Employee.Items[mCbx_Employee.SelectedIndex])).Image;
                    }
                    catch
                    {
                    }

                }
                else
                {
                    mPbx_Employee.Image = m_Mem_NoPhoto;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Opens the owner view with the selected entry's text and the record's OwnerID, and does
        /// nothing when no entry is selected.
        /// </summary>
        void mBtn_ShowEmployee_Click(object sender, EventArgs e)
        {
            if (SnmpDeviceInfo == null)
            {
                return;
            }

            if (mCbx_Employee.SelectedIndex < 0)
            {
                return;
            }

            string fio = mCbx_Employee.Items[mCbx_Employee.SelectedIndex].ToString();
            WorkTracerDataBaseTools.OnShowEmployee(fio, null, SnmpDeviceInfo.OwnerID);
        }


        /// <summary>
        /// Выполняет загрузку sensore info с узла
        /// </summary>
        void mBtn_AddToCalc_Click(object sender, EventArgs e)
        {
            // Both the Refresh button on the links tab and this button are wired to this handler.
            // It is not silent, so it polls at once even when the auto-connect setting is off.
            _SnmpDevice_Update(SnmpDeviceInfo, false);
        }

        /// <summary>
        /// Если всё нормально то - сохраняет sensore info
        /// </summary>
        void mBtn_OK_Click(object sender, EventArgs e)
        {
            // Saves only when a record is loaded and it is not empty.
            if (m_SnmpDeviceInfo != null && m_SnmpDeviceInfo.IsEmpty == false)
            {
                SnmpDeviceInfo_Sync();
            }
        }

        void mTlaBar_WinFormsPanel_DoubleClick(object sender, EventArgs e)
        {
            SnmpDeviceInfo_Sync();
        }

        /// <summary>
        /// Производит коммит данных [SnmpDeviceInfo] в базу
        /// </summary>
        void mTbx_Leave(object sender, EventArgs e)
        {
            // Shared by the name, IP, community and description boxes, so leaving any of them
            // saves all changed fields.
            SnmpDeviceInfo_Sync();
        }

        /// <summary>
        /// Производит синхронизацию данных [SnmpDeviceInfo] с данными визуального интерфейса
        /// </summary>
        private void SnmpDeviceInfo_Sync()
        {
            // Compares each box with the record and copies over the values that differ; a null
            // field on the record always counts as changed. Save runs once, and only when
            // something changed. Any exception, including one from Save, is swallowed.
            try
            {
                bool upd_flag = false;

                // Обновляет name
                if (SnmpDeviceInfo == null)
                {
                    return;
                }

                if (SnmpDeviceInfo.DisplayName == null || mTbx_DisplayName.Text != SnmpDeviceInfo.DisplayName)
                {
                    // An empty name box does not clear the name: the record's name is put back.
                    // For example, clearing the box and tabbing away restores the old name. The
                    // IP, community and description are copied even when empty.
                    if (mTbx_DisplayName.Text == null || mTbx_DisplayName.Text.Length == 0)
                    {
                        mTbx_DisplayName.Text = SnmpDeviceInfo.DisplayName;
                    }
                    else
                    {
                        SnmpDeviceInfo.DisplayName = mTbx_DisplayName.Text;
                        upd_flag = true;
                    }
                }

                if (SnmpDeviceInfo.IP == null || mTbx_IP.Text != SnmpDeviceInfo.IP)
                {
                    SnmpDeviceInfo.IP = mTbx_IP.Text;
                    upd_flag = true;
                }

                if (SnmpDeviceInfo.Community == null || mTbx_Community.Text != SnmpDeviceInfo.Community)
                {
                    SnmpDeviceInfo.Community = mTbx_Community.Text;
                    upd_flag = true;
                }

                if (SnmpDeviceInfo.Description == null || mTbx_Description.Text != SnmpDeviceInfo.Description)
                {
                    SnmpDeviceInfo.Description = mTbx_Description.Text;
                    upd_flag = true;
                }

                if (upd_flag == true)
                {
                    SnmpDeviceInfo.Save();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Возвращает/устанавливает состояние отображения вкладок страницы
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public string ViewState
        {
            // Returns the tab control's serialised state, or an empty string if there is none.
            get
            {
                string ret_str = "";

                IViewStateSerialize bookmark = null;
                bookmark = this.tabControl;

                if (bookmark != null)
                {
                    ret_str = ret_str + bookmark.ViewState;
                }

                return ret_str;
            }

            set
            {
                string view_state = value;
                // A null or empty state is ignored, so the tabs keep their current state.
                if (view_state == null || view_state.Length == 0)
                {
                    return;
                }

                IViewStateSerialize bookmark = null;
                bookmark = this.tabControl;

                if (bookmark != null)
                {
                    bookmark.ViewState = view_state;
                }
            }
        }

        /// <summary>
        /// Скрывает индикатор выполнения
        /// </summary>
        private void SetProgress()
        {
            SetProgress(-1);
        }

        /// <summary>
        /// Отображает/скрывает индикатор выполнения и блокирует кнопки обновления
        /// </summary>
        private void SetProgress(float progress)
        {
            // Any value of zero or more shows the marquee bar and disables the OK and both refresh
            // buttons; a negative value hides the bar and enables them. The number itself is never
            // applied to the bar.
            if (InvokeRequired)
            {
                Invoke(new VoidDelegate(delegate { SetProgress(progress); }));
                return;
            }

            if (progress < 0)
            {
                mProgressBar.Hide();
                mBtn_OK.Enabled = true;
                mBtn_AddToCalc.Enabled = true;
                mBtn_Refresh.Enabled = true;
                return;
            }

            if (!mProgressBar.Visible)
            {
                mProgressBar.Show();
            }

            // The three buttons are always switched together, so the OK button's state stands for
            // all of them.
            if (mBtn_OK.Enabled)
            {
                mBtn_OK.Enabled = false;
                mBtn_AddToCalc.Enabled = false;
                mBtn_Refresh.Enabled = false;
            }
        }

        /// <summary>
        /// Опрашивает устройство и сохраняет полученную информацию
        /// </summary>
        private void _SnmpDevice_Update(SnmpDevice snmp_device_info, bool IsSilent)
        {
            // The progress bar is shown only when the device being polled is the one on display,
            // compared by reference. UpdateInfo2 and Save run on the calling thread. Assigning the
            // same object back makes the setter rebuild the lists from the new XML and reset the
            // progress bar without starting another poll.
            if (snmp_device_info == SnmpDeviceInfo)
            {
                SetProgress(0);
            }

            snmp_device_info.UpdateInfo2();
            snmp_device_info.Save();

            if (snmp_device_info == SnmpDeviceInfo)
            {
                SnmpDeviceInfo = snmp_device_info;
            }
        }
    }
}
