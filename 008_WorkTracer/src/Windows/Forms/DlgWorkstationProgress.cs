/*
 * Shows one row per workstation with a progress value and a status column, and updates those rows
 * as progress reports arrive. AddWorkstationList must run first: it fills the rows, and
 * SetWorkstationState later finds a row by comparing its text with workstation.ToString().
 * OnProgress passes each report to SetWorkstationState and returns the break flag to the caller.
 * OnCompleted sets IsCompleted, which marks unfinished rows with the error image, enables both
 * buttons and changes the footer label. The image indices recorded in CustomInitialize are shared
 * by all of these steps, and button_更新 saves the list as a report file.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml;

using WorkTracer.Data;
using WorkTracer.Reporting;
using WorkTracer.Localization;

namespace WorkTracer.Windows.Forms
{
	public class DlgWorkstationProgress : Form
	{

		#region Mitglieder

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label label_Text;
		private Button button_更新;
		private Button button_終了;
		private ListView listView;
		private ContextMenu contextMenu;
		private MenuItem menuItemLog_Save;
		/// <summary>
		/// Each of these indices is the return value of listView.Images.Add in CustomInitialize, so
		/// it is only valid after that runs. It is then assigned to an item's or a status cell's
		/// ImageIndex.
		/// </summary>
		private int m_ClientImageIndex;
		private int m_ServerImageIndex;
		private int m_NotebookImageIndex;
		private int m_RefreshingImageIndex;
		private int m_InstallingImageIndex;
		private int m_RefreshedImageIndex;
		private int m_RebootingImageIndex;
		private int m_ShuttingDownImageIndex;
		private int m_DoneImageIndex;
		private int m_ErrorImageIndex;
		private System.Windows.Forms.PictureBox pictureBox1;
		/// <summary>
		/// Returned to the caller of OnProgress through its out parameter, and set to true when
		/// button_終了 is clicked.
		/// </summary>
		private bool m_IsRequiredBreak;
		/// <summary>
		/// Both IsCompleted and IsCompletedWithError read and write this one field. Once either
		/// setter has set it to true, the other setter's change check finds no difference and does
		/// nothing.
		/// </summary>
		private bool m_IsCompleted;

		#endregion

		#region コンストラクション

		public DlgWorkstationProgress()
		{
			//
			// Windows フォーム デザイナでは、この呼び出しが必要です。
			//
			InitializeComponent();
			// Runs after InitializeComponent because it replaces texts on controls created there
			// and adds columns and images to the list view.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DlgWorkstationProgress));
			this.listView = new ListView();
			this.button_終了 = new Button();
			this.button_更新 = new Button();
			this.contextMenu = new ContextMenu();
			this.menuItemLog_Save = new MenuItem();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label_Text = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.Anchor = ((AnchorStyles)(((AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.listView.BorderStyle = BorderStyle.Fixed3D;
			this.listView.ColumnFont = new System.Drawing.Font(Resources.GetString(""), 10F);
			this.listView.ColumnHeight = 22;
			this.listView.ColumnTextColor = System.Drawing.Color.FromArgb(((byte)(0)), ((byte)(0)), ((byte)(0)));
			this.listView.CommentHeight = 26;
			this.listView.Editable = true;
			this.listView.EnableCollumnClick = true;
			this.listView.EnableFullRowSelect = false;
			this.listView.EnableMultiSelect = false;
			this.listView.FirstColor = System.Drawing.Color.FromArgb(((byte)(144)), ((byte)(160)), ((byte)(192)));
			this.listView.HotColor = System.Drawing.Color.FromArgb(((byte)(100)), ((byte)(200)), ((byte)(208)), ((byte)(225)));
			this.listView.Image = null;
			this.listView.ItemHeight = 20;
			this.listView.ItemTextColor = System.Drawing.Color.FromArgb(((byte)(0)), ((byte)(0)), ((byte)(0)));
			this.listView.Location = new System.Drawing.Point(4, 8);
			this.listView.Name = Resources.GetString("");
			this.listView.SecondColor = System.Drawing.Color.DarkGray;
			this.listView.SelectedColor = System.Drawing.Color.FromArgb(((byte)(200)), ((byte)(208)), ((byte)(225)));
			this.listView.Size = new System.Drawing.Size(571, 267);
			this.listView.TabIndex = 0;
			this.listView.Text = Resources.GetString("");
			this.listView.Theme = ControlThemes.XP;
			// 
			// button_終了
			// 
			this.button_終了.Anchor = ((AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.button_終了.DialogResult = DialogResult.Cancel;
			this.button_終了.FirstColor = System.Drawing.Color.FromArgb(((byte)(144)), ((byte)(160)), ((byte)(192)));
			this.button_終了.FlatStyle = FlatStyle.Popup;
			this.button_終了.Image = ((Image)(resources.GetObject(Resources.GetString(""))));
			this.button_終了.ImageAlign = ContentAlignment.MiddleLeft;
			this.button_終了.Location = new System.Drawing.Point(476, 279);
			this.button_終了.Name = Resources.GetString("");
			this.button_終了.SecondColor = System.Drawing.Color.DarkGray;
			this.button_終了.Size = new System.Drawing.Size(98, 22);
			this.button_終了.TabIndex = 1;
			this.button_終了.Text = Resources.GetString("");
			this.button_終了.TextAlign = ContentAlignment.MiddleRight;
			this.button_終了.Click += new System.EventHandler(this.button_終了Click);
			// 
			// button_更新
			// 
			this.button_更新.Anchor = ((AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.button_更新.Enabled = false;
			this.button_更新.FirstColor = System.Drawing.Color.FromArgb(((byte)(144)), ((byte)(160)), ((byte)(192)));
			this.button_更新.FlatStyle = FlatStyle.Popup;
			this.button_更新.Image = ((Image)(resources.GetObject(Resources.GetString(""))));
			this.button_更新.ImageAlign = ContentAlignment.MiddleLeft;
			this.button_更新.Location = new System.Drawing.Point(4, 279);
			this.button_更新.Name = Resources.GetString("");
			this.button_更新.SecondColor = System.Drawing.Color.DarkGray;
			this.button_更新.Size = new System.Drawing.Size(117, 22);
			this.button_更新.TabIndex = 1;
			this.button_更新.Text = Resources.GetString("");
			this.button_更新.TextAlign = ContentAlignment.MiddleRight;
			this.button_更新.Click += new System.EventHandler(this.button_更新Click);
			// 
			// contextMenu
			// 
			this.contextMenu.FirstColor = System.Drawing.Color.FromArgb(((byte)(144)), ((byte)(160)), ((byte)(192)));
			this.contextMenu.ItemHeight = 20;
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																   this.menuItemLog_Save});
			this.contextMenu.SecondColor = System.Drawing.Color.DarkGray;
			this.contextMenu.Theme = ControlThemes.XP;
			this.contextMenu.WidthMin = 0;
			// 
			// menuItemLog_Save
			// 
			this.menuItemLog_Save.ID = 0;
			this.menuItemLog_Save.Image = null;
			this.menuItemLog_Save.Index = 0;
			this.menuItemLog_Save.OwnerDraw = true;
			this.menuItemLog_Save.Text = Resources.GetString("");
			this.menuItemLog_Save.Value = null;
			this.menuItemLog_Save.Click += new System.EventHandler(this.menuItemLog_SaveClick);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = ((AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.pictureBox1.Image = ((Image)(resources.GetObject(Resources.GetString(""))));
			this.pictureBox1.Location = new System.Drawing.Point(153, 282);
			this.pictureBox1.Name = Resources.GetString("");
			this.pictureBox1.Size = new System.Drawing.Size(16, 16);
			this.pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 2;
			this.pictureBox1.TabStop = false;
			// 
			// label_Text
			// 
			this.label_Text.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label_Text.ForeColor = System.Drawing.Color.FromArgb(((byte)(0)), ((byte)(0)), ((byte)(192)));
			this.label_Text.ImageAlign = ContentAlignment.MiddleLeft;
			this.label_Text.Location = new System.Drawing.Point(176, 282);
			this.label_Text.Name = Resources.GetString("");
			this.label_Text.Size = new System.Drawing.Size(292, 17);
			this.label_Text.TabIndex = 3;
			this.label_Text.Text = Resources.GetString("");
			this.label_Text.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// DlgWorkstationProgress
			// 
			this.AcceptButton = this.button_更新;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button_終了;
			this.ClientSize = new System.Drawing.Size(579, 304);
			this.Controls.Add(this.label_Text);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.button_終了);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.button_更新);
			this.Icon = ((Icon)(resources.GetObject(Resources.GetString(""))));
			this.Name = Resources.GetString("");
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = Resources.GetString("");
			this.ResumeLayout(false);
		}
		#endregion
		#endregion

		#region 初期値の設定
		protected void CustomInitialize()
		{
			this.listView.Text = Tools.GetHideShortcutText(Resources.GetString(""));

			this.button_終了.Text = Tools.GetHideShortcutText(Resources.GetString(""));
			this.button_更新.Text = Tools.GetHideShortcutText(Resources.GetString(""));
			// A width of zero or less keeps the designer width of 117.
			int width = Tools.GetShortcutTextWidth(Resources.GetString(""));
			if( width > 0 )
			{
				this.button_更新.Width = width;
			}

			this.menuItemLog_Save.Text = Tools.GetHideShortcutText(Resources.GetString(""));

			this.Text = Tools.GetHideShortcutText(Resources.GetString(""));

			// Column 0 holds the workstation text and column 1 the status message; later code
			// reaches the status cell as item[1].
			listView.Columns.Add( Tools.GetHideShortcutText(Resources.GetString("")), 200 );
			listView.Columns.Add( Tools.GetHideShortcutText(Resources.GetString("")), 300 );

			//
			// 画像リストを作る
			//
			ImageListCollection imageList = listView.Images;
			// The images get their indices in the order they are added here. The error image is
			// the only one loaded with GetIconImage.
			m_ClientImageIndex = imageList.Add( Tools.GetImage(Resources.GetString("")) );
			m_ServerImageIndex = imageList.Add( Tools.GetImage(Resources.GetString("")) );
			m_NotebookImageIndex = imageList.Add( Tools.GetImage(Resources.GetString("")) );
			m_RefreshingImageIndex = imageList.Add( Tools.GetImage(Resources.GetString("")) );
			m_InstallingImageIndex = imageList.Add( Tools.GetImage(Resources.GetString("")) );
			m_RefreshedImageIndex = imageList.Add( Tools.GetImage(Resources.GetString("")) );
			m_RebootingImageIndex = imageList.Add( Tools.GetImage(Resources.GetString("")) );
			m_ShuttingDownImageIndex = imageList.Add( Tools.GetImage(Resources.GetString("")) );
			m_DoneImageIndex = imageList.Add( Tools.GetImage(Resources.GetString("")) );
			m_ErrorImageIndex = imageList.Add( Tools.GetIconImage(Resources.GetString("")) );

			this.pictureBox1.Visible = true;
			this.label_Text.Visible = true;
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// The setter writes the same value to the form caption and to the list view text.
		/// </summary>
		public string CaptionText
		{
			get
			{
				return this.Text;
			}
			set
			{
				this.Text = value;
				this.listView.Text = value;
			}
		}

		/// <summary>
		/// Setting true disables button_終了, but setting false does not enable it again; only a
		/// change of IsCompleted to true does.
		/// </summary>
		public bool IsRequiredBreak
		{
			get 
			{ 
				return m_IsRequiredBreak; 
			}
			set 
			{ 
				m_IsRequiredBreak = value;
				if( m_IsRequiredBreak )
				{
					this.button_終了.Enabled = false;
				}
			}
		}

		public bool IsCompleted
		{
			get 
			{ 
				return m_IsCompleted; 
			}
			set
			{
				// The body runs only when the value changes, so setting true twice does the
				// completion work once.
				if( m_IsCompleted != value )
				{
					m_IsCompleted = value;
					if( m_IsCompleted )
					{
						this.button_終了.Enabled = true;
						this.button_終了.Image = Tools.GetImage(Resources.GetString(""));
						this.button_終了.Text = Resources.GetString("") + Tools.GetHideShortcutText(Resources.GetString(""));
						this.button_終了.TextAlign = ContentAlignment.MiddleCenter;
						this.button_更新.Enabled = true;

						bool isFind = false;
						// A status cell with an ImageIndex below zero never reached a known state,
						// or last received ProgressState.Unknown. Each such cell gets the error
						// text and image, and isFind selects which list view text is shown.
						for( int n=0; n<listView.Items.Count; n++ )
						{
							if( listView.Items[n][1].ImageIndex<0 )
							{
								listView.Items[n][1].Text = Tools.GetHideShortcutText(Resources.GetString(""));
								listView.Items[n][1].ImageIndex = m_ErrorImageIndex;
								isFind = true;
							}
						}
						if( isFind )
						{
							listView.Text = Tools.GetHideShortcutText(Resources.GetString(""));
						}
						else
						{
							listView.Text = Tools.GetHideShortcutText(Resources.GetString(""));
						}
						this.pictureBox1.Image = Tools.GetImage(Resources.GetString(""));
						this.label_Text.Text = Tools.GetHideShortcutText(Resources.GetString(""));
						this.label_Text.ForeColor = Color.DarkGreen;
						// Queues a repaint so the changed cells and icons are drawn.
						this.RefreshAsynk();
					}
				}
			}
		}

		/// <summary>
		/// Does the same work as IsCompleted, except that it leaves the label text unchanged and
		/// colours the label dark red.
		/// </summary>
		public bool IsCompletedWithError
		{
			get 
			{ 
				return m_IsCompleted; 
			}
			set
			{
				if( m_IsCompleted != value )
				{
					m_IsCompleted = value;
					if( m_IsCompleted )
					{
						this.button_終了.Enabled = true;
						this.button_終了.Image = Tools.GetImage(Resources.GetString(""));
						this.button_終了.Text = Resources.GetString("") + Tools.GetHideShortcutText(Resources.GetString(""));
						this.button_終了.TextAlign = ContentAlignment.MiddleCenter;
						this.button_更新.Enabled = true;

						bool isFind = false;
						for( int n=0; n<listView.Items.Count; n++ )
						{
							if( listView.Items[n][1].ImageIndex<0 )
							{
								listView.Items[n][1].Text = Tools.GetHideShortcutText(Resources.GetString(""));
								listView.Items[n][1].ImageIndex = m_ErrorImageIndex;
								isFind = true;
							}
						}
						if( isFind )
						{
							listView.Text = Tools.GetHideShortcutText(Resources.GetString(""));
						}
						else
						{
							listView.Text = Tools.GetHideShortcutText(Resources.GetString(""));
						}
						this.pictureBox1.Image = Tools.GetImage(Resources.GetString(""));
						this.label_Text.ForeColor = Color.DarkRed;
						this.RefreshAsynk();
					}
				}
			}
		}
		#endregion

		#region プログレスイベント通知用メソッド
		public void OnProgress( object obj, IWorkstation workstation, ProgressState state, float progressPercent, string message, out bool isRequiredBreak )
		{
			// The current flag is read first. If the form is not created or its handle is no
			// longer a window, true is returned so the caller stops, and no row is touched.
			isRequiredBreak = this.IsRequiredBreak;
			if( !this.Created || !Win32.IsWindow(this.Handle) )
			{
				isRequiredBreak = true;
				return;
			}

			SetWorkstationState( workstation, progressPercent, message, state );
		}

		public void OnCompleted( object obj )
		{
			IsCompleted = true;
		}

		#endregion

		#region メソッド
		public bool AddWorkstationList( ArrayList workstations )
		{
			// The list is cleared before the null check, so a null argument leaves an empty list
			// and returns false.
			listView.Items.Clear();
			if( workstations == null )
				return false;
			listView.SortByColumn( -1, false, false );

			for( int n=0; n<workstations.Count; n++ )
			{
				IWorkstation workstation = workstations[ n ] as IWorkstation;
				if( workstation == null )
					continue;

				// This row text is the key that SetWorkstationState searches for. If two
				// workstations have the same ToString() value, only the first of their rows will
				// ever be updated.
				int index = listView.Items.Add( new string[]{workstation.ToString(), Tools.GetHideShortcutText(Resources.GetString(""))} );

				// Gives the client image to any type that the switch below does not list.
				listView.Items[index].ImageIndex = m_ClientImageIndex;
				switch( workstation.WorkstationType )
				{
					case WorkstationTypeEnum.Server:
						listView.Items[index].ImageIndex = m_ServerImageIndex;
						break;
					case WorkstationTypeEnum.PC:
						listView.Items[index].ImageIndex = m_ClientImageIndex;
						break;
					case WorkstationTypeEnum.Notebook:
						listView.Items[index].ImageIndex = m_NotebookImageIndex;
						break;
				}
				listView.Items[index].ValueType = ListView.Item.ValueTypeEnum.ValueAsProgress;
				// The progress value starts at 0 and is later replaced by the progressPercent
				// passed to SetWorkstationState.
				listView.Items[index].Value = (float)0;
				listView.Items[index][1].ValueType = ListView.Item.ValueTypeEnum.TextAsToolTip;
			}

			return true;
		}

		public bool SetWorkstationState( IWorkstation workstation, float progressPercent, string message, ProgressState state )
		{
			// The footer label follows the latest message only until completion. With a null
			// workstation it shows the message alone, and the method then returns false without
			// touching any row.
			if( !IsCompleted )
			{
				if( workstation == null )
				{
					ControlAsynkTools.SetControlText( this, label_Text, message );
				}
				else
				{
					ControlAsynkTools.SetControlText( this, label_Text, workstation.DisplayName + " " + message );
				}
			}

			if( workstation == null )
				return false;

			for( int n=0; n<listView.Items.Count; n++ )
			{
				// A linear search that stops at the first matching row because of the break below.
				if( listView.Items[n].Text == workstation.ToString() )
				{
					listView.Items[n].Value = progressPercent;
					listView.Items[n][1].Text = message;

					// Each state sets its own icon, and a null message is replaced by that state's
					// resource text. Unknown clears the icon to -1, which the completion setters
					// later turn into an error. A state with no case keeps the previous icon and
					// shows the message as given.
					switch( state )
					{
						case ProgressState.Unknown:
							listView.Items[n][1].ImageIndex = -1;
							break;
						case ProgressState.Connect:
							listView.Items[n][1].ImageIndex = m_RefreshingImageIndex;
							if( message==null )
								listView.Items[n][1].Text = Tools.GetHideShortcutText(Resources.GetString(""));
							break;
						case ProgressState.Install:
							listView.Items[n][1].ImageIndex = m_InstallingImageIndex;
							if( message==null )
								listView.Items[n][1].Text = Tools.GetHideShortcutText(Resources.GetString(""));
							break;
						case ProgressState.Reboot:
							listView.Items[n][1].ImageIndex = m_RebootingImageIndex;
							if( message==null )
								listView.Items[n][1].Text = Tools.GetHideShortcutText(Resources.GetString(""));
							break;
						case ProgressState.Shutdown:
							listView.Items[n][1].ImageIndex = m_ShuttingDownImageIndex;
							if( message==null )
								listView.Items[n][1].Text = Tools.GetHideShortcutText(Resources.GetString(""));
							break;
						case ProgressState.Refresh:
							listView.Items[n][1].ImageIndex = m_RefreshedImageIndex;
							if( message==null )
								listView.Items[n][1].Text = Tools.GetHideShortcutText(Resources.GetString(""));
							break;
						case ProgressState.Completed:
							listView.Items[n][1].ImageIndex = m_DoneImageIndex;
							if( message==null )
								listView.Items[n][1].Text = Tools.GetHideShortcutText(Resources.GetString(""));
							break;
						case ProgressState.Error:
							listView.Items[n][1].ImageIndex = m_ErrorImageIndex;
							if( message==null )
								listView.Items[n][1].Text = Tools.GetHideShortcutText(Resources.GetString(""));
							break;
					}
					break;
				}
			}

			// Repaints and returns true even when no row matched the workstation.
			RefreshAsynk();
			return true;
		}

		delegate void RefreshDelegate();
		RefreshDelegate refreshDelegate;
		/// <summary>
		/// The delegate is created once and reused. BeginInvoke posts DoRefreshAsynk to the thread
		/// that owns the form's handle and returns without waiting, so the handle must already
		/// exist.
		/// </summary>
		public void RefreshAsynk()
		{
			if( refreshDelegate == null )
				refreshDelegate = new RefreshDelegate( DoRefreshAsynk );

			this.BeginInvoke(refreshDelegate );
		}
		private void DoRefreshAsynk()
		{
			listView.Refresh();
		}
		#endregion

		#region イベントハンドラ
		/// <summary>
		/// Before completion, a click only sets the break flag, which also disables this button.
		/// After completion, the same button closes the form.
		/// </summary>
		private void button_終了Click(object sender, System.EventArgs e)
		{
			IsRequiredBreak = true;
			if( IsCompleted )
				Close();
		}

		/// <summary>
		/// The context menu item runs the same save logic as button_更新.
		/// </summary>
		private void menuItemLog_SaveClick(object sender, System.EventArgs e)
		{
			button_更新Click( sender, System.EventArgs.Empty );
		}

		private void OnListViewMoveDown( ListView.Item item, int column, int mouseX, Rectangle rect )
		{
			if( button_更新.Visible && button_更新.Enabled )
			{
				contextMenu.Show( this, this.PointToClient(Cursor.Position) );
			}
		}

		private void button_更新Click( object sender, System.EventArgs e )
		{
			System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
			dlg.Title = Tools.GetHideShortcutText(Resources.GetString(""));
			dlg.Filter = Resources.GetString("");
			dlg.FilterIndex = 0 ;
			dlg.RestoreDirectory = true ;
			// The suggested file name starts with the value of Tools.GetTimeForReport().
			dlg.FileName = Tools.GetTimeForReport() + Resources.GetString("");
			if(dlg.ShowDialog() == DialogResult.OK && dlg.FileName != null)
			{
				// The report is built from the list view and the form caption; if it comes back
				// null, nothing is saved.
				XmlDocument xmlDoc = Report.MakeXmlReportFromListView( listView, this.Text, null );
				if( xmlDoc == null )
					return;
				string path = dlg.FileName;
				bool isOk = false;
				// The format is chosen by searching the lower-cased path for each extension
				// string, and the first branch that matches wins. IndexOf must be greater than 0,
				// so the XML extension string anywhere after the first character picks XML even if
				// the path ends with another extension. If no branch matches, isOk stays false and
				// nothing is written.
				if( path.ToLower().IndexOf( Resources.GetString("FileExtensionXml") )>0 )
				{
					isOk = Report.SaveReportAsXmlFile( xmlDoc, path );
				}
				else if( path.ToLower().IndexOf( Resources.GetString("FileExtensionHtml") )>0 || path.ToLower().IndexOf( Resources.GetString("FileExtensionHtm") )>0  )
				{
					isOk = Report.SaveReportAsHtmlFile( xmlDoc, path );
				}
				else if( path.ToLower().IndexOf( Resources.GetString("FileExtensionMhtml") )>0 || path.ToLower().IndexOf( Resources.GetString("FileExtensionMht") )>0  )
				{
					isOk = Report.SaveReportAsMHtmlFile( xmlDoc, path );
				}
				else if( path.ToLower().IndexOf( Resources.GetString("FileExtensionDoc") )>0  )
				{
					isOk = Report.SaveReportAsDocFile( xmlDoc, path );
				}
				else if( path.ToLower().IndexOf( Resources.GetString("FileExtensionXls"))>0 )
				{
					isOk = Report.SaveReportAsExcelFile( xmlDoc, path );
				}
				if( isOk )
				{
					// Opens the saved file with the program that the shell associates with it, and
					// only after a save reported success.
					System.Diagnostics.Process.Start( path );
				}
			}
		}
		#endregion
	}
}
