/*
 * Builds an HTML hardware report for a list of workstations and can first refresh each
 * workstation's hardware list over WMI. MakeReport walks the objects and decides for each
 * workstation whether to rescan it: when forced, or when its ID is negative and no hardware is
 * cached. Progress goes out through the callback, and ScanWorkstation connects, fetches hardware
 * records and merges them into ws.Hardwares. Each workstation then becomes a header block holding
 * one row per non-printer record, parsed from newline-separated key/value text. After the blocks
 * come a table header, Base64-embedded device icons, a title icon, an image-library picture and
 * the footer.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Windows;
using WMI = WorkTracer.Windows.WMI;
using WorkTracer.Plugin;
using WorkTracer.Reporting;

using WorkTracer.Windows.Forms;

namespace WorkTracerPlugins.Workstation
{
    /// <summary>
    /// Report plugin whose name, image and description are resource lookups; its only state is the
    /// two progress fields that ScanWorkstation reads.
    /// </summary>
    public class WorkstationHardWareReport : WorkTracer.Plugin.WSReportPlugin
    {
        /// <summary>
        /// 插件的名称
        /// </summary>
        public override string DisplayName
        { get { return WorkTracer.ResourceAssistant.GetString("Plugin_Report_WorkstationHardwareReport_Name"); } }
        /// <summary>
        /// 插件的图标
        /// </summary>
        public override Image Image
        { get { return WorkTracer.ResourceAssistant.GetImage("Plugin_Report_WorkstationHardwareReport_Image"); } }
        /// <summary>
        /// 插件的描述
        /// </summary>
        public override string Description
        { get { return WorkTracer.ResourceAssistant.GetString("Plugin_Report_WorkstationHardwareReport_Description"); } }
        /// <summary>
        /// 插件的类别
        /// </summary>
        public override PluginCategory Category
        { get { return PluginCategory.EditorPlugin; } }
        /// <summary>
        /// 销毁插件
        /// </summary>
        protected override void Dispose(bool b)
        {

        }
        /// <summary>
        /// 生成工作台硬件报表。
        /// </summary>
        /// <param name="objects">数据。</param>
        /// <param name="force">强制读取数据。</param>
        /// <param name="detail">是否显示差异内容。</param>
        /// <param name="handle">进度回调函数。</param>
        /// <param name="control">父控件。</param>
        /// <returns>报表内容。</returns>
        public override string MakeReport(System.Collections.ArrayList objects, bool force, bool detail, ProgressHandle handle, Control control)
        {
            // 是否终止。
            bool cancel = false;
            // 生成报表。
            string report = "";
            // Entries are handled in list order, and each workstation's HTML block is appended to
            // report as soon as it is built.
            for (int i = 0; i < objects.Count; i++)
            {
                // 获取工作台。
                IWorkstation ws = objects[i] as IWorkstation;
                // Entries that are not IWorkstation, including null entries, add nothing to the
                // report and trigger no callback.
                if (ws != null)
                {
                    // 显示读取状态。
                    if (force || (ws.ID < 0 && (ws.Hardwares == null || ws.Hardwares.Length == 0)))
                    {
                        // Reached when force is set, or when ID is negative and Hardwares is null
                        // or empty. For example, ID -1 with Hardwares null rescans, while ID 5
                        // with Hardwares null takes the cached branch unless forced. Start is
                        // announced with progress 0.
                        if (handle != null)
                            handle(this, ws, ProgressState.Start, 0,
                                    ResourceAssistant.GetString("Common_Message_Scanning"), out cancel);
                        // A cancel from the Start callback ends the whole workstation loop, but
                        // the table header, icons and footer after the loop are still appended.
                        if (cancel)
                            break;

                        // 读取数据。
                        string error = null;
                        // Connects using the parent control and hands back error text through the
                        // out parameter; a null scope means the connection failed.
                        WMI.ManagementScopeEx scope = WMI.WMICommon.ConnectToWMI(control, ws.DnsName, out error);
                        // On failure the hardware list is left unchanged and ReportError goes out
                        // with progress 1. When no error text came back, the generic
                        // WMI-connection message is used instead. The block below is still
                        // rendered, showing the not-read row if nothing is cached.
                        if (scope == null)
                        {
                            // 连接不到，显示错误消息。
                            if (handle != null)
                                handle(this, ws, ProgressState.ReportError, 1, error == null ? ResourceAssistant.GetString("Common_Message_LoadErrors_ConnectToWMI") : error, out cancel);
                        }
                        else
                        {
                            // 读取数据。
                            ScanWorkstation(ws, handle);
                        }
                    }
                    else if (handle != null)
                    {
                        // Without rescanning, a non-empty cached list is reported as Completion
                        // with progress 1; a missing or empty list is reported as ReportError with
                        // progress 0.
                        if (ws.Hardwares != null && ws.Hardwares.Length > 0)
                            handle(this, ws, ProgressState.Completion, 1, ResourceAssistant.GetString("Plugin_Report_WorkstationHardwareReport_Message_Cached"),
                                    out cancel);
                        else
                            handle(this, ws, ProgressState.ReportError, 0, ResourceAssistant.GetString("Common_Message_LoadErrors_NullData"),
                                    out cancel);
                    }
                    WorkTracer.ResourceAssistant.GetString("Common_Name_Workstation");
                    if (ws.WorkstationType == WorkstationTypeEnum.Computer)
                        WorkTracer.ResourceAssistant.GetString("Common_Name_Computer");
                    if (ws.WorkstationType == WorkstationTypeEnum.WebBrowser)
                        WorkTracer.ResourceAssistant.GetString("Common_Name_WebBrowser");
                    if (ws.WorkstationType == WorkstationTypeEnum.Terminal)
                        WorkTracer.ResourceAssistant.GetString("Common_Name_Terminal");
                    if (ws.WorkstationType == WorkstationTypeEnum.ThinClient)
                        WorkTracer.ResourceAssistant.GetString("Common_Name_ThinClient");
                    // The header template is filled by replacing each placeholder token in turn;
                    // string.Replace substitutes every occurrence of a token. Colspan is 5 with
                    // detail and 3 without, matching the extra columns that rows carry in detail
                    // mode.
                    string wsheader = Report.WS_HEADER;
                    // The type placeholder receives the resource key itself, while the type-text
                    // placeholder below receives the localized string looked up with that same
                    // key.
                    wsheader = wsheader.Replace(Report.WS_HEADER_TYPE, WorkTracer.ObjectDialog.GetTypeResourceKey(ws));
                    wsheader = wsheader.Replace(Report.WS_HEADER_COLSPAN, (detail ? 5 : 3) + "");
                    wsheader = wsheader.Replace(Report.WS_HEADER_NAME, Report.HtmlEncode(ws.ToString()));
                    wsheader = wsheader.Replace(Report.WS_HEADER_CODE, Report.HtmlEncode(ws.Code));
                    wsheader = wsheader.Replace(Report.WS_HEADER_DNSNAME, Report.HtmlEncode(ws.DnsName));
                    wsheader = wsheader.Replace(Report.WS_HEADER_ADDRESS, Report.HtmlEncode(ws.Address));
                    wsheader = wsheader.Replace(Report.WS_HEADER_TYPETEXT,
                        ResourceAssistant.GetString(WorkTracer.ObjectDialog.GetTypeResourceKey(ws)));
                    wsheader = wsheader.Replace(Report.WS_HEADER_ADDRESSNAME,
                        Report.HtmlEncode(ResourceAssistant.GetString("Common_Name_Address")));
                    // The description column heading is filled only in detail mode; otherwise the
                    // placeholder becomes empty.
                    wsheader = wsheader.Replace(Report.WS_HEADER_DESCRIPTION_NAME,
                        detail ? Report.HtmlEncode(ResourceAssistant.GetString("Common_Name_Description")) : "");

                    // Collects the row HTML for this workstation, which later replaces the
                    // header's content placeholder.
                    string tables = "";
                    // A null or empty hardware list yields a single row spanning all columns with
                    // the not-read message, using the same 5-or-3 colspan as the header.
                    if (ws.Hardwares == null ||
                        ws.Hardwares.Length <= 0)
                    {
                        // 未读取。
                        tables += Report.TABLE_EMPTY.Replace(Report.TABLE_EMPTY_VALUE,
                            Report.HtmlEncode(ResourceAssistant.GetString("Common_Message_Not_Read_Hardwares")))
                            .Replace(Report.TABLE_EMPTY_COLSPAN, (detail ? 5 : 3) + "");
                    }
                    else
                    {
                        // Each entry is one hardware record in newline-separated key/value text,
                        // read by key with GetValueFromSprList; null and empty entries are
                        // skipped.
                        for (int j = 0; j < ws.Hardwares.Length; j++)
                        {
                            if (ws.Hardwares[j] != null &&
                                ws.Hardwares[j].Length > 0)
                            {
                                // 获取子类型。
                                string subType = WorkTracer.Tools.GetValueFromSprList(ws.Hardwares[j], @"PNPClass", '\n');
                                // Records whose PNPClass equals "printer" in any letter case are
                                // left out, while records with no PNPClass are kept.
                                if (string.IsNullOrEmpty(subType) ||
                                    subType.ToLower() != @"printer")
                                {
                                    // 获取名称。
                                    string name = WorkTracer.Tools.GetValueFromSprList(ws.Hardwares[j], @"Name", '\n');
                                    // 读取设备类型描述。
                                    string deviceid = WorkTracer.Tools.GetValueFromSprList(ws.Hardwares[j], @"DeviceID", '\n');
                                    // 读取家族描述。
                                    string description = WorkTracer.Tools.GetValueFromSprList(ws.Hardwares[j], @"Description", '\n');
                                    // 读取连接状态。
                                    string connection = WorkTracer.Tools.GetValueFromSprList(ws.Hardwares[j], @"Connection", '\n');
                                    // 读取描述。
                                    string desc = "";

                                    // A record without a Name produces no row, even when its other
                                    // fields are present.
                                    if (name != null &&
                                        name.Length > 0)
                                    {
                                        // The name is HTML-encoded once here, so the later
                                        // TABLE_ROW replacement inserts it unchanged.
                                        name = WorkTracer.Reporting.Report.HtmlEncode(name);

                                        // devClass stays null when DeviceID is empty, which leaves
                                        // the icon's src attribute empty.
                                        string devClass = null;
                                        if (deviceid.Length > 0)
                                        {
                                            // The switch compares DeviceID exactly and
                                            // case-sensitively, so any value not listed keeps this
                                            // default string as the image source.
                                            devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_Null");
                                            switch (deviceid)
                                            {
                                                case "AVC":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_Misc");
                                                    break;
                                                case "BIOS":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_HDAudio");
                                                    break;
                                                case "Bluetooth":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                                case "CDROM":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                                case "Chipset":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                                case "Display":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                                case "DVD":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                                case "HDD":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                                case "InfraRed":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                                case "LanCard":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                                case "Modem":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                                case "MonitorInterface":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                                case "Mouse":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                                case "NetworkAdapter":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                                case "NIC":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                                case "OtherDeviceType":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                                case "Power":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                                case "Printer":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                                case "Processor":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                                case "RFIDReader":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                                case "SCSI/RAIDController":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                                case "TVCard":
                                                    devClass = WorkTracer.ResourceAssistant.GetString("Hardware_DriveType_OtherUnknown");
                                                    break;
                                            }
                                        }
                                        // The description is encoded before it is placed into the
                                        // version placeholder of the row.
                                        description = WorkTracer.Reporting.Report.HtmlEncode(description);
                                        // 获取详细信息。
                                        string inf = null;
                                        // In detail mode the whole raw record is encoded and later
                                        // placed in both the title attribute and the body of the
                                        // extra cell.
                                        if (detail)
                                            inf = Report.HtmlEncode(ws.Hardwares[j]);

                                        // The row's icon cell holds an img whose tooltip is the
                                        // encoded DeviceID. A line break and the not-connected
                                        // message follow when Connection or PNPClass equals
                                        // "false" in any case. With detail off, the detail
                                        // placeholder becomes empty, so the row has the same
                                        // column count as the 3-column header.
                                        if (name.Length > 0)
                                            tables = tables +
                                                    Report.TABLE_ROW.Replace(Report.TABLE_NAME, name == null ? "" : name)
                                                            .Replace(Report.TABLE_VERSION, description)
                                                            .Replace(
                                                                Report.TABLE_ICON,
                                                                "<img src='" +
                                                                (devClass != null ? devClass : "") +
                                                                "' width=16 title='" + Report.HtmlEncode(deviceid) +
                                                                "'>" + (
                                                                        (!WorkTracer.FastString.IsEmpty(connection) && connection.ToLower() == @"false") ||
                                                                        (!WorkTracer.FastString.IsEmpty(subType) && subType.ToLower() == @"false") ?
                                                                        @"<br>" + 
                                                                        ResourceAssistant.GetString("Plugin_Report_WorkstationHardwareReport_Message_NotConnected") : "")
                                                            )
                                                                    .Replace(Report.TABLE_DESCRIPTION, desc == null ? "" :
                                                                    Report.HtmlEncode(desc)
                                                                    )
                                                                    .Replace(Report.TABLE_DETAIL, detail ? "<td title='" + inf + "'>" + inf + "</td>" : "");
                                    }
                                }
                            }
                        }
                    }

                    // 添加区块内容。
                    wsheader = wsheader.Replace(Report.WS_HEADER_CONTENT, tables);

                    // 一个区块。
                    report += wsheader;
                }
            }
            
            // 表格头部
            report += Report.TABEL_HEADER;
            // 插入表头。
            string[] icons = new string[]
		{
			@"1394Card",
		@"AGP",
		@"Display",
		@"DVD",
		@"FDD",
		@"HDD",
		@"IDE",
		@"InfraRed",
		@"KeyBoard",
		@"Monitor",
		@"Mouse",
		@"Network",
		@"Printer",
		@"Processor",
		@"SCSI",
		@"Sound",
		@"TVCard",
		@"USB"
		};

            // For each icon name, the resource "<name>.ico" is loaded, rescaled to its own width
            // and height, and saved as BMP. The bytes are Base64-encoded into a TABLE_BASE64 entry
            // keyed by that name.
            for (int i = 0; i < icons.Length; i++)
            {
                // 转换图像到Base64字符串。
                string s64 = null;
                byte[] dat = null;
                // Any failure while loading or converting is swallowed, so that icon is simply
                // missing from the report and the loop moves on to the next name.
                try
                {
                    System.IO.MemoryStream ms = new System.IO.MemoryStream();
                    Image i1 = WorkTracer.ResourceAssistant.GetImage(icons[i] + @".ico");
                    // ScaleImage returns an Image of the same dimensions, which is then written
                    // into the memory stream in BMP format.
                    Image i2 = Tools.ScaleImage(i1.Width, i1.Height, i1);
                    i2.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                    // The stream is rewound to the start and read in full into a buffer sized to
                    // its length, cast to int.
                    dat = new byte[ms.Length];
                    ms.Seek(0, System.IO.SeekOrigin.Begin);
                    ms.Read(dat, 0, (int)ms.Length);
                    ms.Close();
                }
                catch
                {
                }
                if (dat != null)
                    s64 = System.Convert.ToBase64String(dat);
                // Only icons whose conversion produced bytes get an entry in the report.
                if (s64 != null)
                    report = report + Report.TABLE_BASE64.Replace(Report.TABLE_BASE64_TYPE, icons[i])
                                    .Replace(Report.TABLE_BASE64_DATA, s64);
            }
            //  获取表头图像。
            string b64 = null;
            // Raw icon bytes are embedded as a data URI at 16 pixels, followed by the report's
            // display name. If the resource is missing or reading it throws, both the image and
            // the name are left out.
            try
            {
                byte[] dat = WorkTracer.ResourceAssistant.GetRawData("Plugin_Report_WorkstationSoftwareReport_Icon.ico");
                if (dat != null)
                    b64 = System.Convert.ToBase64String(dat);
            }
            catch
            {
            }
            if (b64 != null)
                report = report + "<img width=16 align=absmiddle src='data:;base64," + b64 + "'><span>" +
                    WorkTracer.ResourceAssistant.GetString("Plugin_Report_WorkstationHardwareReport_Name") + "</span>";

            // 获取图片库。
            string b64_comm = null;
            // The library PNG is embedded the same way as an image without text; a missing
            // resource or an exception omits it.
            try
            {
                byte[] dat = WorkTracer.ResourceAssistant.GetRawData("Plugin_Report_WorkstationHardwareReport_Library.png");
                if (dat != null)
                    b64_comm = System.Convert.ToBase64String(dat);
            }
            catch
            {
            }
            if (b64_comm != null)
                report = report + "<img width=16 align=absmiddle src='data:;base64," + b64_comm + "'>";

            // 表格尾部
            report += Report.TABLE_FOOTER;

            // The returned string holds the workstation blocks first, then the header, icon, title
            // and library sections, and finally the footer.
            return report;
        }

        /// <summary>
        /// 从WMI读取工作台信息。
        /// </summary>
        /// <param name="ws">工作台。</param>
        /// <param name="handle">进度回调函数。</param>
        private void ScanWorkstation(IWorkstation ws, WorkTracer.Plugin.WSReportPlugin.ProgressHandle handle)
        {
            // Announces the WMI load with the current scanProgress value; if the callback sets
            // cancel, the method returns before connecting.
            bool cancel = false;
            if (handle != null)
                handle(this, ws, ProgressState.Running, scanProgress,
                        ResourceAssistant.GetString("Common_Message_LoadFrom_WMI"), out cancel);
            if (cancel)
                return;

            // 连接WMI。
            WorkTracer.Windows.WMI.ManagementScopeEx scope = WorkTracer.Windows.WMI.WMICommon.ConnectToWMI(null, ws.DnsName);
            // This second connection passes no parent control, and a null scope ends the scan
            // silently with no callback, leaving the caller's state unchanged.
            if (scope == null)
                return;
            string message;
            string[] hardwares = null;
            // On success the fetched records are merged into the existing list with MergeList, the
            // third argument being false, and the result replaces ws.Hardwares before Completion
            // is sent with progress 1.
            if (WMI.WMIHardware.GetHardwares(scope, out hardwares, out message, null, null, ws))
            {
                // 将工作台信息合并到工作台数据中。
                ws.Hardwares = WMI.WMIHardware.MergeList(ws.Hardwares, hardwares, false);
                // 更新信息。
                if (handle != null)
                    handle(this, ws, ProgressState.Completion, 1,
                            ResourceAssistant.GetString("Common_Message_LoadCompleted"),
                            out cancel);
            }
            else
            {
                // On failure, the message from GetHardwares is reported only when a callback is
                // present and progress equals 1; ws.Hardwares is not changed.
                if (handle != null &&
                    progress == 1)
                    handle(this, ws, ProgressState.ReportError, 1, message,
                            out cancel);
            }
        }

        private float scanProgress;

        /// <summary>
        /// Starts at 1, which is the value ScanWorkstation requires before it reports a failed
        /// hardware read.
        /// </summary>
        private float progress = 1;
    }
}
