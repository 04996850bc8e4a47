/*
 * Builds an HTML disk report for a list of workstations and returns it as one string. For each
 * workstation, MakeReport decides whether to rescan its disks over WMI; a rescan goes through
 * UpdateInventory, which merges the newly read disks into the workstation's Disks list. MakeReport
 * then renders a header block and one row per listed partition by reading key/value fields from
 * each disk entry. After all workstations, it appends a closing table tag, embedded icon data, an
 * inline stylesheet, an inline script and a closing body tag. Progress and errors are reported
 * through the optional ProgressHandle callback.
 */
namespace WorkTracerPlugins.Workstation {
    using System;
    using System.Windows.Forms;
    using System.Collections;
    using System.Drawing;
    using System.IO;
    using WorkTracer;
    using WorkTracer.Data;
    using WorkTracer.Plugin;
    using WorkTracer.Reporting;
    using WorkTracer.Windows.Forms;
    using WorkTracer.Windows.WMI;
    using L = WorkTracerPlugins.LanguageManager;

    public class WorkstationDiskReport : WSReportPlugin {
        /// <summary>
        /// Fraction passed with the Progress state when UpdateInventory starts a connection.
        /// </summary>
        private float progressValue;

        /// <summary>
        /// The display name, image and description are resource lookups by key through
        /// LanguageManager, so they follow whatever language it has loaded.
        /// </summary>
        public override string DisplayName {
            get {
                return L.Get("pluginDiskReport");
            }
        }

        public override Image Image {
            get {
                return L.GetImage("disk");
            }
        }

        public override string Description {
            get {
                return L.Get("pluginDiskReportDesc");
            }
        }

        public override PluginCategory Category {
            get {
                return(PluginCategory.ReportLibrary);
            }
        }

        /// <summary>
        /// Empty override, so disposing this plugin releases nothing here.
        /// </summary>
        protected override void Dispose(bool disposing) {}

        /// <summary>
        /// UpdateInventory reports a failed disk query only while this equals 1.0f.
        /// </summary>
        private float completionValue = 1.0f;
        /// <summary>
        /// Returns the report markup; workstations may hold any objects, but only IWorkstation
        /// entries produce output. A null handle disables all callbacks, and parent is used only
        /// for the first WMI connection.
        /// </summary>
        public override string MakeReport(ArrayList workstations, bool scan, bool detailed, ProgressHandle handle, Control parent) {
            bool cancel = false;
            string reportText = "";

            // Entries that are not IWorkstation are skipped without a callback.
            for (int i = 0; i < workstations.Count; i++) {
                IWorkstation ws = workstations[i] as IWorkstation;
                if (ws != null) {
                    //
                    // scan if requested or information not present
                    //

                    if (scan || (ws.ID < 0 && (ws.Disks == null || ws.Disks.Length == 0))) {
                        // A Started callback can cancel the whole run before any connection is
                        // made for this workstation.
                        if (handle != null) {
                            handle(this, ws, ProgressState.Started, 0.0f, L.Get("MMsgWMIConnect"), out cancel);
                        }
                        // Breaking leaves the loop, so the remaining workstations get no section,
                        // but the trailing icons, style and script are still appended.
                        if (cancel) {
                            break;
                        }

                        string error = null;
                        // This connection decides between reporting an error and running
                        // UpdateInventory. If it fails, the callback gets the WMI error text, or a
                        // generic message when none is given, and the section is still rendered
                        // from the existing Disks.
                        ManagementScopeEx scope = WMICommon.ConnectToWMI(parent, ws.DnsName, out error);
                        if (scope == null) {
                            if (handle != null) {
                                handle(this, ws, ProgressState.Error, 1.0f, (error == null? L.Get("MMsgWMIConnectError"): error), out cancel);
                            }
                        } else {
                            // UpdateInventory opens its own connection without the parent control.
                            UpdateInventory(ws, handle);
                        }
                    } else {
                        // Without a rescan, success or "not found" depends only on whether Disks
                        // already holds entries.
                        if (handle != null) {
                            if (ws.Disks != null && ws.Disks.Length > 0) {
                                handle(this, ws, ProgressState.Ended, 1.0f, L.Get("MMsgWSReportSuccess"), out cancel);
                            } else {
                                handle(this, ws, ProgressState.Error, 0.0f, L.Get("MMsgInformationNotFound"), out cancel);
                            }
                        }
                    }
                    
                    //
                    // generate html-code
                    //

    string wsHtml = 
    $"<div class=\"Line\">"+
    $"  <div class=\"LeftDiv\">"+
    $"    {L.Get("msg_name")}: {ws.ToString()}"+
    $"  </div>"+
    $"  <div class=\"RightDiv\">"+
    $"    {L.Get("msg_naturaldisk")}"+
    $"  </div>"+
    $"  <div class=\"ClearDiv\">"+
    $"    {L.Get("msg_disk")} | {L.Get("msg_label")} | {L.Get("msg_type")} | {L.Get("msg_description")} | {L.Get("msg_freespace")}"+
    $"  </div>"+
    $"</div>"+
    $"<ob:repeat list='disks'/>";

                    // The disk rows built here replace the repeat placeholder in wsHtml. A missing
                    // or empty Disks array yields a single "no disk info" line instead.
                    string diskHtml = "";
                    if (ws.Disks == null || ws.Disks.Length == 0) {
                        diskHtml += "<div class='Line'> " + L.Get("msg_nodiskinfo") + " </div>";
                    } else {
                        for (int j = 0; j < ws.Disks.Length; j++) {
                            // Null or empty disk entries are skipped without producing a row.
                            if (ws.Disks[j] != null && ws.Disks[j].Length > 0) {
                                // Each disk entry is a newline-separated list of named values, and
                                // every field below is pulled from it by key.
                                string partitionType = WorkTracer.Tools.GetValueFromSprList(ws.Disks[j], "DriveType", '\n');
                                // Only entries whose DriveType is exactly "2" are left out;
                                // entries without a DriveType are still listed.
                                if (String.IsNullOrEmpty(partitionType) || partitionType != "2") {
                                    string p1 = WorkTracer.Tools.GetValueFromSprList(ws.Disks[j], "DeviceID", '\n');
                                    string p2 = WorkTracer.Tools.GetValueFromSprList(ws.Disks[j], "VolumeName", '\n');
                                    string p7 = WorkTracer.Tools.GetValueFromSprList(ws.Disks[j], "DriveType", '\n');
                                    string p8 = WorkTracer.Tools.GetValueFromSprList(ws.Disks[j], "Description", '\n');
                                    string p3 = WorkTracer.Tools.GetValueFromSprList(ws.Disks[j], "Size", '\n');
                                    string p4 = WorkTracer.Tools.GetValueFromSprList(ws.Disks[j], "FreeSpace", '\n');
                                    string p5 = WorkTracer.Tools.GetValueFromSprList(ws.Disks[j], "FileSystem", '\n');
                                    string p6 = WorkTracer.Tools.GetValueFromSprList(ws.Disks[j], "Status", '\n');

                                    string strIcon = "";
                                    // Entries without a DeviceID get no row, so DeviceID acts as
                                    // the required key.
                                    if (p1 != null && p1.Length > 0) {
                                        p1 = WorkTracer.Reporting.Report.HtmlEncode(p1);
                                        p2 = WorkTracer.Reporting.Report.HtmlEncode(p2);
                                        p7 = WorkTracer.Reporting.Report.HtmlEncode(p7);
                                        p8 = WorkTracer.Reporting.Report.HtmlEncode(p8);

                                        // The file system picks a partition icon, and unknown file
                                        // systems leave strIcon empty. "vfat" shares the FAT32
                                        // icon.
                                        switch(p5) {
                                                case "NTFS": {
                                                        strIcon = "icons/partition_ntfs.png";
                                                        break;
                                                    }
                                                case "FAT16": {
                                                        strIcon = "icons/partition_fat16.png";
                                                        break;
                                                    }
                                                case "FAT32": {
                                                        strIcon = "icons/partition_fat32.png";
                                                        break;
                                                    }
                                                case "vfat": {
                                                        strIcon = "icons/partition_fat32.png";
                                                        break;
                                                    }
                                                case "exFAT": {
                                                        strIcon = "icons/partition_exfat.png";
                                                        break;
                                                    }
                                        }

                                        // This switch runs after the file system one, so a Status
                                        // of "Online" replaces any file system icon.
                                        switch(p6) {
                                                case "Online": {
                                                        strIcon = "icons/status_ontime.png";
                                                        break;
                                                    }
                                        }

                                        // Sizes are encoded before parsing; plain digit strings
                                        // pass through unchanged, so the parse below still works.
                                        p3 = WorkTracer.Reporting.Report.HtmlEncode(p3);
                                        p4 = WorkTracer.Reporting.Report.HtmlEncode(p4);

                                        // Bytes are shown as whole mebibytes. For example, Size
                                        // 107374182400 gives "102400M" and FreeSpace 26843545600
                                        // gives "25600M". Here result is 0.75, the used share, so
                                        // the percentage printed is (1-0.75)*100 = 25, the free
                                        // share.
                                        try {
                                            if (!FastString.IsEmpty(p3)) {
                                                ulong totalSpace = ulong.Parse(p3);
                                                p3 = (totalSpace / (1024*1024)).ToString()+"M"+L.Get("MMsgMin");

                                                if (!FastString.IsEmpty(p4)) {
                                                    ulong freeSpace = ulong.Parse(p4);
                                                    float result = 0.0f;
                                                    // A zero total keeps result at 0, so the free
                                                    // percentage prints as 100 instead of dividing by
                                                    // zero.
                                                    if (totalSpace > 0) {
                                                        result = 1.0f-((float)freeSpace/(float)totalSpace);
                                                    }

                                                    p4 = (freeSpace/(1024*1024)).ToString()+"M"+L.Get("MMsgMin") + "（"+((int)((1.0f-result)*100)).ToString()+"%）";
                                                }
                                            }
                                        } catch {}

                                        // The row layout is: left side with the icon, the device
                                        // ID and the volume name in parentheses; right side with
                                        // the drive type, description and size; and below them the
                                        // free space label followed by a usage bar container.
                                        if (p1.Length > 0) {
                                            diskHtml += "<div class=\"Line\">";
                                            diskHtml += "<div class=\"LeftDiv\">";

                                            // strIcon is never null here, so an img tag is always
                                            // emitted, with an empty src when no icon matched.
                                            diskHtml += (strIcon!=null?"<img class=\"Logo\" src=\""+strIcon+"\" alt=\"Logo\"/>":"");

                                            diskHtml += " 磁盘 " + p1 + " ("+p2+")";
                                            diskHtml += "</div>";
                                            diskHtml += "<div class=\"RightDiv\">";
                                            diskHtml += p7 + " " + p8 + " " + p3;
                                            diskHtml += "</div>";
                                            diskHtml += "<div class=\"ClearDiv\">";
                                            diskHtml += "   空余空间："+p4+"<div class=\"BarOutter\">";
                                            diskHtml += "<div class=\"BarInner\" style=\"background-image:url(icons/usageprogress.png)\">";
                                            diskHtml += "</div>";
                                            diskHtml += "</div></div></div>";
                                        }
                                    }
                                }
                            }
                        }
                    }
    
                    // Each workstation's section is complete only after this substitution; the
                    // placeholder text must match the one in wsHtml exactly.
                    wsHtml = wsHtml.Replace("<ob:repeat list='disks'/>", diskHtml);
                    reportText += wsHtml;
                }
            }

            // The trailer below is appended once, after every workstation, including when the loop
            // was cancelled.
            reportText += "</table>";

            string[] iconList = {"logotopright",
                                   "harddisk",
                                   "removabledisk",
                                   "cdromdisk",
                                   "memorydisk",
                                   "networkdisk"};

            // Each icon is loaded, scaled to its own size, saved as BMP into memory and emitted as
            // a base64 string assigned to pics under the icon's name.
            for (int i = 0; i < iconList.Length; i++) {
                string p = null;

                byte[] b = null;
                // Any failure while loading or encoding leaves b null, so that icon is simply left
                // out of the output.
                try {
                    MemoryStream s1 = new MemoryStream();
                    Image pic = L.GetImage(iconList[i]+".png");
                    Image ss = WorkTracer.Tools.ScaleImage(pic.Width, pic.Height, pic);
                    ss.Save(s1, System.Drawing.Imaging.ImageFormat.Bmp);
                    b = new byte[s1.Length];
                    s1.Seek(0, System.IO.SeekOrigin.Begin);
                    s1.Read(b, 0, (int)s1.Length);
                    s1.Close();
                } catch {}

                if (b != null) {
                    p = System.Convert.ToBase64String(b);
                }

                if (p != null) {
                    // The base64 text is wrapped in double quotes to form a JavaScript string
                    // literal.
                    reportText += "<script>pics['"+iconList[i]+"']=";
                    reportText += @"""" + p + @"""";
                    reportText += ";</script>";
                }
            }

            String b2 = null;
            try {
                // The stylesheet is decoded as UTF-8 and inlined; if it is missing or fails to
                // load, no style block is written.
                byte[] buf = L.GetFile("viewer.css");
                if (buf != null) {
                    b2 = System.Text.Encoding.UTF8.GetString(buf);
                }
            } catch {}

            if (b2 != null) {
                reportText += @"
    <style type=""text/css"">
    "+b2+@"
    </style>
";
            }

            String b3 = null;
            try {
                // The script is inlined the same way and is skipped on a missing buffer or an
                // exception.
                byte[] buf = L.GetScript("script.js");
                if (buf != null) {
                    b3 = System.Text.Encoding.UTF8.GetString(buf);
                }
            } catch {}

            if (b3 != null) {
                reportText += @"
    <script language=""javascript"">
    "+b3+@"
    </script>
";
            }
            
            reportText += @"</body>";

            return reportText;
        }

        /// <summary>
        /// Reconnects to the workstation by DNS name, reads its disks over WMI and merges them into
        /// w.Disks. A cancel from the first callback or a failed connection returns silently.
        /// </summary>
        private void UpdateInventory(IWorkstation w, ProgressHandle progress) {
            bool cancel = false;

    		if (progress != null) {
    			progress(this, w, ProgressState.Progress, progressValue, L.Get("MMsgWMIConnect"), out cancel);
    		}
            if (cancel) {
                return;
            }
    		
            ManagementScopeEx scope = WMICommon.ConnectToWMI(null, w.DnsName);
            if (scope == null) {
                return;
            }
    		
            string[] disks = null;
            string msg;
    		// On success the callback gets Ended; on failure it gets the message from the disk
    		// query.
    		if (WMIDisk.GetDisks(scope, out disks, out msg, null, null, w)) {
                // Merging keeps the existing entries and combines them with the new ones instead
                // of replacing Disks outright.
                w.Disks = WMIDisk.MergeList(w.Disks, disks, false);
                if (progress != null) {
                    progress(this, w, ProgressState.Ended, 1.0f, L.Get("MMsgWMISuccess"), out cancel);
                }    
            } else {
                // The error callback depends on completionValue as well as on the handle being
                // present.
                if (progress != null && completionValue == 1.0f) {
                    progress(this, w, ProgressState.Error, 1.0f, msg, out cancel);
                }
            }
    	}
    }
}
