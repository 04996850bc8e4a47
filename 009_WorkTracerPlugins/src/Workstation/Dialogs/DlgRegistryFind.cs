/*
 * Shows a modal search form that collects a search string and options for finding text in registry
 * keys, parameter names and parameter values. The constructor checks key-name and sub-key search
 * by default and replaces the designer captions with strings from the resource class. The three
 * target check boxes share one handler that enables OK only while at least one target is selected.
 * The caller reads the entered choices through the read-only properties once the dialog closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using WorkTracer.Windows.Forms ;

using chRes = WorkTracerPlugins.Resource ;

namespace WorkTracerPlugins.Workstation.Dialogs
{
	public class DlgRegistryFind : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lb_SearchWord;
		private System.Windows.Forms.TextBox txt_SearchWord;
		private WorkTracer.Windows.Forms.Button bt_OK;
		private WorkTracer.Windows.Forms.Button bt_Cancel;
		private System.Windows.Forms.GroupBox grp_SearchType;
		private System.Windows.Forms.CheckBox cs_SearchInKeyName;
		private System.Windows.Forms.CheckBox cs_SearchInParamName;
		private System.Windows.Forms.CheckBox cs_SearchInParamValue;
		private System.Windows.Forms.CheckBox cs_SearchWholly;
		private System.Windows.Forms.CheckBox cs_SearchInSubKey;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DlgRegistryFind()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// This must run after InitializeComponent, where the CheckedChanged handler is
			// attached. Checking this box fires OnCheckedChanged, so OK starts enabled.
			cs_SearchInKeyName.Checked = true ;
			cs_SearchInSubKey.Checked = true ;

			// Localized captions overwrite the fixed texts set in InitializeComponent.
			lb_SearchWord.Text = chRes.GetString( "Dlg_Search_SearchWord" ) ;
			bt_OK.Text = chRes.GetString( "OK" ) ;
			bt_Cancel.Text = chRes.GetString( "Cancel" ) ;
			grp_SearchType.Text = chRes.GetString( "Dlg_Search_SearchType" ) ;
			cs_SearchInKeyName.Text = chRes.GetString( "Dlg_Search_SearchInKeyName" ) ;
			cs_SearchInParamName.Text = chRes.GetString( "Dlg_Search_SearchInParamName" ) ;
			cs_SearchInParamValue.Text = chRes.GetString( "Dlg_Search_SearchInParamValue" ) ;
			cs_SearchWholly.Text = chRes.GetString( "Dlg_Search_SearchWholly" ) ;
			cs_SearchInSubKey.Text = chRes.GetString( "Dlg_Search_SearchInSubKey" ) ;
			this.Text = chRes.GetString( "Menu_FindText" ) ;
		}

		/// <summary>
		/// Clean up any resources being used.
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DlgRegistryFind));
			this.lb_SearchWord = new System.Windows.Forms.Label();
			this.txt_SearchWord = new System.Windows.Forms.TextBox();
			this.bt_OK = new WorkTracer.Windows.Forms.Button();
			this.bt_Cancel = new WorkTracer.Windows.Forms.Button();
			this.grp_SearchType = new System.Windows.Forms.GroupBox();
			this.cs_SearchInKeyName = new System.Windows.Forms.CheckBox();
			this.cs_SearchInParamName = new System.Windows.Forms.CheckBox();
			this.cs_SearchInParamValue = new System.Windows.Forms.CheckBox();
			this.cs_SearchWholly = new System.Windows.Forms.CheckBox();
			this.cs_SearchInSubKey = new System.Windows.Forms.CheckBox();
			this.grp_SearchType.SuspendLayout();
			this.SuspendLayout();
			// 
			// lb_SearchWord
			// 
			this.lb_SearchWord.Location = new System.Drawing.Point(8, 12);
			this.lb_SearchWord.Name = "lb_SearchWord";
			this.lb_SearchWord.Size = new System.Drawing.Size(44, 20);
			this.lb_SearchWord.TabIndex = 0;
			this.lb_SearchWord.Text = "検索し";
			this.lb_SearchWord.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txt_SearchWord
			// 
			this.txt_SearchWord.Location = new System.Drawing.Point(56, 12);
			this.txt_SearchWord.Name = "txt_SearchWord";
			this.txt_SearchWord.Size = new System.Drawing.Size(232, 20);
			this.txt_SearchWord.TabIndex = 0;
			this.txt_SearchWord.Text = "";
			// 
			// bt_OK
			// 
			this.bt_OK.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.bt_OK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.bt_OK.Image = ((System.Drawing.Image)(resources.GetObject("bt_OK.Image")));
			this.bt_OK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.bt_OK.Location = new System.Drawing.Point(296, 10);
			this.bt_OK.Name = "bt_OK";
			this.bt_OK.SecondColor = System.Drawing.Color.DarkGray;
			this.bt_OK.Size = new System.Drawing.Size(100, 24);
			this.bt_OK.TabIndex = 5;
			this.bt_OK.Text = " OK";
			this.bt_OK.Click += new System.EventHandler(this.OnOKButtonClick);
			// 
			// bt_Cancel
			// 
			this.bt_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bt_Cancel.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.bt_Cancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.bt_Cancel.Location = new System.Drawing.Point(296, 38);
			this.bt_Cancel.Name = "bt_Cancel";
			this.bt_Cancel.SecondColor = System.Drawing.Color.DarkGray;
			this.bt_Cancel.Size = new System.Drawing.Size(100, 22);
			this.bt_Cancel.TabIndex = 6;
			this.bt_Cancel.Text = "キャンセル";
			this.bt_Cancel.Click += new System.EventHandler(this.OnCancelButtonClick);
			// 
			// grp_SearchType
			// 
			this.grp_SearchType.Controls.Add(this.cs_SearchInKeyName);
			this.grp_SearchType.Controls.Add(this.cs_SearchInParamName);
			this.grp_SearchType.Controls.Add(this.cs_SearchInParamValue);
			this.grp_SearchType.Location = new System.Drawing.Point(8, 60);
			this.grp_SearchType.Name = "grp_SearchType";
			this.grp_SearchType.Size = new System.Drawing.Size(280, 84);
			this.grp_SearchType.TabIndex = 3;
			this.grp_SearchType.TabStop = false;
			this.grp_SearchType.Text = "検索タイプ";
			// 
			// cs_SearchInKeyName
			// 
			this.cs_SearchInKeyName.Location = new System.Drawing.Point(16, 20);
			this.cs_SearchInKeyName.Name = "cs_SearchInKeyName";
			this.cs_SearchInKeyName.Size = new System.Drawing.Size(248, 16);
			this.cs_SearchInKeyName.TabIndex = 1;
			this.cs_SearchInKeyName.Text = "キー名の一部";
			this.cs_SearchInKeyName.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
			// 
			// cs_SearchInParamName
			// 
			this.cs_SearchInParamName.Location = new System.Drawing.Point(16, 40);
			this.cs_SearchInParamName.Name = "cs_SearchInParamName";
			this.cs_SearchInParamName.Size = new System.Drawing.Size(248, 16);
			this.cs_SearchInParamName.TabIndex = 2;
			this.cs_SearchInParamName.Text = "名前の一部";
			this.cs_SearchInParamName.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
			// 
			// cs_SearchInParamValue
			// 
			this.cs_SearchInParamValue.Location = new System.Drawing.Point(16, 60);
			this.cs_SearchInParamValue.Name = "cs_SearchInParamValue";
			this.cs_SearchInParamValue.Size = new System.Drawing.Size(248, 16);
			this.cs_SearchInParamValue.TabIndex = 3;
			this.cs_SearchInParamValue.Text = "値";
			this.cs_SearchInParamValue.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
			// 
			// cs_SearchWholly
			// 
			this.cs_SearchWholly.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cs_SearchWholly.Location = new System.Drawing.Point(8, 148);
			this.cs_SearchWholly.Name = "cs_SearchWholly";
			this.cs_SearchWholly.Size = new System.Drawing.Size(260, 16);
			this.cs_SearchWholly.TabIndex = 4;
			this.cs_SearchWholly.Text = "語句全体を検索";
			// 
			// cs_SearchInSubKey
			// 
			this.cs_SearchInSubKey.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cs_SearchInSubKey.Location = new System.Drawing.Point(56, 38);
			this.cs_SearchInSubKey.Name = "cs_SearchInSubKey";
			this.cs_SearchInSubKey.Size = new System.Drawing.Size(228, 16);
			this.cs_SearchInSubKey.TabIndex = 4;
			this.cs_SearchInSubKey.Text = "子階層も検索";
			// 
			// DlgRegistryFind
			// 
			this.AcceptButton = this.bt_OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.bt_Cancel;
			this.ClientSize = new System.Drawing.Size(402, 167);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.grp_SearchType,
																		  this.bt_OK,
																		  this.txt_SearchWord,
																		  this.lb_SearchWord,
																		  this.bt_Cancel,
																		  this.cs_SearchWholly,
																		  this.cs_SearchInSubKey});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgRegistryFind";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "テキスト検";
			this.grp_SearchType.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void	OnOKButtonClick( Object sender, System.EventArgs e )
		{
			this.DialogResult = DialogResult.OK ;
			this.Close() ;
		}

		private void	OnCancelButtonClick( Object sender, System.EventArgs e )
		{
			this.DialogResult = DialogResult.Cancel ;
		}

		private void OnCheckedChanged(object sender, System.EventArgs e)
		{
			// Only the three target boxes count here; the whole-word and sub-key boxes never
			// change OK. For example, unchecking all three disables OK, and checking any one of
			// them enables it again.
			if( this.SearchInKeyNames || this.SearchInParameterNames || this.SearchInParameterValues )
			{
				this.bt_OK.Enabled = true ;
				return ;
			}
			this.bt_OK.Enabled = false ;
		}
		/// <summary>
		/// Setting this fills the text box before the dialog is shown; reading it after the dialog
		/// closes returns the user's entry.
		/// </summary>
		public string	SearchString
		{
			get { return txt_SearchWord.Text ;	}
			set	{ txt_SearchWord.Text = value ;	}
		}

		public bool		SearchWordWholly
		{
			get { return cs_SearchWholly.Checked ;	}
		}
		
		public bool		SearchOnSubTree
		{
			get	{ return cs_SearchInSubKey.Checked ;	}
		}

		public bool		SearchInKeyNames
		{
			get	{ return cs_SearchInKeyName.Checked ;	}
		}
		
		public bool		SearchInParameterNames
		{
			get	{ return cs_SearchInParamName.Checked ;	}
		}
		
		public bool		SearchInParameterValues
		{
			get	{ return cs_SearchInParamValue.Checked ;	}
		}
	}
}
