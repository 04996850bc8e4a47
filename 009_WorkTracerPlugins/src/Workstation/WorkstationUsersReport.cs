/*
 * Builds one HTML report listing the local user accounts of each selected workstation, refreshing
 * the account list over WMI when asked or when nothing is cached. MakeReport walks the
 * workstations, reports progress through the callback, and calls QueryLocalUsers for those needing
 * a refresh. QueryLocalUsers merges the fetched users and groups into the workstation object, and
 * the report then parses each cached record's labelled fields into table rows. After all sections
 * it appends the logo and header images, a stylesheet and a script as base64, each only if it
 * loaded, and closes the document.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using WorkTracer.Data;
using WorkTracer.Plugin;
using WorkTracer.Windows.WMI;
using WorkTracer.Windows;
using WorkTracer;
using WorkTracer.Reporting;
using WorkTracer.Windows.Forms;
using WorkTracerPlugins.Resources;

namespace WorkTracerPlugins.Workstation
{
	public class WorkstationUsersReport : WorkTracer.Plugin.WSReportPlugin
	{
		float asusersWeighting;
		/// <summary>
		/// Compared with 1.0 in QueryLocalUsers to decide whether error progress is posted; this
		/// class never reassigns it.
		/// </summary>
		float Weighting = 1.0F;

		#region Properties

		public override string DisplayName
		{
			get { return Resource.GetString(Strings.WorkstationUsersReport_DisplayName); }
		}

		public override System.Drawing.Image Image
		{
			get { return Resource.Get(Resource.ResWorkstationUsersReportImg); }
		}

		public override string Description
		{
			get { return Resource.GetString(Strings.WorkstationUsersReport_DisplayName); }
		}

		public override PluginCategory Category
		{
			get { return PluginCategory.WorkstationReport; }
		}

		#endregion

		#region Functions

		protected override void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Returns the whole report as one string. Non-IWorkstation entries are skipped silently. A
		/// cancel from the Started callback breaks the loop, but the closing tags and embedded
		/// resources are still appended.
		/// </summary>
		public override string MakeReport(System.Collections.ArrayList checkedWorkstations, bool updateWorkstation, bool includeFQDN, ProgressHandle progressHandle, Control ctrl)
		{
			bool canceled = false;
			string ret = "";

			for (int i = 0; i < checkedWorkstations.Count; i++)
			{
				IWorkstation ws = checkedWorkstations[i] as IWorkstation;

				if (ws == null)
					continue;

				// Refreshes when forced, or for a workstation with a negative ID and no cached
				// users. Example: ID -1 with an empty list is queried, while ID 5 with no users
				// and no forced update is reported as Skipped.
				if (updateWorkstation ||
					(ws.ID < 0 && (ws.LocalUsers == null || ws.LocalUsers.Length == 0)))
				{
						ManagementScopeEx scopeEx;
						string errMsg;
						if (progressHandle != null)
						{
							progressHandle(this, ws, ProgressState.Started, 0.0f, Resource.GetString(Strings.Connecting), out canceled);
						}

						if (canceled)
							break;

						errMsg = null;
						// This connection only tests reachability and supplies the error text;
						// QueryLocalUsers opens its own connection.
						scopeEx = WMICommon.ConnectToWMI(ctrl, ws.DnsName, out errMsg);
					
						if (scopeEx == null)
						{
							if (progressHandle != null)
							{
								progressHandle(this, ws, ProgressState.Error, 1.0f, (errMsg != null ? errMsg : Resource.GetString(Strings.FailedConnectToWS)), out canceled);
							}
						}
						else
						{
							QueryLocalUsers(ws, progressHandle);
						}
				}
				else
				{
					if (progressHandle != null)
					{
						if (ws.LocalUsers != null && ws.LocalUsers.Length > 0)
						{
							progressHandle(this, ws, ProgressState.Ended, 1.0f, Resource.GetString(Strings.Unchanged), out canceled);
						}
						else
						{
							progressHandle(this, ws, ProgressState.Error, 0.0f, Resource.GetString(Strings.Skipped), out canceled);
						}
					}
				}

				// The rows collected in alter are substituted for HTML.WorkstationUserSprList at
				// the end of this iteration, so they appear only where that marker occurs in these
				// templates.
				string users = HTML.BodyUser + Resource.GetString(Strings.WorkstationUsersReport_DisplayName) + HTML.EmbededValue + ws.ToString() +
				HTML.EmbededValue + Resource.GetString(Strings.UserName) + HTML.EmbededValue +
				Resource.GetString(Strings.Workstation) + HTML.EmbededValue +
				Resource.GetString(Strings.Domains) + HTML.EmbededValue +
				Resource.GetString(Strings.Comment) + HTML.BodyUserEnd;

				string alter = "";

				if (ws.LocalUsers == null || ws.LocalUsers.Length == 0)
				{
					alter += HTML.BodyUserAlter2 + Resource.GetString(Strings.NoLocalUsers) + HTML.BodyUserAlter2End;
				}
				else
				{
					for (int j = 0; j < ws.LocalUsers.Length; j++)
					{
						if (ws.LocalUsers[j]== null || ws.LocalUsers[j].Length == 0 )
							continue;

						// Records whose value after " : " is "builtin", in any case, are left out
						// of the table.
						string user = Tools.GetValueFromSprList(ws.LocalUsers[j], " : ", '\n');
						if (!string.IsNullOrEmpty(user))
						{
							if (user.ToLower() == "builtin")
								continue;
						}

						string username = "";
						string fullname = "";
						string _sid = "";
						string domain = "";
						string comment = "";
						string disabled = "";

						// These fields are read up to the next space, while the comment is read up
						// to the newline, so only the comment can hold several words.
						username = Tools.GetValueFromSprList(ws.LocalUsers[j], " From User: ", " ");
						fullname = Tools.GetValueFromSprList(ws.LocalUsers[j], " Fullname: ", " ");
						_sid = Tools.GetValueFromSprList(ws.LocalUsers[j], " SID: ", " ");
						domain = Tools.GetValueFromSprList(ws.LocalUsers[j], " Domain: ", " ");
						disabled = Tools.GetValueFromSprList(ws.LocalUsers[j], " Disabled: ", " ");
						comment = Tools.GetValueFromSprList(ws.LocalUsers[j], " Comment: ", '\n');

						// A record without a " From User: " value produces no row.
						if (username == null || username.Length == 0)
							continue;

						username = Report.HtmlEncode(username);
						fullname = Report.HtmlEncode(fullname);
						_sid = Report.HtmlEncode(_sid);
						domain = Report.HtmlEncode(domain);

						// With no Disabled field, status stays null and no status cell is written.
						// The value "false" gives the enabled marker, and any other value gives
						// only HTML.Null.
						string status = null;

						if (disabled.Length > 0)
						{
							status = HTML.Null;
							if (disabled.ToLower() == "false")
							{
								status = HTML.UserEnabled;
							}
						}

						// With includeFQDN the SID column shows the whole encoded raw record
						// instead of the SID.
						if (includeFQDN)
						{
							_sid = Report.HtmlEncode(ws.LocalUsers[j]);
						}

						if (username.Length > 0)
						{
							// A comment equal to "unknown" adds the not-logged-in message in the
							// comment column.
							alter += HTML.UserRow + (status != null ? HTML.Null + status + HTML.Null : "") + HTML.UserName + username + HTML.AccountName + fullname + HTML.SID + _sid + HTML.Domain + domain + (!WorkTracer.FastString.IsEmpty(comment) && comment.ToLower() == "unknown" ? HTML.ShowReLogin + Resource.GetString(Strings.UserNotLogged) : !WorkTracer.FastString.IsEmpty(user) && user.ToLower() == "builtin" ? HTML.ShowReLogin + Resource.GetString(Strings.BuiltinComment) : "") + HTML.Comment;
						}
					}
				}

				users = users.Replace(HTML.WorkstationUserSprList, alter);

				ret += users;
			}


			ret += HTML.BodyEnd;

			// Each image is loaded with the ImageType suffix, scaled to its own size, saved as BMP
			// and base64-encoded. Any exception leaves b null, and that image is left out.
			string[] images = new string[2] {HTML.Logo, HTML.Header};
			for (int i = 0; i < images.Length; i++)
			{
				string imageBase64 = null;
				byte[] b = null;
				try
				{
					System.IO.MemoryStream ms = new System.IO.MemoryStream();
					Image image = Resource.Get(images[i] + HTML.ImageType);
					Image img = Tools.ScaleImage(image.Width, image.Height, image);

					img.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
					b = new byte[ms.Length];
					ms.Seek(0, System.IO.SeekOrigin.Begin);
					ms.Read(b, 0, (int)ms.Length);
					ms.Close();
				}
				catch	// no image was found.
				{
				}

				if (b != null)
				{
					imageBase64 = Convert.ToBase64String(b);
				}

				if (imageBase64 != null)
				{
					ret += HTML.ImageBase64 + images[i] + HTML.ImageName + imageBase64 + HTML.Base64ImageValue;
				}
			}

			string css = null;
			try
			{
				// The stylesheet and the script below are embedded the same way, and exceptions
				// are swallowed, so a resource that fails to load is simply omitted.
				byte[] b = Resource.LoadResource(HTML.Css);
				if (b != null)
				{
					css = Convert.ToBase64String(b);
				}
			}
			catch
			{
			}

			if (css != null)
			{
				ret += HTML.CSSStylesheet + css + HTML.CssValue;
			}


			string js = null;
			try
			{
				byte[] b = Resource.LoadScript(HTML.Javascript);
				if (b != null)
				{
					js = Convert.ToBase64String(b);
				}
			}
			catch
			{
			}

			if (js != null)
			{
				ret += HTML.JavascriptSrc + js + HTML.JavascriptValue;
			}

			ret += HTML.HTMLEnd;

			return ret;
		}

		/// <summary>
		/// Returns without posting further progress when the first callback cancels or when WMI
		/// cannot connect. On success it posts an Error message, using errMsg or a default text,
		/// before posting Ended. On failure it posts errMsg as an Error.
		/// </summary>
		private void QueryLocalUsers(IWorkstation ws, ProgressHandle progressHandle)
		{
			bool canceled = false;

			if (progressHandle != null)
			{
				progressHandle(this, ws, ProgressState.InfoLevel2, asusersWeighting, Resource.GetString(Strings.GetUserAndGroups), out canceled);
			}

			if (canceled)
				return;

			ManagementScopeEx scopeEx = WMICommon.ConnectToWMI(null, ws.DnsName);

			if (scopeEx == null)
				return;

			string [] users;
			string [] groups;
				
			string errMsg;
			if (LDAP.GetLocalUserAndGroups(scopeEx, out users, out groups, out errMsg, null, null, ws))
			{
				// The merged lists replace the workstation's own, so the report in MakeReport
				// reads the refreshed entries.
				ws.LocalUsers = LDAP.MergeList(ws.LocalUsers, users, false);
				ws.LocalGroups = LDAP.MergeList(ws.LocalGroups, groups, false);
				if (progressHandle != null && Weighting == 1.0f)
				{
					progressHandle(this, ws, ProgressState.Error, asusersWeighting, errMsg != null ? errMsg : Resource.GetString(Strings.NotConnectedToLocalUser), out canceled);
				}

				if (progressHandle != null)
				{
					progressHandle(this, ws, ProgressState.Ended, 1.0f, Resource.GetString(Strings.QueriedLocalUserAndGroups), out canceled);
				}
			}
			else
			{
				if (progressHandle != null && Weighting == 1.0f)
				{
					progressHandle(this, ws, ProgressState.Error, 1.0f, errMsg, out canceled);
				}
			}
		}

		#endregion
	}
}
