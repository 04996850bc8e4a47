namespace WorkTracerPlugins.Workstation
{
  using System;
  using System.Windows.Forms;
  using System.Drawing;
  using WorkTracer;
  using WorkTracer.Data;
  using WorkTracer.Plugin;
  using WorkTracer.Reporting;
  using WorkTracer.Windows.WMI;
  using WorkTracer.Windows.Forms;
  using System.Xml;
  using MenuItem = WorkTracer.Windows.Forms.MenuItem;

  public class UsersListPlugin : WorkstationMenuPlugin
	{
		private MenuItem mMenuItem;
		private float mProgress;
		private ExportHandler mExportHandler;

		public override string DisplayName { get { return l.冼.徝(儺.冾.循("ᚈ")); } }
		public override Image Image { get { return l.冼.徘(儺.冾.循("ᚉ")); } }
		public override string Description { get { return l.冼.徝(儺.冾.循("ᚋ")); } }

		public override PluginCategory Category { get { return PluginCategory.Export; } }

		public override MenuItem MenuItem
		{
			get
			{
				if (mMenuItem == null)
				{
					mMenuItem = new MenuItem();
					mMenuItem.Text = this.DisplayName;
					mMenuItem.Image = Image;

					MenuItem storedItem = null;
					MenuItem refreshedItem = null;
					MenuItem storedDetailsItem = null;
					MenuItem refreshedDetailsItem = null;

					storedItem = new MenuItem();
					storedItem.Text = l.冼.徝(儺.冾.循("ᚍ"));
					storedItem.Image = l.冼.徘(儺.冾.循("ᚏ"));
					storedItem.Click += new EventHandler(this.OnExportStoredClick);

					refreshedItem = new MenuItem();
					refreshedItem.Text = l.冼.徝(儺.冾.循("ᚑ"));
					refreshedItem.Image = l.冼.徘(儺.冾.循("ᚓ"));
					refreshedItem.Click += new EventHandler(this.OnExportRefreshedClick);

					storedDetailsItem = new MenuItem();
					storedDetailsItem.Text = l.冼.徝(儺.冾.循("ᚕ"));
					storedDetailsItem.Image = l.冼.徘(儺.冾.循("ᚗ"));
					storedDetailsItem.Click += new EventHandler(this.OnExportStoredDetailsClick);

					refreshedDetailsItem = new MenuItem();
					refreshedDetailsItem.Text = l.冼.徝(儺.冾.循("ᚙ"));
					refreshedDetailsItem.Image = l.冼.徘(儺.冾.循("᚛"));
					refreshedDetailsItem.Click += new EventHandler(this.OnExportRefreshedDetailsClick);

					mMenuItem.MenuItems.Add(storedItem);
					mMenuItem.MenuItems.Add(refreshedItem);
					mMenuItem.MenuItems.Add(new MenuItem(儺.冾.循("ᚊ")));
					mMenuItem.MenuItems.Add(storedDetailsItem);
					mMenuItem.MenuItems.Add(refreshedDetailsItem);
				}
				return mMenuItem;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && mMenuItem != null) { mMenuItem.Dispose(); }
			mMenuItem = null;
			base.Dispose(disposing);
		}

		private void OnExportStoredClick(object sender, EventArgs e)
		{
			ShowSaveDialog(false, false);
		}

		private void OnExportRefreshedClick(object sender, EventArgs e)
		{
			ShowSaveDialog(true, false);
		}

		private void OnExportStoredDetailsClick(object sender, EventArgs e)
		{
			ShowSaveDialog(false, true);
		}

		private void OnExportRefreshedDetailsClick(object sender, EventArgs e)
		{
			ShowSaveDialog(true, true);
		}

		private void ShowSaveDialog(bool refresh, bool details)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Title = l.冼.徝(儺.冾.循("ᚡ"));
			dialog.Filter = 儺.冾.循("ᚣ");
			dialog.Filter = 儺.冾.循("ᚥ");
			dialog.FilterIndex = 0;
			dialog.RestoreDirectory = true;
			dialog.FileName = Tools.GetTimeForReport() + 儺.冾.循("ᚧ");

			if (dialog.ShowDialog() == DialogResult.OK && dialog.FileName != null)
			{
				StartExport(dialog.FileName, refresh, details);
			}
		}

		private void StartExport(string fileName, bool refresh, bool details)
		{
			if (mExportHandler == null)
			{
				mExportHandler = new ExportHandler(this.Export);
			}
			DlgWorkstationProgress progress = new DlgWorkstationProgress();
			progress.CaptionText = l.冼.徝(儺.冾.循("ᚩ"));
			progress.AddWorkstationList(WorkstationList);
			progress.Show();
			mExportHandler.BeginInvoke(fileName, refresh, details, progress, null, null);
		}

		private void Export(string fileName, bool refresh, bool details, DlgWorkstationProgress progress)
		{
			if (WorkstationList == null) { return; }

			try
			{
				if (System.IO.File.Exists(fileName)) { System.IO.File.Delete(fileName); }
			}
			catch (Exception ex)
			{
				MessagesStream.ShowMessageError(progress, ex.Message);
				return;
			}

			mProgress = 0f;
			mTotalProgress = 1f;
			XmlDocument report = BuildReport(refresh, details, progress);
			if (report == null) { if (progress != null) { progress.IsCompleted = true; }; return; }

			bool saved = false;

			if (fileName.ToLower().IndexOf(儺.冾.循("ᚫ")) > 0)
			{
				saved = Report.SaveReportAsXmlFile(report, fileName);
			}
			else if (fileName.ToLower().IndexOf(儺.冾.循("ᚭ")) > 0 || fileName.ToLower().IndexOf(儺.冾.循("ᚯ")) > 0)
			{
				saved = Report.SaveReportAsHtmlFile(report, fileName);
			}
			else if (fileName.ToLower().IndexOf(儺.冾.循("ᚱ")) > 0 || fileName.ToLower().IndexOf(儺.冾.循("ᚳ")) > 0)
			{
				saved = Report.SaveReportAsMHtmlFile(report, fileName);
			}
			else if (fileName.ToLower().IndexOf(儺.冾.循("ᚵ")) > 0)
			{
				saved = Report.SaveReportAsDocFile(report, fileName);
			}
			else if (fileName.ToLower().IndexOf(儺.冾.循("ᚷ")) > 0)
			{
				saved = Report.SaveReportAsExcelFile(report, fileName);
			}

			try { if (progress != null) { progress.IsCompleted = true; } }
			catch { }

			if (saved) { System.Diagnostics.Process.Start(fileName); }
		}

		private XmlDocument BuildReport(bool refresh, bool details, DlgWorkstationProgress progress)
		{
			XmlDocument document = new XmlDocument();

			try
			{
				string xml = 儺.冾.循("ᚹ") + l.冼.徝(儺.冾.循("ᚻ")) + 儺.冾.循("ᚽ") + DateTime.Now.ToString() + 儺.冾.循("ᚿ");

				for (int i=0; i<WorkstationList.Count; i++)
				{
					if (progress != null)
					{
						if (progress.IsRequiredBreak) { break; }
					}

					IWorkstation workstation = WorkstationList[i] as IWorkstation;
					if (workstation == null) { continue; }

					if (refresh)
					{
						if (progress != null) { progress.SetWorkstationState(workstation, 0f, l.冼.徝(儺.冾.循("ᛁ")), ProgressState.Connecting); }

						string error;
						ManagementScopeEx scope = WMICommon.ConnectToWMI(progress, workstation.DnsName, out error);
						if (scope == null)
						{
							if (progress != null)
							{
								progress.SetWorkstationState(workstation, 1f, error == null ? l.冼.徝(儺.冾.循("ᛃ")) : error, ProgressState.Warning);
							}
						}
						else
						{
							ReadLocalUsers(workstation, progress);
						}
					}
					else if (progress != null)
					{
						if (workstation.LocalUsers != null && workstation.LocalUsers.Length > 0)
						{
							progress.SetWorkstationState(workstation, 1f, l.冼.徝(儺.冾.循("ᛅ")), ProgressState.Completed);
						}
						else
						{
							progress.SetWorkstationState(workstation, 0f, l.冼.徝(儺.冾.循("ᛇ")), ProgressState.Warning);
						}
					}

					string typeName = 儺.冾.循("");
					if (workstation.WorkstationType == WorkstationTypeEnum.Windows) { typeName = 儺.冾.循("ᛉ"); }
					if (workstation.WorkstationType == WorkstationTypeEnum.LinuxMac) { typeName = 儺.冾.循("ᛋ"); }
					if (workstation.WorkstationType == WorkstationTypeEnum.iPhone) { typeName = 儺.冾.循("ᛍ"); }
					if (workstation.WorkstationType == WorkstationTypeEnum.Android) { typeName = 儺.冾.循("ᛏ"); }

					string section = 儺.冾.循("ᛑ") + typeName + 儺.冾.循("ᛓ") + workstation.ToString() + 儺.冾.循("ᛕ") + l.冼.徝(儺.冾.循("ᛗ")) + 儺.冾.循("ᛙ") + l.冼.徝(儺.冾.循("ᛛ")) + 儺.冾.循("ᛝ") + l.冼.徝(儺.冾.循("ᛟ")) + 儺.冾.循("ᛡ");
					string rows = "";

					if (workstation.LocalUsers == null || workstation.LocalUsers.Length == 0)
					{
						rows += 儺.冾.循("ᛣ") + l.冼.徝(儺.冾.循("ᛥ")) + 儺.冾.循("ᛧ");
					}
					else
					{
						for (int userIndex = 0; userIndex < workstation.LocalUsers.Length; userIndex++)
						{
							if (workstation.LocalUsers[userIndex] != null && workstation.LocalUsers[userIndex].Length > 0)
							{
								string userName = Tools.GetValueFromSprList(workstation.LocalUsers[userIndex], 儺.冾.循("ᛩ"), 儺.冾.循("᛫"));
								string fullName = Tools.GetValueFromSprList(workstation.LocalUsers[userIndex], 儺.冾.循("᛭"), 儺.冾.循("ᛯ"));
								string status = Tools.GetValueFromSprList(workstation.LocalUsers[userIndex], 儺.冾.循("ᛱ"), 儺.冾.循("ᛳ"));
								string description = Tools.GetValueFromSprList(workstation.LocalUsers[userIndex], 儺.冾.循("ᛵ"), 儺.冾.循("ᛷ"));
								if (userName != null && userName.Length > 0)
								{
									userName = Report.HtmlEncode(userName);
									fullName = Report.HtmlEncode(fullName);
									description = Report.HtmlEncode(description);
									string statusStyle = null;

									if (status.Length > 0)
									{
										statusStyle = 儺.冾.循("᛹");
										if (status.ToLower() == 儺.冾.循("᛻"))
										{
											statusStyle = 儺.冾.循("᛽");
										}
									}

									if (details)
									{
										description = Report.HtmlEncode(workstation.LocalUsers[userIndex]);
									}

									if (userName.Length > 0)
									{
										rows += 儺.冾.循("᛿") + (statusStyle != null ? 儺.冾.循("ᜁ") + statusStyle + 儺.冾.循("ᜃ") : "") + 儺.冾.循("ᜅ") + userName + 儺.冾.循("ᜇ") + fullName + 儺.冾.循("ᜉ") + description + 儺.冾.循("ᜋ");
									}
								}
							}
						}
					}

					section = section.Replace(儺.冾.循("ᜍ"), rows);
					xml += section;
				}

				xml += 儺.冾.循("ᜏ") + l.冼.徝(儺.冾.循("ᜑ")) + 儺.冾.循("ᜓ");

				xml += 儺.冾.循("᜔");

				string[] imageNames = { 儺.冾.循("᜖"), 儺.冾.循("᜘") };
				for (int imageIndex = 0; imageIndex < imageNames.Length; imageIndex++)
				{
					string imageData = null;
					try
					{
						byte[] imageBytes = l.冼.徙(儺.冾.循("᜚") + imageNames[imageIndex] + 儺.冾.循("᜜"));
						if (imageBytes != null) { imageData = Convert.ToBase64String(imageBytes); }
					}
					catch { }
					if (imageData != null)
					{
						xml += 儺.冾.循("᜞") + imageNames[imageIndex] + 儺.冾.循("ᜠ") + imageData + 儺.冾.循("ᜢ");
					}
				}

				string logoData = null;
				try 
				{
					byte[] logoBytes = l.冼.徙(儺.冾.循("ᜤ"));
					if (logoBytes != null) { logoData = Convert.ToBase64String(logoBytes); }
				}
				catch { }
				if (logoData != null)
				{
					xml += 儺.冾.循("ᜦ") + logoData + 儺.冾.循("ᜨ");
				}

				string styleData = null;
				try
				{
					byte[] styleBytes = l.冼.徛(儺.冾.循("ᜪ"));
					if (styleBytes != null) { styleData = Convert.ToBase64String(styleBytes); }
				}
				catch { }
				if (styleData != null)
				{
					xml += 儺.冾.循("ᜬ") + styleData + 儺.冾.循("ᜮ");
				}

				xml += 儺.冾.循("ᜯ");
				xml += 儺.冾.循("ᜰ");

				try
				{
					document.LoadXml(xml);
				}
				catch (Exception loadException)
				{
					MessagesStream.ShowMessageDebug(null, loadException.ToString(), 儺.冾.循("ᜲ"));
					document = null;
				}

				return document;
			}
			catch (Exception buildException)
			{
				MessagesStream.ShowMessageDebug(null, buildException.ToString(), 儺.冾.循("᜴"));
				return null;
			}
		}

		private void ReadLocalUsers(IWorkstation workstation, DlgWorkstationProgress progress)
		{
			if (progress != null) { progress.SetWorkstationState(workstation, mProgress, l.冼.徝(儺.冾.循("᜶")), ProgressState.Running); }
			ManagementScopeEx scope = WMICommon.ConnectToWMI(null, workstation.DnsName);
			if (scope == null) { return; }
			string[] users = null;
			string[] groups = null;
			string error = null;

			if (LDAP.GetLocalUserAndGroups(scope, out users, out groups, out error, null, null, workstation))
			{
				workstation.LocalUsers = LDAP.MergeList(workstation.LocalUsers, users, false);
				workstation.LocalGroups = LDAP.MergeList(workstation.LocalGroups, groups, false);

				if (progress != null && mTotalProgress == 1f) { progress.SetWorkstationState(workstation, 1f, l.冼.徝(儺.冾.循("᜸")), ProgressState.Completed); }
			}
			else
			{
				if (progress != null) { progress.SetWorkstationState(workstation, mProgress, error == null ? l.冼.徝(儺.冾.循("᜺")) : error, ProgressState.Warning); }
			}
		}

		private float mTotalProgress = 1f;

		private delegate void ExportHandler(string fileName, bool refresh, bool details, DlgWorkstationProgress progress);
	}
}
