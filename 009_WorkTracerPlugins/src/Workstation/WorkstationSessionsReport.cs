/*
 * Builds one HTML report of each given workstation's sessions, read over WMI. For every
 * workstation it calls the optional progress handler, connects to WMI and asks
 * getWorkstationSessionsReport for the session records, which are also merged into the
 * workstation's own Sessions list. Each record is a newline-separated set of key/value entries.
 * Records whose Status is OK are dropped, and the rest become table rows under a per-workstation
 * header. Base64 data-URI images with fixed ids are then appended, and the HTML is closed.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Plugin;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows.WMI;

namespace WorkTracerPlugins.Workstation
{
	public partial class WorkstationSessionsReport : WSReportPlugin
	{
		/// <summary>
		/// The text comes from the language resources by key, and MakeReport reuses the same key
		/// for its Init progress message.
		/// </summary>
		public override string DisplayName
		{
			get {return WorkTracer.Tools.Language.GetString("EDB5C3C3D8CF");}
		}

		public override Image Image
		{
			get {return (WorkTracer.Tools.Language.GetImage("EB9BA3DCD9D3"));}
		}

		public override string Description
		{
			get {return WorkTracer.Tools.Language.GetString("EF87B6F5ADA0");}
		}

		public override PluginCategory Category
		{
			get {return (PluginCategory.Reports);}
		}

		/// <summary>
		/// This override has an empty body, so disposing the plugin releases nothing here.
		/// </summary>
		protected override void Dispose(bool isDisposing)
		{
		}

		/// <summary>
		/// Returns the per-workstation tables concatenated in list order, then the embedded images
		/// and the closing tags; eventHandler may be null, in which case no progress is reported
		/// and nothing can stop the loop.
		/// </summary>
		public override string MakeReport(ArrayList wsList, bool silentMode, bool allowUserBreak, ProgressHandle eventHandler, Control parentCtl)
		{
			// Only the value written by the Init callback decides the break, because the check
			// follows that call and the next Init call overwrites whatever the Fail callback
			// wrote.
			bool UserBreak = false;

			string ReportHTML = "";

			for (int WsIndex=0; WsIndex < wsList.Count; WsIndex++)
			{
				// Entries that are not IWorkstation are skipped without any progress call or
				// output.
				IWorkstation Workstation = wsList[WsIndex] as IWorkstation;
				if (Workstation == null) continue;

				string[] SPRs = null;

				if (eventHandler != null)
					eventHandler(this, Workstation, ProgressState.Init, 0, WorkTracer.Tools.Language.GetString("EDB5C3C3D8CF"), out UserBreak);

				if (UserBreak) break;

				string Err = null;
				// A null scope means the connection failed; Err then holds the reason, or stays
				// null, in which case a fixed resource message is reported instead.
				ManagementScopeEx wmiScope = WorkTracer.Windows.WMI.WMICommon.ConnectToWMI(
					parentCtl, Workstation.DnsName, out Err);

				// On failure SPRs stays null, so the workstation still gets its header table and
				// the single "no sessions" row.
				if (wmiScope == null)
				{
					if (eventHandler != null) 
						eventHandler(this, Workstation, ProgressState.Fail, 1,
							(Err == null) ?
								WorkTracer.Tools.Language.GetString("EF9FEFBEA7CF") : Err,
							out UserBreak);
				}
				else
					SPRs = getWorkstationSessionsReport(Workstation, eventHandler);

				// This label stays in place for any workstation type not matched below.
				string Downloaded = WorkTracer.Tools.Language.GetString("EE96F4B3A5B6");
				if (Workstation.WorkstationType == WorkstationTypeEnum.Server)
					Downloaded = WorkTracer.Tools.Language.GetString("EDB5C3C3D8CF");
				else if (Workstation.WorkstationType == WorkstationTypeEnum.Workstation)
					Downloaded = WorkTracer.Tools.Language.GetString("EFA49EB9FEC4");
				else if (Workstation.WorkstationType == WorkstationTypeEnum.Cluster)
					Downloaded = WorkTracer.Tools.Language.GetString("C9A7CCBAD3BB");
				else if (Workstation.WorkstationType == WorkstationTypeEnum.SQLServer)
					Downloaded = WorkTracer.Tools.Language.GetString("C0AE8E929DB1D9CA");

				// The %SESSIONS% placeholder inside the second table is replaced with the built
				// rows once all records are processed.
				String Report = "<table width=100% border=0 cellPading=0 cellSpacing=0>" +
					"<tr><td align=\"right\" width=\"50%\">" +
					WorkTracer.Tools.Language.GetString("D9E4DDC9BDCA") + "</td><td>" + Workstation.ToString() + "</td></tr>" +
					"<tr><td align=\"right\">" + WorkTracer.Tools.Language.GetString("EDD1A6C3D8C9") + "</td><td>" + 
					Downloaded + "</td></tr>" +
					"<tr><td align=\"right\">" + WorkTracer.Tools.Language.GetString("F6AAA7EAA7C9DDC8") + "</td><td>---</td></tr>" +
					"<tr><td colspan=\"2\">&nbsp;</td></tr></table>" +
					"<table width=100% border=1 cellPading=0 cellSpacing=0>%SESSIONS%</table>";

				String SPRsString = "";

				// With no records, one centred cell spanning all four columns shows a fixed
				// resource message.
				if ((SPRs == null) || (SPRs.Length == 0))
				{
					SPRsString += "<tr><td nowrap colspan=\"4\" align=\"center\">" +
						WorkTracer.Tools.Language.GetString("F79CE39BB98E") + "</td></tr>";
				}
				else
				{
					for (int SprIndex = 0; SprIndex < SPRs.Length; SprIndex++)
					{
						if (SPRs[SprIndex] == null) continue;
						if (SPRs[SprIndex].Length == 0) continue;

						// A session is skipped when its Status value is "ok" in any letter case,
						// such as "OK"; records with no Status are kept.
						string HealthStatus = WorkTracer.Tools.GetValueFromSprList(SPRs[SprIndex], "Status", '\n');
						if (!string.IsNullOrEmpty(HealthStatus) && (HealthStatus.ToLower() == "ok"))
							continue;

						string SPRName = WorkTracer.Tools.GetValueFromSprList(SPRs[SprIndex], "Name", "\n");
						string State = WorkTracer.Tools.GetValueFromSprList(SPRs[SprIndex], "STATE", "\n");
						string Name = WorkTracer.Tools.GetValueFromSprList(SPRs[SprIndex], "USER", "\n");
						string ImageName = "SessionUnknown";

						// Records without a Name value produce no row.
						if ((SPRName == null) || (SPRName.Length == 0)) continue;

						// Connected, ConnectQuery and Shadow are shown as "Active" with the active
						// icon. Any other state, including a null one, keeps the SessionUnknown
						// image name and its own text.
						switch (State)
						{
							case "Active":
								ImageName = "SessionActive"; break;
							case "Connected":
								ImageName = "SessionActive";
								State = "Active"; break;
							case "ConnectQuery":
								ImageName = "SessionActive";
								State = "Active"; break;
							case "Shadow":
								ImageName = "SessionActive";
								State = "Active"; break;
							case "Disconnected":
								ImageName = "SessionDisconnected"; break;
							case "Idle":
								ImageName = "SessionIdle"; break;
							case "Listen":
								ImageName = "SessionListen"; break;
							case "Reset":
								ImageName = "SessionReset"; break;
						}

						// Encoding happens after the switch, so the state is matched on its raw
						// text.
						SPRName = WorkTracer.Reporting.Report.HtmlEncode(SPRName);
						State = WorkTracer.Reporting.Report.HtmlEncode(State);
						Name = WorkTracer.Reporting.Report.HtmlEncode(Name);

						if (SPRName.Length > 0)
						{
							SPRsString += "<tr><td align=\"center\">" + (ImageName != null ? "<img src=\"" + ImageName + "\">" : "") +
								"</td><td align=\"center\">" + SPRName + "</td><td align=\"center\">" +
								State + "</td><td align=\"center\">" + Name + "</td></tr>";
						}
					}
				}

				Report = Report.Replace("%SESSIONS%", SPRsString);
				ReportHTML += Report;
			}

			ReportHTML += "</table>";

			// Session rows point their img src at these names, and each tag appended here carries
			// the matching id.
			string[] ImageNames = {"SessionActive", "SessionDisconnected", "SessionIdle"};
			for (int ImageIndex = 0; ImageIndex < ImageNames.Length; ImageIndex++)
			{
				string Base64Image = null;
				byte[] ImageArr = null;
				try
				{
					// Loads the resource named with an "Icon" suffix and rescales it to its own
					// size. Any exception, such as a missing image, leaves ImageArr null, so that
					// image is left out.
					MemoryStream ms = new MemoryStream();
					Image Img = WorkTracer.Tools.Language.GetImage(ImageNames[ImageIndex] + "Icon");
					Image NewImg = WorkTracer.Tools.ScaleImage(Img.Width, Img.Height, Img);
					NewImg.Save(ms, ImageFormat.Bmp);
					ImageArr = new byte[ms.Length];
					// The stream is rewound before reading, because saving leaves the position at
					// the end.
					ms.Seek(0, SeekOrigin.Begin);
					ms.Read(ImageArr, 0, (int)ms.Length);
					ms.Close();
				}
				catch {}

				if (ImageArr != null)
					Base64Image = Convert.ToBase64String(ImageArr);

				if (Base64Image != null)
					ReportHTML += "<img id=\"" + ImageNames[ImageIndex] + "\" src=\"data:image/bmp;base64," + Base64Image + "\"><br>";
			}

			string LogoFile = null;
			try
			{
				// If reading throws or returns null, no ReportLogo tag is added.
				byte[] LogoArray = WorkTracer.Tools.ReadBytes("ReportLogo");
				if (LogoArray != null)
					LogoFile = Convert.ToBase64String(LogoArray);
			}
			catch {}

			if (LogoFile != null)
				ReportHTML += "<img id=\"ReportLogo\" src=\"data:image/bmp;base64," + LogoFile + "\">";

			string CommentsLogo = null;
			try
			{
				// This one is embedded with a PNG MIME type, unlike the BMP icons above.
				byte[] CommentsLogoArray = WorkTracer.Tools.ReadBytes("CommentsLogo");
				if (CommentsLogoArray != null)
					CommentsLogo = Convert.ToBase64String(CommentsLogoArray);
			}
			catch {}

			if (CommentsLogo != null)
				ReportHTML += "<img id=\"CommentsLogo\" src=\"data:image/png;base64," + CommentsLogo + "\">";

			ReportHTML += "</body></html>";
			return ReportHTML;
		}

		/// <summary>Reads the workstation's sessions into it; hands back the sessions it holds.</summary>
		private string[] getWorkstationSessionsReport(IWorkstation workstation, ProgressHandle eventHandler)
		{
			// Connects again without a parent control. If that connection or GetSessions fails,
			// the workstation's existing Sessions, possibly null, are returned unchanged;
			// otherwise the new sessions are merged into the list, which is stored on the
			// workstation.
			ManagementScopeEx scope = WMICommon.ConnectToWMI(null, workstation.DnsName);
			string[] sessions;
			string error;
			if (scope != null && WMISession.GetSessions(scope, out sessions, out error, null, null, workstation))
				workstation.Sessions = WMISession.MergeList(workstation.Sessions, sessions, false);
			return workstation.Sessions;
		}
	}
}
