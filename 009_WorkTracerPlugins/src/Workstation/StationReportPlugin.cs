/*
 * Adds a report entry to the workstation menu with two sub-items. One writes a station report from
 * the printer data already held; the other first refreshes each station's printer list over WMI.
 * Both handlers ask for a target file with a SaveFileDialog. CreateReport then shows a progress
 * dialog and starts WriteReport asynchronously through the ReportWorker delegate. BuildReport
 * walks WorkstationList, joins one text block per workstation into a single string and parses it
 * into an XmlDocument, which WriteReport saves in a format chosen from the file name and then
 * opens.
 */
using System;
using System.Management;
using System.Diagnostics;
using System.Drawing;
using System.Net.Security;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows.WMI;
using WorkTracer.Reporting;

namespace WorkTracerPlugins.Workstation
{
	/// <summary>
	/// Сгенерировать отчет о работе рабочей станции.
	/// </summary>
	public class StationReportPlugin : WorkTracer.Plugin.WorkstationMenuPlugin
	{
		/// <summary>
		/// Bit flags for printer attribute values. BuildReport tests the values of the Default (4)
		/// and Shared (8) flags with literal masks, not by these names.
		/// </summary>
		private const uint PrinterAttributeQueued = 1u;
		private const uint PrinterAttributeDirect = 2u;
		private const uint PrinterAttributeDefault = 4u;
		private const uint PrinterAttributeShared = 8u;
		private const uint PrinterAttributeNetwork = 16u;
		private const uint PrinterAttributeHidden = 32u;
		private const uint PrinterAttributeLocal = 64u;
		private const uint PrinterAttributeEnableDevq = 128u;
		private const uint PrinterAttributeKeepPrintedJobs = 256u;
		private const uint PrinterAttributeDoCompleteFirst = 512u;
		private const uint PrinterAttributeWorkOffline = 1024u;
		private const uint PrinterAttributeEnableBidi = 2048u;
		private const uint PrinterAttributeRawOnly = 4096u;
		private const uint PrinterAttributePublished = 8192u;

		public override string DisplayName
		{
			get 
			{
				return l.冼.徝("CreateStationsReport");
			}
		}

		public override Image Image
		{
			get
			{
				return l.冼.徘("report.gif");
			}
		}

		public override string Description
		{
			get
			{
				return l.冼.徝("CreateStationsReportRemark");
			}
		}

		public override WorkTracer.Plugin.PluginCategory Category
		{
			get { return WorkTracer.Plugin.PluginCategory.Reports; }
		}

		/// <summary>
		/// Built on first access and cached in menuItem, so the click handlers are attached only
		/// once. The parent holds the station item, then an item built from the 儺.冾.循 result, then
		/// the printer item, in that order.
		/// </summary>
		public override WorkTracer.Windows.Forms.MenuItem MenuItem
		{
            get
            {
                if (menuItem == null)
                {
                    menuItem = new WorkTracer.Windows.Forms.MenuItem();
                    menuItem.Text = this.DisplayName;
                    menuItem.Image = this.Image;
                    WorkTracer.Windows.Forms.MenuItem stationItem = null;
                    WorkTracer.Windows.Forms.MenuItem printerItem = null;

                    stationItem = new WorkTracer.Windows.Forms.MenuItem();
                    stationItem.Text = l.冼.徝("StationInfo");
                    stationItem.Image = l.冼.徘("station.gif");
                    stationItem.Click += new System.EventHandler(this.OnStationInfoClick);

                    printerItem = new WorkTracer.Windows.Forms.MenuItem();
                    printerItem.Text = l.冼.徝("PrinterQueueInfo");
                    printerItem.Image = l.冼.徘("printer.gif");
                    printerItem.Click += new System.EventHandler(this.OnPrinterQueueClick);

                    menuItem.MenuItems.Add(stationItem);
                    menuItem.MenuItems.Add(new WorkTracer.Windows.Forms.MenuItem(儺.冾.循("ᚊ")));
                    menuItem.MenuItems.Add(printerItem);
                }

                return menuItem;
            }
		}

		/// <summary>
		/// The cached menu is disposed only on an explicit dispose, but the reference is always
		/// cleared, so a later MenuItem access would build a fresh menu.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && menuItem != null)
				menuItem.Dispose();
            menuItem = null;

			base.Dispose(disposing);
		}

		/// <summary>
		/// Station report: passes printers = false, so BuildReport uses the printer lists already
		/// stored on each workstation and does not contact any machine.
		/// </summary>
		private void OnStationInfoClick(object sender, EventArgs args)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Title = l.冼.徝("CreateStationsReport");
			dialog.Filter = l.冼.徝("FilterCreateStationsReport");
			dialog.FilterIndex = 0;
			dialog.RestoreDirectory = true;
			// The suggested name is the report time text followed by a fixed literal; the user can
			// change it before confirming.
			dialog.FileName = Tools.GetTimeForReport() + "StationInfoFileName";
			// Only an OK result starts a report; cancelling the dialog does nothing.
			if (dialog.ShowDialog() == DialogResult.OK && dialog.FileName != null)
			{
                CreateReport(dialog.FileName, false, false);
			}
		}

        /// <summary>
        /// Printer queue report: passes printers = true, so BuildReport connects to each
        /// workstation over WMI and refreshes its printer list before writing it.
        /// </summary>
        private void OnPrinterQueueClick(object sender, EventArgs args)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Title = l.冼.徝("CreateStationsReport");
			dialog.Filter = l.冼.徝("FilterCreateStationsReport");
			dialog.FilterIndex = 0;
			dialog.RestoreDirectory = true;
			dialog.FileName = Tools.GetTimeForReport() + "PrinterStatusFileName";
			if (dialog.ShowDialog() == DialogResult.OK && dialog.FileName != null)
			{
                CreateReport(dialog.FileName, true, false);
			}
		}

        /// <summary>
        /// Runs on the UI thread: it shows the progress dialog, filled with the current workstation
        /// list, and then returns at once while the report is produced in the background.
        /// </summary>
        private void CreateReport(string filename, bool printers,
            bool showStationCount)
        {
            // The delegate is created once and reused for later reports.
            if (this.reportWorker == null)
                this.reportWorker = new ReportWorker(this.WriteReport);
            WorkTracer.Windows.Forms.DlgWorkstationProgress statusDlg =
                new WorkTracer.Windows.Forms.DlgWorkstationProgress();
            statusDlg.CaptionText = l.冼.徝("PrintStatus");
            statusDlg.AddWorkstationList(this.WorkstationList);
            statusDlg.Show();
            // BeginInvoke on a delegate runs WriteReport on a thread-pool thread, so the menu
            // stays responsive while stations are queried. No callback or state object is passed.
            reportWorker.BeginInvoke(filename, 
                printers, showStationCount, statusDlg, null, null);
        }

        /// <summary>
        /// Background entry point: builds the document, saves it, marks the progress dialog
        /// complete, and opens the saved file.
        /// </summary>
        private void WriteReport(
            string filename, bool printers, bool showStationCount,
            DlgWorkstationProgress statusDlg)
        {
            // With no workstation list there is nothing to report, and the progress dialog is left
            // as it is.
            if (this.WorkstationList == null)
                return;

            // Resets the shared progress fields that UpdatePrinters reads for each station of this
            // run.
            this.progress = 0;
            progressScale = 1;

            // A null document means building or parsing failed; the dialog is still marked
            // complete so it does not wait forever.
            XmlDocument xd = BuildReport(printers, showStationCount, statusDlg);
            if (xd == null)
            {
                if (statusDlg != null)
                    statusDlg.IsCompleted = true;
                return;
            }

            bool res = false;
            // The format is chosen from the first match in this order: xml, then html or htm, then
            // mht or mhtml, then doc, then xls. IndexOf > 0 needs the text after the first
            // character of the lower-cased name. If nothing matches, res stays false, so nothing
            // is saved or opened.
            if (filename.ToLower().IndexOf(l.冼.徝("XmlFileExtension")) > 0)
            {
                res = Report.SaveReportAsXmlFile(xd, filename);
            }
            else if (filename.ToLower().IndexOf(l.冼.徝("HtmlFileExtension")) > 0 ||
                filename.ToLower().IndexOf(l.冼.徝("HtmFileExtension")) > 0)
            {
                res = Report.SaveReportAsHtmlFile(xd, filename);
            }
            else if (filename.ToLower().IndexOf(l.冼.徝("MhtFileExtension")) > 0 ||
                filename.ToLower().IndexOf(l.冼.徝("MhtmlFileExtension")) > 0)
            {
                res = Report.SaveReportAsMHtmlFile(xd, filename);
            }
            else if (filename.ToLower().IndexOf(l.冼.徝("DocFileExtension")) > 0)
            {
                res = Report.SaveReportAsDocFile(xd, filename);
            }
            else if (filename.ToLower().IndexOf(l.冼.徝("XlsFileExtension")) > 0)
            {
                res = Report.SaveReportAsExcelFile(xd, filename);
            }

            // Errors from the progress dialog are ignored, so a closed or failing dialog cannot
            // stop the file from being opened.
            try
            {
                if (statusDlg != null)
                    statusDlg.IsCompleted = true;
            }
            catch { }
            // Process.Start on a file path opens it with the program registered for its type; this
            // happens only when the save reported success.
            if (res)
                System.Diagnostics.Process.Start(filename);
        }

        /// <summary>
        /// Builds the whole report as one string, appending to master, and parses it only at the
        /// end. Any exception, including a parse error, is reported through MessagesStream and
        /// turns into a null result.
        /// </summary>
        private XmlDocument BuildReport(
            bool printers, bool showStationCount,
            DlgWorkstationProgress statusDlg)
        {
            XmlDocument xd = new XmlDocument();
            try
            {
                // The header includes DateTime.Now, so each report carries the moment it was
                // built.
                string master = "ReportMaster"
                    + l.冼.徝("Report")
                    + "ReportTAG2" + DateTime.Now.ToString()
                    + "ClosingReportMaster";

                string printerServerString = "PrinterServerString";
                string directoryServerString = "DirectoryServerString";
                string printerLocalString = "PrinterLocalString";
                string printerString = "PrinterString";
                // Stations are handled one at a time in list order. Entries that are not
                // IWorkstation are skipped without a block in the report.
                for (int i = 0; i < this.WorkstationList.Count; i++)
                {
                    // A break request from the progress dialog stops the loop, but the stations
                    // handled so far are still written, so a cancelled run gives a partial report,
                    // not none.
                    if (statusDlg != null && statusDlg.IsRequiredBreak)
                        break;
                    IWorkstation w = this.WorkstationList[i] as IWorkstation;
                    if (w != null)
                    {
                        // In printer mode each station is first marked as running, and then either
                        // marked failed or refreshed through UpdatePrinters.
                        if (printers)
                        {
                            if (statusDlg != null)
                                statusDlg.SetWorkstationState(w, 0, 
                                    l.冼.徝("GetInformationPrinters"), 
                                    WorkTracer.Windows.Forms.ProgressState.Run);
                            string error = null;
                            // The error text from the connection is shown when present; otherwise
                            // a fixed message key is used.
                            ManagementScopeEx ms = WMICommon.ConnectToWMI(
                                statusDlg, w.DnsName, out error);
                            if (ms == null)
                            {
                                if (statusDlg != null)
                                    statusDlg.SetWorkstationState(w, 1,
                                        error != null ? 
                                        error : l.冼.徝("CanNotConnectToWmiService"), 
                                        WorkTracer.Windows.Forms.ProgressState.Fail);
                            }
                            else
                            {
                                UpdatePrinters(w, statusDlg);
                            }
                        }
                        else
                        {
                            // Without a refresh, a station counts as connected only if it already
                            // holds at least one printer entry; an empty or null list is shown as
                            // a failure.
                            if (statusDlg != null)
                            {
                                if (w.Printers != null && w.Printers.Length > 0)
                                    statusDlg.SetWorkstationState(w, 1, 
                                        l.冼.徝("Connected"), 
                                        WorkTracer.Windows.Forms.ProgressState.Ok);
                                else
                                    statusDlg.SetWorkstationState(w, 0,
                                        l.冼.徝("Disconnected"),
                                        WorkTracer.Windows.Forms.ProgressState.Fail);
                            }
                        }

                        // Starts from the generic station tag. Each later test replaces it, and
                        // one WorkstationType value can match at most one test, so exactly one tag
                        // is used.
                        string tagName = l.冼.徝("Station");
                        if (w.WorkstationType == WorkstationTypeEnum.Scaner)
                            tagName = l.冼.徝("Scaner");
                        if (w.WorkstationType == WorkstationTypeEnum.Slave)
                            tagName = l.冼.徝("Slave");
                        if (w.WorkstationType == WorkstationTypeEnum.UserStation)
                            tagName = l.冼.徝("UserStation");
                        if (w.WorkstationType == WorkstationTypeEnum.Terminal)
                            tagName = l.冼.徝("Terminal");

                        // The workstation block opens here; its printer part is filled from
                        // printerString2 below.
                        string ws = "OpenTagWorkstation" + tagName
                            + "ClosingTag" + w.ToString()
                            + "OpenClosingTag" + l.冼.徝("IP_Address")
                            + "OpenClosingTag" + l.冼.徝("MAC_Address")
                            + "OpenClosingTag" + l.冼.徝("DNS_Name")
                            + "OpenPrinters" + l.冼.徝("Printers") + "ClosingTag";

                        // A station without printers gets a single placeholder printer entry
                        // instead of an empty list.
                        string printerString2 = "";
                        if (w.Printers == null || w.Printers.Length == 0)
                        {
                            printerString2 += "OpenTagPrinter" + l.冼.徝("NotPrinters") + "ClosingTagPrinter";
                        }
                        else
                        {
                            // Each printer is a delimited key/value record read field by field
                            // with Tools.GetValueFromSprList. Null or empty records add nothing.
                            for (int j = 0; j < w.Printers.Length; j++)
                                if (w.Printers[j] != null && w.Printers[j].Length > 0)
                                {
                                    string name = Tools.GetValueFromSprList(
                                        w.Printers[j], "Name2", "Delimeter2");
                                    string status = Tools.GetValueFromSprList(
                                        w.Printers[j], "Status2", "Delimeter2");
                                    string portName = Tools.GetValueFromSprList(
                                        w.Printers[j], "PortName2", "Delimeter2");
                                    string driverName = Tools.GetValueFromSprList(
                                        w.Printers[j], "DriverName2", "Delimeter2");
                                    Tools.GetValueFromSprList(
                                        w.Printers[j], "Port2", "Delimeter2");
                                    string printerType = "";
                                    string locationString = Tools.GetValueFromSprList(
                                        w.Printers[j], "Location2", "Delimeter2");
                                    string attributes = Tools.GetValueFromSprList(
                                        w.Printers[j], "Attributes2", "Delimeter2");
                                    // Records without a name are skipped. Name, port and driver
                                    // are HTML-encoded before they go into the markup.
                                    if (name != null && name.Length > 0)
                                    {
                                        name = Report.HtmlEncode(name);
                                        portName = Report.HtmlEncode(portName);
                                        driverName = Report.HtmlEncode(driverName);
                                        if (locationString.Length > 0 &&
                                            locationString.ToLower() == printerServerString)
                                        {
                                            if (printerType == printerString)
                                                printerType = printerLocalString;
                                        }
                                        // When the Default bit (4) is set, the type is the
                                        // directory server string, whatever the Shared bit (8)
                                        // holds. When only Shared is set, it is the local string.
                                        // For example, 12 gives directory, 8 gives local, and 64
                                        // leaves the earlier value. Non-numeric text makes Parse
                                        // throw, and the exception is swallowed.
                                        if (attributes.Length > 0)
                                        {
                                            try
                                            {
                                                uint a = uint.Parse(attributes);
                                                if ((a & 4) != 0 && (a & 8) == 0)
                                                    printerType = directoryServerString;
                                                if ((a & 4) != 0 && (a & 8) != 0)
                                                    printerType = directoryServerString;
                                                if ((a & 4) == 0 && (a & 8) != 0)
                                                    printerType = printerLocalString;
                                            }
                                            catch { }
                                        }

                                        // A numeric status is replaced by a fixed key text.
                                        // Numbers not listed, such as 26, keep their digits, and
                                        // non-numeric text makes Parse throw and is kept
                                        // unchanged.
                                        if (status.Length > 0)
                                        {
                                            try
                                            {
                                                switch (int.Parse(status))
                                                {
                                                    case 0: status = "RemarkIdle_local"; break;
                                                    case 1: status = "RemarkDefault_local"; break;
                                                    case 2: status = "RemarkError_local"; break;
                                                    case 3: status = "RemarkPendingDeletion_local"; break;
                                                    case 4: status = "RemarkPaperJam_local"; break;
                                                    case 5: status = "RemarkPaperOut_local"; break;
                                                    case 6: status = "RemarkManualFeed_local"; break;
                                                    case 7: status = "RemarkPaperProblem_local"; break;
                                                    case 8: status = "RemarkOffline_local"; break;
                                                    case 9: status = "RemarkIOActive_local"; break;
                                                    case 10: status = "RemarkBusy_local"; break;
                                                    case 11: status = "RemarkPrinting_local"; break;
                                                    case 12: status = "RemarkOutputBin_PrintFull_local"; break;
                                                    case 13: status = "RemarkNotAvailable_local"; break;
                                                    case 14: status = "RemarkWaiting_local"; break;
                                                    case 15: status = "RemarkProcessing_local"; break;
                                                    case 16: status = "RemarkInitialization_local"; break;
                                                    case 17: status = "RemarkPowerSave_local"; break;
                                                    case 18: status = "RemarkPendingdeletion_local"; break;
                                                    case 19: status = "RemarkIOPowerSave_local"; break;
                                                    case 20: status = "RemarkTransferringJob_local"; break;
                                                    case 21: status = "RemarkTonerLow_local"; break;
                                                    case 22: status = "RemarkNoToner_local"; break;
                                                    case 23: status = "RemarkPagePunt_local"; break;
                                                    case 24: status = "RemarkUserIntervention_local"; break;
                                                    case 25: status = "RemarkOutofMemory_local"; break;
                                                    case 1024: status = "RemarkDoorOpen_local"; break;
                                                }
                                            }
                                            catch { }
                                        }

                                        // Each printer adds one entry with type, name, status,
                                        // driver and port in that order.
                                        if (name.Length > 0)
                                        {
                                            printerString2 += "OpenTagPrinter" + (printerType != null ? 
                                                "OpenTag1" + printerType + 
                                                "OpenTag2" : "") 
                                                + "OpenTag3" + name 
                                                + "Status" + status 
                                                + "DriverName" + driverName 
                                                + "PortName" + portName
                                                + "ClosingTagPrinter";
                                        }
                                    }
                                }
                        }

                        ws = ws.Replace("ClosingPrinters", printerString2);
                        // The finished workstation block is appended to the report string in list
                        // order.
                        master += ws;
                    }
                }

                // Closes the station section once the loop ends, whether it ran to the end or was
                // broken off.
                master += "ClosingTagWorkstation" + l.冼.徝("ClosingReport_local")
                       + "Closing_Reports";

                //расшифровка подозрительных символов
                master += "OpenTagSymbols";

                // For each of these four names, l.冼.徙 is called with a key built around it. A
                // non-null byte array is written in Base64 next to the name. A null result or an
                // exception leaves that entry out, and the rest still run.
                string[] characters = new string[]{"CBC", "CS", "OC", "CC"};
                for (int i = 0; i < characters.Length; i++)
                {
                    string b = null;
                    try
                    {
                        byte[] cb = l.冼.徙("B_TTAGI" + characters[i] + "B_TAGI");
                        if (cb != null)
                            b = Convert.ToBase64String(cb);
                    }
                    catch { }
                    if (b != null)
                    {
                        master += "OpenTag1" + characters[i] + "OpenTag2" + b + "ClosingTag";
                    }
                }

                // Two more single values are added the same way, each in Base64 and each left out
                // if its call returns null or throws.
                string cbc = null;
                try
                {
                    byte[] cb = l.冼.徙("cCBC");
                    if (cb != null)
                        cbc = Convert.ToBase64String(cb);
                }
                catch { }
                if (cbc != null)
                {
                    master += "OpenTag1" + cbc + "ClosingTag";
                }

                string eqalCharacter = null;
                try
                {
                    byte[] cb = l.冼.徛("cOperationEquality");
                    if (cb != null)
                        eqalCharacter = Convert.ToBase64String(cb);
                }
                catch { }
                if (eqalCharacter != null)
                {
                    master += "OpenTag1" + eqalCharacter + "ClosingTag";
                }

                master += "ClosingTagSymbols";

                master += "Closing_Reports";

                // Only here is the string checked as XML. If it is malformed, the error is shown
                // for debugging and null is returned.
                try
                {
                    xd.LoadXml(master);
                }
                catch (Exception e)
                {
                    MessagesStream.ShowMessageDebug(statusDlg, e.ToString(), "System.Xml.XmlDocument.LoadXml(master)");
                    xd = null;
                }

                return xd;
            }
            catch (Exception e)
            {
                MessagesStream.ShowMessageDebug(statusDlg, e.ToString(), "public void LogFile(string filename, bool printers)");
                return null;
            }

        }

        /// <summary>
        /// Refreshes one workstation's printers over WMI and stores the merged list back on the
        /// workstation, where BuildReport reads it right after this call.
        /// </summary>
        private void UpdatePrinters(IWorkstation w, DlgWorkstationProgress statusDlg)
		{
            if (statusDlg != null)
                statusDlg.SetWorkstationState(w, progress, 
                    l.冼.徝("GetStatusPrinters"), 
                    WorkTracer.Windows.Forms.ProgressState.ExecuteProp);

			// A failed connection returns without updating the progress dialog, so the station
			// keeps the state it was last given.
			ManagementScopeEx scope = WMICommon.ConnectToWMI(null, w.DnsName);
			if (scope == null)
				return;

			string[] printers = null;
            string error;
			// On success the fetched list is merged into the existing w.Printers, so entries from
			// earlier refreshes can remain. On failure the stored list is left as it was.
			if (WMIPrinter.GetPrinters(scope, out printers, out error, null, null, w))
            {
				w.Printers = WMIPrinter.MergeList(w.Printers, printers, false);
                // The final Ok or Fail state is set only while progressScale is 1. In this class
                // it is only ever set to 1, so the state is always set when a dialog is present.
                if (statusDlg != null && progressScale == 1)
                    statusDlg.SetWorkstationState(w, 1, 
                        l.冼.徝("Ready"), 
                        WorkTracer.Windows.Forms.ProgressState.Ok);
			}
            else
            {
                if (statusDlg != null && progressScale == 1)
                    statusDlg.SetWorkstationState(w, 1, 
                        error, 
                        WorkTracer.Windows.Forms.ProgressState.Fail);
            }
		}

		private WorkTracer.Windows.Forms.MenuItem menuItem;
		/// <summary>
		/// Progress value passed to the dialog when a refresh starts; WriteReport resets it to 0
		/// before each report.
		/// </summary>
		private float progress = 0;

        /// <summary>
        /// Gates the final station state set in UpdatePrinters; WriteReport resets it to 1 before
        /// each report.
        /// </summary>
        private float progressScale = 1;

        #region streams

        /// <summary>
        /// Its signature matches WriteReport, so BeginInvoke can carry all four report arguments to
        /// the background thread.
        /// </summary>
        private delegate void ReportWorker(
            string filename, bool printers, bool showStationCount,
            DlgWorkstationProgress statusDlg);
        /// <summary>
        /// Created lazily by CreateReport and kept for the lifetime of the plugin.
        /// </summary>
        private ReportWorker reportWorker;
        #endregion
	}
}
