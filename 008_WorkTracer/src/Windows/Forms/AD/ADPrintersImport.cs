/*
 * Dialog for browsing network printers and building a semicolon-separated list of them, which the
 * caller gets back as Printer objects. On construction a domain list is loaded on a thread-pool
 * thread and posted back to the UI thread with BeginInvoke. Picking a domain fills the tree in one
 * of two ways: the domain "." uses the local spooler's remote printer enumeration, and any other
 * domain walks its LDAP directory, asking for credentials again after a logon failure.
 * Double-click, the context menu or a text file adds entries to the editable text box. OK copies
 * that text, and GetSelectedPrinters parses it against the printers recorded during the LDAP walk.
 * Tree image indexes 0, 1 and 2 mark domain, container and printer nodes, and the menu and
 * selection logic depend on them.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Management;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using RenneVan;
using WorkTracer.Network;

namespace WorkTracer.Windows.Forms.AD
{
	/// <summary>
	/// GetSelectedPrinters returns null until btnOk_Click has copied the text box into
	/// selectedPrinters.
	/// </summary>
	public class ADPrintersImport : System.Windows.Forms.Form
	{
		private ImageList imageList;
		/// <summary>
		/// Written by LoadDomainList on a thread-pool thread and read by OnDomainListRecive on the
		/// UI thread after the BeginInvoke post.
		/// </summary>
		private string[] aDomains;
		/// <summary>
		/// Snapshot of the text box taken by OK and set to null by Cancel; it is the only input
		/// GetSelectedPrinters reads.
		/// </summary>
		private string selectedPrinters;

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private WorkTracer.Windows.Forms.Button btnImport;
		private WorkTracer.Windows.Forms.Button btnCancel;
		private WorkTracer.Windows.Forms.Button btnOk;
		private WorkTracer.Windows.Forms.ComboBox cmbDomain;
		private WorkTracer.Windows.Forms.TreeView tvPrinters;
		private System.Windows.Forms.TextBox edtSelectedPrinters;
		private System.Windows.Forms.OpenFileDialog OpenDialog;
		private WorkTracer.Windows.Forms.ContextMenu popupMenu;
		private WorkTracer.Windows.Forms.MenuItem mitExpand;
		private WorkTracer.Windows.Forms.MenuItem mitSelect;
		private WorkTracer.Windows.Forms.MenuItem mitSelectAll;
		private WorkTracer.Windows.Forms.Button btnRemove;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Both delegates are created lazily on first use and reused afterwards.
		/// </summary>
		private dOnDomainListRecive onDomainListRecive;
		private dLoadDomainList loadDomainList;

		public ADPrintersImport()
		{
			InitializeComponent();
			// Must run after InitializeComponent because it sets images, items and texts on the
			// controls created there.
			FormInitialization();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// The placeholder tree nodes and empty texts set here are all replaced or cleared by
		/// FormInitialization.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof(global::WorkTracer.Windows.Forms.AD.ADPrintersImport) );
			this.cmbDomain = new WorkTracer.Windows.Forms.ComboBox();
			this.tvPrinters = new WorkTracer.Windows.Forms.TreeView();
			this.popupMenu = new WorkTracer.Windows.Forms.ContextMenu();
			this.mitSelect = new WorkTracer.Windows.Forms.MenuItem();
			this.mitExpand = new WorkTracer.Windows.Forms.MenuItem();
			this.mitSelectAll = new WorkTracer.Windows.Forms.MenuItem();
			this.edtSelectedPrinters = new System.Windows.Forms.TextBox();
			this.btnImport = new WorkTracer.Windows.Forms.Button();
			this.btnCancel = new WorkTracer.Windows.Forms.Button();
			this.btnOk = new WorkTracer.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.OpenDialog = new System.Windows.Forms.OpenFileDialog();
			this.btnRemove = new WorkTracer.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// cmbDomain
			// 
			this.cmbDomain.Anchor = ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right );
			this.cmbDomain.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbDomain.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDomain.FirstColor = System.Drawing.Color.FromArgb( ( (System.Byte)( ( (System.Byte)( 144 ) ) ) ), ( (System.Byte)( ( (System.Byte)( 160 ) ) ) ), ( (System.Byte)( ( (System.Byte)( 192 ) ) ) ) );
			this.cmbDomain.Image = null;
			this.cmbDomain.Location = new System.Drawing.Point( 16, 24 );
			this.cmbDomain.Name = "cmbDomain";
			this.cmbDomain.SecondColor = System.Drawing.Color.DarkGray;
			this.cmbDomain.Size = new System.Drawing.Size( 378, 21 );
			this.cmbDomain.TabIndex = 0;
			this.cmbDomain.Theme = WorkTracer.Windows.Forms.ControlThemes.XP;
			this.cmbDomain.SelectionChangeCommitted += new System.EventHandler( this.cmbDomains_SelectionChangeCommitted );
			// 
			// tvPrinters
			// 
			this.tvPrinters.Anchor = ( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right ) );
			this.tvPrinters.BackGroundClear = WorkTracer.Windows.Forms.TreeView.BackGroundClearMode.BackColor;
			this.tvPrinters.ContextMenu = this.popupMenu;
			this.tvPrinters.EnableNodeMoving = false;
			this.tvPrinters.FirstColor = System.Drawing.Color.FromArgb( ( (System.Byte)( ( (System.Byte)( 144 ) ) ) ), ( (System.Byte)( ( (System.Byte)( 160 ) ) ) ), ( (System.Byte)( ( (System.Byte)( 192 ) ) ) ) );
			this.tvPrinters.ImageIndex = -1;
			this.tvPrinters.ItemHeight = 18;
			this.tvPrinters.Location = new System.Drawing.Point( 16, 52 );
			this.tvPrinters.Name = "tvPrinters";
			this.tvPrinters.Nodes.AddRange( new System.Windows.Forms.TreeNode[] {
                    new System.Windows.Forms.TreeNode( "", 0, 0, new System.Windows.Forms.TreeNode[] {
                        new System.Windows.Forms.TreeNode( "", 1, 1, new System.Windows.Forms.TreeNode[] {
                            new System.Windows.Forms.TreeNode( "", 2, 2 )} )} )} );
			this.tvPrinters.Quality = WorkTracer.Windows.Forms.ControlQuality.Standart;
			this.tvPrinters.SecondColor = System.Drawing.Color.DarkGray;
			this.tvPrinters.SelectedImageIndex = -1;
			this.tvPrinters.Size = new System.Drawing.Size( 378, 204 );
			this.tvPrinters.TabIndex = 2;
			this.tvPrinters.Theme = WorkTracer.Windows.Forms.ControlThemes.XP;
			this.tvPrinters.AfterSelect += new System.Windows.Forms.TreeViewEventHandler( this.tvPrinters_AfterSelect );
			this.tvPrinters.Click += new System.EventHandler( this.tvPrinters_Click );
			this.tvPrinters.DoubleClick += new System.EventHandler( this.tvPrinters_DoubleClick );
			this.tvPrinters.MouseUp += new System.Windows.Forms.MouseEventHandler( this.tvPrinters_MouseUp );
			// 
			// popupMenu
			// 
			this.popupMenu.FirstColor = System.Drawing.Color.FromArgb( ( (System.Byte)( ( (System.Byte)( 144 ) ) ) ), ( (System.Byte)( ( (System.Byte)( 160 ) ) ) ), ( (System.Byte)( ( (System.Byte)( 192 ) ) ) ) );
			this.popupMenu.MenuItems.AddRange( new System.Windows.Forms.MenuItem[] {
                    this.mitSelect,
                    this.mitExpand,
                    this.mitSelectAll} );
			this.popupMenu.SecondColor = System.Drawing.Color.DarkGray;
			this.popupMenu.Theme = WorkTracer.Windows.Forms.ControlThemes.XP;
			this.popupMenu.Popup += new System.EventHandler( this.popupMenu_Popup );
			// 
			// mitSelect
			// 
			this.mitSelect.ID = 0;
			this.mitSelect.Image = null;
			this.mitSelect.Index = 0;
			this.mitSelect.OwnerDraw = true;
			this.mitSelect.Text = "";
			this.mitSelect.Value = null;
			this.mitSelect.Click += new System.EventHandler( this.mitSelect_Click );
			// 
			// mitExpand
			// 
			this.mitExpand.ID = 0;
			this.mitExpand.Image = null;
			this.mitExpand.Index = 1;
			this.mitExpand.OwnerDraw = true;
			this.mitExpand.Text = "";
			this.mitExpand.Value = null;
			this.mitExpand.Click += new System.EventHandler( this.mitExpand_Click );
			// 
			// mitSelectAll
			// 
			this.mitSelectAll.ID = 0;
			this.mitSelectAll.Image = null;
			this.mitSelectAll.Index = 2;
			this.mitSelectAll.OwnerDraw = true;
			this.mitSelectAll.Text = "";
			this.mitSelectAll.Value = null;
			this.mitSelectAll.Click += new System.EventHandler( this.mitSelectAll_Click );
			// 
			// edtSelectedPrinters
			// 
			this.edtSelectedPrinters.Anchor = ( (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right );
			this.edtSelectedPrinters.Location = new System.Drawing.Point( 16, 284 );
			this.edtSelectedPrinters.Multiline = true;
			this.edtSelectedPrinters.Name = "edtSelectedPrinters";
			this.edtSelectedPrinters.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.edtSelectedPrinters.Size = new System.Drawing.Size( 378, 68 );
			this.edtSelectedPrinters.TabIndex = 3;
			this.edtSelectedPrinters.Text = "";
			this.edtSelectedPrinters.TextChanged += new System.EventHandler( this.edtSelectedPrinters_TextChanged );
			// 
			// btnImport
			// 
			this.btnImport.Anchor = (System.Windows.Forms.AnchorStyles)( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left );
			this.btnImport.FirstColor = System.Drawing.Color.FromArgb( ( (System.Byte)( ( (System.Byte)( 144 ) ) ) ), ( (System.Byte)( ( (System.Byte)( 160 ) ) ) ), ( (System.Byte)( ( (System.Byte)( 192 ) ) ) ) );
			this.btnImport.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnImport.Location = new System.Drawing.Point( 8, 366 );
			this.btnImport.Name = "btnImport";
			this.btnImport.SecondColor = System.Drawing.Color.DarkGray;
			this.btnImport.Size = new System.Drawing.Size( 75, 20 );
			this.btnImport.TabIndex = 4;
			this.btnImport.Text = "";
			this.btnImport.Click += new System.EventHandler( this.btnImport_Click );
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ( (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right) );
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FirstColor = System.Drawing.Color.FromArgb( ( (System.Byte)( ( (System.Byte)( 144 ) ) ) ), ( (System.Byte)( ( (System.Byte)( 160 ) ) ) ), ( (System.Byte)( ( (System.Byte)( 192 ) ) ) ) );
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnCancel.Location = new System.Drawing.Point( 328, 366 );
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.SecondColor = System.Drawing.Color.DarkGray;
			this.btnCancel.Size = new System.Drawing.Size( 75, 20 );
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "";
			this.btnCancel.Click += new System.EventHandler( this.btnCancel_Click );
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ( (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right) );
			this.btnOk.Enabled = false;
			this.btnOk.FirstColor = System.Drawing.Color.FromArgb( ( (System.Byte)( ( (System.Byte)( 144 ) ) ) ), ( (System.Byte)( ( (System.Byte)( 160 ) ) ) ), ( (System.Byte)( ( (System.Byte)( 192 ) ) ) ) );
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnOk.Location = new System.Drawing.Point( 252, 366 );
			this.btnOk.Name = "btnOk";
			this.btnOk.SecondColor = System.Drawing.Color.DarkGray;
			this.btnOk.Size = new System.Drawing.Size( 75, 20 );
			this.btnOk.TabIndex = 4;
			this.btnOk.Text = "ᚬᛉ";
			this.btnOk.Click += new System.EventHandler( this.btnOk_Click );
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right );
			this.groupBox1.Location = new System.Drawing.Point( 8, 8 );
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size( 394, 256 );
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ( ( (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) )
				| System.Windows.Forms.AnchorStyles.Right );
			this.groupBox2.Location = new System.Drawing.Point( 8, 268 );
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size( 394, 92 );
			this.groupBox2.TabIndex = 6;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "";
			// 
			// OpenDialog
			// 
			this.OpenDialog.Filter = "";
			this.OpenDialog.ShowReadOnly = true;
			this.OpenDialog.Title = "";
			// 
			// btnRemove
			// 
			this.btnRemove.Anchor = (System.Windows.Forms.AnchorStyles)( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left );
			this.btnRemove.Enabled = false;
			this.btnRemove.FirstColor = System.Drawing.Color.FromArgb( ( (System.Byte)( ( (System.Byte)( 144 ) ) ) ), ( (System.Byte)( ( (System.Byte)( 160 ) ) ) ), ( (System.Byte)( ( (System.Byte)( 192 ) ) ) ) );
			this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnRemove.Location = new System.Drawing.Point( 88, 366 );
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.SecondColor = System.Drawing.Color.DarkGray;
			this.btnRemove.Size = new System.Drawing.Size( 76, 20 );
			this.btnRemove.TabIndex = 7;
			this.btnRemove.Text = "";
			this.btnRemove.Click += new System.EventHandler( this.btnRemove_Click );
			// 
			// DlgImportPrinters
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size( 5, 13 );
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size( 412, 397 );
			this.Controls.Add( this.btnRemove );
			this.Controls.Add( this.cmbDomain );
			this.Controls.Add( this.btnImport );
			this.Controls.Add( this.edtSelectedPrinters );
			this.Controls.Add( this.tvPrinters );
			this.Controls.Add( this.btnCancel );
			this.Controls.Add( this.btnOk );
			this.Controls.Add( this.groupBox1 );
			this.Controls.Add( this.groupBox2 );
			this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgImportPrinters";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "";
			this.Load += new System.EventHandler( this.DlgImportPrinters_Load );
			this.ResumeLayout( false );

		}
		#endregion

		/// <summary>
		/// Maps a printer's UNC name, or its directory name when no UNC name exists, to its
		/// Printer; filled only by EnumNetPrinterNamesLDAP. A repeated key replaces the earlier
		/// entry, and entries are kept when the tree is reloaded.
		/// </summary>
		private Hashtable hashNodeToPrinter = new Hashtable();
		/// <summary>
		/// Maps a printer TreeNode to the UNC name read from the directory, so SelectNode can add
		/// the full name instead of the node text.
		/// </summary>
		private Hashtable hashNodeToName = new Hashtable();

		protected override void Dispose(bool disposing)
		{
			if(disposing) 
			{
				if(components != null) 
				{
					components.Dispose();
				}
				// Lets go of the TreeNode and Printer references held in both tables.
				hashNodeToPrinter.Clear();
				hashNodeToName.Clear();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The API allocates the result buffer written through bufptr, and that buffer must be
		/// released with NetApiBufferFree, as EnumNetUnixPrinters does after each page.
		/// </summary>
		[DllImport("Netapi32.dll", CharSet = CharSet.Auto)]
		internal static extern unsafe int NetServerEnum([MarshalAs(UnmanagedType.LPWStr)]
                                                        string servername,
			UInt32 level,
			byte** bufptr,
			UInt32 prefmaxlen,
			UInt32* entriesread,
			UInt32* totalentries,
			UInt32 servertype,
			[MarshalAs(UnmanagedType.LPWStr)]
                        string domain,
			UInt32* resume_handle);

		[DllImport("Netapi32.dll", CharSet = CharSet.Auto)]
		internal static extern Int32 NetApiBufferFree(IntPtr Buffer);

		private const int			NET_API_STATUS_SUCCESS			= 0;
		/// <summary>
		/// Returned while more entries remain, so the caller must call again with the same resume
		/// handle.
		/// </summary>
		private const int			NET_API_STATUS_ERROR_MORE_DATA	= 234;
		private const uint			SV_TYPE_DOMAIN_ENUM				= 0x80000000;
		private const uint			SV_TYPE_DOMAIN_CTRL				= 0x00000008;
		private const uint			SV_TYPE_DOMAIN_MASTER			= 0x00080000;
		private const uint			SV_TYPE_DOMAIN_MEMBER			= 0x00000100;
		private const uint			SV_TYPE_WORKSTATION				= 0x00000001;

		/// <summary>
		/// Called first with a null buffer and zero size so that pcbNeeded reports the size
		/// required, then again with a buffer of that size.
		/// </summary>
		[DllImport("Winspool.drv", CharSet = CharSet.Auto)]
		internal static extern unsafe int EnumPrinters(
			UInt32		Flags,
			[MarshalAs(UnmanagedType.LPTStr)]
			string		Name,
			UInt32		Level,
			[Out]
			byte[]		pPrinterEnum,
			UInt32		cbBuf,
			[Out]
			UInt32*		pcbNeeded,
			[Out]
			UInt32*		pcReturned);

		/// <summary>
		/// PRINTER_ENUM_REMOTE is the only one of these flags this class passes;
		/// PRINTER_ENUM_FAVORITE has the same value as PRINTER_ENUM_CONNECTIONS.
		/// </summary>
		private const uint			PRINTER_ENUM_DEFAULT			= 0x00000001;
		private const uint			PRINTER_ENUM_LOCAL				= 0x00000002;
		private const uint			PRINTER_ENUM_CONNECTIONS		= 0x00000004;
		private const uint			PRINTER_ENUM_FAVORITE			= 0x00000004;
		private const uint			PRINTER_ENUM_NAME				= 0x00000008;
		private const uint			PRINTER_ENUM_REMOTE				= 0x00000010;
		private const uint			PRINTER_ENUM_SHARED				= 0x00000020;
		private const uint			PRINTER_ENUM_NETWORK			= 0x00000040;

		/// <summary>
		/// Declared as a sequential class so that Marshal.PtrToStructure can overwrite one existing
		/// instance for every entry read.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class SERVER_INFO_100
		{
			public uint				sv100_platform_id;
			[MarshalAs(UnmanagedType.LPTStr)]
			public string			sv100_name;
		}

		/// <summary>
		/// Field order follows the native level-1 printer record; EnumNetPrinterNames reuses one
		/// instance for every entry.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class PRINTER_INFO_1
		{
			public uint				Flags;
			[MarshalAs(UnmanagedType.LPTStr)]
			public string			pDescription;
			[MarshalAs(UnmanagedType.LPTStr)]
			public string			pName;
			[MarshalAs(UnmanagedType.LPTStr)]
			public string			pComment;
		}

		/// <summary>
		/// Name is the short or share name, uNCName the full network name, and Path the location
		/// text built from the directory's location attribute.
		/// </summary>
		public class Printer
		{
			public string				Name;
            public string				uNCName;
			public string				Path;

			/// <summary>
			/// Each non-null field becomes " value;", so Name "P1" and uNCName "\\srv\P1" give "
			/// P1; \\srv\P1;".
			/// </summary>
			public override string ToString()
			{
				string res = "";
				if( Name!=null ) res += " "+Name+";";
				if( uNCName!=null ) res += " "+uNCName+";";
				if( Path!=null ) res += " "+Path+";";
				return res;
			}
		}

		/// <summary>
		/// Normalises the text before splitting it: CR, LF and tab become spaces, ";;" is collapsed
		/// once, spaces around ';' are removed, double spaces collapse, and trailing ';' and spaces
		/// are trimmed. For example "\\srv\P1;\r\n  \\srv\P2 ;;" becomes "\\srv\P1;\\srv\P2", which
		/// gives two names.
		/// </summary>
		public Printer[] GetSelectedPrinters()
		{
			Printer[] printers = null;
			string strTemp = this.selectedPrinters;
			// Returns null, not an empty array, when nothing was confirmed or the dialog was
			// cancelled.
			if( strTemp==null || strTemp.Length==0 ) return null;
			strTemp = strTemp.Replace( "\r", " " );
			strTemp = strTemp.Replace( "\n", " " );
			strTemp = strTemp.Replace( "\t", " " );
			strTemp = strTemp.Replace( ";;", ";" );
			while( strTemp.IndexOf( "; ")>=0 ) strTemp = strTemp.Replace( "; ", ";" );
			while( strTemp.IndexOf( " ;")>=0 ) strTemp = strTemp.Replace( " ;", ";" );
			while( strTemp.IndexOf( "  ")>=0 ) strTemp = strTemp.Replace( "  ", " " );
			while( strTemp.Length>0 && ( strTemp.LastIndexOf( ";")==strTemp.Length-1 ||
				strTemp.LastIndexOf( " ")==strTemp.Length-1 ) ) strTemp = strTemp.Substring( 0, strTemp.Length-1 );
			char[] ch = { ';' };
			string[] names = strTemp.Split( ch );
			if( names==null || names.Length==0 ) return null;
			printers = new Printer[names.Length];
			for( int i=0; i<names.Length; i++ )
			{
				// Names recorded during the LDAP walk return the same Printer instance stored in
				// the table, with its share name and path filled in.
				if( hashNodeToPrinter.Contains( names[i] ) )
				{
					printers[i] = hashNodeToPrinter[names[i]] as Printer;
				}
				else
				{
					printers[i] = new Printer();
					printers[i].uNCName = names[i];
                    printers[i].Name = names[i];
					// Keeps only the text after the last backslash, so "\\srv\P1" gives Name "P1".
					// The test is > 0, so a name whose only backslash is its first character stays
					// unchanged.
					if( printers[i].Name.LastIndexOf( "\\" )>0 )
						printers[i].Name = printers[i].Name.Substring( printers[i].Name.LastIndexOf( "\\" )+1 );
				}
			}
			return printers;
		}

		private delegate void dOnDomainListRecive();

		private delegate void dLoadDomainList();

		/// <summary>
		/// Runs on the worker thread. It polls every 100 ms until the form's handle exists and then
		/// posts OnDomainListRecive to the UI thread. Any exception from the post is swallowed.
		/// </summary>
		private void InvokeDomainListRecive()
		{
			while( !this.Created ) System.Threading.Thread.Sleep( 100 );
			if( onDomainListRecive==null ) onDomainListRecive = new dOnDomainListRecive( OnDomainListRecive );
			try
			{
				if( this.Created && Win32.IsWindow( this.Handle ) )
					this.BeginInvoke( onDomainListRecive );
			}
			catch{}
		}

		/// <summary>
		/// Runs on the UI thread and replaces the "Domain" placeholder item. If aDomains is null
		/// the combo is enabled but left empty.
		/// </summary>
		private void OnDomainListRecive()
		{
			cmbDomain.Enabled = true;
			cmbDomain.Items.Clear();
			if( aDomains!=null )
			foreach( string o in aDomains ) cmbDomain.Items.Add( o );
		}

		private void StartLoadDomainList()
		{
			if( loadDomainList==null ) loadDomainList = new dLoadDomainList( LoadDomainList );
			// Delegate BeginInvoke runs LoadDomainList on a thread-pool thread; EndInvoke is never
			// called, so nothing waits for it.
			loadDomainList.BeginInvoke( null, null );
		}

		private void LoadDomainList()
		{
			string detected;
			// The detected value is discarded; only the domain array is used.
			WorkTracer.Network.BaseNetwork.GetDomainList( out aDomains, out detected );
			InvokeDomainListRecive();
		}

		private void FormInitialization()
		{
			imageList = new ImageList();
            imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.tvPrinters.ImageList = imageList;
            // The order of these three Add calls fixes image indexes 0 = server, 1 = folder and 2
            // = printer, which every node and menu test in this class relies on.
            tvPrinters.Images.Add( Tools.LoadIconFromResource( WorkTracer.DevClient.MDIConstants.IconServer ) );
			tvPrinters.Images.Add( Tools.LoadIconFromResource( WorkTracer.DevClient.MDIConstants.IconServerFolder ) );
			tvPrinters.Images.Add( Tools.LoadIconFromResource( WorkTracer.DevClient.MDIConstants.IconPrinter ) );
			tvPrinters.Nodes.Clear();
			// The tree and combo stay disabled until a domain is chosen and the domain list
			// arrives, respectively.
			tvPrinters.Enabled = false;
            edtSelectedPrinters.Text = "";

			cmbDomain.Items.Clear();
			cmbDomain.Items.Add( Tools.mlsDefaultToken( "Domain" ) );
			cmbDomain.SelectedIndex = 0;
			cmbDomain.Enabled = false;

			// Safe to start before the texts are set, because the worker waits for the form to be
			// created before posting back.
			StartLoadDomainList();
			mitSelect.Text = Tools.mlsDefaultToken("Select");
			mitSelectAll.Text = Tools.mlsDefaultToken("SelectAll");
			mitExpand.Text = Tools.mlsDefaultToken("Expand");
			btnImport.Text = Tools.mlsDefaultToken("Import");
			btnCancel.Text = Tools.mlsDefaultToken("Cancel");
			btnOk.Text = Tools.mlsDefaultToken("Ok");
			btnRemove.Text = Tools.mlsDefaultToken("Unselect");
			groupBox1.Text = Tools.mlsDefaultToken("Networks");
			groupBox2.Text = Tools.mlsDefaultToken("SelectedObjects");
			OpenDialog.Title = Tools.mlsDefaultToken("OpenTitle");
			OpenDialog.Filter = Tools.mlsDefaultToken("OpenFilter");
			Text = Tools.mlsDefaultToken("Title");
		}

		private void DlgImportPrinters_Load(object sender, System.EventArgs e)
		{}

		/// <summary>
		/// The whole handler is wrapped in an empty catch. For example, a SelectedIndex of -1 makes
		/// the indexer throw and ends the handler silently.
		/// </summary>
		private void cmbDomains_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			try
			{
				string sDomain = (string)cmbDomain.Items[cmbDomain.SelectedIndex];

				string sLogin = null;
				string sPassword = null;
				// The stored login and password are looked up for every domain, but only the LDAP
				// path uses them.
				Kernel.GetUserPassword( sDomain, out sLogin , out sPassword );
				if(sDomain.ToUpper()==".")
				{
					FillTree( sDomain, null, null );
				}
				else
				{
					try
					{
						// FillTreeLDAP either returns true or throws, so the code below runs only
						// when the catch has recognised a logon failure.
						if( FillTreeLDAP( sDomain, sLogin, sPassword ) ) return;
					}
					catch(System.Exception exc)
					{
						// A logon failure is recognised by a case-insensitive match on the English
						// text, its localised token or a fixed Cyrillic phrase; any other error is
						// shown and the handler stops.
						if( !(exc.Message.ToLower().IndexOf( "logon failure" )>=0 ||
							exc.Message.ToLower().IndexOf( Tools.mlsDefaultToken("logon failure").ToLower() )>=0 ||
							exc.Message.ToLower().IndexOf( "неверное имя пользователя" )>=0) )
						{
							MessagesStream.ShowMessageError( this, exc.Message, Tools.mlsDefaultToken("Error") );
							return;
						}
					}

					DlgUserPassword dlg = new DlgUserPassword();
					dlg.StartPosition = FormStartPosition.CenterParent;
					if( dlg.ShowDialog()!=DialogResult.OK )
					{
						// Cancelling the credential prompt clears the combo selection so the same
						// domain can be committed again.
						cmbDomain.SelectedIndex = -1;
						return;
					}
					try
					{
						// Because FillTreeLDAP returns true or throws, the prompted credentials
						// are stored whenever this retry succeeds.
						if( FillTreeLDAP( sDomain, dlg.UserName, dlg.Password ) ) 
						{
							sLogin = dlg.UserName;
							sPassword = dlg.Password;
							Kernel.SetUserPassword( sDomain, sLogin, sPassword );
						}
					}
					catch(System.Exception exc)
					{
						// A second failure, including another logon failure, is only reported and
						// does not prompt again.
						MessagesStream.ShowMessageError( this, exc.Message, Tools.mlsDefaultToken("Error") );
						return;
					}
				}
			}catch(Exception){}
		}

		/// <summary>
		/// Shows a "&lt;NoInfo&gt;" placeholder, disables the controls and sets the wait cursor. It
		/// forces repaints so the busy state is visible before the blocking spooler call, then
		/// rebuilds the tree as one domain node (image 0) with printer children (image 2). On error
		/// it clears the tree, shows a message and returns false; the finally block re-enables the
		/// controls in every case.
		/// </summary>
		bool FillTree( string sDomainName, string sDomainLogin, string sDomainPassword )
		{
			try
			{
				tvPrinters.Nodes.Clear();
				// The image list is detached while the placeholder is shown and restored before
				// the real nodes are added.
				ImageList t = tvPrinters.ImageList;
				tvPrinters.ImageList = null;
				tvPrinters.Nodes.Add( Tools.mlsDefaultToken( "<NoInfo>" ) );
				tvPrinters.Refresh();
				tvPrinters.Enabled = false;
				cmbDomain.Enabled = false;
				edtSelectedPrinters.Enabled = false;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				this.Refresh();
				tvPrinters.ImageList = t;
				try
				{
					string[] printers = EnumNetPrinterNames();
					tvPrinters.BeginUpdate();
					tvPrinters.Nodes.Clear();
					TreeNode node = tvPrinters.Nodes.Add( sDomainName );
					node.ImageIndex = 0;
					node.SelectedImageIndex = 0;
					if( printers!=null )
					{
						foreach( string prn in printers )
						{
							// Skips the null slots that EnumNetPrinterNames leaves for names
							// containing a double backslash.
							if( prn!=null && prn.Length>0 )
							{
								TreeNode n = node.Nodes.Add( prn );
								n.ImageIndex = 2;
								n.SelectedImageIndex = 2;
							}
						}
					}
					node.Expand();
					return true;
				}
				catch(System.Exception exc )
				{
					tvPrinters.Nodes.Clear();
					DlgMessage.Show( this, exc.Message, "Error" );
					return false;
				}
			}
			finally
			{
				tvPrinters.EndUpdate();
				tvPrinters.Enabled = true;
				cmbDomain.Enabled = true;
				edtSelectedPrinters.Enabled = true;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Arrow;
			}
		}

		/// <summary>
		/// Uses the two-call EnumPrinters pattern: a zero size from the first call means there are
		/// no printers and returns null, and the second call gets 128 spare bytes. Entry i is read
		/// at byte offset i*16 of the buffer. If an exception occurs it is reported and whatever
		/// array exists so far, possibly null, is returned.
		/// </summary>
		unsafe string[] EnumNetPrinterNames()
		{
			string[]			printers = null;
			try
			{
				PRINTER_INFO_1	pr1		= new PRINTER_INFO_1();
				byte[]				data;
				UInt32				cBytesNeeded = 0;
				UInt32				cReturned = 0;
				EnumPrinters( PRINTER_ENUM_REMOTE, null, 1, null, 0, &cBytesNeeded, &cReturned );
				if( cBytesNeeded==0 ) return null;
				UInt32 cMemNeeded = cBytesNeeded + 128;
				data = new Byte[cMemNeeded];
				// A zero return from EnumPrinters means failure, and then null is returned.
				if( EnumPrinters( PRINTER_ENUM_REMOTE, null, 1, data, cMemNeeded, &cBytesNeeded, &cReturned )==0 )
					return null;
				printers = new string[cReturned];
				unsafe{
					fixed( byte* ptr = data )
					{
						for( long i=0; i<cReturned; i++ )
						{
							Marshal.PtrToStructure( new IntPtr(ptr + i*16), pr1 );
							// Names containing two consecutive backslashes leave their slot null.
							if( pr1.pName.IndexOf( "\\\\" )<0 )
								printers[i] = pr1.pName;
						}
					}
				}
			}
			catch( System.Exception exc )
			{
				MessagesStream.Exception(exc);
			}
			return printers;
		}

		bool FillTreeLDAP( string sDomainName, string sDomainLogin, string sDomainPassword )
		{
			try
			{
				tvPrinters.Nodes.Clear();
				ImageList t = tvPrinters.ImageList;
				tvPrinters.ImageList = null;
				tvPrinters.Nodes.Add( Tools.mlsDefaultToken( "<NoInfo>" ) );
				tvPrinters.Refresh();
				tvPrinters.Enabled = false;
				cmbDomain.Enabled = false;
				edtSelectedPrinters.Enabled = false;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				this.Refresh();
				tvPrinters.ImageList = t;
				try
				{
					System.DirectoryServices.DirectoryEntry root = null;
					root = new System.DirectoryServices.DirectoryEntry( "LDAP://" + sDomainName, sDomainLogin, sDomainPassword );
					// Reading Name makes DirectoryEntry bind, so bad credentials throw here before
					// the tree is cleared for rebuilding.
					string name = root.Name;
					tvPrinters.BeginUpdate();
					tvPrinters.Nodes.Clear();
					string domainOriginalName = null;
					// Only the first DNSRootName value is taken; "DC=corp,DC=example" becomes
					// "corp.example".
					foreach( Object o in root.Properties["DNSRootName"] )
					{
						domainOriginalName += o;
						break;
					}
					if( domainOriginalName!=null && domainOriginalName.Length>0 )
					{
						name = domainOriginalName;
						name = name.Replace( "DC=", "" );
						name = name.Replace( ",", "." );
					}
					TreeNode node = tvPrinters.Nodes.Add( mlsRemovePath( name ) );
					node.ImageIndex = 0;
					node.SelectedImageIndex = 0;
					// Starts at level 0, so the root's children attach directly under the domain
					// node and the root gets no node of its own.
					EnumNetPrinterNamesLDAP( 0, root, node );
					node.Expand();
					root.Dispose();
					return true;
				}
				catch(System.Exception exc )
				{
					tvPrinters.Nodes.Clear();
					throw exc;
				}
			}
			finally
			{
				tvPrinters.EndUpdate();
				tvPrinters.Enabled = true;
				cmbDomain.Enabled = true;
				edtSelectedPrinters.Enabled = true;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Arrow;
			}
		}

		/// <summary>
		/// Walks the directory depth-first and returns the number of printQueue objects in the
		/// subtree. A printQueue (class name compared case-insensitively) becomes an image-2 leaf
		/// and gets a Printer. Any other object below the root becomes an image-1 node and is
		/// searched. A container with a count of 0, such as an OU holding only users, is removed
		/// again.
		/// </summary>
		private int EnumNetPrinterNamesLDAP( int level, System.DirectoryServices.DirectoryEntry root, TreeNode treeNode )
		{
			if( root.SchemaClassName.ToLower()=="printqueue" )
			{
				TreeNode n = treeNode.Nodes.Add( mlsRemovePath( root.Name ) );
				if( n==null ) return 0;
				n.ImageIndex = 2;
				n.SelectedImageIndex = 2;
				string pName = root.Name;
				// Uses the first uNCName value as the key; if that value is empty the loop stops
				// and the directory name stays the key.
				if( root.Properties["uNCName"]!=null )
				foreach( Object o in root.Properties["uNCName"] )
				{
					if( hashNodeToName.Contains( n ) ) hashNodeToName.Remove( n );
					if( o.ToString().Length<=0 ) break;
					pName = o.ToString();
					hashNodeToName.Add( n, pName );
					break;
				}
				// Removes any earlier entry so that the Add below does not throw on a duplicate
				// key.
				if( hashNodeToPrinter.Contains( pName ) ) hashNodeToPrinter.Remove( pName );
				Printer printer = new Printer();
				printer.uNCName = pName;
				if( root.Properties["printShareName"]!=null )
				foreach( Object o in root.Properties["printShareName"] )
				{
					if( o.ToString().Length<=0 ) break;
					printer.Name = o.ToString();
					break;
				}
				if( printer.Name==null ) printer.Name = root.Name;
				// Splits the first location value on commas. Segments whose first three
				// characters, upper-cased, match one of two fixed prefixes add the rest of the
				// segment; the second prefix counts only after the first segment. Each later match
				// is put in front with ';', so matches A then B give "B;A".
				if( root.Properties["location"]!=null )
				foreach( Object o in root.Properties["location"] )
				{
					if( o.ToString().Length<=0 ) break;
					string path = null;
					string locs = o.ToString();
					string[] lc = locs.Split(',');
					int i=0;
					foreach( string s in lc )
					{
						if( s!=null && s.Length>=3 )
						if( s.Substring(0,3).ToUpper()=="ОУ=" || (s.Substring(0,3).ToUpper()=="ИД=" && i>0) )
						{
							if( path!=null )
								path = s.Substring(3) + ";" + path;
							else
								path = s.Substring(3);
						}
						i++;
					}
					printer.Path = path;
					break;
				}
				hashNodeToPrinter.Add( pName, printer );
				return 1;
			}
			else
			{
				TreeNode tn = treeNode;
				// Level 0 is the bound root itself, already shown by the node passed in.
				if( level>0 )
				{
					tn = treeNode.Nodes.Add( mlsRemovePath( root.Name ) );
					tn.ImageIndex = 1;
					tn.SelectedImageIndex = 1;
				}
				int cnt = 0;
				foreach( System.DirectoryServices.DirectoryEntry child in root.Children )
				{
					cnt += EnumNetPrinterNamesLDAP( level+1, child, tn );
				}
				if( level>0 && cnt==0 )
				{
					tn.Nodes.Clear();
					treeNode.Nodes.Remove( tn );
				}
				return cnt;
			}
		}

		/// <summary>
		/// Returns the name unchanged unless "CN=" is found after the first character; in that case
		/// it returns the text starting one character after where the match begins.
		/// </summary>
		private string mlsRemovePath( string nodeName )
		{
			if( nodeName.IndexOf( "CN=" )>0 )
				nodeName = nodeName.Substring( nodeName.IndexOf( "CN=" )+1 );
			return nodeName;
		}

		/// <summary>
		/// Pages through NetServerEnum at level 100 with the domain-enumeration type mask and
		/// collects each entry's name. It frees every buffer and repeats while the result is
		/// ERROR_MORE_DATA. It returns null when no name was collected or when an exception is
		/// reported.
		/// </summary>
		string[] EnumNetUnixPrinters()
		{
            string[] printers = null;
            try
            {
                SERVER_INFO_100 si = new SERVER_INFO_100();
                int result = 0;
                uint entriesread;
                uint totalentries;
                uint resume_handle = 0;
                uint dwBufsize = SV_TYPE_DOMAIN_ENUM;
                uint servertype = dwBufsize;
                unsafe
                {
                    byte* buffer;
                    System.Collections.ArrayList prns = new System.Collections.ArrayList();
                    do
                    {
                        result = NetServerEnum(null, 100, &buffer, 2048, &entriesread, &totalentries, servertype, null, &resume_handle);
                        if (result == 0 || result == NET_API_STATUS_ERROR_MORE_DATA)
                        {
                            for (long i = 0; i < entriesread; i++)
                            {
                                // Entry i is read at an offset of i pointer-sized (long) steps
                                // into the buffer.
                                Marshal.PtrToStructure(new System.IntPtr((long*)buffer + i), si);
                                prns.Add(si.sv100_name.ToString());
                            }
                            NetApiBufferFree(new System.IntPtr(buffer));
                            buffer = null;
                        }
                    } while (result == NET_API_STATUS_ERROR_MORE_DATA);
                    if (prns.Count > 0)
                    {
                        printers = new string[prns.Count];
                        for (int i = 0; i < prns.Count; i++)
                            printers[i] = prns[i].ToString();
                    }
                }
            }
            catch (System.Exception exc)
            {
                MessagesStream.Exception(exc);
            }
            return printers;
        }

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult closes the modal dialog after the text has been copied.
			selectedPrinters = edtSelectedPrinters.Text;
			DialogResult = DialogResult.OK;
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			edtSelectedPrinters.Text = "";
			// Clearing both makes GetSelectedPrinters return null after a cancel.
			selectedPrinters = null;
			DialogResult = DialogResult.Cancel;
		}

		private void btnImport_Click(object sender, System.EventArgs e)
		{
			if( OpenDialog.ShowDialog()!=System.Windows.Forms.DialogResult.OK ) return;
			if( OpenDialog.FileName!=null )
			{
				string file = OpenDialog.FileName;
				try
				{
					StreamReader file_stream = new StreamReader( file );
					// The file's text is appended as it is, with no separator, and read errors are
					// ignored. The text becomes an entry only after GetSelectedPrinters splits it
					// on ';'.
					this.edtSelectedPrinters.Text += file_stream.ReadToEnd();
					file_stream.Close();
				}
				catch{}
			}
		}

		private void popupMenu_Popup(object sender, System.EventArgs e)
		{
			// Selects the node under the mouse so that the menu commands act on it. If no node is
			// there, the selection becomes null and the item visibility from the last popup stays.
			tvPrinters.SelectedNode = tvPrinters.GetNodeAt( tvPrinters.PointToClient(Control.MousePosition) );
			if( tvPrinters.SelectedNode!=null )
			{
				if( tvPrinters.SelectedNode.ImageIndex==2 )
				{
					mitSelect.Visible = true;
					mitExpand.Visible = false;
					mitSelectAll.Visible = false;
				}
				else
				{
					mitSelect.Visible = false;
					mitExpand.Visible = true;
					mitSelectAll.Visible = true;
				}
			}
		}

		private void mitSelect_Click(object sender, System.EventArgs e)
		{
			SelectNode( tvPrinters.SelectedNode );
		}

		private void mitExpand_Click(object sender, System.EventArgs e)
		{
			// Non-recursive: adds only the direct printer children of the selected node.
			SelectAllNodes( tvPrinters.SelectedNode, false );
		}

		private void mitSelectAll_Click(object sender, System.EventArgs e)
		{
			SelectAllNodes( tvPrinters.SelectedNode, true );
		}

		/// <summary>
		/// Acts only on printer nodes (image 2). When the root is a domain node (image 0) it uses
		/// the UNC name from hashNodeToName, or else the lower-cased node text, two backslashes and
		/// the root text. The entry gets a trailing ';' and is added only if the text box doesn't
		/// already contain it, compared case-insensitively.
		/// </summary>
		private void SelectNode( TreeNode node )
		{
			if( node==null ) return;
			if( node.ImageIndex==2 )
			{
				string printer;
                if (tvPrinters.Nodes[0].ImageIndex == 0)
                {
                    if (hashNodeToName[node] != null) printer = hashNodeToName[node].ToString();
                    else
                        printer = node.Text.ToLower() + @"\\" + tvPrinters.Nodes[0].Text;
                    printer += ";";
                }
                else
                {
                    printer = node.Text + ";";
                }
				if( edtSelectedPrinters.Text.ToLower().IndexOf( printer.ToLower() )<0 )
					edtSelectedPrinters.Text += printer;
			}
		}

		/// <summary>
		/// Adds every printer child of the node; other children are searched only when recursive is
		/// true.
		/// </summary>
		private void SelectAllNodes( TreeNode node, bool recursive )
		{
			if( node==null ) return;
			for( int i=0; i<node.Nodes.Count; i++ )
			{
				if( node.Nodes[i].ImageIndex==2 )
				{
					SelectNode( node.Nodes[i] );
				}
				else
				{
					if( recursive ) SelectAllNodes( node.Nodes[i], recursive );
				}
			}
		}

		private void btnRemove_Click(object sender, System.EventArgs e)
		{
			// Adds every printer under the selected node recursively, the same action as the
			// SelectAll menu item.
			SelectAllNodes( tvPrinters.SelectedNode, true );
		}

		private void edtSelectedPrinters_TextChanged(object sender, System.EventArgs e)
		{
			// OK stays disabled while the text box is empty, so confirming always gives
			// GetSelectedPrinters some text.
			btnOk.Enabled =
				(edtSelectedPrinters.Text!=null && edtSelectedPrinters.Text.Length>0);
		}

		private void tvPrinters_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// btnRemove is enabled only while a tree node is selected; the click and mouse-up
			// handlers below repeat this check.
			if( tvPrinters.SelectedNode!=null ) btnRemove.Enabled = true;
			else btnRemove.Enabled = false; 
		}

		private void tvPrinters_Click(object sender, System.EventArgs e)
		{
			if( tvPrinters.SelectedNode!=null ) btnRemove.Enabled = true;
			else btnRemove.Enabled = false; 
		}

		private void tvPrinters_DoubleClick(object sender, System.EventArgs e)
		{
			SelectNode( tvPrinters.SelectedNode );
		}

		private void tvPrinters_MouseUp(object sender, MouseEventArgs e)
		{
			if( tvPrinters.SelectedNode!=null ) btnRemove.Enabled = true;
			else btnRemove.Enabled = false; 
		}
	}
}
