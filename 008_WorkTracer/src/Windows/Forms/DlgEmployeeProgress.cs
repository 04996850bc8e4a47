/*
 * Shows a progress dialog with one list row per employee: column 0 holds the name and a progress
 * value, and column 1 holds a status icon and text. AddEmployeeList builds the rows. OnProgress
 * and SetState then update the row whose text matches the given index and post a repaint to the UI
 * thread through BeginInvoke. The OK button first asks the worker to stop. It closes the form once
 * IsCompleted has been set, and that setter turns rows without a status icon into errors and
 * enables saving. Saving exports the list view as a report whose format follows the chosen file
 * extension.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using WorkTracer.Data;

namespace WorkTracer.Windows.Forms
{
	/// <summary>
	/// DlgEmployeeProgress の概要の説明です。
	/// </summary>
	public class DlgEmployeeProgress : System.Windows.Forms.Form
	{
		private Button m_cmdOk;
		private Button m_cmdSave;
		private ContextMenu m_ctmnuMain;
		private MenuItem m_mnuitemSaveReport;
		private ListView m_lvMain;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Indices returned by the list view's image collection in CustomInitialize; the order of
		/// the Add calls fixes each value. SetState and IsCompleted use them to pick the column 1
		/// icon.
		/// </summary>
		private int m_iEmployeeIndex;
		private int m_iSpareIndex1;
		private int m_iSpareIndex2;
		private int m_iConnectIndex;
		private int m_iInstallIndex;
		private int m_iShutdownIndex;
		private int m_iRebootIndex;
		private int m_iRefreshIndex;
		private int m_iCompletedIndex;
		private int m_iErrorIndex;

		/// <summary>
		/// Set by the OK button or by the caller; OnProgress passes it back as bBreak so the worker
		/// can stop.
		/// </summary>
		private bool m_bRequiredBreak = false;
		private bool m_bCompleted = false;

		/// <summary>
		/// Created on the first RefreshAsynk call and reused for every later one.
		/// </summary>
		private RefreshAsyncDelegate RefreshAsyncImpl;
 
		public DlgEmployeeProgress()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			CustomInitialize();

		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DlgEmployeeProgress));
			this.m_lvMain = new ListView();
			this.m_cmdOk = new Button();
			this.m_cmdSave = new Button();
			this.m_ctmnuMain = new ContextMenu();
			this.m_mnuitemSaveReport = new MenuItem();
			this.SuspendLayout();

			this.m_lvMain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.m_lvMain.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_lvMain.ColumnFont = new System.Drawing.Font(String.Empty, 10F);
            this.m_lvMain.ColumnHeight = 22;
            this.m_lvMain.ColumnTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            this.m_lvMain.CommentHeight = 26;
            this.m_lvMain.Editable = true;
            this.m_lvMain.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
            this.m_lvMain.HotColor = System.Drawing.Color.FromArgb(((System.Byte)(100)), ((System.Byte)(200)), ((System.Byte)(208)), ((System.Byte)(225)));
            this.m_lvMain.Image = null;
            this.m_lvMain.ItemHeight = 20;
            this.m_lvMain.ItemTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            this.m_lvMain.Location = new System.Drawing.Point(4, 8);
            this.m_lvMain.Name = String.Empty;
            this.m_lvMain.SecondColor = System.Drawing.Color.DarkGray;
            this.m_lvMain.SelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(200)), 208, 225);
            this.m_lvMain.Size = new System.Drawing.Size(650, 256);
            this.m_lvMain.TabIndex = 0;
            this.m_lvMain.Text = String.Empty;
            this.m_lvMain.Theme = ControlThemes.XP;

            this.m_cmdOk.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.m_cmdOk.BackgroundImage = ((System.Drawing.Image)(resources.GetObject(String.Empty)));
            this.m_cmdOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cmdOk.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
            this.m_cmdOk.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.m_cmdOk.Image = ((System.Drawing.Image)(resources.GetObject(String.Empty)));
            this.m_cmdOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_cmdOk.Location = new System.Drawing.Point(566, 268);
            this.m_cmdOk.Name = String.Empty;
            this.m_cmdOk.SecondColor = System.Drawing.Color.DarkGray;
            this.m_cmdOk.Size = new System.Drawing.Size(88, 22);
            this.m_cmdOk.TabIndex = 1;
            this.m_cmdOk.Text = String.Empty;
            this.m_cmdOk.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_cmdOk.Click += new System.EventHandler(this.m_cmdOk_Click);

            this.m_cmdSave.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.m_cmdSave.BackgroundImage = ((System.Drawing.Image)(resources.GetObject(String.Empty)));
            this.m_cmdSave.Enabled = false;
            this.m_cmdSave.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
            this.m_cmdSave.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.m_cmdSave.Image = ((System.Drawing.Image)(resources.GetObject(String.Empty)));
            this.m_cmdSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_cmdSave.Location = new System.Drawing.Point(4, 268);
            this.m_cmdSave.Name = String.Empty;
            this.m_cmdSave.SecondColor = System.Drawing.Color.DarkGray;
            this.m_cmdSave.Size = new System.Drawing.Size(104, 22);
            this.m_cmdSave.TabIndex = 1;
            this.m_cmdSave.Text = String.Empty;
            this.m_cmdSave.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_cmdSave.Click += new System.EventHandler(this.m_cmdSave_Click);

            this.m_ctmnuMain.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
            this.m_ctmnuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_mnuitemSaveReport});
            this.m_ctmnuMain.SecondColor = System.Drawing.Color.DarkGray;
            this.m_ctmnuMain.Theme = ControlThemes.XP;

            this.m_mnuitemSaveReport.ID = 0;
            this.m_mnuitemSaveReport.Image = null;
            this.m_mnuitemSaveReport.Index = 0;
            this.m_mnuitemSaveReport.OwnerDraw = true;
            this.m_mnuitemSaveReport.Text = String.Empty;
            this.m_mnuitemSaveReport.Value = null;
            this.m_mnuitemSaveReport.Click += new System.EventHandler(this.menuItem1_Click);

			// 
			// DlgEmployeeProgress
			// 
			this.AcceptButton = this.m_cmdSave;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_cmdOk;
			this.ClientSize = new System.Drawing.Size(658, 293);
			this.Controls.Add(this.m_cmdOk);
			this.Controls.Add(this.m_lvMain);
			this.Controls.Add(this.m_cmdSave);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject(String.Empty)));
			this.Name = String.Empty;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = String.Empty;
			this.ResumeLayout(false);
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// Must run after InitializeComponent because it writes to the controls created there. It
		/// loads the texts, the save button width, the two columns and the status images.
		/// </summary>
		protected void CustomInitialize()
		{
			this.m_lvMain.Text = Tools.LoadString("");
			this.m_cmdOk.Text = Tools.LoadString("");
			this.m_cmdSave.Text = Tools.LoadString("");

			// The loaded width is applied only when it is positive; the loop body runs at most
			// once.
			int x = Tools.LoadInt("");

			for(;;)
			{
				if(0 >= x)
					break;

				this.m_cmdSave.Width = x;
				break;
			}

			this.m_mnuitemSaveReport.Text = Tools.LoadString("");

			this.Text = Tools.LoadString("");

			ListView.ColumnArrayList cols = this.m_lvMain.Columns;

			// Column 0 shows the name and progress, and column 1 shows the status; each is 200
			// pixels wide.
			int width = 200;
			cols.Add(Tools.LoadString(""), width);
			cols.Add(Tools.LoadString(""), width);

			ImageListCollection imgList = this.m_lvMain.Images;
			this.m_iEmployeeIndex = imgList.Add(Tools.LoadImage(""));
			this.m_iSpareIndex1 = imgList.Add(Tools.LoadImage(""));
			this.m_iSpareIndex2 = imgList.Add(Tools.LoadImage(""));
			this.m_iConnectIndex = imgList.Add(Tools.LoadImage(""));
			this.m_iInstallIndex = imgList.Add(Tools.LoadImage(""));
			this.m_iRefreshIndex = imgList.Add(Tools.LoadImage(""));
			this.m_iRebootIndex = imgList.Add(Tools.LoadImage(""));
			this.m_iShutdownIndex = imgList.Add(Tools.LoadImage(""));
			this.m_iCompletedIndex = imgList.Add(Tools.LoadImage(""));
			this.m_iErrorIndex = imgList.Add(Tools.LoadIcon(""));
		}

		//-----------------------------------------------------------------------------------

		public string CaptionText
		{
			get
			{
				return this.Text;
			}
			set
			{
				// Keeps the form title and the list view's own text in step.
				this.Text = value;
				this.m_lvMain.Text = value;
			}
		}

		public bool IsRequiredBreak
		{
			get
			{
				return m_bRequiredBreak;
			}
			set
			{
				m_bRequiredBreak = value;

				// Setting true disables OK; setting false leaves the button as it is.
				if(m_bRequiredBreak)
				{
					this.m_cmdOk.Enabled = false;
				}
			}
		}

		public bool IsCompleted
		{
			get
			{
				return m_bCompleted;
			}
			set
			{
				m_bCompleted = value;

				// On completion OK is re-enabled as a centred text button and saving is enabled.
				// Any row whose status has no icon (ImageIndex below 0, e.g. a row left at the
				// Unknown state with -1) is relabelled with the error text and icon.
				if(m_bCompleted)
				{
					this.m_cmdOk.Enabled = true;
					this.m_cmdOk.Image = null;
					this.m_cmdOk.Text = Tools.LoadString("");
					this.m_cmdOk.TextAlign = ContentAlignment.MiddleCenter;
					this.m_cmdSave.Enabled = true;

					bool bChangeToError = false;

					for(int i=0; i<this.m_lvMain.Items.Count; i++)
					{
						if(0>this.m_lvMain.Items[i, 1].ImageIndex)
						{
							this.m_lvMain.Items[i, 1].Text = Tools.LoadString("");
							this.m_lvMain.Items[i, 1].ImageIndex = this.m_iErrorIndex;
							bChangeToError = true;
						}
					}

					// The list view text depends on whether at least one row was turned into an
					// error.
					if(bChangeToError)
					{
						this.m_lvMain.Text = Tools.LoadString("");
					}
					else
					{
						this.m_lvMain.Text = Tools.LoadString("");
					}

					this.RefreshAsynk();
				}
			}
		}
		#endregion

		// wrapper of SetState
		public void OnProgress(object sender, object index, ProgressState state, float progress, String message, out Boolean bBreak)
		{
			// bBreak starts from IsRequiredBreak. It is forced to true when the form is not
			// created or its handle is no longer a window, so the caller stops reporting into a
			// closed dialog.
			bBreak = this.IsRequiredBreak;

			if(!this.Created || !Win32.IsWindow(this.Handle))
			{
				bBreak = true;
				return;
			}

			SetState(index, progress, message, state);
		}

		public void OnCompleted(object sender)
		{
		}

		#region Helper routines


		/// <summary>
		/// Clears the list first, so a null list leaves it empty and returns false. Null entries
		/// are skipped. Each row starts at progress 0 with the employee image, and its column 1
		/// text doubles as the tooltip.
		/// </summary>
		public bool AddEmployeeList(ArrayList items)
		{
			this.m_lvMain.Items.Clear();

			if(null == items)
				return false;

			this.m_lvMain.SortByColumn(-1, false, false);

			for(int i=0; i<items.Count; ++i)
			{
				Object j = items[i];

				if(null == j)
					continue;
				int k = this.m_lvMain.Items.Add(new String[]{j.ToString(), Tools.LoadString("")});
				this.m_lvMain.Items[k].ImageIndex = this.m_iEmployeeIndex;
				this.m_lvMain.Items[k].ValueType = ListView.Item.ValueTypeEnum.ValueAsProgress;
				this.m_lvMain.Items[k].Value = 0.0F;
				this.m_lvMain.Items[k, 1].ValueType = ListView.Item.ValueTypeEnum.TextAsToolTip;
			}

			return true;
		}

		/// <summary>
		/// Updates only the first row whose text equals index.ToString(). It returns false only for
		/// a null index and still returns true, with a repaint, when no row matches.
		/// </summary>
		public bool SetState(Object index, float progress, String strMessage, ProgressState state)
		{
			if(null == index)
			{
				return false;
			}

			for(int i=0; i<this.m_lvMain.Items.Count; i++)
			{
				if(this.m_lvMain.Items[i].Text == index.ToString())
				{
					this.m_lvMain.Items[i].Value = progress;
					this.m_lvMain.Items[i, 1].Text = strMessage;

					// Each state sets its own icon, and a null message is replaced by that state's
					// loaded default text. Unknown clears the icon to -1, which IsCompleted later
					// treats as an error.
					switch(state)
					{
						case ProgressState.Unknown:
							this.m_lvMain.Items[i, 1].ImageIndex = -1;
							break;

						case ProgressState.Connect:
							this.m_lvMain.Items[i, 1].ImageIndex = this.m_iConnectIndex;
							if(null == strMessage)
							{
								this.m_lvMain.Items[i, 1].Text = Tools.LoadString("");
							}
							break;

						case ProgressState.Install:
							this.m_lvMain.Items[i, 1].ImageIndex = this.m_iInstallIndex;
							if(null == strMessage)
							{
								this.m_lvMain.Items[i, 1].Text = Tools.LoadString("");
							}
							break;

						case ProgressState.Reboot:
							this.m_lvMain.Items[i, 1].ImageIndex = this.m_iRebootIndex;
							if(null == strMessage)
							{
								this.m_lvMain.Items[i, 1].Text = Tools.LoadString("");
							}
							break;

						case ProgressState.Shutdown:
							this.m_lvMain.Items[i, 1].ImageIndex = this.m_iShutdownIndex;
							if(null == strMessage)
							{
								this.m_lvMain.Items[i, 1].Text = Tools.LoadString("");
							}
							break;

						case ProgressState.Refresh:
							this.m_lvMain.Items[i, 1].ImageIndex = this.m_iRefreshIndex;
							if(null == strMessage)
							{
								this.m_lvMain.Items[i, 1].Text = Tools.LoadString("");
							}
							break;

						case ProgressState.Completed:
							this.m_lvMain.Items[i, 1].ImageIndex = this.m_iCompletedIndex;
							if(null == strMessage)
							{
								this.m_lvMain.Items[i, 1].Text = Tools.LoadString("");
							}
							break;

						case ProgressState.Error:
							this.m_lvMain.Items[i, 1].ImageIndex = this.m_iErrorIndex;
							if(null == strMessage)
							{
								this.m_lvMain.Items[i, 1].Text = Tools.LoadString("");
							}
							break;
					}

					break;
				}
			}

			RefreshAsynk();

			return true;
		}

		private delegate void RefreshAsyncDelegate();

		/// <summary>
		/// BeginInvoke queues the repaint on the thread that owns the form handle and returns at
		/// once, so worker threads calling SetState do not wait for the UI.
		/// </summary>
		public void RefreshAsynk()
		{
			if(this.RefreshAsyncImpl == null)
			{
				this.RefreshAsyncImpl = new RefreshAsyncDelegate(Refresh_Impl);
			}
			this.BeginInvoke(this.RefreshAsyncImpl,  null);
		}

		private void Refresh_Impl()
		{
			this.m_lvMain.Refresh();
		}
		#endregion

		#region Event handlers

		/// <summary>
		/// During a run the first click sets the break flag, which also disables OK. After
		/// IsCompleted the click closes the form.
		/// </summary>
		private void m_cmdOk_Click(object sender, System.EventArgs e)
		{
			IsRequiredBreak = true;

			if(this.IsCompleted)
			{
				Close();
			}
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			m_cmdSave_Click(sender, System.EventArgs.Empty);
		}

		/// <summary>
		/// Offers the save menu at the mouse position only while the save button is visible and
		/// enabled, which is after completion.
		/// </summary>
		private void SubItem_MouseUp(ListView.Item item, int iSubItem, int nClicks, Rectangle itemBounds)
		{
			if(this.m_cmdSave.Visible && this.m_cmdSave.Enabled)
			{
				this.m_ctmnuMain.Show(this, this.PointToClient(Control.MousePosition));
			}
		}

		#endregion
		
		/// <summary>
		/// The default name is the report time plus ".xml". The report is built from the list view
		/// and the form title, and a null report ends the save silently.
		/// </summary>
		private void m_cmdSave_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog	saveDlg = new SaveFileDialog();

			saveDlg.Title = Tools.LoadString("");
			saveDlg.Filter = "";
			saveDlg.FilterIndex = 0;
			saveDlg.RestoreDirectory = true;
			saveDlg.FileName = Tools.GetTimeForReport()+".xml";

			if(saveDlg.ShowDialog() == DialogResult.OK && saveDlg.FileName != null)
			{
				System.Xml.XmlDocument report = WorkTracer.Reporting.Report.MakeXmlReportFromListView(m_lvMain, this.Text, null);

				if(null == report)
				{
					return;
				}

				String strSavedName = saveDlg.FileName;
				bool bSaved = false;

				// Extensions are tested in order: xml, then html/htm, mht/mhtml, doc, xls. A match
				// must sit past the first character, e.g. "run.xls" finds ".xls" at index 3 and is
				// saved for Excel. A name that matches none saves nothing and opens nothing.
				if(0 < strSavedName.ToLower().IndexOf(".xml"))
				{
					bSaved = WorkTracer.Reporting.Report.SaveReportAsXmlFile(report, strSavedName);
				}
				else if(0 < strSavedName.ToLower().IndexOf(".html") ||
						0 < strSavedName.ToLower().IndexOf(".htm"))
				{
					bSaved = WorkTracer.Reporting.Report.SaveReportAsHtmlFile(report, strSavedName);
				}
				else if(0 < strSavedName.ToLower().IndexOf(".mht") ||
						0 < strSavedName.ToLower().IndexOf(".mhtml"))
				{
					bSaved = WorkTracer.Reporting.Report.SaveReportAsMHtmlFile(report, strSavedName);
				}
				else if(0 < strSavedName.ToLower().IndexOf(".doc"))
				{
					bSaved = WorkTracer.Reporting.Report.SaveReportAsDocFile(report, strSavedName);
				}
				else if(0 < strSavedName.ToLower().IndexOf(".xls"))
				{
					bSaved = WorkTracer.Reporting.Report.SaveReportAsExcelFile(report, strSavedName);
				}

				if(bSaved)
				{
					// Opens the saved file with the program the shell associates with its
					// extension.
					System.Diagnostics.Process.Start(strSavedName);
				}
			}
		}
	}
}
