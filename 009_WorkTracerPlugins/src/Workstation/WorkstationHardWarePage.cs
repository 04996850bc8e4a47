using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Torbetra;
using CyraTia.DataBase;

using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Plugin;
using WorkTracer.Windows.WMI;
using WorkTracer.Reporting;

namespace WorkTracerPlugins.Workstation
{
    /// <summary>
    /// 工作站硬件信息页
    /// </summary>
    public partial class WorkstationHardWarePage : WorkstationControlPlugin
    {
        private WorkTracer.Windows.Forms.ToolTipMessage tooltip = null;
        private WorkTracer.Windows.Forms.ListView listView;
        private System.Windows.Forms.ProgressBar progressBar;
        private WorkTracer.Windows.Forms.Button button_RefreshTheListView;
        private WorkTracer.Windows.Forms.ContextMenu ContextMenu_Output;
        private WorkTracer.Windows.Forms.MenuItem MenuItem_OutputMethod_Copy;
        private WorkTracer.Windows.Forms.MenuItem MenuItem_OutputToWord;
        private WorkTracer.Windows.Forms.MenuItem MenuItem_Separator1;
        private System.ComponentModel.Container components = null;
        private int ImageIndex_Workstation;
        private int ImageIndex_PowerConf;
        private int ImageIndex_Battery;
        private int ImageIndex_Baseboard;
        private int ImageIndex_CPU;
        private int ImageIndex_Memory;
        private int ImageIndex_DeskMemory;
        private int ImageIndex_Cache;
        private int ImageIndex_IDEConftroller;
        private int ImageIndex_SCSIConftroller;
        private int ImageIndex_Disk;
        private int ImageIndex_Partition;
        private int ImageIndex_VideoConftroller;
        private int ImageIndex_VideoMemory;
        private int ImageIndex_Display;
        private int ImageIndex_Net;
        private int ImageIndex_DHCP;
        private WorkTracer.Windows.Forms.MenuItem MenuItem_OutputMethod_Save;
        private WorkTracer.Windows.Forms.MenuItem MenuItem_Separator2;
        private WorkTracer.Windows.Forms.ComboBox comboBox_WorkstationValueTime;
        private System.Windows.Forms.Label label_WorkstationValueTime;
        private int ImageIndex_Sound;
        private bool ignoreSelectionChangeEvent = false;
        private delegate void DNewTooltip(Control ctrl_tip, String tip, String caption);
        private DNewTooltip fNewTooltip = null;

        public override string DisplayName
        {
            get{ return Language.T("硬件信息") + "　"; }
        }

        public override Image Image
        {
            get{ return Language.GetImage("PluginWorkstationHardWarePageIcon"); }
        }

        public override string Description
        {
            get{ return Language.T("工作站硬件信息查阅页面"); }
        }

        public override PluginCategory Category
        {
            get{ return PluginCategory.Workstation; }
        }

        public override int Index
        {
            get { return 3 + 0; }
        }

        public WorkstationHardWarePage()
        {
            InitializeComponent();
            CustomInitialize();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private void WorkstationHardWarePage_Load(object sender, EventArgs e) { }

        private void InitializeComponent()
        {
            this.listView = new WorkTracer.Windows.Forms.ListView();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.button_RefreshTheListView = new WorkTracer.Windows.Forms.Button();
            this.ContextMenu_Output = new WorkTracer.Windows.Forms.ContextMenu();
            this.MenuItem_OutputMethod_Copy = new WorkTracer.Windows.Forms.MenuItem();
            this.MenuItem_Separator1 = new WorkTracer.Windows.Forms.MenuItem();
            this.MenuItem_OutputMethod_Save = new WorkTracer.Windows.Forms.MenuItem();
            this.MenuItem_Separator2 = new WorkTracer.Windows.Forms.MenuItem();
            this.MenuItem_OutputToWord = new WorkTracer.Windows.Forms.MenuItem();
            this.comboBox_WorkstationValueTime = new WorkTracer.Windows.Forms.ComboBox();
            this.label_WorkstationValueTime = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.listView.ColumnFont = new System.Drawing.Font("宋体", 10F);
            this.listView.ColumnHeight = 22;
            this.listView.ColumnTextColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.listView.CommentHeight = 26;
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.Editable = false;
            this.listView.EnableCollumnClick = true;
            this.listView.EnableFullRowSelect = true;
            this.listView.EnableMultiSelect = true;
            this.listView.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
            this.listView.HotColor = System.Drawing.Color.FromArgb(100, 200, 208, 225);
            this.listView.Image = null;
            this.listView.ItemHeight = 22;
            this.listView.ItemTextColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.Name = "listView";
            this.listView.SecondColor = System.Drawing.Color.DarkGray;
            this.listView.SelectedColor = System.Drawing.Color.FromArgb(200, 208, 225);
            this.listView.Size = new System.Drawing.Size(933, 756);
            this.listView.TabIndex = 0;
            this.listView.Theme = WorkTracer.Windows.Forms.ControlThemes.Blue;
            this.listView.ItemRightClick += new WorkTracer.Windows.Forms.ListView.ItemRightClickHandler(this.listView_RightClickHandler);
            // 
            // progressBar
            // 
            this.progressBar.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.progressBar.Location = new System.Drawing.Point(678, 712);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(236, 16);
            this.progressBar.TabIndex = 5;
            this.progressBar.Value = 30;
            this.progressBar.Visible = false;
            // 
            // button_RefreshTheListView
            // 
            this.button_RefreshTheListView.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.button_RefreshTheListView.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
            this.button_RefreshTheListView.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.button_RefreshTheListView.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_RefreshTheListView.Location = new System.Drawing.Point(840, 731);
            this.button_RefreshTheListView.Name = "button_RefreshTheListView";
            this.button_RefreshTheListView.SecondColor = System.Drawing.Color.DarkGray;
            this.button_RefreshTheListView.Size = new System.Drawing.Size(90, 22);
            this.button_RefreshTheListView.TabIndex = 6;
            this.button_RefreshTheListView.Text = "刷新";
            this.button_RefreshTheListView.Click += new System.EventHandler(this.button_RefreshTheListView_Click);
            // 
            // ContextMenu_Output
            // 
            this.ContextMenu_Output.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
            this.ContextMenu_Output.ItemHeight = 20;
            this.ContextMenu_Output.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.MenuItem_OutputMethod_Copy,
                this.MenuItem_Separator1,
                this.MenuItem_OutputMethod_Save,
                this.MenuItem_Separator2,
                this.MenuItem_OutputToWord});
            this.ContextMenu_Output.SecondColor = System.Drawing.Color.DarkGray;
            this.ContextMenu_Output.Theme = WorkTracer.Windows.Forms.ControlThemes.Blue;
            this.ContextMenu_Output.WidthMin = 0;
            // 
            // MenuItem_OutputMethod_Copy
            // 
            this.MenuItem_OutputMethod_Copy.ID = 0;
            this.MenuItem_OutputMethod_Copy.Image = null;
            this.MenuItem_OutputMethod_Copy.Index = 0;
            this.MenuItem_OutputMethod_Copy.OwnerDraw = true;
            this.MenuItem_OutputMethod_Copy.Text = "复制到剪贴板";
            this.MenuItem_OutputMethod_Copy.Value = null;
            this.MenuItem_OutputMethod_Copy.Click += new System.EventHandler(this.MenuItem_CopyToClipboard_Click);
            // 
            // MenuItem_Separator1
            // 
            this.MenuItem_Separator1.ID = 0;
            this.MenuItem_Separator1.Image = null;
            this.MenuItem_Separator1.Index = 1;
            this.MenuItem_Separator1.OwnerDraw = true;
            this.MenuItem_Separator1.Text = "-";
            this.MenuItem_Separator1.Value = null;
            // 
            // MenuItem_OutputMethod_Save
            // 
            this.MenuItem_OutputMethod_Save.ID = 0;
            this.MenuItem_OutputMethod_Save.Image = null;
            this.MenuItem_OutputMethod_Save.Index = 2;
            this.MenuItem_OutputMethod_Save.OwnerDraw = true;
            this.MenuItem_OutputMethod_Save.Text = "保存到文件";
            this.MenuItem_OutputMethod_Save.Value = null;
            this.MenuItem_OutputMethod_Save.Click += new System.EventHandler(this.MenuItem_SaveToFile_Click);
            // 
            // MenuItem_Separator2
            // 
            this.MenuItem_Separator2.ID = 0;
            this.MenuItem_Separator2.Image = null;
            this.MenuItem_Separator2.Index = 3;
            this.MenuItem_Separator2.OwnerDraw = true;
            this.MenuItem_Separator2.Text = "-";
            this.MenuItem_Separator2.Value = null;
            // 
            // MenuItem_OutputToWord
            // 
            this.MenuItem_OutputToWord.ID = 0;
            this.MenuItem_OutputToWord.Image = null;
            this.MenuItem_OutputToWord.Index = 4;
            this.MenuItem_OutputToWord.OwnerDraw = true;
            this.MenuItem_OutputToWord.Text = "输出到 Word";
            this.MenuItem_OutputToWord.Value = null;
            this.MenuItem_OutputToWord.Click += new System.EventHandler(this.MenuItem_OutputToWord_Click);
            // 
            // comboBox_WorkstationValueTime
            // 
            this.comboBox_WorkstationValueTime.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.comboBox_WorkstationValueTime.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBox_WorkstationValueTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_WorkstationValueTime.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
            this.comboBox_WorkstationValueTime.Image = null;
            this.comboBox_WorkstationValueTime.Location = new System.Drawing.Point(678, 731);
            this.comboBox_WorkstationValueTime.Name = "comboBox_WorkstationValueTime";
            this.comboBox_WorkstationValueTime.SecondColor = System.Drawing.Color.DarkGray;
            this.comboBox_WorkstationValueTime.Size = new System.Drawing.Size(156, 21);
            this.comboBox_WorkstationValueTime.Sorted = true;
            this.comboBox_WorkstationValueTime.TabIndex = 12;
            this.comboBox_WorkstationValueTime.Theme = WorkTracer.Windows.Forms.ControlThemes.Blue;
            this.comboBox_WorkstationValueTime.SelectionChangeCommitted += new System.EventHandler(this.comboBox_WorkstationValueTime_SelectionChangeCommitted);
            // 
            // label_WorkstationValueTime
            // 
            this.label_WorkstationValueTime.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.label_WorkstationValueTime.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.label_WorkstationValueTime.Location = new System.Drawing.Point(562, 734);
            this.label_WorkstationValueTime.Name = "label_WorkstationValueTime";
            this.label_WorkstationValueTime.Size = new System.Drawing.Size(110, 13);
            this.label_WorkstationValueTime.TabIndex = 13;
            this.label_WorkstationValueTime.Text = "历史数据时间";
            this.label_WorkstationValueTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // WorkstationHardWarePage
            // 
            this.Controls.Add(this.label_WorkstationValueTime);
            this.Controls.Add(this.comboBox_WorkstationValueTime);
            this.Controls.Add(this.button_RefreshTheListView);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.listView);
            this.Name = "WorkstationHardWarePage";
            this.Size = new System.Drawing.Size(933, 756);
            this.Load += new System.EventHandler(this.WorkstationHardWarePage_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 布局自定义初始化
        /// </summary>
        protected void CustomInitialize()
        {
            //设置布局文字和图像
            button_RefreshTheListView.Image = Language.GetImage("ToolWorkstationRefreshIcon");

            Language.TL(button_RefreshTheListView);
            Language.TL(label_WorkstationValueTime);

            MenuItem_OutputMethod_Copy.Text
                = Language.T(MenuItem_OutputMethod_Copy.Text);
            MenuItem_OutputToWord.Text
                = Language.T(MenuItem_OutputToWord.Text);
            MenuItem_OutputMethod_Save.Text
                = Language.T(MenuItem_OutputMethod_Save.Text);

            int columnIndex = listView.Columns.Add(Language.T("硬件单元"), 270);
            listView.Columns.Add(Language.T("完整信息"), 120);
            listView.Columns.Add(Language.T("简要信息"), 180);

            listView.Columns[columnIndex].Image = Language.GetImage("ToolHardWareIcon");

            //设置图像列表
            ImageIndex_Workstation = listView.Images.Add(Language.GetImage("ToolWorkstationIcon"));

            ImageIndex_PowerConf = listView.Images.Add(Language.GetImage("ToolPowerIcon"));
            ImageIndex_Battery = listView.Images.Add(Language.GetImage("ToolBatteryIcon"));
            ImageIndex_Baseboard = listView.Images.Add(Language.GetImage("ToolBaseBoardIcon"));
            ImageIndex_CPU = listView.Images.Add(Language.GetImage("ToolCPUIcon"));
            ImageIndex_Memory = listView.Images.Add(Language.GetImage("ToolMemoryIcon"));
            ImageIndex_DeskMemory = listView.Images.Add(Language.GetImage("ToolDeskMemoryIcon"));
            ImageIndex_Cache = listView.Images.Add(Language.GetImage("ToolCacheIcon"));
            ImageIndex_IDEConftroller = listView.Images.Add(Language.GetImage("ToolIDEConfIcon"));
            ImageIndex_SCSIConftroller = listView.Images.Add(Language.GetImage("ToolSCSIConfIcon"));
            ImageIndex_Disk = listView.Images.Add(Language.GetImage("ToolDiskIcon"));
            ImageIndex_Partition = listView.Images.Add(Language.GetImage("ToolPartitionIcon"));
            ImageIndex_VideoConftroller = listView.Images.Add(Language.GetImage("ToolVideoConfIcon"));
            ImageIndex_VideoMemory = listView.Images.Add(Language.GetImage("ToolVideoMemoryIcon"));
            ImageIndex_Display = listView.Images.Add(Language.GetImage("ToolDisplayIcon"));
            ImageIndex_Sound = listView.Images.Add(Language.GetImage("ToolSoundIcon"));
            ImageIndex_Net = listView.Images.Add(Language.GetImage("ToolNetIcon"));
            ImageIndex_DHCP = listView.Images.Add(Language.GetImage("ToolDHCPIcon"));

            MenuItem_OutputMethod_Copy.Image = Language.GetImage("ToolCopyIcon");
            MenuItem_OutputToWord.Image = Language.GetImage("ToolWordIcon");
            MenuItem_OutputMethod_Save.Image = Language.GetImage("ToolFileIcon");

            WorkstationControlPlugin.RequiredReload += this.WorkstationControlPlugin_RequiredReload;
        }

        /// <summary>
        /// 更新显示工作站信息
        ///  按datetoGet的时间取值
        /// </summary>
        /// <param name="info">工作站管理信息</param>
        public override void UpdateWorkstationInfo(IWorkstation info)
        {
            try
            {
                listView.Items.Clear();
                if (info == null)
                {
                    listView.Text = null;
                    return;//没有任何有效工作站数据
                }

                bool act = false, reload = false;
                act = WorkTracerDataBaseTools.Settings.EnableAutoConnectAndLoad;
                reload = WorkTracerDataBaseTools.Settings.EnableAutoConnectAndReLoad;

                if (info.Hardwares == null || info.Hardwares.Length == 0)
                {
                    //加载硬件信息
                    if (!ReferenceEquals(info, this.LastWorkstationInfo))
                        if (act)
                            this.UpdateListBegin(info, true);
                }
                else
                {
                string[] HardwareData = info.Hardwares;

                CyraTia.DataBase.Workstation ws = (CyraTia.DataBase.Workstation)info;

                DateTime dateToGet = DateTime.MaxValue;
                if (comboBox_WorkstationValueTime.SelectedItem != null
                    && comboBox_WorkstationValueTime.SelectedItem.GetType() == typeof(DateTime))
                    dateToGet = (DateTime)comboBox_WorkstationValueTime.SelectedItem;
                int prevSelectedIndex = comboBox_WorkstationValueTime.SelectedIndex;

                //清空下拉列表
                comboBox_WorkstationValueTime.Items.Clear();
                comboBox_WorkstationValueTime.Items.Add("");
                foreach (WorkstationValue v in ws.WorkstationValues)
                {
                    if (v.Name == CyraTia.DataBase.Workstation.sn_InstalledHardware)
                    {
                        comboBox_WorkstationValueTime.Items.Add(v.DateTime); //填充列表
                        if (dateToGet == v.DateTime)//获取相应时间的数据
                            HardwareData = WorkTracer.Tools.HtmlDecodeStringList(v.Value);
                    }
                }
                ignoreSelectionChangeEvent = true;
                try
                {
                    comboBox_WorkstationValueTime.SelectedIndex = prevSelectedIndex;
                }
                catch { }
                Application.DoEvents();
                ignoreSelectionChangeEvent = false;

                for (int l = 0; l < HardwareData.Length; l++)
                {
                    if (FastString.IsEmpty(HardwareData[l])) continue;
                    int i = listView.Items.Add(new string[listView.Columns.Count]);
                    listView.Items[i].ImageIndex = 0;

                    listView.Items[i, 0].Value = HardwareData[l];
                    listView.Items[i, 0].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.XmlString;

                    //完整信息
                    listView.Items[i, 0].Text = WorkTracer.Tools.GetValueFromSprList(HardwareData[l], "Name", '\n');
                    int second_section = 2;
                    listView.Items[i, second_section].Text = WorkTracer.Tools.GetValueFromSprList(HardwareData[l], "Description", '\n');

                    string eifo_defValue = WorkTracer.Tools.GetValueFromSprList(HardwareData[l], "确认", '\n');
                    string eifo_exValue = WorkTracer.Tools.GetValueFromSprList(HardwareData[l], "忽略", '\n');

                    if (!FastString.IsEmpty(eifo_defValue) && eifo_defValue.ToLower() == "true")
                    {
                        listView.Items[i, second_section].Color = Color.LightGreen;
                        listView.Items[i, second_section].Text += "　" + Language.T("已确认");
                    }
                    else if (!FastString.IsEmpty(eifo_exValue) && eifo_exValue.ToLower() == "true")
                    {
                        listView.Items[i, second_section].Color = Color.LightGray;
                        listView.Items[i, second_section].Text += "　" + Language.T("已忽略");
                    }

                    //简要信息
                    string brief = WorkTracer.Tools.GetValueFromSprList(HardwareData[l], "PNPClass", '\n');
                    if (!FastString.IsEmpty(brief))
                    {
                        listView.Items[i, 1].Text = brief;
                        int imageIndex = ImageIndex_Workstation;
                        switch (brief)
                        {
                            case "内存":
                                imageIndex = ImageIndex_Memory;
                                break;
                            case "显示控制器":
                                imageIndex = ImageIndex_VideoConftroller;
                                break;
                            case "电池":
                                imageIndex = ImageIndex_Battery;
                                break;
                            case "物理内存": //物理内存大小; 
                                if (imageIndex == 0)
                                    imageIndex = ImageIndex_IDEConftroller;
                                try
                                {
                                    long capacity = long.Parse(WorkTracer.Tools.GetValueFromSprList(HardwareData[l], "容量", "∧"));
                                    listView.Items[i, 0].Text += "　" + (capacity / 1048576).ToString() + " M";
                                }
                                catch { } break;
                            case "SCSI 控制器":
                                imageIndex = ImageIndex_SCSIConftroller;
                                break;
                            case "显示器":
                                imageIndex = ImageIndex_Display;
                                break;
                            case "主板":
                                imageIndex = ImageIndex_Baseboard;
                                break;
                            case "处理器":
                                imageIndex = ImageIndex_CPU;
                                break;
                            case "声卡":
                                imageIndex = ImageIndex_Sound;
                                break;
                            case "磁盘分区":
                            case "逻辑磁盘":
                                imageIndex = ImageIndex_Partition;
                                break;
                            case "电源":
                                imageIndex = ImageIndex_PowerConf;
                                break;
                            case "内存插槽":
                                imageIndex = ImageIndex_DeskMemory;
                                break;
                            case "高速缓存":
                                imageIndex = ImageIndex_Cache;
                                break;
                            case "显存":
                            case "视频内存":
                            case "显示内存":
                                imageIndex = ImageIndex_VideoMemory;
                                break;
                            case "DHCP":
                                imageIndex = ImageIndex_DHCP;
                                break;
                            case "网络适配器":
                                imageIndex = ImageIndex_Net;
                                try
                                {
                                    long capacity = long.Parse(WorkTracer.Tools.GetValueFromSprList(HardwareData[l], "容量", "∧"));
                                    listView.Items[i, 0].Text += "　" + (capacity / 1048576).ToString() + " M";
                                }
                                catch { } break;
                            default:
                                break;
                        }
                        listView.Items[i, 0].ImageIndex = imageIndex;
                    }

                    //图标特殊处理-异常检测
                    string error = WorkTracer.Tools.GetValueFromSprList(HardwareData[l], "Status", '\n');
                    if (!FastString.IsEmpty(error))
                    {
                        int imageIndex = listView.Items[i, 0].ImageIndex;
                        switch (error)
                        {
                            case "Critical": imageIndex = ImageIndex_Disk; break;
                            } listView.Items[i, 0].ImageIndex = imageIndex;
                    }

                    //简要信息标注颜色
                    string briefColor = WorkTracer.Tools.GetValueFromSprList(HardwareData[l], "颜色", '\n');
                    if (!FastString.IsEmpty(briefColor))
                    {
                        Color color = Color.Empty;
                        switch (briefColor)
                        {
                            case "黄": color = Color.Yellow; break;
                            case "灰": color = Color.LightGray; break;
                            case "红": color = Color.Red; break;
                            default: break;
                        } if (color != Color.Empty)
                            listView.Items[i, 1].Color = color;
                    }
                }

                if (!ReferenceEquals(info, this.LastWorkstationInfo))
                    if (reload)
                        this.UpdateListBegin(info, true);
                }
            }
            catch (Exception e)
            {
                MessagesStream.Message(e.Message);
            }

            listView.Selection.ItemIndex = -1;
            listView.Selection.ColumnIndex = -1;

            //设置标头
            listView.Text = Language.T("硬件") + " – " + info.ToString();

            if (info.Hardwares == null || info.Hardwares.Length == 0)
                listView.Text = (DisplayName.Trim() + " — "
                    + Language.T("读取数据") + " – " + "0");

            listView.Refresh();
        }

        private void button_RefreshTheListView_Click(object sender, EventArgs e)
        {
            if (WorkstationInfo == null) return;

            //始终读取最新（当前）数据
            try
            {
                comboBox_WorkstationValueTime.SelectedIndex = 0;
            }
            catch { } //不因为combox的问题而导致崩溃

            UpdateListBegin(WorkstationInfo, false);

            listView.Focus();
        }

        private void button_UpdateHardWareInfo_Click(object sender, EventArgs e)
        {
            WorkstationInfo.Hardwares = null;
            WorkstationInfo = WorkstationInfo;
        }

        private void comboBox_WorkstationValueTime_SelectionChangeCommitted(object sender, EventArgs e)
        {
            WorkstationInfo = WorkstationInfo;//强制更新
        }

        private void listView_RightClickHandler(WorkTracer.Windows.Forms.ListView.Item item, int col, int sec, Rectangle part)
        {
            if (item == null)
            {
                MenuItem_Separator1.Visible = false;
                MenuItem_OutputMethod_Copy.Visible = false;
            }
            else
            {
                MenuItem_Separator1.Visible = true;
                MenuItem_OutputMethod_Copy.Visible = true;
            }
            ContextMenu_Output.Show(this, PointToClient(Cursor.Position));
        }

        //复制至剪贴板
        private void MenuItem_CopyToClipboard_Click(object sender, EventArgs e)
        {
            if (listView.Selection.Item == null) return;
            //复制支持类型：
            //XmlString
            string tmp = "";

            string rtf = "{\\rtf1\\ansi\\ansicpg936\\deff0\\deflang1033\\deflangfe2052 "
            //RTF Header - Font Table
                + "{\\fonttbl"
                + "{\\f0\\fswiss Arial;}"
                + "{\\f1\\fnil\\fcharset134 \\'cb\\'ce\\'cc\\'e5;}"
            + "}"
            //RTF Header - Color Table
                + "{\\colortbl ;"
                + "\\red230\\green72\\blue47;"
                + "\\red220\\green220\\blue230;\\red0\\green0\\blue230;\\red22\\green120\\blue0;\\red200\\green0\\blue0;}"
            //Page Setting
                + "\\uc1\\paperw11906\\paperh16838\\margl720\\margr720\\margt720\\margb720\\gutter0";
            int i;
            for (i = 0; i < listView.Selection.ItemsCount; i++)
            { //复制至剪贴板
                rtf += "";
                try
                {
                    tmp += (string)listView.Items[listView.Selection.ItemIndex + i].Value;
                    tmp += "∧";

                    string imageRTF = ImageTools.CovertToRTF(listView.Images[listView.Items[listView.Selection.ItemIndex + i, 0].ImageIndex]) + "\t";
                    rtf += imageRTF + "\t" + listView.Items[listView.Selection.ItemIndex + i, 1].Text + @"\tab\tab";

                    //######生成硬件细节RTF
                    rtf += "";
                    rtf += Language.EscapeRtf((string)listView.Items[listView.Selection.ItemIndex + i].Value).Replace("\n", @"\par ");
                }
                catch { }
            } rtf += "}";
            tmp = tmp.Replace(";\n", "∧");
            tmp = tmp.Replace("∧", ";\n");

            try
            {
                DataObject p = new DataObject();
                p.SetData(DataFormats.Text, tmp);
                p.SetData(DataFormats.Rtf, rtf);
                Clipboard.SetDataObject(p, true);
            }
            catch { }
        }

        //保存至文件
        private void MenuItem_SaveToFile_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Title = Language.T("保存硬件信息");
            saveFileDialog1.Filter = ("" + "" + ""
                + "XML 文档（*.xml）|*.xml|"
                + "HTML 文档（*.html）|*.html|"
                + "Web 网页（*.mht）|*.mht|"
                + "Word 文档（*.doc）|*.doc|"
                + "Microsoft Excel 文档（*.xls）|*.xls");
            saveFileDialog1.FilterIndex = 0;
            saveFileDialog1.RestoreDirectory = true;
            saveFileDialog1.FileName = WorkTracer.Tools.GetTimeForReport() + "_" + ((object)WorkstationInfo).ToString() + "";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                if (saveFileDialog1.FileName != null)
                    SavePage(saveFileDialog1.FileName);
            saveFileDialog1.Dispose();
        }

        private void MenuItem_OutputToWord_Click(object sender, EventArgs e)
        {
            button_RefreshTheListView_Click(this, EventArgs.Empty);
        }

        private void ShowToolTip(Control ctrl_tip, String tip, String caption)
        {
            if (fNewTooltip == null)
                fNewTooltip = new DNewTooltip(ShowToolTipInner);
            try
            {
                if (this.Created)
                    this.BeginInvoke(fNewTooltip, ctrl_tip, tip, caption);
            }
            catch { }
        }

        protected override void UpdateList(IWorkstation ws, bool silence)
        {
            if (silence)
            {
                if (ReferenceEquals(ws, WorkstationInfo))
                    this.SetProgress(0);

                Thread.Sleep(1000 + Language.GetRandomInteger() % 500);//防止频繁更新

                if (!ReferenceEquals(ws, WorkstationInfo)) return;//防止其更新
            }
            if (ReferenceEquals(ws, WorkstationInfo))
                this.SetProgress(0);

            string error;
            bool isNetSucceed = false;

            ManagementScopeEx scope = WMICommon.ConnectToWMI(silence ? null : this, ws.DnsName, out error, out isNetSucceed);
            if (scope == null)
            {
                if (!silence) MessagesStream.ShowMessageError(this, error,
                    Language.T("连接指定工作站") + "　" + ws.DnsName,
                    (!ReferenceEquals(ws, WorkstationInfo)) || silence);

                if (ReferenceEquals(ws, WorkstationInfo))
                    if (Visible)
                        if (silence && error != null && error != Language.T("连接成功"))
                            WorkTracer.Windows.Forms.ToolTipMessage.ShowToolTipWarning(button_RefreshTheListView,
                                error + "　" + Language.T("请重试"), ws.DnsName + "　" + Description);
                
                return;
            }

            //是否请求自动刷新
            if (!silence) WorkstationControlPlugin.OnRequiredReload(this);

          if (ReferenceEquals(ws, WorkstationInfo))
              this.SetProgress(0.1f);

            string[] hwInfo = null;

            if (WMIHardware.GetHardwares(scope, out hwInfo, out error, new WMICommon.ProgressHandle(this.OnProgress), ws, ws))
                ws.Hardwares = WMIHardware.MergeList(ws.Hardwares, hwInfo, !silence);
        }

        private delegate void DSave(string fileName);
        private DSave fSave = null;
        private void SavePage(string fileName)
        {
            if (fSave == null) fSave = SaveInner;
            fSave.BeginInvoke(fileName, null, null);
        }

        private void SaveInner(string fileName)
        {
            string caption = Language.T("工作站硬件信息查阅页面") + "　" +
                ((object)WorkstationInfo).ToString()
                    + "\n";

            XmlDocument xmldoc = Report.MakeXmlReportFromListView(listView, caption, null);
            if (xmldoc != null)
            {
                bool done = false;
                if (fileName.ToLower().IndexOf(".xml") > 0)
                    done = Report.SaveReportAsXmlFile(xmldoc, fileName);
                else if (fileName.ToLower().IndexOf(".htm") > 0
                    || fileName.ToLower().IndexOf(".html") > 0)
                    done = Report.SaveReportAsHtmlFile(xmldoc, fileName);
                else if (fileName.ToLower().IndexOf(".mht") > 0
                    || fileName.ToLower().IndexOf(".mhtml") > 0)
                    done = Report.SaveReportAsMHtmlFile(xmldoc, fileName);
                else if (fileName.ToLower().IndexOf(".doc") > 0)
                    done = Report.SaveReportAsDocFile(xmldoc, fileName);
                else if (fileName.ToLower().IndexOf(".xls") > 0)
                    done = Report.SaveReportAsExcelFile(xmldoc, fileName);

                if (done)
                  System.Diagnostics.Process.Start(fileName);              
            }
        }

        private void ShowToolTipInner(Control ctrl_tip, String tip, String caption)
        {
            tooltip = new WorkTracer.Windows.Forms.ToolTipMessage();
            tooltip.Title = caption;
            tooltip.Parent = ctrl_tip;
            tooltip.TitleIcon = WorkTracer.Windows.Forms.TooltipIcon.Warning;
            tooltip.Text = tip;

            tooltip.Align = WorkTracer.Windows.Forms.BalloonAlignment.BottomLeft;
            tooltip.CenterStem = false;
            tooltip.UseAbsolutePositioning = false;

            tooltip.Show();
        }

        private string WCode(string Code)
        {
            if (Code == "0x00(工作站)") return "工作站";
            if (Code == "0x01") return "桌面型机箱";
            if (Code == "0x02") return "塔型机箱";
            if (Code == "0x03") return "折叠型小机箱";
            if (Code == "0x04") return "微型机箱";
            if (Code == "0x05") return "微型塔式机箱";
            if (Code == "0x06") return "集成机箱";
            if (Code == "0x07") return "便携式机箱";
            if (Code == "0x08") return "卡式机箱";
            if (Code == "0x09") return "掌上机箱";

            if (Code == "0x10") return "全塔式服务器";
            if (Code == "0x11") return "合式服务器";
            if (Code == "0x12") return "瘦弱服务器";
            if (Code == "0x13") return "刀片服务器";

            if (Code == "0x30(移动终端)") return "移动终端";
            if (Code == "0x31") return "单连接器移动终端";
            if (Code == "0x32") return "双连接器移动终端";
            if (Code == "0x33") return "VME 总线机箱";
            if (Code == "0x34") return "多系统机箱";
            if (Code == "0x35") return "紧凑型 PCI 机箱";
            if (Code == "0x36") return "高级 TCA 机箱";
            return Code;
        }
    }
}
