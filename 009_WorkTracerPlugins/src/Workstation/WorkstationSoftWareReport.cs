/*
 * Builds an HTML report of the software installed on a list of workstations and scans machines
 * over WMI when their data is missing or a rescan is forced. MakeReport walks the list, decides
 * for each machine whether to scan or skip, and reports every step through the optional progress
 * callback. It then appends one HTML block per machine, built from resource templates and that
 * machine's software entries. ScanWMISoftwares merges the scan results into pc.Softwares, and the
 * HTML step reads them afterwards, so scanning must come before rendering. After all machines,
 * embedded images are added as base64 data URIs and the body is closed.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using WorkTracer.Data;
using WorkTracer;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows.WMI;
using WorkTracer.Plugin;
using WorkTracer.Reporting;

namespace WorkTracerPlugins.Workstation
{
	public class WorkstationSoftWareReport : WSReportPlugin
	{
		#region Plugins	相关函数

		public override string	DisplayName
		{
			get
			{
				return Resource.GetValue("WorkstationReport.PM1");
			}
		}

		public override Image	Image
		{
			get
			{
				return Resource.GetImage("PlugIn.Report.Workstation");
			}
		}

		public override string	Description
		{
			get
			{
				return Resource.GetValue("WorkstationReport.PM2");
			}
		}

		public override PluginCategory	Category
		{
			get
			{
				return PluginCategory.Builtin;
			}
		}


		//销毁资源
		protected override void Dispose(bool disposing)
		{
		}

		#endregion
		#region 生成报告（自开发函数）

		/// <summary>
		/// Fraction passed with the Processing message at the start of each software scan.
		/// </summary>
		private float m_progressWeight;

		/// <summary>
		/// ScanWMISoftwares reports a failed software read only while this equals 1.0f.
		/// </summary>
		private float m_weight = 1.0f;

		/// <summary>
		/// Returns the accumulated HTML; list items that are not IWorkstation are skipped, and an
		/// empty list still yields the trailing images and closing body tag.
		/// </summary>
		public override string MakeReport(ArrayList list, bool isForce, bool isSkipKnownComputer, ProgressHandle progress, Control ctl)
		{
			bool bCanceled = false;
			string strHTML = "";

			//遍历类	－－－－－－－－－－－－－－－－－－－－－－－－－－－－
		    for (int i = 0; i < list.Count; ++i) 
			{
				#region 对每台计算机先调用本类的自开发函数进行转换，能取得详细信息的则取得之
				var pc = list[i] as IWorkstation;
				if (pc == null) continue;

				// Because && binds tighter than ||, a machine is scanned when isForce is set, or
				// when its ID is negative and it has no software entries yet.
				if (isForce || (pc.ID < 0)
					&& (((pc.Softwares == null) || (pc.Softwares.Length == 0))))
				{
					if (progress != null)
						progress(
							this,
							pc,
							ProgressState.Scanning,
							0.0f,
							Resource.GetValue("WorkstationReport.SC.BeginProgress"),
							out	bCanceled);

					// Only the cancel result of this begin message stops the loop; cancel flags
					// returned by later callbacks are not checked.
					if (bCanceled)
						break;

					string	errmsg = null;

					// The connection is used only to test reachability, since ScanWMISoftwares
					// opens its own registry connection.
					var	conn	= WMICommon.ConnectToWMI(ctl, pc.DnsName, out errmsg);

					if (conn == null)
					{
						if (progress != null)
							progress(
								this,
								pc,
								ProgressState.Failed,
								1.0f,
								errmsg == null ?
									Resource.GetValue("WorkstationReport.SC.Failed.ConnFail")
									: errmsg,
								out	bCanceled);
					}
					else
					{
						ScanWMISoftwares(pc, progress);		//调用本类的自开发函数
					}
				}
				else
				{
					// Unscanned machines report Succeeded if they already carry software data and
					// Failed otherwise, and they are still rendered below.
					if (progress != null)
					{
						if ((pc.Softwares != null) && (pc.Softwares.Length > 0))
							progress(
								this,
								pc,
								ProgressState.Succeeded,
								1.0f,
								Resource.GetValue("WorkstationReport.SC.Skipped1"),
								out	bCanceled);
						else
							progress(
								this,
								pc,
								ProgressState.Failed,
								0.0f,
								Resource.GetValue("WorkstationReport.SC.Skipped2"),
								out	bCanceled);
					}
				}
				#endregion

				#region HTML 输出    －－－－－－－－－－－－－－－－－－－－－－－－－－
				// The header is always added, followed by at most one OS-specific fragment
				// matching the workstation type.
				strHTML += Resource.GetValue("WorkstationReport.ReportPlugin1.HTMLHeader");
				if (pc.WorkstationType == WorkstationTypeEnum.Windows)
					strHTML += Resource.GetValue("WorkstationReport.ReportPlugin1.HTMLWindows");
				if (pc.WorkstationType == WorkstationTypeEnum.MacOS)
					strHTML += Resource.GetValue("WorkstationReport.ReportPlugin1.MacOS");
				if (pc.WorkstationType == WorkstationTypeEnum.Unix)
					strHTML += Resource.GetValue("WorkstationReport.ReportPlugin1.HTMLUnix");
				if (pc.WorkstationType == WorkstationTypeEnum.Others)
					strHTML += Resource.GetValue("WorkstationReport.ReportPlugin1.HTMLOthers");

				string strOS = "";

				if ((pc.Softwares == null) || (pc.Softwares.Length == 0))
					strOS += "<tr><td colspan=3 align=\"center\">"+
						Resource.GetValue("WorkstationReport.ReportPlugin1.NoSoftware")+"</td>";
				else
				{
					for (int j = 0; j < pc.Softwares.Length; ++j)
					{
						if ((pc.Softwares[j] == null) || (pc.Softwares[j].Length == 0))
							continue;

						// Tag is read with a newline separator, while the row fields below are
						// read with a tab separator.
						var	tag = WorkTracer.Tools.GetValueFromSprList(pc.Softwares[j], "Tag", '\n');

						// Only entries whose Tag is missing or is not "software" (compared
						// case-insensitively) produce rows.
						if (string.IsNullOrEmpty(tag) || (tag.ToLower() != "software"))
						{
							var prod = WorkTracer.Tools.GetValueFromSprList(pc.Softwares[j], "Product", "\t");
							var venr = WorkTracer.Tools.GetValueFromSprList(pc.Softwares[j], "Vendor", "\t");
							var vers = WorkTracer.Tools.GetValueFromSprList(pc.Softwares[j], "Version", "\t");
							var inst = WorkTracer.Tools.GetValueFromSprList(pc.Softwares[j], "InstallDate", "\t");
							var info = WorkTracer.Tools.GetValueFromSprList(pc.Softwares[j], "Info", '\n');

							string	strDate = "";

							// Entries without a Product value are dropped, and the remaining
							// fields are HTML-encoded before being inserted.
							if ((prod != null) && (prod.Length > 0))
							{
								prod = WorkTracer.Reporting.Report.HtmlEncode(prod);
								venr = WorkTracer.Reporting.Report.HtmlEncode(venr);
								vers = WorkTracer.Reporting.Report.HtmlEncode(vers);
								inst = WorkTracer.Reporting.Report.HtmlEncode(inst);

								// strDate is empty here, so each row starts with an empty cell. A
								// fifth cell marks the entry as a Windows component when Info is
								// "windows", or as a hotfix when Tag is "hotfix".
								if (prod.Length > 0)
									strOS += "<tr>"
										+(strDate == null ? "" : "<td>" + strDate + "</td>")
										+"<td>"+prod+"</td>"
										+"<td>"+venr+"</td>"
										+"<td>"+vers+"</td>"
										+"<td>"+inst
										+(!WorkTracer.FastString.IsEmpty(info) && (info.ToLower() == "windows")
											? "</td><td>" + Resource.GetValue("WorkstationReport.ReportPlugin1.WindowsComponent")
										: !WorkTracer.FastString.IsEmpty(tag) && (tag.ToLower() == "hotfix")
											? "</td><td>" + Resource.GetValue("WorkstationReport.ReportPlugin1.Hotfix")
										: "")+"</td></tr>";
							}
						}
					}
				}

				string strPC = 
					"¡" + Resource.GetValue("WorkstationReport.ReportPlugin1.HTMLPC") + "¡" + " "
					+ pc.ToString()
					+ " " + Resource.GetValue("WorkstationReport.ReportPlugin1.HTMLAddr") + " "
					+ Resource.GetValue("WorkstationReport.ReportPlugin1.HTMLLOSComputer") +" " 
					+ Resource.GetValue("WorkstationReport.ReportPlugin1.HTMLOS") + "  " + Resource.GetValue("WorkstationReport.ReportPlugin1.HTMLNotKnown") + "  "
					+ ";~repl?1;";

				// The placeholder token in the machine template is replaced with the accumulated
				// table rows.
				strPC	= strPC.Replace(";~repl?1;", strOS);	//替换变量

				strHTML	+= strPC;

				#endregion
		    }

			strHTML	+= "<br>";

			string [] picNames = new string[] {
				"Desktop"
			};

			for (int i = 0; i < picNames.Length; ++i)
			{
				string	pngData	= null;
				byte[]	data	= null;

				// Any failure while loading, scaling or encoding the picture leaves data null, so
				// that picture is left out without an error.
				try
				{
					MemoryStream	ms	= new MemoryStream();
					Image img	= Resource.GetImage(picNames[i]+".图片");

					Image img2	= WorkTracer.Tools.ScaleImage(img.Width, img.Height, img);

					img2.Save(ms, 	ImageFormat.Bmp);

					data	= new byte[ms.Length];

					ms.Seek(0, System.IO.SeekOrigin.Begin);
					// The stream is rewound first because Save leaves the position at the end.
					ms.Read(data, 0, (int)ms.Length);

					ms.Close();
				}
				catch
				{
				}

				if (data != null)
					pngData	= Convert.ToBase64String(data);

				if (pngData != null)
					strHTML	+= "<h2 class=\"Image\">"+picNames[i]+":<img src=\"data:image/bmp;base64," + pngData + "\"/></h2>";
			}

			string	corner	= null;

			// The corner image and the icon below are added only if their resources load; read
			// errors are swallowed.
			try
			{
				byte[]	data	= Resource.Read("WorkstationReport.Image1");

				if (data != null)
					corner	= Convert.ToBase64String(data);
			}
			catch
			{
			}

			if (corner != null)
				strHTML += "<img src=\"data:image/bmp;base64," + corner + "\"/>";

			string	favicon	= null;

			try
			{
				byte[]	data	= Resource.ReadBinary("WorkstationReport.ico");

				if (data != null)
					favicon	= Convert.ToBase64String(data);
			}
			catch
			{
			}

			if (favicon != null)
				strHTML += "<img src=\"data:image/x-icon;base64," + favicon + "\"/>";

			strHTML	+= "</body>";

			return strHTML;
		}

		/// <summary>
		/// Reads installed software through the remote registry and merges it into pc.Softwares
		/// instead of replacing it.
		/// </summary>
		private void ScanWMISoftwares(IWorkstation pc, WSReportPlugin.ProgressHandle progress)
		{
			bool bCanceled = false;

			if (progress != null) 
				progress(
					this,
					pc,
					ProgressState.Processing,
					m_progressWeight,
					Resource.GetValue("WorkstationReport.SC.SoftwareProgress"), 
					out	bCanceled);

			if (bCanceled)
				return;

			string	errmsg	= null;

			var	mcRegistry	= WMIRegistry.ConnectToRegistry(null, pc.DnsName, out errmsg);

			// If the registry connection fails, the method returns without sending a Failed
			// progress message.
			if (mcRegistry == null)
				return;

			string [] softwares = null;

			if (WMISoftwares.GetSoftwares( mcRegistry, out softwares, out errmsg, null, null, pc))
			{
				// MergeList combines the existing entries with the new ones, passing false as its
				// last argument.
				pc.Softwares	= WMISoftwares.MergeList( pc.Softwares, softwares, false);

				if (progress != null)
					progress(
						this,
						pc,
						ProgressState.Succeeded,
						1.0f,
						Resource.GetValue("WorkstationReport.SC.SoftwareSomeInfo"),
						out	bCanceled);
			}
			else if ((progress != null) && (m_weight == 1.0f))
			{
				// The error text from GetSoftwares is passed straight to the callback and may be
				// null.
				progress(
					this,
					pc,
					ProgressState.Failed,
					1.0f,
					errmsg,
					out	bCanceled);
			}
		}

		#endregion
	}
}
