/*
 * Shows a workstation page's plugin hosts as a list with a bool value per row, next to two global
 * auto-connect check boxes. SetHosts copies both flags from the shared Settings object into the
 * boxes, stores the page and fills the list from the page's GetPluginsInfo. Toggling a row sends
 * its Text and bool value back to the page through setPluginState. Each check box writes its state
 * to Settings as soon as it changes, and becoming visible reloads both boxes from Settings.
 */
using System;

namespace WorkTracerConsole
{
	/// <summary>
	/// NmUCHosts2 의 요약 설명입니다.
	/// </summary>
	internal class AutoConnectSettingsControl : WorkTracer.Windows.Forms.UserControl, WorkTracer.Windows.IViewStateSerialize
	{
		/// <summary>
		/// 필수 디자이너 변수입니다.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private WorkTracer.Windows.Forms.ListView lvwHosts;
		private System.Windows.Forms.CheckBox chkEnaleAutoConnect;
		private System.Windows.Forms.CheckBox chkEnableAutoLoad;
		/// <summary>
		/// Page from the last SetHosts call, even a null one; while null, row toggles are not
		/// forwarded.
		/// </summary>
		private App.Scanning.WorkstationPage fEmpPage;

		public AutoConnectSettingsControl()
		{
			// 이 호출은 Windows.Forms 의 폼 디자이너에 필요합니다.
			InitializeComponent();
			this.Dock = System.Windows.Forms.DockStyle.Fill;

			// Must follow InitializeComponent, because it adds columns to and sets text on
			// controls created there.
			InitializeData();
		}

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.ReadOnly(true)]
		public string ViewState
		{
			get
			{
				string state = "";
				return state;
			}
			set
			{
				string state = value;
				if(state == null ) return;
				if(state.Length == 0 ) return;
			}
		}

		public bool SetHosts(
			App.Scanning.WorkstationPage ws_page)
		{
			// These run before the null check, so even a null page refreshes the boxes; a changed
			// Checked value fires the handlers, which write that same value back to Settings.
			chkEnaleAutoConnect.Checked = WorkTracer.Data.WorkTracerDataBaseTools.Settings.EnableAutoConnectAndLoad;
			chkEnableAutoLoad.Checked = WorkTracer.Data.WorkTracerDataBaseTools.Settings.EnableAutoConnectAndReLoad;
			fEmpPage = ws_page;

			// Returns before Clear, so a null page leaves any earlier rows in place.
			if(ws_page == null)
				return false;

			lvwHosts.Items.Clear();
			string[] hosts = null;
			string[] dbname = null;
			System.Drawing.Image[] hosts_images = null;
			bool[] hosts_state = null;

			// The four arrays are read at the same index, so they must line up with hosts and be
			// at least as long.
			ws_page.GetPluginsInfo(out hosts, out dbname, out hosts_images, out hosts_state);

			// Returns false after the list was cleared, so it is left empty.
			if(hosts == null)
				return false;

			for(int i = 0; i < hosts.Length; i++)
			{
				int item_index = lvwHosts.Items.Add(new string[] {hosts[i], dbname[i]});
				// Each image is appended to the list's image store, and its new index is tied to
				// the row just added.
				int img_index = lvwHosts.Images.Add(hosts_images[i]);
				lvwHosts.Items[item_index].ImageIndex = img_index;
				// Stored with the Bool value type so OnItemCheckChanged can cast it back with
				// (bool).
				lvwHosts.Items[item_index].Value = hosts_state[i];
				lvwHosts.Items[item_index].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.Bool;
			}
			
			lvwHosts.Refresh();
			return true;
		}

		/// <summary>
		/// 사용중인 모든 리소스를 정리합니다.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다.
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
            lvwHosts = new WorkTracer.Windows.Forms.ListView();
            chkEnaleAutoConnect = new System.Windows.Forms.CheckBox();
            chkEnableAutoLoad = new System.Windows.Forms.CheckBox();
            base.SuspendLayout();
            lvwHosts.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lvwHosts.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            lvwHosts.ColumnFont = new System.Drawing.Font("굴림", 10f);
            lvwHosts.ColumnHeight = 22;
            lvwHosts.ColumnTextColor = System.Drawing.Color.FromArgb(0, 0, 0);
            lvwHosts.CommentHeight = 24;
            lvwHosts.Editable = false;
            lvwHosts.EnableCollumnClick = true;
            lvwHosts.EnableFullRowSelect = false;
            lvwHosts.EnableMultiSelect = false;
            lvwHosts.FirstColor = System.Drawing.Color.DarkGray;
            lvwHosts.HotColor = System.Drawing.Color.FromArgb(100, 200, 208, 225);
            lvwHosts.Image = null;
            lvwHosts.ItemHeight = 19;
            lvwHosts.ItemTextColor = System.Drawing.Color.FromArgb(0, 0, 0);
            lvwHosts.Location = new System.Drawing.Point(8, 8);
            lvwHosts.Name = "lvwHosts";
            lvwHosts.SecondColor = System.Drawing.Color.DarkGray;
            lvwHosts.SelectedColor = System.Drawing.Color.FromArgb(200, 208, 225);
            lvwHosts.Size = new System.Drawing.Size(560, 352);
            lvwHosts.TabIndex = 0;
            lvwHosts.Text = "lvwHosts";
            lvwHosts.Theme = WorkTracer.Windows.Forms.ControlThemes.XP;
            lvwHosts.ItemCheckChanged += new WorkTracer.Windows.Forms.ListView.ItemCheckChangedHandler(OnItemCheckChanged);
            chkEnaleAutoConnect.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            chkEnaleAutoConnect.Location = new System.Drawing.Point(16, 368);
            chkEnaleAutoConnect.Name = "chkEnaleAutoConnect";
            chkEnaleAutoConnect.Size = new System.Drawing.Size(544, 24);
            chkEnaleAutoConnect.TabIndex = 1;
            chkEnaleAutoConnect.Text = "chkEnaleAutoConnect";
            chkEnaleAutoConnect.CheckStateChanged += new System.EventHandler(OnChkEnaleAutoConnectCheckStateChanged);
            chkEnableAutoLoad.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            chkEnableAutoLoad.Location = new System.Drawing.Point(16, 392);
            chkEnableAutoLoad.Name = "chkEnableAutoLoad";
            chkEnableAutoLoad.Size = new System.Drawing.Size(536, 24);
            chkEnableAutoLoad.TabIndex = 1;
            chkEnableAutoLoad.Text = "chkEnableAutoLoad";
            chkEnableAutoLoad.CheckStateChanged += new System.EventHandler(OnChkEnableAutoLoadCheckStateChanged);
            BackColor = System.Drawing.SystemColors.Control;
            base.Controls.Add(chkEnableAutoLoad);
            base.Controls.Add(chkEnaleAutoConnect);
            base.Controls.Add(lvwHosts);
            ForeColor = System.Drawing.SystemColors.WindowText;
            base.Name = "NmUCHosts2";
            base.Size = new System.Drawing.Size(576, 448);
            base.VisibleChanged += new System.EventHandler(OnVisibleChanged);
            base.ResumeLayout(false);
        }
		#endregion

		protected void InitializeData()
		{
			lvwHosts.Columns.Add(凃.GetString("TITLE_HOSTNAME"), 170);		// Title for registed Database Handler.
			lvwHosts.Columns.Add(凃.GetString("TITLE_DBINFO"), 250);			// Title for database information.
			
			// Translate text message to user defined language.
			lvwHosts.Text = 凃.GetString(lvwHosts.Text);
			chkEnaleAutoConnect.Text = 凃.GetString(chkEnaleAutoConnect.Text);
			chkEnableAutoLoad.Text = 凃.GetString(chkEnableAutoLoad.Text);
		}

		new void OnItemCheckChanged(
			WorkTracer.Windows.Forms.ListView.Item item, 
			int ItemIndex, 
			int ColumnIndex)
		{
			if(fEmpPage != null)
			{
				// The cast relies on the Bool value type that SetHosts gave every row.
				fEmpPage.setPluginState(item.Text, (bool)item.Value);
			}
		}

		void OnChkEnaleAutoConnectCheckStateChanged(object sender, System.EventArgs e)
		{
			WorkTracer.Data.WorkTracerDataBaseTools.Settings
				.EnableAutoConnectAndLoad = chkEnaleAutoConnect.Checked;
		}

		void OnChkEnableAutoLoadCheckStateChanged(object sender, System.EventArgs e)
		{
			WorkTracer.Data.WorkTracerDataBaseTools.Settings
				.EnableAutoConnectAndReLoad = chkEnableAutoLoad.Checked;
		}

		void OnVisibleChanged(object sender, System.EventArgs e)
		{
			// Only becoming visible reloads the boxes; hiding changes nothing.
			if(this.Visible == false ) return;

			chkEnaleAutoConnect.Checked = WorkTracer.Data.WorkTracerDataBaseTools.Settings.EnableAutoConnectAndLoad;
			chkEnableAutoLoad.Checked = WorkTracer.Data.WorkTracerDataBaseTools.Settings.EnableAutoConnectAndReLoad;
		}
	}
}
