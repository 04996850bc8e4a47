using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using WorkTracer;
using WorkTracer.Plugin;
using WorkTracer.Reporting;
using WorkTracer.Windows.WMI;
using WorkTracer.Windows.Forms;
using WorkTracer.Data;
using WorkTracer.Windows;

namespace WorkTracerPlugins.Workstation
{
	/// <summary>
	/// Report plugin that reads printer records kept on IWorkstation objects as key/value text; the
	/// constants below are bit flags tested against each record's parsed "attributes" value.
	/// </summary>
	public class WorkstationPrintersReport : WSReportPlugin
	{
		// http://technet.microsoft.com/en-us/library/cc976422.aspx
		private const uint PRINTER_ATTRIBUTE_QUEUED					= 0x00000001;
		private const uint PRINTER_ATTRIBUTE_DIRECT					= 0x00000002;
		/// <summary>
		/// DEFAULT (0x4) and SHARED (0x8) are the only flags MakeReport tests; for example,
		/// attributes 12 has both bits set and yields "TRUE/SHARED".
		/// </summary>
		private const uint PRINTER_ATTRIBUTE_DEFAULT				= 0x00000004;
		private const uint PRINTER_ATTRIBUTE_SHARED					= 0x00000008;
		private const uint PRINTER_ATTRIBUTE_NETWORK				= 0x00000010;
		private const uint PRINTER_ATTRIBUTE_HIDDEN					= 0x00000020;
		private const uint PRINTER_ATTRIBUTE_LOCAL					= 0x00000040;
		private const uint PRINTER_ATTRIBUTE_ENABLE_DEVQ			= 0x00000080;
		private const uint PRINTER_ATTRIBUTE_KEEPPRINTEDJOBS		= 0x00000100;
		private const uint PRINTER_ATTRIBUTE_DO_COMPLETE_FIRST		= 0x00000200;
		private const uint PRINTER_ATTRIBUTE_WORK_OFFLINE			= 0x00000400;
		private const uint PRINTER_ATTRIBUTE_ENABLE_BIDI			= 0x00000800;
		private const uint PRINTER_ATTRIBUTE_RAW_ONLY				= 0x00001000;
		private const uint PRINTER_ATTRIBUTE_PUBLISHED				= 0x00002000;

		/// <summary>
		/// Progress fraction sent with the InProgress notification in GetWSPrinters; nothing in
		/// this class assigns it, so the value sent is 0.
		/// </summary>
		private float m_UpdateProgress;

        #region Plugin properties

		public override string DisplayName
		{
			get
			{
				return PluginResources.Instance.GetString("67005ef5-5f85-408d-b011-7ec8bbf105e5" /* Printers */);
			}
		}

		public override Image Image
		{
			get
			{
				return PluginResources.Instance.GetImage("ee3e2127-7f2b-4c1a-93b9-3ae00b1fec36" /* printers.ico */);
			}
		}

		public override string Description
		{
			get
			{
				return PluginResources.Instance.GetString("1f60689d-074a-428f-b2d3-204afba1e2f2" /* Creates a report from the selected workstations' saved printers */);
			}
		}

		public override PluginCategory Category
		{
			get
			{
				return PluginCategory.Common;
			}
		}

        #endregion

        #region Disposal

		/// <summary>
		/// Does nothing and does not call the base implementation.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
		}

        #endregion

        /// <summary>
        /// Returns the whole report as one string; dontMerge is not read here, and list entries
        /// that are not IWorkstation are skipped without any progress notification.
        /// </summary>
        public override string MakeReport(ArrayList workstations, bool forceUpdate, bool dontMerge, ProgressHandle progressHandle, Control parentControl)
		{
			bool abort = false;
			string reportString = "<root>\r\n\t<workstations>\r\n";

			int iItem;
            IWorkstation workstation;
			string message;
            ManagementScopeEx mgmtScope;

				for (iItem = 0; iItem < workstations.Count; iItem++)
				{
					workstation = workstations[iItem] as IWorkstation;
					if ((workstation == null))
						continue;

							// Fetch rule: a forced update, or a negative ID together with a null
							// or empty printer list. Example: ID 5, no printers and no force skips
							// the fetch and reports "Nothing to fetch" at progress 0.
							if (forceUpdate || ((workstation.ID < 0) && ((workstation.Printers == null) || (workstation.Printers.Length == 0))))
							{
                                if (progressHandle != null)
                                    progressHandle.Invoke(this, workstation, ProgressState.Starting, 0.0f, PluginResources.Instance.GetString("b462b2ab-8db3-40c9-a657-e1c8bda3da2e" /* Getting printers... */), out abort);
								// Only the callback's answer to this Starting notification can end
								// the workstation loop.
								if (abort) break;

								message = null;
								// On failure the caller's message from ConnectToWMI is shown if
								// one was set, otherwise a generic resource text; on success
								// GetWSPrinters opens its own scope rather than reusing this one.
								mgmtScope = WMICommon.ConnectToWMI(parentControl, workstation.DnsName, out message);
								if (mgmtScope == null)
								{
									if (progressHandle != null)
                                        progressHandle.Invoke(this, workstation, ProgressState.Finished, 1.0f, (message == null)? PluginResources.Instance.GetString("ad1308c2-d094-4ed3-bb20-4d99a120fb22" /* Failed connecting to WMI */) : message, out abort);
								}
								else 
									GetWSPrinters(workstation, progressHandle);
							}
							else
							{
								// Without a fetch, stored printers are reported as WasUpdated at
								// 1.0, and an empty list as Finished at 0.0.
								if (progressHandle != null)
                                    if (workstation.Printers != null && workstation.Printers.Length > 0)
                                        progressHandle.Invoke(this, workstation, ProgressState.WasUpdated, 1.0f, PluginResources.Instance.GetString("9a2e8774-a765-4cb5-9261-6afb3ccc0based" /* No update needed */), out abort);
                                    else
                                        progressHandle.Invoke(this, workstation, ProgressState.Finished, 0.0f, PluginResources.Instance.GetString("288848f0-dee2-4ba9-a8c9-1eaf7256fc69" /* Nothing to fetch */), out abort);
							}

						// The workstation element carries a placeholder token, replaced further
						// down by the printer lines; name comes from ToString, and the other
						// attributes come from resource lookups by key.
						string newWorkstationReportString = "\t\t<workstation "
								+ "rtype=\"" + PluginResources.Instance.GetString("UNKNOWN") + "\" "
							+ "name=\"" + workstation.ToString() + "\" "
							+ " owner=\"" + PluginResources.Instance.GetString("owner") + "\" "
							+ " model=\"" + PluginResources.Instance.GetString("model") + "\" "
							+ " system=\"" + PluginResources.Instance.GetString("system") + "\" "
							+ " memory=\"" + PluginResources.Instance.GetString("memory") + "\">\r\n<professional_printers_>\t\t</workstation>\r\n"; 

						string printersString = "";
						// A null or empty list produces one error element with id 002 instead of
						// printer elements.
						if ((workstation.Printers == null) || (workstation.Printers.Length == 0))
						{
							printersString += "\t\t\t<error id=\"002\">" + PluginResources.Instance.GetString("37c38179-0625-4af8-bc25-0e6a4aa004de" /* No printer - shared or local - found */) + "</error>\r\n";
						} 
						else	// printers found
						{
							// walk thru printers
							for (int iPrinter = 0; iPrinter < workstation.Printers.Length; iPrinter++)
							{
								// Each entry is one record string; Tools.GetValueFromSprList pulls
								// named keys out of it, and null or empty entries are skipped.
								if ((workstation.Printers[iPrinter] != null) && (workstation.Printers[iPrinter].Length > 0))
								{
									string value = Tools.GetValueFromSprList(workstation.Printers[iPrinter], "presence", '\n');
									// Records whose presence value is "false" in any letter case
									// are left out; records with no presence value are kept.
									if (!String.IsNullOrEmpty(value) && (value.ToLower() == "false")) continue;

									string driverString = Tools.GetValueFromSprList(workstation.Printers[iPrinter], "driver", "");
									string nameString = Tools.GetValueFromSprList(workstation.Printers[iPrinter], "localname", "");
									string connectorString = Tools.GetValueFromSprList(workstation.Printers[iPrinter], "connector", "");
									string portString = Tools.GetValueFromSprList(workstation.Printers[iPrinter], "port", "");
									Tools.GetValueFromSprList(workstation.Printers[iPrinter], "printserver", "");
									string defaultString = "false";
									string shareName = Tools.GetValueFromSprList(workstation.Printers[iPrinter], "sharename", "");
									string attributesString = Tools.GetValueFromSprList(workstation.Printers[iPrinter], "attributes", "");
									// A record with no localname produces no printer element at
									// all.
									if (nameString != null && nameString.Length > 0)
									{
										// Name, driver and port are HTML-encoded because they go
										// into attribute values; the connector text and default
										// flag are written as they stand.
										nameString = Report.HtmlEncode(nameString);
										driverString = Report.HtmlEncode(driverString);
										portString = Report.HtmlEncode(portString);

										if (shareName.Length > 0 && shareName.ToLower() == "false" && defaultString == "FALSE")
											defaultString = "SHARED";

										// Attributes is parsed as an unsigned decimal number, and
										// a parse failure is swallowed, leaving "false". Examples:
										// 4 gives TRUE, 8 gives SHARED, 12 gives TRUE/SHARED, and
										// 0 keeps false.
										if (attributesString.Length > 0)
											try
											{
												uint attributes = UInt32.Parse(attributesString);

												if (((attributes & PRINTER_ATTRIBUTE_DEFAULT) != 0)
														&& ((attributes & PRINTER_ATTRIBUTE_SHARED) == 0))
													defaultString = "TRUE";
												if (((attributes & PRINTER_ATTRIBUTE_DEFAULT) != 0)
														&& ((attributes & PRINTER_ATTRIBUTE_SHARED) != 0))
													defaultString = "TRUE/SHARED";
												if (((attributes & PRINTER_ATTRIBUTE_DEFAULT) == 0)
														&& ((attributes & PRINTER_ATTRIBUTE_SHARED) != 0))
													defaultString = "SHARED";
											}
											catch 
											{
											}

										// Maps a numeric connector code to a name; for example,
										// "1024" becomes NetBIOS. A code not listed, such as 26,
										// keeps its digits, and non-numeric text stays as it is
										// because the parse exception is swallowed.
										if (connectorString.Length > 0)
											try
											{
												switch (Int32.Parse(connectorString))
												{
													case 0:
														connectorString = "USB";
														break;
													case 1:
														connectorString = "PARALLEL";
														break;
													case 2:
														connectorString = "RAW";
														break;
													case 3:
														connectorString = "OTHER";
														break;
													case 4:
														connectorString = "LPR";
														break;
													case 5:
														connectorString = "SERIAL";
														break;
													case 6:
														connectorString = "COM1";
														break;
													case 7:
														connectorString = "COM2";
														break;
													case 8:
														connectorString = "COM3";
														break;
													case 9:
														connectorString = "COM4";
														break;
													case 10:
														connectorString = "LPT1";
														break;
													case 11:
														connectorString = "LPT2";
														break;
													case 12:
														connectorString = "LPT3";
														break;
													case 13:
														connectorString = "FILE";
														break;
													case 14:
														connectorString = "VDI";
														break;
													case 15:
														connectorString = "DOT4";
														break;
													case 16:
														connectorString = "DOT4PRT";
														break;
													case 17:
														connectorString = "DOT4_1";
														break;
													case 18:
														connectorString = "DOT4_2";
														break;
													case 19:
														connectorString = "DOT4_3";
														break;
													case 20:
														connectorString = "L2_MERCURY_P2";
														break;
													case 21:
														connectorString = "BLUETOOTH";
														break;
													case 22:
														connectorString = "LOCAL";
														break;
													case 23:
														connectorString = "IR";
														break;
													case 24:
														connectorString = "LAN_NET";
														break;
													case 25:
														connectorString = "IP_over_USB";
														break;
													case 1024:
														connectorString = "NetBIOS";
														break;
												}
											}
											catch 
											{
											}

										// Writes one self-closing printer element with the default
										// flag, name, connector, port and driver.
										if (nameString.Length > 0)
											printersString += "\t\t\t<printer "
												+ ((defaultString != null) ? " default=\"" + defaultString + "\"" : "")
												+ " name=\"" + nameString + "\" "
												+ " con=\"" + connectorString + "\" "
												+ " port=\"" + portString + "\" "
												+ " driver=\"" + driverString + "\"/>\r\n";
									}
								}
							}
						}

						// If every record was skipped, the placeholder is replaced with nothing,
						// leaving an empty workstation element.
						newWorkstationReportString = newWorkstationReportString.Replace("<professional_printers_>", printersString);

						reportString += newWorkstationReportString;
				}

			reportString += "\t</workstations>\r\n";

			// Each type name is loaded as "<name>.gif", passed through Tools.ScaleImage with its
			// own width and height, saved as BMP and base64-encoded; any failure drops that type's
			// image element.
			string[] typeImages = new string[] { "desktop", "laptop", "notebook", "server" };

            for (int iImage = 0; iImage < typeImages.Length; iImage++)
			{
				string imageString = null;
				byte[] imageBytes = null;

				try
				{
					MemoryStream smallImageStream = new MemoryStream();
					Image img = PluginResources.Instance.GetImage(typeImages[iImage] + ".gif");
					Image scaledimage = Tools.ScaleImage(img.Width, img.Height, img);
					scaledimage.Save(smallImageStream, System.Drawing.Imaging.ImageFormat.Bmp);

					// Save leaves the stream position at the end, so the Seek back to the start is
					// needed before the bytes can be read out.
					imageBytes = new byte[smallImageStream.Length];
					smallImageStream.Seek(0, System.IO.SeekOrigin.Begin);
					smallImageStream.Read(imageBytes, 0, (int) smallImageStream.Length);
					smallImageStream.Close();
				} 
				catch 
				{
				}

				if (imageBytes != null)
				{
					imageString = Convert.ToBase64String(imageBytes);
				}

				if (imageString != null)
				{
					reportString += "\t<image type=\"" + typeImages[iImage] + "\">" + imageString + "</image>\r\n";
				}
			}

			string logoString = null;	
			try
			{
				// The logo bytes are encoded as loaded, without the scaling and BMP conversion
				// used for the type images; a null result or an exception omits the logo element.
				byte[] logoBytes = PluginResources.Instance.GetBinary("logo.gif");
				if (logoBytes != null)
				{
					logoString = Convert.ToBase64String(logoBytes);
				}
			} 
			catch 
			{
			}

			if (logoString != null)
			{
				reportString += "\t<logo>" + logoString + "</logo>\r\n";		
			}

			string copyRightString = null;
			try
			{
				byte[] copyRightBytes = PluginResources.Instance.GetEmbeddedBinary("copyright.gif");
				if (copyRightBytes != null)
				{
					copyRightString = Convert.ToBase64String(copyRightBytes);
				}
			} 
			catch 
			{
			}

			if (copyRightString != null)
			{
				reportString += "\t<copyright>" + copyRightString + "</copyright>\r\n";		
			}

			reportString += "</root>\r\n";
			return reportString;
		}

        /// <summary>
        /// Sends an InProgress notice, opens a fresh WMI connection with no parent control, queries
        /// the printers and merges them into the stored list. If the connection fails, it returns
        /// without a Finished notice.
        /// </summary>
        private void GetWSPrinters(IWorkstation workstation, ProgressHandle progressHandle)
        {
            bool abort = false;

            if (progressHandle != null)
                progressHandle.Invoke(this, workstation, ProgressState.InProgress, m_UpdateProgress, PluginResources.Instance.GetString("35b9d76a-7c3a-4421-8f36-772f8fd5482d" /* Connecting to WMI */), out abort);
			// A cancel answer here ends the fetch before any connection is attempted.
			if (abort) return;

			ManagementScopeEx mgmtScope = WMICommon.ConnectToWMI(null, workstation.DnsName);
			if (mgmtScope == null)
				return;

            string[] printers = null;
            string message;

            if (WMIPrinter.GetPrinters(mgmtScope, out printers, out message, null, null, workstation))
            {
                // Fetched records are merged with the existing list through WMIPrinter.MergeList
                // instead of replacing it.
                workstation.Printers = WMIPrinter.MergeList(workstation.Printers, printers, false);
                if (progressHandle != null)
                    progressHandle.Invoke(this, workstation, ProgressState.WasUpdated, 1.0f, PluginResources.Instance.GetString("4474d994-4037-40d5-b3a8-90bf48fbac30" /* Found {0} printers */), out abort);
            }
            else
            {
                // On a failed query, the Finished notice with the query's message is sent only
                // while m_FinishedProgress equals 1.0.
                if (progressHandle != null && m_FinishedProgress == 1.0f)
                    progressHandle.Invoke(this, workstation, ProgressState.Finished, 1.0f, message, out abort);
            }

        }

		/// <summary>
		/// Starts at 1.0, the value the failure branch in GetWSPrinters checks for.
		/// </summary>
		private float m_FinishedProgress = 1.0f;
    }
}
