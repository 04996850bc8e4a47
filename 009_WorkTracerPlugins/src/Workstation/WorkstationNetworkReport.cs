/*
 * Builds HTML tables of network adapters for a list of workstations, optionally refreshing each
 * workstation's adapter data over WMI first. MakeReport walks the list and decides for each
 * workstation whether to read fresh data. If so, ReadWorkstationNetworkInfo merges the new data
 * into the workstation's Network array. Status for each workstation goes to the optional progress
 * callback, which can also cancel before a read. Each workstation's Network entries are
 * newline-separated key/value text and are rendered as rows in a placeholder table template. After
 * all workstations, an icon, a stylesheet and a script are appended as base64-encoded resource
 * elements.
 */
using System;
using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Reporting;
using WorkTracer.Plugin;
using WorkTracer.Windows.WMI;
using WT = WorkTracer;
using System.Windows.Forms;
using System.Management;
using System.Collections;
using WorkTracer.Windows.Forms;
using System.Drawing;
using LN = WorkTracerPlugins.LanguageManager;

namespace WorkTracerPlugins.Workstation
{
    /// <summary>
    /// Derives from WSReportPlugin; the overridden properties supply the name, icon, description
    /// and category, and MakeReport produces the HTML.
    /// </summary>
    public class WorkstationNetworkReport : WSReportPlugin
    {
        /// <summary>
        /// Passed as the progress amount with the progressEx state when a WMI read starts.
        /// </summary>
        private float readProgress;

        public override string DisplayName
        {
            get
            {
                return LN.G(@"Network report");
            }
        }

        public override Image Image
        {
            get
            {
                return LN.GetImgFromRes(@"network_24.png");
            }
        }

        public override string Description
        {
            get
            {
                return LN.G(@"A plugin to create a report for workstation network");
            }
        }

        public override PluginCategory Category
        {
            get
            {
                return PluginCategory.Workstation;
            }
        }

        /// <summary>
        /// Empty override: the class keeps no disposable fields, and the stream and images used in
        /// MakeReport are locals.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Returns one concatenated HTML string. Items in aList that are not IWorkstation are
        /// skipped because the as-cast yields null. parentControl is only handed to the first WMI
        /// connect.
        /// </summary>
        public override string MakeReport(
            ArrayList aList, bool bUpdateToLatest,
            bool bIncludeAddField, ProgressHandle progressHandle,
            Control parentControl)
        {
            bool bCancel = false;
            string result = "";

            for (int i1 = 0; i1 < aList.Count; i1++)
            {
                IWorkstation WS = aList[i1] as IWorkstation;
                if (null != WS)
                {
                    // && binds tighter than ||, so data is re-read when bUpdateToLatest is set, or
                    // when the ID is negative and no network entries exist yet. Example: with
                    // bUpdateToLatest false, ID 5 and an empty Network, the read is skipped and
                    // "No WMI informations" is reported; ID -1 with the same array triggers a
                    // read.
                    if (bUpdateToLatest || WS.ID < 0
                        && (WS.Network == null || 0 == WS.Network.Length))
                    {
                        if (null != progressHandle)
                            progressHandle(this, WS, ProgressState.beginning,
                                0, LN.G("Read network(s)"), out bCancel);
                        // A cancel leaves the loop entirely, so later workstations are not
                        // rendered, but the closing markup and resources below are still appended.
                        if (bCancel)
                            break;

                        string dns = null;
                        // This connection's out string becomes the error text when it fails; the
                        // scope itself is not passed on, and ReadWorkstationNetworkInfo opens its
                        // own.
                        ManagementScopeEx scope
                            = WMICommon.ConnectToWMI(parentControl, WS.DnsName, out dns);
                        if (null == scope)
                        {
                            if (null != progressHandle)
                                progressHandle(this, WS, ProgressState.finished,
                                    1, null != dns ? dns : LN.G("Unknown error"),
                                    out bCancel);
                        }
                        else
                        {
                            ReadWorkstationNetworkInfo(WS, progressHandle);
                        }
                    }
                    else if (null != progressHandle)
                    {
                        // No read was attempted, so the status reflects only the Network data the
                        // workstation already carries.
                        if (WS.Network != null && 0 != WS.Network.Length)
                            progressHandle(this, WS, ProgressState.ok, 1,
                                LN.G("Network(s)"), out bCancel);
                        else
                            progressHandle(this, WS, ProgressState.finished,
                                0, LN.G("No WMI informations"), out bCancel);
                    }                        

                    LN.G("workstations");
                    if (WS.WorkstationType == WorkstationTypeEnum.server)
                        LN.G("servers");
                    if (WS.WorkstationType == WorkstationTypeEnum.laptop)
                        LN.G("laptops");
                    if (WS.WorkstationType == WorkstationTypeEnum.userDefined)
                        LN.G("miscellaneous");
                    if (WS.WorkstationType == WorkstationTypeEnum.client)
                        LN.G("clients");

                    // Template whose $WSNetwork placeholder is replaced by the row markup further
                    // down; the header has six columns, plus a Data column when bIncludeAddField
                    // is set.
                    string workstation = @"" +
                        "<div id='" +
                        Report.HtmlEncode(LN.G("Network interfaces of") + " " + 
                        WS.ToString()) +
                         "' class='DocLevel2'>\n" +
                       @"<table cellspacing='0' cellpadding='1' width='100%' class='InfoTable Network'>
                            <thead>
                                <tr>
                                    <th width='5%'>&nbsp;</th>
                                    <th width='10%'>" + LN.G("Index") + "</th>" +
                                    "<th width='15%'>" + LN.G("Network") + "</th>" +
                                    "<th width='20%'>" + LN.G("Mac") + "</th>" +
                                    "<th width='20%'>" + LN.G("IP Address") + "</th>" +
                                    "<th width='20%'>" + LN.G("Net mask") + "</th>" +
                                    (bIncludeAddField ? "<th width='5%'>" + LN.G("Data") + "</th>" : "") +
                                @"</tr>
                            </thead>
                            <tbody>
$WSNetwork
                            </tbody>
                        </table>
                        </div>";

                    string networks = "";
                    if (null == WS.Network || 0 == WS.Network.Length)
                    {
                        // colspan 6 spans the fixed header columns, and the extra empty cell keeps
                        // the row aligned with the optional Data column.
                        networks +=
                        @"<tr>" +
                            "<td colspan='6'>" +
                            LN.G("No network") +
                            "</td>" +
                            (bIncludeAddField ? "<td>&nbsp;</td>" : "") +
                            @"
                        </tr>";
                    }
                    else
                    {
                        for (int i2 = 0; i2 < WS.Network.Length; i2++)
                        {
                            // Each entry describes one adapter as newline-separated key/value
                            // text; null or empty entries produce no row.
                            if (null == WS.Network[i2] || 0 == WS.Network[i2].Length)
                                continue;

                            string type = Tools.GetValueFromSprList(
                                WS.Network[i2], "Type", '\n');
                            // Entries whose Type is "net" in any letter case are left out of the
                            // table.
                            if (!string.IsNullOrEmpty(type) && type.ToLower() == "net")
                                continue;

                            string index = Tools.GetValueFromSprList(WS.Network[i2],
                                "Index", '\n');
                            string net = Tools.GetValueFromSprList(WS.Network[i2],
                                "Description", '\n');
                            string mac = Tools.GetValueFromSprList(WS.Network[i2],
                                "MACAddress", '\n');
                            string ip = Tools.GetValueFromSprList(WS.Network[i2],
                                "IPAddress", '\n');
                            string mask = Tools.GetValueFromSprList(WS.Network[i2],
                                "IPSubnet", '\n');
                            // The whole raw entry, encoded, fills the optional Data column.
                            string data = Report.HtmlEncode(WS.Network[i2]);

                            string image = "&nbsp;";

                            // An adapter without an Index value is dropped before encoding, so
                            // every rendered row has a non-empty index.
                            if (null == index || 0 == index.Length)
                                continue;

                            // Each field is HTML-encoded before it is concatenated into markup,
                            // because the values come from the workstation data rather than from
                            // the report itself.
                            index = Report.HtmlEncode(index);
                            net = Report.HtmlEncode(net);
                            mac = Report.HtmlEncode(mac);
                            ip = Report.HtmlEncode(ip);
                            mask = Report.HtmlEncode(mask);

                            if (index.Length > 0)
                            {
                                networks +=
                                @"<tr>" +
                                    (null != image ? "<td width='5%'>" + image + "</td>" : "") +
                                    "<td width='10%'>" + index + "</td>" +
                                    "<td width='15%'>" + net + "</td>" +
                                    "<td width='20%'>" + mac + "</td>" +
                                    "<td width='20%'>" + ip + "</td>" +
                                    "<td width='20%'>" + mask + "</td>" +
                                    (bIncludeAddField ? "<td width='40%'>" + data + "</td>" : "") +
                                @"
                                </tr>";
                            }
                        }
                    }

                    // If the array was non-empty but every entry was filtered out, networks stays
                    // empty and the tbody has no rows at all, not the "No network" row.
                    workstation = workstation.Replace("$WSNetwork", networks);

                    result += workstation;
                }
            }

            // Appended once after all workstations, including when the loop ended by cancel.
            result += @"</div>";
            // Each name here is loaded as name.png, re-encoded as BMP, and embedded as base64 in
            // the data attribute of an img element with class Resource.
            string[] images = new string[] { "network" };
            for (int i = 0; i < images.Length; i++)
            {
                string base64 = null;
                byte[] bytes = null;
                try
                {
                    System.IO.MemoryStream ms = new System.IO.MemoryStream();
                    Image img = LN.GetImgFromRes(images[i] + ".png");
                    // ScaleImage receives the image's own width and height as the target size.
                    Image resized = Tools.ScaleImage(img.Width, img.Height, img);
                    resized.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                    bytes = new byte[ms.Length];
                    ms.Seek(0, System.IO.SeekOrigin.Begin);
                    ms.Read(bytes, 0, (int)ms.Length);
                    ms.Close();
                }
                catch
                {
                }

                // bytes stays null when anything in the try block threw, so that image is simply
                // left out of the output.
                if (bytes != null)
                {
                    base64 = Convert.ToBase64String(bytes);
                }

                if (null != base64)
                    result += @"<img class='Resource' src='" + images[i] + @"' alt='" + images[i] +
                        @"' data='" + base64 + @"' />";
            }

            string css = null;
            try
            {
                // The stylesheet is read from the application directory and embedded as base64
                // text, not raw CSS; a null result or an exception leaves it out.
                byte[] bytes = LN.GetFileFromAppDir("wsnetwork.css");
                if (null != bytes)
                    css = Convert.ToBase64String(bytes);
            }
            catch
            {
            }

            if (null != css)
                result += @"<style class='Resource'>" + css + @"</style>";

            string javascript = null;
            try
            {
                // Unlike the stylesheet, the script comes from resources; it is likewise embedded
                // as base64, and a null result or an exception omits it.
                byte[] bytes = LN.GetFileFromRes("wsnetwork.js");
                if (null != bytes)
                    javascript = Convert.ToBase64String(bytes);
            }
            catch
            {
            }

            if (null != javascript)
                result += @"<script class='Resource'>" + javascript + @"</script>";

            result += @"";

            return result;
        }

        /// <summary>
        /// Fills ws.Network from WMI and reports its own progress; it returns without any status
        /// when cancelled or when the connection fails.
        /// </summary>
        private void ReadWorkstationNetworkInfo(IWorkstation ws, ProgressHandle progressHandle)
        {
            bool bCancel = false;
            if (null != progressHandle)
                progressHandle(this, ws, ProgressState.progressEx, readProgress,
                    LN.G("Reading network adapters"), out bCancel);

            if (bCancel)
                return;

            // Opens a fresh connection with no parent control; a null scope ends the method with
            // no progress report.
            ManagementScopeEx msScope = WMICommon.ConnectToWMI(null, ws.DnsName);
            if (null == msScope)
                return;

            string[] networks = null;
            string strError;
            // On failure, the finished status with strError is sent only while cReadProgress
            // equals 1.
            if (WMINetwork.GetNetworks(msScope, out networks, out strError, null, null, ws))
            {
                // New entries are merged into the existing Network array through
                // WMINetwork.MergeList instead of replacing it.
                ws.Network = WMINetwork.MergeList(ws.Network, networks, false);
                if (null != progressHandle)
                    progressHandle(this, ws, ProgressState.ok, 1,
                        LN.G("Network info read"), out bCancel);
            }
            else
                if (null != progressHandle && cReadProgress == 1F)
                progressHandle(this, ws, ProgressState.finished, 1, strError, out bCancel);
        }

        /// <summary>
        /// Initialised to 1F and compared in ReadWorkstationNetworkInfo to decide whether a failed
        /// read is reported.
        /// </summary>
        private float cReadProgress = 1F;
    }
}
