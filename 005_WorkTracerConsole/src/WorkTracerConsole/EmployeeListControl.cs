/*
 * Shows an employee editor page's plugin entries as a two-column list with a bool value per row,
 * and forwards each toggle back to that page. SetEmps stores the page, then fills each row with
 * name and flag text, an image and a bool state from the page's GetPluginsInfo. It returns false
 * when the page or the name array is null. OnItemCheckChanged passes the toggled row's Text and
 * bool value to the page's setPluginState.
 */
using System;

namespace WorkTracerConsole
{
	/// <summary>
	/// NmUCEmps2 의 요약 설명입니다.
	/// </summary>
	internal class EmployeeListControl : WorkTracer.Windows.Forms.UserControl
	{
		/// <summary>
		/// 필수 디자이너 변수입니다.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private WorkTracer.Windows.Forms.ListView lvwEmps;

		/// <summary>
		/// Set by SetEmps even when null; while null, OnItemCheckChanged does nothing.
		/// </summary>
		private App.Scanning.EmployeeEditorControl fEmpPage;

		public EmployeeListControl()
		{
			// 이 호출은 Windows.Forms 의 폼 디자이너에 필요합니다.
			InitializeComponent();
			this.Dock = System.Windows.Forms.DockStyle.Fill;

			// Adds columns to the list built by InitializeComponent, so it must run after it.
			InitializeData();
		}

		/// <summary>
		/// 사용중인 모든 리소스를 정리합니다.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다.
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
            lvwEmps = new WorkTracer.Windows.Forms.ListView();
            base.SuspendLayout();
            lvwEmps.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lvwEmps.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            lvwEmps.ColumnFont = new System.Drawing.Font("굴림", 10f);
            lvwEmps.ColumnHeight = 22;
            lvwEmps.ColumnTextColor = System.Drawing.Color.FromArgb(0, 0, 0);
            lvwEmps.CommentHeight = 24;
            lvwEmps.Editable = false;
            lvwEmps.EnableCollumnClick = true;
            lvwEmps.EnableFullRowSelect = false;
            lvwEmps.EnableMultiSelect = false;
            lvwEmps.FirstColor = System.Drawing.Color.DarkGray;
            lvwEmps.HotColor = System.Drawing.Color.FromArgb(100, 200, 208, 225);
            lvwEmps.Image = null;
            lvwEmps.ItemHeight = 19;
            lvwEmps.ItemTextColor = System.Drawing.Color.FromArgb(0, 0, 0);
            lvwEmps.Location = new System.Drawing.Point(8, 8);
            lvwEmps.Name = "lvwEmps";
            lvwEmps.SecondColor = System.Drawing.Color.DarkGray;
            lvwEmps.SelectedColor = System.Drawing.Color.FromArgb(200, 208, 225);
            lvwEmps.Size = new System.Drawing.Size(560, 256);
            lvwEmps.TabIndex = 0;
            lvwEmps.Text = "lvwEmps";
            lvwEmps.Theme = WorkTracer.Windows.Forms.ControlThemes.XP;
            lvwEmps.ItemCheckChanged += new WorkTracer.Windows.Forms.ListView.ItemCheckChangedHandler(OnItemCheckChanged);
            BackColor = System.Drawing.SystemColors.Control;
            base.Controls.Add(lvwEmps);
            ForeColor = System.Drawing.SystemColors.WindowText;
            base.Name = "NmUCEmps2";
            base.Size = new System.Drawing.Size(576, 448);
            base.ResumeLayout(false);
        }
		#endregion

		protected void InitializeData()
		{
			lvwEmps.Columns.Add(凃.GetString("TITLE_EMPLOYEENAME"), 170);		// Title for employee name.
			lvwEmps.Columns.Add(凃.GetString("TITLE_DBINFO"), 250);			// Title for database information.
			
			// Translate text message to user defined language.
			lvwEmps.Text = 凃.GetString(lvwEmps.Text);
		}

		/// <summary>
		/// 선택된 멤버를 설정합니다.
		/// </summary>
		/// <param name="emp_page"></param>
		/// <returns></returns>
		public bool SetEmps(
			App.Scanning.EmployeeEditorControl emp_page)
		{
			fEmpPage = emp_page;

			// Returns before Clear, so a null page keeps any earlier rows.
			if(emp_page == null)
				return false;

			lvwEmps.Items.Clear();
			string[] EMPs = null;
			string[] Flags = null;
			System.Drawing.Image[] EMPs_images = null;
			bool[] EMPs_state = null;
			// The arrays are read together by index, so Flags, EMPs_images and EMPs_state must be
			// at least as long as EMPs.
			emp_page.GetPluginsInfo(out EMPs, out Flags, out EMPs_images, out EMPs_state);

			// Returns false after the list was cleared, leaving it empty.
			if(EMPs == null)
				return false;

			for(int i = 0; i < EMPs.Length; i++)
			{
				int item_index = lvwEmps.Items.Add(new string[] {EMPs[i], Flags[i]});
				int img_index = lvwEmps.Images.Add(EMPs_images[i]);
				lvwEmps.Items[item_index].ImageIndex = img_index;
				lvwEmps.Items[item_index].Value = EMPs_state[i];
				lvwEmps.Items[item_index].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.Bool;
			}

			lvwEmps.Refresh();
			return true;
		}

		new void OnItemCheckChanged(
			WorkTracer.Windows.Forms.ListView.Item item, 
			int ItemIndex, 
			int ColumnIndex)
		{
			if(fEmpPage != null)
			{
				// The cast matches the Bool value type that SetEmps gave every row.
				fEmpPage.setPluginState(item.Text, (bool)item.Value);
			} 
		}
	}
}
