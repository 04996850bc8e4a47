/*
 * Edits the registry of a remote workstation through the WMIRegistry helpers, showing keys in
 * tvwKeys and the values of the selected key in lstParams. Expanding a key reads its subkeys into
 * a detached copy of the node and swaps that content into the tree, while selecting a key starts a
 * background read of its values into the list. A search runs on a delegate thread and reports
 * through FindProgress, which marshals to the window thread via ShowProgress, and a hit selects
 * the found key by posting to the window thread. Long operations share the stop flags
 * bStopReading, bStopReadingValues and bStopAddingChildNodes, and compare their workstation by
 * reference with WorkstationInfo to drop results for a workstation no longer shown. List edits
 * become SetValue, RenameValue and DeleteValue calls, and tree edits become CreateKey and
 * DeleteKey calls.
 */
namespace WorkTracerPlugins.Workstation
{
	using System;
	using System.Text;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Runtime.Remoting.Messaging;

	using WorkTracer;
	using WorkTracer.Data;
	using WorkTracer.Windows;
	using WorkTracer.Windows.Forms;
	using WorkTracer.Windows.WMI;
	using WorkTracer.Plugin;
	using WorkTracerPlugins.Workstation.Dialogs;

	/// <summary>
	/// Редактор реестра рабочей станции
	/// </summary>
	public class WorkstationRegistryPage : WorkTracer.Plugin.WorkstationControlPlugin
	{
		#region Элементы управления
		/// <summary>
		/// Three columns: 0 name, 1 type, 2 value. In each row the cells' Value holds the real data
		/// (the registry name in column 0, "" for the default value; the numeric type code in
		/// column 1; the raw value in column 2), while Text holds what is displayed, so handlers
		/// read Value whenever they talk to the registry.
		/// </summary>
		private WorkTracer.Windows.Forms.ListView			lstParams;
		/// <summary>
		/// Shown and hidden by DoProgressValueRefresh during a search.
		/// </summary>
		private System.Windows.Forms.ProgressBar			pbStatus;
		private WorkTracer.Windows.Forms.ContextMenu		cmListView;
		private WorkTracer.Windows.Forms.MenuItem			miListSeparator2;
		private WorkTracer.Windows.Forms.MenuItem			miListCopy;
		private System.Windows.Forms.Panel					pnlBackgroup;
		private WorkTracer.Windows.Forms.Splitter			splitter1;
		/// <summary>
		/// The five root nodes are the hives; a node's FullPath, such as
		/// HKEY_LOCAL_MACHINE\SOFTWARE, is the key path handed to every WMIRegistry call.
		/// </summary>
		private WorkTracer.Windows.Forms.TreeView			tvwKeys;
		private System.Windows.Forms.Panel					pnlKey;
		private System.Windows.Forms.ImageList				ilsTreeImages;
		private WorkTracer.Windows.Forms.ContextMenu		cmTreeView;
		private WorkTracer.Windows.Forms.MenuItem			miTreeGroupCreate;
		private WorkTracer.Windows.Forms.MenuItem			miTreeKeyCreate;
		private WorkTracer.Windows.Forms.MenuItem			miTreeCreateSeparator;
		private WorkTracer.Windows.Forms.MenuItem			miTreeCreateString;
		private WorkTracer.Windows.Forms.MenuItem			miTreeCreateMultiString;
		private WorkTracer.Windows.Forms.MenuItem			miTreeCreateExpandString;
		private WorkTracer.Windows.Forms.MenuItem			miTreeCreateDWORD;
		private WorkTracer.Windows.Forms.MenuItem			miTreeCreateBinary;
		private WorkTracer.Windows.Forms.MenuItem			miTreeSeparator1;
		private WorkTracer.Windows.Forms.MenuItem			miWMIExpand;
		private WorkTracer.Windows.Forms.MenuItem			miTreeRegistryFind;
		private WorkTracer.Windows.Forms.MenuItem			miTreeKeyDelete;
		private WorkTracer.Windows.Forms.MenuItem			miTreeSeparator4;
		private WorkTracer.Windows.Forms.MenuItem			miTreeSeparator2;
		private WorkTracer.Windows.Forms.MenuItem			miTreeSeparator3;
		private WorkTracer.Windows.Forms.MenuItem			miTreeRegistryFindNext;
		private WorkTracer.Windows.Forms.MenuItem			miTreeCopyPath;
		private WorkTracer.Windows.Forms.MenuItem			miListParamDelete;
		private WorkTracer.Windows.Forms.MenuItem			miListGroupCreate;
		private WorkTracer.Windows.Forms.MenuItem			miListKeyCreate;
		private WorkTracer.Windows.Forms.MenuItem			miListCreateSeparator;
		private WorkTracer.Windows.Forms.MenuItem			miListCreateString;
		private WorkTracer.Windows.Forms.MenuItem			miListCreateMultiString;
		private WorkTracer.Windows.Forms.MenuItem			miListCreateExpandString;
		private WorkTracer.Windows.Forms.MenuItem			miListCreateDWORD;
		private WorkTracer.Windows.Forms.MenuItem			miListCreateBinary;
		private WorkTracer.Windows.Forms.MenuItem			miListSeparator1;
		private WorkTracer.Windows.Forms.MenuItem			miListParamRename;
		/// <summary>
		/// Visible while a search shows progress; clicking it sets bStopReading, which the next
		/// FindProgress callback turns into a request to end the search.
		/// </summary>
		private WorkTracer.Windows.Forms.Button				cmdStopFinding;
		private WorkTracer.Windows.Forms.MenuItem			miListParamEdit;
		#endregion

		#region Атрибуты
		private System.ComponentModel.IContainer			components;

		// Типы значений реестра
		private const int									RegTypeString = 1;
		/// <summary>
		/// These type codes are stored in column 1's Value for each row, compared with the types
		/// returned by GetRegistryValues, and passed as the value type to WMIRegistry.SetValue.
		/// </summary>
		private const int									RegTypeExpandString = 2;
		private const int									RegTypeBinary = 3;
		private const int									RegTypeDWORD = 4;
		private const int									RegTypeMultiString = 7;

		/// <summary>
		/// Indices returned by Images.Add in CustomInitialize; they are only valid after that call.
		/// </summary>
		private int											imageKeyDefault;
		private int											imageKeyClosed;
		private int											imageKeyOpen;
		private int											imageItemDefault;
		private int											imageItemString;
		private int											imageItemDWORD;
		private int											imageItemBinary;

		// Узлы
		private System.Windows.Forms.TreeNode				nodeHKLM;
		/// <summary>
		/// Captured from tvwKeys.Nodes by position in CustomInitialize, so the order of the
		/// AddRange call in InitializeComponent decides which field holds which hive.
		/// </summary>
		private System.Windows.Forms.TreeNode				nodeHKCU;
		private System.Windows.Forms.TreeNode				nodeHKCR;
		private System.Windows.Forms.TreeNode				nodeHKU;
		private System.Windows.Forms.TreeNode				nodeHKCC;

		/// <summary>
		/// Set on every UpdateWorkstationInfo call, before the null check, so it can hold null.
		/// </summary>
		private IWorkstation								wsLastGet;

		/// <summary>
		/// Root of the last search, taken from the node selected when the Find dialog was accepted;
		/// Find Next keeps searching inside this root.
		/// </summary>
		private string										find_path;
		/// <summary>
		/// Stays null until the Find dialog is first accepted; miTreeRegistryFindNext_Click uses
		/// null to open the dialog instead of searching.
		/// </summary>
		private string										find_text;
		private bool										find_subtree;
		private bool										find_fl_wholly;
		private bool										find_fl_in_keys;
		private bool										find_fl_in_names;
		private bool										find_fl_in_values;

		/// <summary>
		/// True only inside miKeyCreate_Click; it lets tvwKeys_BeforeLabelEdit allow the edit and
		/// makes tvwKeys_BeforeExpand skip rereading subkeys, which would otherwise wipe the
		/// freshly added node.
		/// </summary>
		private bool										fNodeCreating;

		/// <summary>
		/// Both path delegates are created on first use and reused afterwards.
		/// </summary>
		private DelegateSelectPath							delegateSelectPath;
		private DelegateSelectPath							delegateSelectNode;
		/// <summary>
		/// Result handle of a background subkey read started by AddChildNodes; ReadChildNodes
		/// clears it when it ends.
		/// </summary>
		private System.IAsyncResult							delegateAddChildNodesAR;
		/// <summary>
		/// Checked by ReadChildNodes at its start and again after connecting.
		/// </summary>
		private bool										bStopAddingChildNodes;

		private DelegateReadRegistryKeySubKeys				delegateAddChildNodes;
		/// <summary>
		/// Non-null while a background value read runs; ReadRegistryValue waits on it before
		/// starting the next read, and ReadKeyValues clears it in its finally block.
		/// </summary>
		private System.IAsyncResult							delegateReadKeyValuesAR;
		/// <summary>
		/// Read by ReadKeyValues before connecting and before each value, so a newer selection can
		/// end an older read early.
		/// </summary>
		private bool										bStopReadingValues;

		private DelegateReadRegistryKeyValues				delegateReadKeyValues;
		/// <summary>
		/// Shared by the window thread and the search thread; set by the stop button, by Dispose,
		/// by a null workstation and before a new search replaces a running one.
		/// </summary>
		private bool										bStopReading;

		private DelegateFind								delegateFind;
		/// <summary>
		/// Kept so FindRegistryKey can wait for a running search before starting another.
		/// </summary>
		private System.IAsyncResult							delegateFindAR;
		/// <summary>
		/// Last progress shown; FindProgress refreshes the display only when progress has grown by
		/// at least 0.001 since then, and DoFindRegistryKey resets it to 0.
		/// </summary>
		private float										progress_old;
		#endregion

		/// <summary>
		/// Имя компонента для рабочей области
		/// </summary>
		public override string DisplayName { get { return Loc.Get(this.GetType().FullName) + "..."; } }

		/// <summary>
		/// Пиксмап для компонента
		/// </summary>
		public override System.Drawing.Image Image { get { return Loc.GetImage("WorkstationRegistryPage.Image"); } }

		/// <summary>
		/// Описание компонента
		/// </summary>
		public override string Description { get { return Loc.Get(this.GetType().FullName); } }

		/// <summary>
		/// Категория компонента
		/// </summary>
		public override PluginCategory Category { get { return PluginCategory.NetSupport; } }

		/// <summary>
		/// Индекс позиции компонента в списке, от меньщих к большим
		/// </summary>
		public override int Index { get { return 15; } }

		/// <summary>
		/// Имя незаполненного пункта дерева
		/// </summary>
		private string										DefaultNodeName = "";

		/// <summary>
		/// Конструктор пустой
		/// </summary>
		public WorkstationRegistryPage()
		{
			// Требуется для поддержки конструктора форм Windows
			InitializeComponent();

			// Must follow InitializeComponent, because it reads the hive nodes, menu items and
			// image lists created there.
			CustomInitialize();
		}

		/// <summary>
		/// Освободить все используемые ресурсы.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only managed cleanup is done here; raising bStopReading makes a running search stop
			// at its next progress callback.
			if (disposing)
			{
				bStopReading = true;
				if(components != null) components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Конструктор компонента

		#region Назначение отдельным атрибутам ресурсов
		/// <summary>
		/// Designer layout; menu and button texts set here are lookup keys that CustomInitialize
		/// replaces with Loc.Get results.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WorkstationRegistryPage));
			this.lstParams = new WorkTracer.Windows.Forms.ListView();
			this.cmdStopFinding = new WorkTracer.Windows.Forms.Button();
			this.pbStatus = new System.Windows.Forms.ProgressBar();
			this.cmListView = new WorkTracer.Windows.Forms.ContextMenu();
			this.miListGroupCreate = new WorkTracer.Windows.Forms.MenuItem();
			this.miListKeyCreate = new WorkTracer.Windows.Forms.MenuItem();
			this.miListCreateSeparator = new WorkTracer.Windows.Forms.MenuItem();
			this.miListCreateString = new WorkTracer.Windows.Forms.MenuItem();
			this.miListCreateMultiString = new WorkTracer.Windows.Forms.MenuItem();
			this.miListCreateExpandString = new WorkTracer.Windows.Forms.MenuItem();
			this.miListCreateDWORD = new WorkTracer.Windows.Forms.MenuItem();
			this.miListCreateBinary = new WorkTracer.Windows.Forms.MenuItem();
			this.miListSeparator1 = new WorkTracer.Windows.Forms.MenuItem();
			this.miListParamRename = new WorkTracer.Windows.Forms.MenuItem();
			this.miListParamEdit = new WorkTracer.Windows.Forms.MenuItem();
			this.miListCopy = new WorkTracer.Windows.Forms.MenuItem();
			this.miListSeparator2 = new WorkTracer.Windows.Forms.MenuItem();
			this.miListParamDelete = new WorkTracer.Windows.Forms.MenuItem();
			this.pnlBackgroup = new System.Windows.Forms.Panel();
			this.tvwKeys = new WorkTracer.Windows.Forms.TreeView();
			this.ilsTreeImages = new System.Windows.Forms.ImageList(this.components);
			this.splitter1 = new WorkTracer.Windows.Forms.Splitter();
			this.pnlKey = new System.Windows.Forms.Panel();
			this.cmTreeView = new WorkTracer.Windows.Forms.ContextMenu();
			this.miWMIExpand = new WorkTracer.Windows.Forms.MenuItem();
			this.miTreeSeparator1 = new WorkTracer.Windows.Forms.MenuItem();
			this.miTreeGroupCreate = new WorkTracer.Windows.Forms.MenuItem();
			this.miTreeKeyCreate = new WorkTracer.Windows.Forms.MenuItem();
			this.miTreeCreateSeparator = new WorkTracer.Windows.Forms.MenuItem();
			this.miTreeCreateString = new WorkTracer.Windows.Forms.MenuItem();
			this.miTreeCreateMultiString = new WorkTracer.Windows.Forms.MenuItem();
			this.miTreeCreateExpandString = new WorkTracer.Windows.Forms.MenuItem();
			this.miTreeCreateDWORD = new WorkTracer.Windows.Forms.MenuItem();
			this.miTreeCreateBinary = new WorkTracer.Windows.Forms.MenuItem();
			this.miTreeSeparator2 = new WorkTracer.Windows.Forms.MenuItem();
			this.miTreeRegistryFind = new WorkTracer.Windows.Forms.MenuItem();
			this.miTreeRegistryFindNext = new WorkTracer.Windows.Forms.MenuItem();
			this.miTreeSeparator3 = new WorkTracer.Windows.Forms.MenuItem();
			this.miTreeKeyDelete = new WorkTracer.Windows.Forms.MenuItem();
			this.miTreeSeparator4 = new WorkTracer.Windows.Forms.MenuItem();
			this.miTreeCopyPath = new WorkTracer.Windows.Forms.MenuItem();
			this.pnlBackgroup.SuspendLayout();
			this.pnlKey.SuspendLayout();
			this.SuspendLayout();
			// 
			// lstParams
			// 
			this.lstParams.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lstParams.ColumnFont = new System.Drawing.Font(Control.DefaultFont.Name, 10F);
			this.lstParams.ColumnHeight = 22;
			this.lstParams.ColumnTextColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.lstParams.CommentHeight = 26;
			this.lstParams.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lstParams.Editable = true;
			this.lstParams.EnableMultiSelect = false;
			this.lstParams.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.lstParams.HotColor = System.Drawing.Color.FromArgb(100, 200, 208, 225);
			this.lstParams.Image = null;
			this.lstParams.ItemHeight = 20;
			this.lstParams.ItemTextColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.lstParams.Location = new System.Drawing.Point(0, 0);
			this.lstParams.Name = "lstParams";
			this.lstParams.SecondColor = System.Drawing.Color.DarkGray;
			this.lstParams.SelectedColor = System.Drawing.Color.FromArgb(200, 208, 225);
			this.lstParams.Size = new System.Drawing.Size(480, 549);
			this.lstParams.TabIndex = 0;
			this.lstParams.Theme = WorkTracer.Windows.Forms.ControlThemes.Blue;
			this.lstParams.AfterItemEdit += new WorkTracer.Windows.Forms.ListView.AfterItemEditHandler(this.lstParams_AfterItemEdit);
			this.lstParams.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstParams_KeyDown);
			this.lstParams.BeforeItemEdit += new WorkTracer.Windows.Forms.ListView.BeforeItemEditHandler(this.lstParams_BeforeItemEdit);
			this.lstParams.ItemRightClick += new WorkTracer.Windows.Forms.ListView.ItemRightClickHandler(this.lstParams_ItemRightClick);
			// 
			// cmdStopFinding
			// 
			this.cmdStopFinding.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.cmdStopFinding.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.cmdStopFinding.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cmdStopFinding.Image = ((System.Drawing.Image)(resources.GetObject("cmdStopFinding.Image")));
			this.cmdStopFinding.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdStopFinding.Location = new System.Drawing.Point(673, 524);
			this.cmdStopFinding.Name = "cmdStopFinding";
			this.cmdStopFinding.Visible = false;
			this.cmdStopFinding.SecondColor = System.Drawing.Color.DarkGray;
			this.cmdStopFinding.Size = new System.Drawing.Size(90, 22);
			this.cmdStopFinding.TabIndex = 1;
			this.cmdStopFinding.Text = "Стоп";
			this.cmdStopFinding.Click += new System.EventHandler(this.cmdStopFinding_Click);
			// 
			// pbStatus
			// 
			this.pbStatus.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.pbStatus.Location = new System.Drawing.Point(554, 527);
			this.pbStatus.Name = "pbStatus";
			this.pbStatus.Size = new System.Drawing.Size(114, 16);
			this.pbStatus.Step = 1;
			this.pbStatus.TabIndex = 3;
			this.pbStatus.Value = 30;
			this.pbStatus.Visible = false;
			// 
			// cmListView
			// 
			this.cmListView.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.cmListView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.miListGroupCreate,
																					   this.miListSeparator1,
																					   this.miListParamRename,
																					   this.miListParamEdit,
																					   this.miListCopy,
																					   this.miListSeparator2,
																					   this.miListParamDelete});
			this.cmListView.SecondColor = System.Drawing.Color.DarkGray;
			this.cmListView.Theme = WorkTracer.Windows.Forms.ControlThemes.Blue;
			// 
			// miListGroupCreate
			// 
			this.miListGroupCreate.ID = 0;
			this.miListGroupCreate.Image = null;
			this.miListGroupCreate.Index = 0;
			this.miListGroupCreate.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.miListKeyCreate,
																							  this.miListCreateSeparator,
																							  this.miListCreateString,
																							  this.miListCreateMultiString,
																							  this.miListCreateExpandString,
																							  this.miListCreateDWORD,
																							  this.miListCreateBinary});
			this.miListGroupCreate.OwnerDraw = true;
			this.miListGroupCreate.Text = "Создать";
			this.miListGroupCreate.Value = null;
			// 
			// miListKeyCreate
			// 
			this.miListKeyCreate.ID = 0;
			this.miListKeyCreate.Image = null;
			this.miListKeyCreate.Index = 0;
			this.miListKeyCreate.OwnerDraw = true;
			this.miListKeyCreate.Text = "Раздел";
			this.miListKeyCreate.Value = null;
			this.miListKeyCreate.Click += new System.EventHandler(this.miKeyCreate_Click);
			// 
			// miListCreateSeparator
			// 
			this.miListCreateSeparator.ID = 0;
			this.miListCreateSeparator.Image = null;
			this.miListCreateSeparator.Index = 1;
			this.miListCreateSeparator.OwnerDraw = true;
			this.miListCreateSeparator.Text = "-";
			this.miListCreateSeparator.Value = null;
			// 
			// miListCreateString
			// 
			this.miListCreateString.ID = 0;
			this.miListCreateString.Image = null;
			this.miListCreateString.Index = 2;
			this.miListCreateString.OwnerDraw = true;
			this.miListCreateString.Text = "Строковый параметр";
			this.miListCreateString.Value = null;
			this.miListCreateString.Click += new System.EventHandler(this.miCreateString_Click);
			// 
			// miListCreateMultiString
			// 
			this.miListCreateMultiString.ID = 0;
			this.miListCreateMultiString.Image = null;
			this.miListCreateMultiString.Index = 3;
			this.miListCreateMultiString.OwnerDraw = true;
			this.miListCreateMultiString.Text = "Мультистроковый параметр";
			this.miListCreateMultiString.Value = null;
			this.miListCreateMultiString.Click += new System.EventHandler(this.miCreateMultiString_Click);
			// 
			// miListCreateExpandString
			// 
			this.miListCreateExpandString.ID = 0;
			this.miListCreateExpandString.Image = null;
			this.miListCreateExpandString.Index = 4;
			this.miListCreateExpandString.OwnerDraw = true;
			this.miListCreateExpandString.Text = "Расширяемый строковый параметр";
			this.miListCreateExpandString.Value = null;
			this.miListCreateExpandString.Click += new System.EventHandler(this.miCreateExpandString_Click);
			// 
			// miListCreateDWORD
			// 
			this.miListCreateDWORD.ID = 0;
			this.miListCreateDWORD.Image = null;
			this.miListCreateDWORD.Index = 5;
			this.miListCreateDWORD.OwnerDraw = true;
			this.miListCreateDWORD.Text = "Параметр DWORD";
			this.miListCreateDWORD.Value = null;
			this.miListCreateDWORD.Click += new System.EventHandler(this.miCreateDWORD_Click);
			// 
			// miListCreateBinary
			// 
			this.miListCreateBinary.ID = 0;
			this.miListCreateBinary.Image = null;
			this.miListCreateBinary.Index = 6;
			this.miListCreateBinary.OwnerDraw = true;
			this.miListCreateBinary.Text = "Двоичный параметр";
			this.miListCreateBinary.Value = null;
			this.miListCreateBinary.Click += new System.EventHandler(this.miCreateBinary_Click);
			// 
			// miListSeparator1
			// 
			this.miListSeparator1.ID = 0;
			this.miListSeparator1.Image = null;
			this.miListSeparator1.Index = 1;
			this.miListSeparator1.OwnerDraw = true;
			this.miListSeparator1.Text = "-";
			this.miListSeparator1.Value = null;
			// 
			// miListParamRename
			// 
			this.miListParamRename.ID = 0;
			this.miListParamRename.Image = null;
			this.miListParamRename.Index = 2;
			this.miListParamRename.OwnerDraw = true;
			this.miListParamRename.Text = "Переименовать";
			this.miListParamRename.Value = null;
			this.miListParamRename.Click += new System.EventHandler(this.miListParamRename_Click);
			// 
			// miListParamEdit
			// 
			this.miListParamEdit.ID = 0;
			this.miListParamEdit.Image = null;
			this.miListParamEdit.Index = 3;
			this.miListParamEdit.OwnerDraw = true;
			this.miListParamEdit.Text = "Изменить";
			this.miListParamEdit.Value = null;
			this.miListParamEdit.Click += new System.EventHandler(this.miListParamEdit_Click);
			// 
			// miListCopy
			// 
			this.miListCopy.ID = 0;
			this.miListCopy.Image = null;
			this.miListCopy.Index = 4;
			this.miListCopy.OwnerDraw = true;
			this.miListCopy.Text = "Копировать";
			this.miListCopy.Value = null;
			this.miListCopy.Click += new System.EventHandler(this.miListCopy_Click);
			// 
			// miListSeparator2
			// 
			this.miListSeparator2.ID = 0;
			this.miListSeparator2.Image = null;
			this.miListSeparator2.Index = 5;
			this.miListSeparator2.OwnerDraw = true;
			this.miListSeparator2.Text = "-";
			this.miListSeparator2.Value = null;
			// 
			// miListParamDelete
			// 
			this.miListParamDelete.ID = 0;
			this.miListParamDelete.Image = null;
			this.miListParamDelete.Index = 6;
			this.miListParamDelete.OwnerDraw = true;
			this.miListParamDelete.Text = "Удалить";
			this.miListParamDelete.Value = null;
			this.miListParamDelete.Click += new System.EventHandler(this.miListParamDelete_Click);
			// 
			// pnlBackgroup
			// 
			this.pnlBackgroup.Controls.Add(this.tvwKeys);
			this.pnlBackgroup.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlBackgroup.Location = new System.Drawing.Point(0, 0);
			this.pnlBackgroup.Name = "pnlBackgroup";
			this.pnlBackgroup.Size = new System.Drawing.Size(279, 549);
			this.pnlBackgroup.TabIndex = 4;
			// 
			// tvwKeys
			// 
			this.tvwKeys.BackGroundClear = WorkTracer.Windows.Forms.TreeView.BackGroundClearMode.Empty;
			this.tvwKeys.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tvwKeys.EnableNodeMoving = false;
			this.tvwKeys.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.tvwKeys.ImageList = this.ilsTreeImages;
			this.tvwKeys.Indent = 19;
			this.tvwKeys.ItemHeight = 18;
			this.tvwKeys.LabelEdit = true;
			this.tvwKeys.Location = new System.Drawing.Point(0, 0);
			this.tvwKeys.Name = "tvwKeys";
			this.tvwKeys.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
																				new System.Windows.Forms.TreeNode("HKEY_LOCAL_MACHINE", 0, 0),
																				new System.Windows.Forms.TreeNode("HKEY_CURRENT_USER", 0, 0),
																				new System.Windows.Forms.TreeNode("HKEY_CLASSES_ROOT", 0, 0),
																				new System.Windows.Forms.TreeNode("HKEY_USERS", 0, 0),
																				new System.Windows.Forms.TreeNode("HKEY_CURRENT_CONFIG", 0, 0)});
			this.tvwKeys.Quality = WorkTracer.Windows.Forms.ControlQuality.Minimum;
			this.tvwKeys.SecondColor = System.Drawing.Color.DarkGray;
			this.tvwKeys.Size = new System.Drawing.Size(279, 549);
			this.tvwKeys.TabIndex = 0;
			this.tvwKeys.Theme = WorkTracer.Windows.Forms.ControlThemes.Blue;
			this.tvwKeys.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvwKeys_BeforeLabelEdit);
			this.tvwKeys.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvwKeys_KeyDown);
			this.tvwKeys.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvwKeys_BeforeExpand);
			this.tvwKeys.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.tvwKeys_AfterExpand);
			this.tvwKeys.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.tvwKeys_AfterCollapse);
			this.tvwKeys.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvwKeys_AfterSelect);
			this.tvwKeys.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvwKeys_AfterLabelEdit);
			this.tvwKeys.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tvwKeys_MouseUp);
			// 
			// ilsTreeImages
			// 
			this.ilsTreeImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.ilsTreeImages.ImageSize = new System.Drawing.Size(16, 16);
			this.ilsTreeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilsTreeImages.ImageStream")));
			this.ilsTreeImages.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// splitter1
			// 
			this.splitter1.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.splitter1.Location = new System.Drawing.Point(279, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.SecondColor = System.Drawing.Color.DarkGray;
			this.splitter1.Size = new System.Drawing.Size(7, 549);
			this.splitter1.TabIndex = 5;
			this.splitter1.TabStop = false;
			this.splitter1.Theme = WorkTracer.Windows.Forms.ControlThemes.Blue;
			// 
			// pnlKey
			// 
			this.pnlKey.Controls.Add(this.lstParams);
			this.pnlKey.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlKey.Location = new System.Drawing.Point(286, 0);
			this.pnlKey.Name = "pnlKey";
			this.pnlKey.Size = new System.Drawing.Size(480, 549);
			this.pnlKey.TabIndex = 6;
			// 
			// cmTreeView
			// 
			this.cmTreeView.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			this.cmTreeView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.miWMIExpand,
																					   this.miTreeSeparator1,
																					   this.miTreeGroupCreate,
																					   this.miTreeSeparator2,
																					   this.miTreeRegistryFind,
																					   this.miTreeRegistryFindNext,
																					   this.miTreeSeparator3,
																					   this.miTreeKeyDelete,
																					   this.miTreeSeparator4,
																					   this.miTreeCopyPath});
			this.cmTreeView.SecondColor = System.Drawing.Color.DarkGray;
			this.cmTreeView.Theme = WorkTracer.Windows.Forms.ControlThemes.Blue;
			// 
			// miWMIExpand
			// 
			this.miWMIExpand.ID = 0;
			this.miWMIExpand.Image = null;
			this.miWMIExpand.Index = 0;
			this.miWMIExpand.OwnerDraw = true;
			this.miWMIExpand.Text = "Развернуть";
			this.miWMIExpand.Value = null;
			this.miWMIExpand.Click += new System.EventHandler(this.miWMIExpand_Click);
			// 
			// miTreeSeparator1
			// 
			this.miTreeSeparator1.ID = 0;
			this.miTreeSeparator1.Image = null;
			this.miTreeSeparator1.Index = 1;
			this.miTreeSeparator1.OwnerDraw = true;
			this.miTreeSeparator1.Text = "-";
			this.miTreeSeparator1.Value = null;
			// 
			// miTreeGroupCreate
			// 
			this.miTreeGroupCreate.ID = 0;
			this.miTreeGroupCreate.Image = null;
			this.miTreeGroupCreate.Index = 2;
			this.miTreeGroupCreate.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.miTreeKeyCreate,
																							  this.miTreeCreateSeparator,
																							  this.miTreeCreateString,
																							  this.miTreeCreateMultiString,
																							  this.miTreeCreateExpandString,
																							  this.miTreeCreateDWORD,
																							  this.miTreeCreateBinary});
			this.miTreeGroupCreate.OwnerDraw = true;
			this.miTreeGroupCreate.Text = "Создать";
			this.miTreeGroupCreate.Value = null;
			// 
			// miTreeKeyCreate
			// 
			this.miTreeKeyCreate.ID = 0;
			this.miTreeKeyCreate.Image = null;
			this.miTreeKeyCreate.Index = 0;
			this.miTreeKeyCreate.OwnerDraw = true;
			this.miTreeKeyCreate.Text = "Раздел";
			this.miTreeKeyCreate.Value = null;
			this.miTreeKeyCreate.Click += new System.EventHandler(this.miKeyCreate_Click);
			// 
			// miTreeCreateSeparator
			// 
			this.miTreeCreateSeparator.ID = 0;
			this.miTreeCreateSeparator.Image = null;
			this.miTreeCreateSeparator.Index = 1;
			this.miTreeCreateSeparator.OwnerDraw = true;
			this.miTreeCreateSeparator.Text = "-";
			this.miTreeCreateSeparator.Value = null;
			// 
			// miTreeCreateString
			// 
			this.miTreeCreateString.ID = 0;
			this.miTreeCreateString.Image = null;
			this.miTreeCreateString.Index = 2;
			this.miTreeCreateString.OwnerDraw = true;
			this.miTreeCreateString.Text = "Строковый параметр";
			this.miTreeCreateString.Value = null;
			this.miTreeCreateString.Click += new System.EventHandler(this.miCreateString_Click);
			// 
			// miTreeCreateMultiString
			// 
			this.miTreeCreateMultiString.ID = 0;
			this.miTreeCreateMultiString.Image = null;
			this.miTreeCreateMultiString.Index = 3;
			this.miTreeCreateMultiString.OwnerDraw = true;
			this.miTreeCreateMultiString.Text = "Мультистроковый параметр";
			this.miTreeCreateMultiString.Value = null;
			this.miTreeCreateMultiString.Click += new System.EventHandler(this.miCreateMultiString_Click);
			// 
			// miTreeCreateExpandString
			// 
			this.miTreeCreateExpandString.ID = 0;
			this.miTreeCreateExpandString.Image = null;
			this.miTreeCreateExpandString.Index = 4;
			this.miTreeCreateExpandString.OwnerDraw = true;
			this.miTreeCreateExpandString.Text = "Расширяемый строковый параметр";
			this.miTreeCreateExpandString.Value = null;
			this.miTreeCreateExpandString.Click += new System.EventHandler(this.miCreateExpandString_Click);
			// 
			// miTreeCreateDWORD
			// 
			this.miTreeCreateDWORD.ID = 0;
			this.miTreeCreateDWORD.Image = null;
			this.miTreeCreateDWORD.Index = 5;
			this.miTreeCreateDWORD.OwnerDraw = true;
			this.miTreeCreateDWORD.Text = "Параметр DWORD";
			this.miTreeCreateDWORD.Value = null;
			this.miTreeCreateDWORD.Click += new System.EventHandler(this.miCreateDWORD_Click);
			// 
			// miTreeCreateBinary
			// 
			this.miTreeCreateBinary.ID = 0;
			this.miTreeCreateBinary.Image = null;
			this.miTreeCreateBinary.Index = 6;
			this.miTreeCreateBinary.OwnerDraw = true;
			this.miTreeCreateBinary.Text = "Двоичный параметр";
			this.miTreeCreateBinary.Value = null;
			this.miTreeCreateBinary.Click += new System.EventHandler(this.miCreateBinary_Click);
			// 
			// miTreeSeparator2
			// 
			this.miTreeSeparator2.ID = 0;
			this.miTreeSeparator2.Image = null;
			this.miTreeSeparator2.Index = 3;
			this.miTreeSeparator2.OwnerDraw = true;
			this.miTreeSeparator2.Text = "-";
			this.miTreeSeparator2.Value = null;
			// 
			// miTreeRegistryFind
			// 
			this.miTreeRegistryFind.ID = 0;
			this.miTreeRegistryFind.Image = null;
			this.miTreeRegistryFind.Index = 4;
			this.miTreeRegistryFind.OwnerDraw = true;
			this.miTreeRegistryFind.Text = "Найти...";
			this.miTreeRegistryFind.Value = null;
			this.miTreeRegistryFind.Click += new System.EventHandler(this.miTreeRegistryFind_Click);
			// 
			// miTreeRegistryFindNext
			// 
			this.miTreeRegistryFindNext.ID = 0;
			this.miTreeRegistryFindNext.Image = null;
			this.miTreeRegistryFindNext.Index = 5;
			this.miTreeRegistryFindNext.OwnerDraw = true;
			this.miTreeRegistryFindNext.Shortcut = System.Windows.Forms.Shortcut.F3;
			this.miTreeRegistryFindNext.Text = "Найти далее";
			this.miTreeRegistryFindNext.Value = null;
			this.miTreeRegistryFindNext.Click += new System.EventHandler(this.miTreeRegistryFindNext_Click);
			// 
			// miTreeSeparator3
			// 
			this.miTreeSeparator3.ID = 0;
			this.miTreeSeparator3.Image = null;
			this.miTreeSeparator3.Index = 6;
			this.miTreeSeparator3.OwnerDraw = true;
			this.miTreeSeparator3.Text = "-";
			this.miTreeSeparator3.Value = null;
			// 
			// miTreeKeyDelete
			// 
			this.miTreeKeyDelete.ID = 0;
			this.miTreeKeyDelete.Image = null;
			this.miTreeKeyDelete.Index = 7;
			this.miTreeKeyDelete.OwnerDraw = true;
			this.miTreeKeyDelete.Text = "Удалить";
			this.miTreeKeyDelete.Value = null;
			this.miTreeKeyDelete.Click += new System.EventHandler(this.miTreeKeyDelete_Click);
			// 
			// miTreeSeparator4
			// 
			this.miTreeSeparator4.ID = 0;
			this.miTreeSeparator4.Image = null;
			this.miTreeSeparator4.Index = 8;
			this.miTreeSeparator4.OwnerDraw = true;
			this.miTreeSeparator4.Text = "-";
			this.miTreeSeparator4.Value = null;
			// 
			// miTreeCopyPath
			// 
			this.miTreeCopyPath.ID = 0;
			this.miTreeCopyPath.Image = null;
			this.miTreeCopyPath.Index = 9;
			this.miTreeCopyPath.OwnerDraw = true;
			this.miTreeCopyPath.Text = "Копировать путь";
			this.miTreeCopyPath.Value = null;
			this.miTreeCopyPath.Click += new System.EventHandler(this.miTreeCopyPath_Click);
			// 
			// WorkstationRegistryPage
			// 
			this.Controls.Add(this.cmdStopFinding);
			this.Controls.Add(this.pbStatus);
			this.Controls.Add(this.pnlKey);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.pnlBackgroup);
			this.Name = "WorkstationRegistryPage";
			this.Size = new System.Drawing.Size(766, 549);
			this.VisibleChanged += new System.EventHandler(this.WorkstationRegistryPage_VisibleChanged);
			this.pnlBackgroup.ResumeLayout(false);
			this.pnlKey.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Начальное заполнение компонента
		/// <summary>
		/// Пользовательская инициализация
		/// </summary>
		protected void CustomInitialize()
		{
			// All setup sits in one try with an empty catch, so an exception silently skips every
			// later step, which then keeps its designer value.
			try
			{
				// Локализация элементов управления
				this.cmdStopFinding.Text				= Loc.Get(this.cmdStopFinding.Text);
				// Each Loc.Get call takes the designer text as its key, so a designer text renamed
				// here must also be renamed where Loc reads its table.
				this.miListGroupCreate.Text				= Loc.Get(this.miListGroupCreate.Text);
				this.miListKeyCreate.Text				= Loc.Get(this.miListKeyCreate.Text);
				this.miListCreateString.Text			= Loc.Get(this.miListCreateString.Text);
				this.miListCreateMultiString.Text		= Loc.Get(this.miListCreateMultiString.Text);
				this.miListCreateExpandString.Text		= Loc.Get(this.miListCreateExpandString.Text);
				this.miListCreateDWORD.Text				= Loc.Get(this.miListCreateDWORD.Text);
				this.miListCreateBinary.Text			= Loc.Get(this.miListCreateBinary.Text);
				this.miListParamRename.Text				= Loc.Get(this.miListParamRename.Text);
				this.miListParamEdit.Text				= Loc.Get(this.miListParamEdit.Text);
				this.miListCopy.Text					= Loc.Get(this.miListCopy.Text);
				this.miListParamDelete.Text				= Loc.Get(this.miListParamDelete.Text);

				this.miWMIExpand.Text					= Loc.Get(this.miWMIExpand.Text);
				this.miTreeGroupCreate.Text				= Loc.Get(this.miTreeGroupCreate.Text);
				this.miTreeKeyCreate.Text				= Loc.Get(this.miTreeKeyCreate.Text);
				this.miTreeCreateString.Text			= Loc.Get(this.miTreeCreateString.Text);
				this.miTreeCreateMultiString.Text		= Loc.Get(this.miTreeCreateMultiString.Text);
				this.miTreeCreateDWORD.Text				= Loc.Get(this.miTreeCreateDWORD.Text);
				this.miTreeCreateExpandString.Text		= Loc.Get(this.miTreeCreateExpandString.Text);
				this.miTreeCreateBinary.Text			= Loc.Get(this.miTreeCreateBinary.Text);
				this.miTreeRegistryFind.Text			= Loc.Get(this.miTreeRegistryFind.Text);
				this.miTreeRegistryFindNext.Text		= Loc.Get(this.miTreeRegistryFindNext.Text);
				this.miTreeKeyDelete.Text				= Loc.Get(this.miTreeKeyDelete.Text);
				this.miTreeCopyPath.Text				= Loc.Get(this.miTreeCopyPath.Text);

				// Set again after the designer assignment; both use BackGroundClearMode.Empty.
				this.tvwKeys.BackGroundClear = WorkTracer.Windows.Forms.TreeView.BackGroundClearMode.Empty;

				// Набор линий систем
				this.nodeHKLM = tvwKeys.Nodes[0];
				// Positions 0 to 4 match the hive order in InitializeComponent.
				this.nodeHKCU = tvwKeys.Nodes[1];
				this.nodeHKCR = tvwKeys.Nodes[2];
				this.nodeHKU  = tvwKeys.Nodes[3];
				this.nodeHKCC = tvwKeys.Nodes[4];

				// Создаем незаполненые пункты
				nodeHKLM.Nodes.Add(DefaultNodeName);
				// The DefaultNodeName placeholder child gives each hive an expand button before
				// any subkey has been read; ReadChildNodes replaces it with the real subkeys on
				// the first expand.
				nodeHKCU.Nodes.Add(DefaultNodeName);
				nodeHKCR.Nodes.Add(DefaultNodeName);
				nodeHKU.Nodes.Add(DefaultNodeName);
				nodeHKCC.Nodes.Add(DefaultNodeName);

				// The tree's Images.Add results are kept so loading and failure states can set
				// node images later.
				this.imageKeyDefault	= this.tvwKeys.Images.Add(Loc.GetImage("ImageKeyDefault"));
				this.imageKeyClosed		= this.tvwKeys.Images.Add(Loc.GetImage("ImageKeyClosed"));
				this.imageKeyOpen		= this.tvwKeys.Images.Add(Loc.GetImage("ImageKeyOpen"));

				// Column order is fixed; cells are addressed by numbers 0, 1 and 2 throughout the
				// page.
				this.lstParams.Columns.Add(Loc.Get("RegParamName"), 150);
				this.lstParams.Columns.Add(Loc.Get("RegParamType"), 120);
				this.lstParams.Columns.Add(Loc.Get("RegParamValue"), 250);

				this.imageItemDefault		= this.lstParams.Images.Add(Loc.GetImage("ImageItemString"));
				this.imageItemString		= this.lstParams.Images.Add(Loc.GetImage("ImageItemDWORD"));
				this.imageItemDWORD			= this.lstParams.Images.Add(Loc.GetImage("ImageItemBinary"));
				this.imageItemBinary		= this.lstParams.Images.Add(Loc.GetImage("ImageItemMultiString"));

				// Create, string, DWORD and binary items share images between the list and tree
				// menus.
				this.miListGroupCreate.Image				= Loc.GetImage("ImageMenuRegistryCreate");
				this.miListKeyCreate.Image					= Loc.GetImage("ImageMenuRegistryCreate");
				this.miListCreateString.Image				= Loc.GetImage("ImageItemString");
				this.miListCreateExpandString.Image			= Loc.GetImage("ImageItemString");
				this.miListCreateMultiString.Image			= Loc.GetImage("ImageItemMultiString");
				this.miListCreateDWORD.Image				= Loc.GetImage("ImageItemDWORD");
				this.miListCreateBinary.Image				= Loc.GetImage("ImageItemBinary");
				this.miListParamRename.Image				= Loc.GetImage("ImageMenuRegistryRename");
				this.miListParamEdit.Image					= Loc.GetImage("ImageMenuRegistryEdit");
				this.miListCopy.Image						= Loc.GetImage("ImageMenuRegistryCopy");
				this.miListParamDelete.Image				= Loc.GetImage("ImageMenuRegistryDelete");
				this.miTreeGroupCreate.Image				= Loc.GetImage("ImageMenuRegistryCreate");
				this.miTreeKeyCreate.Image					= Loc.GetImage("ImageMenuRegistryCreate");
				this.miTreeCreateString.Image				= Loc.GetImage("ImageItemString");
				this.miTreeCreateExpandString.Image			= Loc.GetImage("ImageItemString");
				this.miTreeCreateMultiString.Image			= Loc.GetImage("ImageItemMultiString");
				this.miTreeCreateDWORD.Image				= Loc.GetImage("ImageItemDWORD");
				this.miTreeCreateBinary.Image				= Loc.GetImage("ImageItemBinary");
				this.miTreeRegistryFind.Image				= Loc.GetImage("search.Image");
				this.miTreeCopyPath.Image					= Loc.GetImage("ImageMenuRegistryCopy");
				this.miTreeKeyDelete.Image					= Loc.GetImage("ImageMenuRegistryDelete");
			}
			catch
			{
			}
		}
		#endregion
		#endregion

		private void WorkstationRegistryPage_VisibleChanged(object sender, System.EventArgs e)
		{
		}

		#region Загрузка компонента данными
		/// <summary>
		/// Разобрать результат запроса данных о рабочей станции
		/// </summary>
		/// <param name="workstation"></param>
		public override void UpdateWorkstationInfo(WorkTracer.Data.IWorkstation workstation)
		{
			// Any exception while resetting is swallowed, leaving whatever part of the reset ran
			// before it.
			try
			{
				this.wsLastGet = workstation;
				if(workstation == null)
				{
					// With no workstation, a running search is asked to stop and the list text is
					// cleared; the tree is left unchanged.
					bStopReading = true;
					this.lstParams.Text = null;
					return;
				}

				// When the same workstation object is passed again, the tree, list and selection
				// are kept as they are.
				if(object.ReferenceEquals(workstation, LastWorkstationInfo)) return;

				// Hives are collapsed before their children are cleared, then collapsed again
				// after the placeholders are added.
				nodeHKLM.Collapse();
				nodeHKCU.Collapse();
				nodeHKCR.Collapse();
				nodeHKU.Collapse();
				nodeHKCC.Collapse();

				// Удаляем содержимое
				nodeHKLM.Nodes.Clear();
				// Every subkey read for the previous workstation is discarded, so nothing of its
				// tree survives the switch.
				nodeHKCU.Nodes.Clear();
				nodeHKCR.Nodes.Clear();
				nodeHKU.Nodes.Clear();
				nodeHKCC.Nodes.Clear();

				// Image 0 is restored on each hive, undoing a failure image ReadChildNodes may
				// have set.
				nodeHKLM.ImageIndex = 					0;
				nodeHKLM.SelectedImageIndex = 			0;

				nodeHKCU.ImageIndex = 					0;
				nodeHKCU.SelectedImageIndex = 			0;

				nodeHKCR.ImageIndex = 					0;
				nodeHKCR.SelectedImageIndex = 			0;

				nodeHKU.ImageIndex = 					0;
				nodeHKU.SelectedImageIndex = 			0;

				nodeHKCC.ImageIndex = 					0;
				nodeHKCC.SelectedImageIndex = 			0;

				// Создаем незаполненые пункты
				nodeHKLM.Nodes.Add(DefaultNodeName);
				// Placeholders are added again so each hive can be expanded and reread from the
				// new workstation.
				nodeHKCU.Nodes.Add(DefaultNodeName);
				nodeHKCR.Nodes.Add(DefaultNodeName);
				nodeHKU.Nodes.Add(DefaultNodeName);
				nodeHKCC.Nodes.Add(DefaultNodeName);

				// Расфваливаем линии
				nodeHKLM.Collapse();
				nodeHKCU.Collapse();
				nodeHKCR.Collapse();
				nodeHKU.Collapse();
				nodeHKCC.Collapse();

				// Удаляем лишние данные
				this.lstParams.Items.Clear();
				// Index -1 in both parts means no cell is selected, which the list menu handlers
				// test through Selection.Item.
				lstParams.Selection.ItemIndex = -1;
				lstParams.Selection.ColumnIndex = -1;
				// Cleared so the next search for the new workstation is not stopped at once.
				bStopReading = false;
				lstParams.SortByColumn(-1, true, false);
				// Drawing calls are made only once the control has been created.
				if(this.Created)
				{
					this.pbStatus.Hide();
					this.pbStatus.Value = 0;
					this.lstParams.Text = null;
					this.lstParams.Invalidate();
					this.lstParams.Refresh();
					this.cmdStopFinding.Visible = false;
					this.Invalidate();
					this.Refresh();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Остановить поиск
		/// </summary>
		private void cmdStopFinding_Click(object sender, System.EventArgs e)
		{
			// Only sets the flag; the search itself ends at its next FindProgress callback.
			bStopReading = true;
		}

		/// <summary>
		/// Обработать нажатие клавиши
		/// </summary>
		private void lstParams_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// F3 here does the same as F3 in the tree: continue the last search.
			if(e.KeyCode == Keys.F3) miTreeRegistryFindNext_Click(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Нажатие правой кнопки мыши
		/// </summary>
		private void lstParams_ItemRightClick(WorkTracer.Windows.Forms.ListView.Item item, int iItemIndex, int iColumnIndex, System.Drawing.Rectangle location)
		{
			// A click on empty space disables every top-level list menu item except Create, so
			// only a new key or value can be made.
			if(item == null)
			{
				// По правой кнопке на пустом - можно добавить параметр и значение по умолчанию
				for(int i = 0; i < cmListView.MenuItems.Count; i++)
					cmListView.MenuItems[i].Enabled = false;

				this.miListGroupCreate.Enabled = true;
			}
			else
			{
				// A click on a row re-enables every item, undoing an earlier click on empty space.
				for(int i = 0; i < cmListView.MenuItems.Count; i++)
				{
					cmListView.MenuItems[i].Visible = true;
					cmListView.MenuItems[i].Enabled = true;
				}
			}
			// The cursor position is converted to page coordinates because the menu is shown
			// relative to this page.
			cmListView.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
		}

		/// <summary>
		/// Перед началом назначения навания отдельному параметру
		/// </summary>
		private void lstParams_BeforeItemEdit(WorkTracer.Windows.Forms.ListView.Item item, int iItemIndex, int iColumnIndex, System.Drawing.Rectangle location, out bool fCancel)
		{
			// && binds tighter than ||, so the edit is cancelled when there is no item, when the
			// name cell is empty, or for any edit of column 1; the type column is never editable.
			fCancel = false;
			if(item == null || (item.Text == null || item.Text == "") && iColumnIndex == 0 || iColumnIndex == 1)
			{
				fCancel = true;
				return;
			}
			// For a DWORD the editor starts from the plain decimal number in the stored UInt32,
			// e.g. 255, rather than from the formatted text; the row is taken from
			// Selection.ItemIndex, so the selected row must be the one being edited.
			if(iColumnIndex == 2)
			{
				try
				{
					int type = (int)lstParams.Items[lstParams.Selection.ItemIndex, 1].Value;
					if(type == RegTypeDWORD)
						item.Text = ((UInt32)lstParams.Items[lstParams.Selection.ItemIndex, 2].Value).ToString();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Обработать завершение выбора
		/// <param name="sName">Строка</param>
		/// <param name="iItemIndex">Индекс записи таблицы</param>
		/// <param name="iSubItemIndex">Индекс ячейки таблицы</param>
		/// <param name="item">Ячейка таблицы</param>
		/// </summary>
		private void lstParams_AfterItemEdit(string sName, WorkTracer.Windows.Forms.ListView.Item item, int iItemIndex, int iSubItemIndex)
		{
			// Values can only change under a key below a hive; with no selection or a hive
			// selected, the edit is dropped.
			if(this.tvwKeys.SelectedNode == null || this.tvwKeys.SelectedNode.Parent == null) return;
			// sName is the text before editing, so equality means nothing changed and nothing is
			// written to the registry.
			if(sName == item.Text)
			{
				// A row made by a create handler has no stored name; leaving its name unchanged
				// abandons it, and the row is removed without writing.
				if(iSubItemIndex == 0 && item.Value == null)
				{
					lstParams.Items.Remove(item);
					this.lstParams.Refresh();
					return;
				}

				// Преобразуем для HEX
				if(iSubItemIndex == 2)
				{
					try
					{
						int type = (int)lstParams.Items[iItemIndex, 1].Value;
						// A DWORD typed in either form is normalised for display, e.g. "255"
						// parses to 255 and is shown again through FormatDWORDValue.
						if(type == RegTypeDWORD)
							item.Text = FormatDWORDValue(ParseDWORDValue(item.Text));
					}
					catch
					{
					}
				}

				this.lstParams.Invalidate();
				this.lstParams.Refresh();
				return;
			}

			// Получаем значения
			if(iSubItemIndex == 0)
			{
				// The old name comes from the cell Value (the real registry name) and the new one
				// from the edited Text; a rename deletes the old value and writes the row's stored
				// value under the new name, and if that fails the old text is put back.
				string sPath = this.tvwKeys.SelectedNode.FullPath;
				string sNameValueOld = lstParams.Items[iItemIndex].Value as string;
				string sNameValueNew = lstParams.Items[iItemIndex].Text;
				int type = (int)lstParams.Items[iItemIndex, 1].Value;
				object oValue = null;

				// Each known type gets an empty starting value for a new row; an unknown type
				// leaves null, which removes the row below.
				if(type == RegTypeString) oValue = "";
				if(type == RegTypeExpandString) oValue = "";
				if(type == RegTypeMultiString) oValue = new string[0];
				if(type == RegTypeDWORD) oValue = (int)0;
				if(type == RegTypeBinary) oValue = new byte[0];

				// Удаляем старый
				if(sNameValueOld == null)
				{
					// A row without a stored name is new: an empty value is written under the new
					// name, and on failure the row is removed; on success the name is stored so
					// later edits become renames.
					if(oValue == null || !SetValue(this.WorkstationInfo, sPath, sNameValueNew, type, oValue))
					{
						lstParams.Items.Remove(item);
						this.lstParams.Invalidate();
						this.lstParams.Refresh();
						return;
					}
					else
					{
						lstParams.Items[iItemIndex].Value = sNameValueNew;
						lstParams.Items[iItemIndex, 2].Value = oValue;
					}
				}
				else if(RenameValue(this.WorkstationInfo, sPath, sNameValueOld, sNameValueNew, type, lstParams.Items[iItemIndex, 2].Value))
					lstParams.Items[iItemIndex].Value = sNameValueNew;
				else
					lstParams.Items[iItemIndex].Text = sName;
			}
			// Записываем новое содержимое
			if(iSubItemIndex == 2)
			{
				// The value is written under the stored name, so the default value row writes to
				// the name "".
				string sPath = this.tvwKeys.SelectedNode.FullPath;
				string sNameValue = lstParams.Items[iItemIndex, 0].Value as string;
				int type = (int)lstParams.Items[iItemIndex, 1].Value;
				object oValue = null;
				// The text is converted by type: strings as typed, multi-strings via
				// MultiStringParseString, DWORD via ParseDWORDValue (bad text gives 0), binary via
				// ParseBinaryValue.
				if(type == RegTypeString) oValue = item.Text;
				if(type == RegTypeExpandString) oValue = item.Text;
				if(type == RegTypeMultiString) oValue = MultiStringParseString(item.Text);
				if(type == RegTypeDWORD) oValue = ParseDWORDValue(item.Text);
				if(type == RegTypeBinary) oValue = ParseBinaryValue(item.Text);
				// If the conversion gives null or the write fails, the previous text is restored
				// and DWORD and binary rows are redrawn from their old stored Value.
				if(oValue == null || !SetValue(this.WorkstationInfo, sPath, sNameValue, type, oValue))
				{
					// Не обновляет данные
					item.Text = sName;
					// This cast expects the cell's old Value to be a UInt32, as stored by
					// ReadKeyValues or an earlier successful edit.
					if(type == RegTypeDWORD)
						item.Text = FormatDWORDValue((UInt32)item.Value);
					if(type == RegTypeBinary)
						item.Text = FormatBinaryValue((Byte[])item.Value);
				}
				else
				{
					// After a successful write the stored Value is updated, and multi-string,
					// DWORD and binary text is rebuilt from the parsed value so the cell shows
					// what was written, e.g. typed "0x1F" is stored as 31.
					if(type == RegTypeString) item.Value = item.Text;
					if(type == RegTypeExpandString) item.Value = item.Text;
					if(type == RegTypeMultiString)
					{
						item.Text = MultiStringFormatToString((string[])oValue);
						item.Value = (string[])oValue;
					}
					if(type == RegTypeDWORD)
					{
						item.Text = FormatDWORDValue((UInt32)oValue);
						item.Value = (UInt32)oValue;
					}
					if(type == RegTypeBinary)
					{
						item.Text = FormatBinaryValue((Byte[])oValue);
						item.Value = (Byte[])oValue;
					}
				}
			}
			this.lstParams.Invalidate();
			this.lstParams.Refresh();
		}
		#endregion

		#region Просмотр дерева
		/// <summary>
		/// Обработать нажатие клавиши
		/// </summary>
		private void tvwKeys_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// F3 continues the last search, or opens the Find dialog if none was run.
			if(e.KeyCode == Keys.F3) miTreeRegistryFindNext_Click(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Перед разворачиванием - читаем подразделы
		/// </summary>
		private void tvwKeys_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			// While miKeyCreate_Click adds a node, rereading would replace the new child, so the
			// read is skipped.
			if(fNodeCreating) return;
			// ReadChildNodes runs synchronously here on the window thread and waits on the WMI
			// calls, so the wait cursor is shown until it returns and then the previous cursor is
			// restored.
			System.Windows.Forms.Cursor cursor = System.Windows.Forms.Cursor.Current;
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			ReadChildNodes(this.WorkstationInfo, e.Node.FullPath, e.Node);
			System.Windows.Forms.Cursor.Current = cursor;
		}

		/// <summary>
		/// Развернуть
		/// </summary>
		private void tvwKeys_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
		}

		/// <summary>
		/// Свернуть
		/// </summary>
		private void tvwKeys_AfterCollapse(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
		}

		/// <summary>
		/// Выбор раздела
		/// </summary>
		private void tvwKeys_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Удаляем содержимое
			lstParams.Items.Clear();

			// Запускаем поток для загрузки в фоне
			ReadRegistryValue(this.WorkstationInfo, e.Node.FullPath);

			// The values themselves arrive from the background read started just above; this only
			// clears the list text and redraws.
			lstParams.Text = null;
			lstParams.Invalidate();
			lstParams.Refresh();
		}

		/// <summary>
		/// Показать контекстное меню
		/// </summary>
		private void tvwKeys_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only the right button opens the menu; the node under the mouse becomes the selection
			// first, which also triggers a value read.
			if(e.Button != MouseButtons.Right) return;

			// Выбираем узел по которому щелкнули
			tvwKeys.SelectedNode = tvwKeys.GetNodeAt(e.X, e.Y);
			// A click on empty tree space shows no menu.
			if(tvwKeys.SelectedNode == null) return;

			// The expand item toggles; its text follows the node's current state.
			this.miWMIExpand.Text = tvwKeys.SelectedNode.IsExpanded ? Loc.Get("miWMICollapse") : Loc.Get("miWMIExpand");
			// Disabled for nodes with no children; an unread node still has its placeholder child,
			// so it stays enabled.
			this.miWMIExpand.Enabled = tvwKeys.SelectedNode.Nodes.Count == 0 ? false : true;

			// tvwKeys fills pnlBackgroup, which sits at the page's top-left corner, so the tree's
			// mouse coordinates also serve as page coordinates.
			this.cmTreeView.Show(this, new Point(e.X, e.Y));
		}

		/// <summary>
		/// Перед началом редактирования
		/// </summary>
		private void tvwKeys_BeforeLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			// Не даем редактировать начальные папки
			if(!fNodeCreating) e.CancelEdit = true;
		}

		/// <summary>
		/// Завершено редактирование
		/// </summary>
		private void tvwKeys_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			// Восстанавливаем имя
			if(e.Label == null || e.Label == e.Node.Text)
			{
				// This handler only sees nodes added by miKeyCreate_Click, since
				// tvwKeys_BeforeLabelEdit cancels other edits; a cancelled or unchanged label
				// drops the node without creating a key.
				e.Node.Remove();
				return;
			}
			e.Node.Text = e.Label;
			// The text is set first so FullPath already ends with the new name; if the key cannot
			// be created the node is removed again.
			if(!CreateKey(this.WorkstationInfo, e.Node.FullPath)) e.Node.Remove();
		}
		#endregion

		/// <summary>
		/// Копировать в буфер выбранный параметр
		/// </summary>
		private void miListCopy_Click(object sender, System.EventArgs e)
		{
			// Copies the value column's text of the selected row; clipboard errors are ignored.
			if(lstParams.Selection.Item == null) return;
			try
			{
				string s = lstParams.Items[lstParams.Selection.ItemIndex, 2].Text;
				s = s.Replace("<NEW_LINE>", "\x0D");
				s = s.Replace("\x0D", "<NEW_LINE>");
				System.Windows.Forms.Clipboard.SetDataObject(s, true);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Переименовать параметр
		/// </summary>
		private void miListParamRename_Click(object sender, System.EventArgs e)
		{
			// Opens the name cell for editing; the rename itself happens in
			// lstParams_AfterItemEdit.
			if(lstParams.Selection.Item == null) return;
			this.lstParams.BeginItemEdit(lstParams.Selection.ItemIndex, 0);
		}

		/// <summary>
		/// Обработать вызов редактирования значения
		/// </summary>
		private void miListParamEdit_Click(object sender, System.EventArgs e)
		{
			if(lstParams.Selection.Item == null) return;
			// Opens the value cell; lstParams_BeforeItemEdit prepares DWORD text and
			// lstParams_AfterItemEdit writes the result.
			this.lstParams.BeginItemEdit(lstParams.Selection.ItemIndex, 2);
		}

		/// <summary>
		/// Удалить параметр
		/// </summary>
		private void miListParamDelete_Click(object sender, System.EventArgs e)
		{
			if(lstParams.Selection.Item == null) return;
			// Nothing is deleted unless the user answers Yes.
			if(DlgYesNo.ShowModal(this, Loc.Get("DeleteRegParamCapition"), Loc.Get("DeleteRegParamMessage")) != DialogResult.Yes)
				return;
			string sPath = this.tvwKeys.SelectedNode.FullPath;
			// The registry name comes from the cell Value, so the default value row passes "".
			string sName = lstParams.Items[lstParams.Selection.ItemIndex, 0].Value as string;
			object oValue = lstParams.Items[lstParams.Selection.ItemIndex, 2].Value;
			// A row whose stored value is null has nothing to delete, e.g. a default value that
			// was never set, and DeleteValue is not called.
			if(oValue != null && DeleteValue(this.WorkstationInfo, sPath, sName))
			{
				// A named value's row is removed; the default value row stays and is shown as
				// empty again, with its stored value cleared.
				if(sName != null && sName.Length > 0)
				{
					lstParams.Items.RemoveAt(lstParams.Selection.ItemIndex);
				}
				else
				{
					lstParams.Items[lstParams.Selection.ItemIndex, 2].Text = Loc.Get("RegistryEmptyValue");
					lstParams.Items[lstParams.Selection.ItemIndex, 2].Value = null;
				}
				this.lstParams.Invalidate();
				this.lstParams.Refresh();
			}
		}


		/// <summary>
		/// Развернуть
		/// </summary>
		private void miWMIExpand_Click(object sender, System.EventArgs e)
		{
			// Collapses an expanded node or expands a collapsed one; expanding reads subkeys
			// through tvwKeys_BeforeExpand.
			if(tvwKeys.SelectedNode == null) return;
			if(tvwKeys.SelectedNode.IsExpanded) tvwKeys.SelectedNode.Collapse();
			else tvwKeys.SelectedNode.Expand();
		}


		/// <summary>
		/// Обработать вызов поиска
		/// </summary>
		private void miTreeRegistryFind_Click(object sender, System.EventArgs e)
		{
			// The dialog starts with the last search text.
			DlgRegistryFind dlg = new DlgRegistryFind();
			dlg.SearchString = find_text;
			if(dlg.ShowDialog(this) != DialogResult.OK)
				return;
			// The selected node at this moment becomes the search root kept for Find Next.
			this.find_path = tvwKeys.SelectedNode.FullPath;
			this.find_text = dlg.SearchString;
			this.find_subtree = dlg.SearchOnSubTree;
			this.find_fl_wholly = dlg.SearchWordWholly;
			this.find_fl_in_keys = dlg.SearchInKeyNames;
			this.find_fl_in_names = dlg.SearchInParameterNames;
			this.find_fl_in_values = dlg.SearchInParameterValues;
			// Root and start path are the same here, so the search begins at the root itself.
			FindRegistryKey(this.WorkstationInfo, this.find_path, this.find_path, find_text, this.find_subtree, find_fl_wholly, find_fl_in_keys, find_fl_in_names, find_fl_in_values);
		}

		/// <summary>
		/// Обработать повторный вызов поиска
		/// </summary>
		private void miTreeRegistryFindNext_Click(object sender, System.EventArgs e)
		{
			// The first Find Next behaves like Find.
			if(this.find_text == null)
			{
				miTreeRegistryFind_Click(sender, e);
				return;
			}
			if(tvwKeys.SelectedNode == null) return;
			// The search resumes from the currently selected node within the original root; after
			// a hit the found key is selected, so the next call starts there.
			FindRegistryKey(this.WorkstationInfo, this.find_path, tvwKeys.SelectedNode.FullPath, this.find_text, this.find_subtree, find_fl_wholly, find_fl_in_keys, find_fl_in_names, find_fl_in_values);
		}

		/// <summary>
		/// Удалить выбранную запись
		/// </summary>
		private void miTreeKeyDelete_Click(object sender, System.EventArgs e)
		{
			// Hives have no parent and cannot be deleted.
			if(tvwKeys.SelectedNode == null || tvwKeys.SelectedNode.Parent == null) return;
			if(DlgYesNo.ShowModal(this, Loc.Get("DeleteRegKeyCapsion"), Loc.Get("DeleteRegKeyMessage")) != DialogResult.Yes)
				return;
			// Deletes subkeys before the key itself, as RecursiveDeleteNode does depth first.
			RecursiveDeleteNode(tvwKeys.SelectedNode);
		}

		/// <summary>
		/// Удалить выбранную запись
		/// </summary>
		private void RecursiveDeleteNode(System.Windows.Forms.TreeNode node)
		{
			// Subkeys are reread from the registry first, so a key never expanded in the tree
			// still has its subkeys deleted.
			if(node == null) return;
			ReadChildNodes(this.WorkstationInfo, node.FullPath, node);
			// Children are visited from last to first because each successful delete removes a
			// node from this collection.
			for(int i = node.Nodes.Count - 1; i >= 0; i--)
				RecursiveDeleteNode(node.Nodes[i]);
			// The tree node goes only when the registry delete succeeds, so a failed key stays
			// visible.
			if(DeleteKey(this.WorkstationInfo, node.FullPath))
				node.Remove();
		}

		/// <summary>
		/// Копировать путь
		/// </summary>
		private void miTreeCopyPath_Click(object sender, System.EventArgs e)
		{
			if(tvwKeys.SelectedNode == null) return;
			try
			{
				// FullPath already holds the hive name and key names joined by the tree's
				// separator.
				string s = tvwKeys.SelectedNode.FullPath;
				System.Windows.Forms.Clipboard.SetDataObject(s, true);
			}
			catch
			{
			}
		}


		/// <summary>
		/// Создать раздел
		/// </summary>
		private void miKeyCreate_Click(object sender, System.EventArgs e)
		{
			if(tvwKeys.SelectedNode == null) return;
			// The first Expand runs before the flag is set, so the real subkeys are read before
			// the new node is added.
			tvwKeys.SelectedNode.Expand();
			// The flag lets BeginEdit pass tvwKeys_BeforeLabelEdit and keeps the second Expand
			// from rereading; the registry key is only created when the label edit ends in
			// tvwKeys_AfterLabelEdit.
			this.fNodeCreating = true;
			System.Windows.Forms.TreeNode node = tvwKeys.SelectedNode.Nodes.Add(Loc.Get("NewKeyName"));
			tvwKeys.SelectedNode.Expand();
			try
			{
				// Failures to start the label edit are ignored; the flag is still cleared below.
				node.BeginEdit();
			}
			catch
			{
			}
			this.fNodeCreating = false;
		}

		/// <summary>
		/// Создать строковое значение
		/// </summary>
		private void miCreateString_Click(object sender, System.EventArgs e)
		{
			string sName = Loc.Get("NewStringValueName");

			// The same SortByColumn call is made in every create handler before a row is added.
			lstParams.SortByColumn(-1, false, false);
			// The new row has no stored name in column 0, which lstParams_AfterItemEdit takes as a
			// value not yet written.
			int iInd = lstParams.Items.Add(new string[]{sName, "RegStringValue", ""});
			// The type code goes into column 1's Value, where lstParams_AfterItemEdit reads it to
			// choose the empty starting value.
			if(iInd >= 0)
			{
				lstParams.Items[iInd].ImageIndex				= this.imageItemString;
				lstParams.Items[iInd, 1].Value					= RegTypeString;
				// Opens the name for editing; the value is written when that edit ends.
				lstParams.BeginItemEdit(iInd, 0);
			}
			this.lstParams.Invalidate();
			this.lstParams.Refresh();
		}

		/// <summary>
		/// Создать мультистроковое значение
		/// </summary>
		private void miCreateMultiString_Click(object sender, System.EventArgs e)
		{
			string sName = Loc.Get("NewMultiStringName");

			lstParams.SortByColumn(-1, false, false);
			// Same steps as a string value, with the multi-string type code.
			int iInd = lstParams.Items.Add(new string[]{sName, "RegMultiStringValue", ""});
			if(iInd >= 0)
			{
				lstParams.Items[iInd].ImageIndex				= this.imageItemString;
				lstParams.Items[iInd, 1].Value					= RegTypeMultiString;
				lstParams.BeginItemEdit(iInd, 0);
				// Column 2 is marked as multi-string so the list's editor treats it that way
				// later.
				lstParams.Items[iInd, 2].ValueType				= WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.vtMultiString;
			}
			this.lstParams.Invalidate();
			this.lstParams.Refresh();
		}

		/// <summary>
		/// Создать расширяемое строковое значение
		/// </summary>
		private void miCreateExpandString_Click(object sender, System.EventArgs e)
		{
			string sName = Loc.Get("NewExpandStringName");

			lstParams.SortByColumn(-1, false, false);
			// Same steps as a string value, with the expandable string type code.
			int iInd = lstParams.Items.Add(new string[]{sName, "RegExpandStringValue", ""});
			if(iInd >= 0)
			{
				lstParams.Items[iInd].ImageIndex				= this.imageItemString;
				lstParams.Items[iInd, 1].Value					= RegTypeExpandString;
				lstParams.BeginItemEdit(iInd, 0);
			}
			this.lstParams.Invalidate();
			this.lstParams.Refresh();
		}

		/// <summary>
		/// Создать значение DWORD
		/// </summary>
		private void miCreateDWORD_Click(object sender, System.EventArgs e)
		{
			string sName = Loc.Get("NewHexValueName");

			lstParams.SortByColumn(-1, false, false);
			// Same steps as a string value, with the DWORD type code.
			int iInd = lstParams.Items.Add(new string[]{sName, "RegDWORDValue", ""});
			if(iInd >= 0)
			{
				lstParams.Items[iInd].ImageIndex				= this.imageItemDWORD;
				lstParams.Items[iInd, 1].Value					= RegTypeDWORD;
				lstParams.BeginItemEdit(iInd, 0);
				// Column 2 is marked as UInt32 so its editor treats the value as a number.
				lstParams.Items[iInd, 2].ValueType				= WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.vtUint32;
			}
			this.lstParams.Invalidate();
			this.lstParams.Refresh();
		}

		/// <summary>
		/// Создать двоичное значение
		/// </summary>
		private void miCreateBinary_Click(object sender, System.EventArgs e)
		{
			string sName = Loc.Get("NewBinaryValueName");

			lstParams.SortByColumn(-1, false, false);
			// Same steps as a string value, with the binary type code.
			int iInd = lstParams.Items.Add(new string[]{sName, "RegBinaryValue", ""});
			if(iInd >= 0)
			{
				lstParams.Items[iInd].ImageIndex				= this.imageItemBinary;
				lstParams.Items[iInd, 1].Value					= RegTypeBinary;
				lstParams.BeginItemEdit(iInd, 0);
				// Column 2 is marked as binary for the list's editor.
				lstParams.Items[iInd, 2].ValueType				= WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.vtBinary;
			}
			this.lstParams.Invalidate();
			this.lstParams.Refresh();
		}

		#region Выбор найденного раздела
		/// <summary>
		/// Запустить выбор раздела в фоне
		/// </summary>
		private void SelectRegistryPath(string path)
		{
			// Runs SelectFoundPath in the background through the delegate's BeginInvoke; its
			// result is not collected.
			if(delegateSelectPath == null) delegateSelectPath = new DelegateSelectPath(SelectFoundPath);
			delegateSelectPath.BeginInvoke(path, null, null, null);
		}

		/// <summary>
		/// Передать выбор раздела в поток окна
		/// </summary>
		private void SelectFoundPath(string path, string[][] subKeys)
		{
			// Can be called from a background thread, as DoFindRegistryKey does; the actual tree
			// change is posted to the window thread.
			IWorkstation workstation = this.WorkstationInfo;
			string[][] keys = null;
			if(!object.ReferenceEquals(workstation, this.WorkstationInfo)) return;
			if(delegateSelectNode == null) delegateSelectNode = new DelegateSelectPath(DoSelectNodeByPath);
			// The selection is posted only while the control exists and its handle is still a
			// window, so a result arriving after the page is gone is dropped.
			if(this.Created && WorkTracer.Win32.IsWindow(this.Handle))
				this.BeginInvoke(delegateSelectNode, new object[]{path, keys});
		}

		/// <summary>
		/// Выбрать узел дерева по пути
		/// </summary>
		private void DoSelectNodeByPath(string path, string[][] subKeys)
		{
			// Runs on the window thread, posted there by SelectFoundPath.
			tvwKeys.SelectNodeByPath(path);
		}

		/// <summary>
		/// Прочитать подразделы для каждого уровня пути
		/// </summary>
		private bool GetPathSubKeys(IWorkstation workstation, string path, out string[][] subKeys)
		{
			// subKeys stays null unless the path is usable and a connection is made.
			subKeys = null;
			try
			{
				if(path == null || path.Length == 0) return false;
				// Each prefix of the path is read, e.g. HKEY_LOCAL_MACHINE\SOFTWARE\A gives three
				// levels: the hive, HKEY_LOCAL_MACHINE\SOFTWARE, and the full path.
				string[] names = path.Split('\\');
				if(names == null || names.Length <= 0) return false;
				subKeys = new string[names.Length][];

				// Подключаемся к провайдеру
				System.Management.ManagementClass managementRegistry = WMIRegistry.ConnectToRegistry(this, workstation.DnsName);
				// The read is abandoned if the page switched to another workstation while
				// connecting.
				if(managementRegistry == null || !object.ReferenceEquals(workstation, this.WorkstationInfo)) return false;

				string current = "";
				for(int i = 0; i < names.Length; i++)
				{
					current = current + (current.Length > 0 ? "\\" : "") + names[i];
					subKeys[i] = WMIRegistry.GetRegistrySubKeys(managementRegistry, current);
					// A level that cannot be read ends the loop, leaving the deeper entries null,
					// and the method still returns true.
					if(subKeys[i] == null) break;
				}
			}
			catch(System.Exception e)
			{
				// Any exception is reported and gives false.
				WorkTracer.MessagesStream.ShowMessageException(null, e.ToString(), "RegistryError");
				return false;
			}
			return true;
		}
		#endregion

		/// <summary>
		/// Обработать изменение значика
		/// </summary>
		public void FindProgress(WMIRegistry.FindContext oContext, out bool fBreak)
		{
			// Called by WMIRegistry.Find on the search thread; setting fBreak to true asks the
			// search to end.
			fBreak = false;
			// Если анализировали не правильную станцию, то останавливаем анализ
			if(!object.ReferenceEquals(oContext.workstation_info, this.WorkstationInfo))
			{
				// A search for a workstation no longer shown gets no progress shown and is not
				// asked to stop here.
				fBreak = false;
				return;
			}

			// A stop request ends the search and hides the progress bar and stop button.
			if(this.bStopReading)
			{
				fBreak = true;
				this.ShowProgress(-1);
				return;
			}

			// Устаналиваем новое значение
			if((oContext.progress - this.progress_old) >= 0.001)
			{
				// Small steps are skipped to limit window updates: with progress_old 0.2, a report
				// of 0.2004 is ignored and 0.2015 is shown and becomes the new progress_old.
				this.ShowProgress(oContext.progress);
				this.progress_old = oContext.progress;
			}
		}

		/// <summary>
		/// Поиск в реестре
		/// </summary>
		private void FindRegistryKey(WorkTracer.Data.IWorkstation workstation_info, string path, string path0, string word, bool all, bool wholly, bool fKeys, bool fParamName, bool fParamValue)
		{
			// Created on first use and reused for every search.
			if(this.delegateFind == null) this.delegateFind = new DelegateFind(DoFindRegistryKey);
			if(this.delegateFindAR != null)
			{
				this.bStopReading = true;
				// the search may still show its progress through the window's thread while it ends
				while(!this.delegateFindAR.AsyncWaitHandle.WaitOne(100)) Application.DoEvents();
				// The old search has finished here, so its handle is dropped before the flag is
				// cleared and a new search starts.
				this.delegateFindAR = null;
			}
			// Cleared after the old search has ended, so the stop request cannot reach the new
			// one.
			this.bStopReading = false;
			if(object.ReferenceEquals(workstation_info, this.WorkstationInfo))
			{
				// Progress is shown only when the search is for the workstation currently shown.
				ShowProgress(0);

				// Активируем кнопку остановки поиска
				this.cmdStopFinding.Visible = true;
			}
			// The handle is kept so the next FindRegistryKey call can wait for this search.
			this.delegateFindAR = this.delegateFind.BeginInvoke(workstation_info, path, path0, word, all, wholly, fKeys, fParamName, fParamValue, null, null);
		}

		/// <summary>
		/// Собственно поиск
		/// </summary>
		private void DoFindRegistryKey(WorkTracer.Data.IWorkstation workstation_info, string path, string path0, string word, bool all, bool wholly, bool fKeys, bool fParamName, bool fParamValue)
		{
			// Подключаемся к провайдеру
			System.Management.ManagementClass managementRegistry = WMIRegistry.ConnectToRegistry(this, workstation_info.DnsName);
			// With no connection the search ends here without a message.
			if(managementRegistry == null) return;

			try
			{
				// Обнуляем параметры для индикатора - progress bar
				progress_old = 0;
				// Progress state is reset at the start of each search run.
				bStopReading = false;
				// Готовим контекст для поиска
				WMIRegistry.FindContext context		= new WMIRegistry.FindContext();
				// The context carries everything WMIRegistry.Find needs, including the
				// FindProgress callback; the search text is lower-cased once here.
				context.workstation_info			= workstation_info;
				context.reg_provider				= managementRegistry;
				context.find_text					= word.ToLower();
				context.fl_word_wholly				= wholly;
				context.fl_find_in_keys				= fKeys;
				context.fl_find_in_value_names		= fParamName;
				context.fl_find_in_values			= fParamValue;
				context.fProgress					= new WMIRegistry.FindProgressHandle(this.FindProgress);
				context.progress					= 0;
				context.progress_delta				= 1;
				
				bool res;
				// all comes from the dialog's subtree option: the search is rooted at path and
				// resumes at path0 relative to it.
				if(all)
				{
					string sub_path = null;
					if(path0 != path)
					{
						// The root text is removed and a leading backslash dropped, e.g. root
						// HKEY_LOCAL_MACHINE\SOFTWARE and start HKEY_LOCAL_MACHINE\SOFTWARE\A\B
						// give A\B; when start equals root, sub_path stays null.
						sub_path = path0.Replace(path, "");
						if(sub_path.Length > 0 && sub_path[0] == '\\') sub_path = sub_path.Substring(1);
					}
					res = WMIRegistry.Find(path, sub_path, 0, ref context);
				}
				else
				{
					res = WMIRegistry.Find("", path0, 0, ref context);
				}
				// A found path is stored on the workstation even if it is no longer the one shown.
				if(res)
				{
					if(context.find_path != null)
					{
						workstation_info.Registry = context.find_path;
					}
					if(object.ReferenceEquals(workstation_info, this.WorkstationInfo) && context.find_path != null)
					{
						// Selecting the found key is posted to the window thread from here.
						SelectFoundPath(context.find_path, null);
						if(context.find_value_name != null)
						{
							// When the hit is a value, the first row whose name or value text
							// equals the search word ignoring case is selected, in column 0 or
							// column 2 to show where it matched.
							for(int i = 0; i < lstParams.Items.Count; i++)
							{
								if(lstParams.Items[i].Text != null && word.ToLower() == lstParams.Items[i].Text.ToLower())
								{
									lstParams.Selection.ItemIndex = i;
									lstParams.Selection.ColumnIndex = 0;
									break;
								}
								if(lstParams.Items[i, 2].Text != null && word.ToLower() == lstParams.Items[i, 2].Text.ToLower())
								{
									lstParams.Selection.ItemIndex = i;
									lstParams.Selection.ColumnIndex = 2;
									break;
								}
							}
						}
					}
				}
				// Если поиск идет на текущей - убираем индикатор
				if(object.ReferenceEquals(workstation_info, WorkstationInfo))
				{
					ShowProgress(-1);
				}
				// A full garbage collection is forced after each search.
				System.GC.Collect();
			}
			catch(System.Exception e)
			{
				// Errors are shown, with the last argument true when the search belonged to a
				// workstation no longer shown; the progress display is then hidden for the current
				// one.
				WorkTracer.MessagesStream.ShowMessageError(this, e.Message, Loc.Get("RegistryError") + "Ц" + workstation_info.DisplayName, (!object.ReferenceEquals(workstation_info, WorkstationInfo)) ? true : false);
				// Убираем индикатор
				if(object.ReferenceEquals(workstation_info, WorkstationInfo))
				{
					ShowProgress(-1);
				}
			}
		}

		/// <summary>
		/// Художественое форматирование DWORD
		/// </summary>
		private string FormatDWORDValue(UInt32 Value)
		{
			// The first part is the value as eight lower-case hex digits after 0x, e.g. 255 gives
			// 0x000000ff, followed by the decimal form.
			StringBuilder s = new StringBuilder();
			s.AppendFormat("0x{0:x8}", Value);
			return s.ToString().Replace("Ц", "I") + "Ц\x0EЦ" + Value.ToString() + "ЦЦ";
		}

		/// <summary>
		/// Преобразует текст в целое число без знака
		/// </summary>
		private UInt32 ParseDWORDValue(string s)
		{
			// Null or empty text gives 0.
			if(s == null || s.Length == 0) return 0;
			try
			{
				// Hex form: the 0x prefix is dropped and the text is cut at its first space, e.g.
				// 0x000000ff followed by other text gives 000000ff, which parses to 255.
				if(FastString.StartWith(s, "0x"))
				{
					s = s.Substring(2);
					int p = s.IndexOf(' ');
					if(p >= 0) s = s.Substring(0, p);
					return UInt32.Parse(s, System.Globalization.NumberStyles.HexNumber);
				}
				// Without the prefix the text is read as decimal, e.g. "255".
				return UInt32.Parse(s);
			}
			catch
			{
				// Any text that does not parse gives 0, so bad input is written as 0.
				return 0;
			}
		}


		
		/// <summary>
		/// Художественое форматирование Binary
		/// </summary>
		private string FormatBinaryValue(Byte[] Value)
		{
			// Null gives an empty string, as does any formatting exception.
			if(Value == null) return "";
			try
			{
				StringBuilder s = new StringBuilder();
				for(int i = 0; i < Value.Length; i++)
				{
					s.AppendFormat("{0:2x}", Value[i]);
				}
				string ans = s.ToString();
				ans = ans.Replace("Ц", "I");
				ans = ans.Replace(" ", "0");
				return ans;
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Преобразует текст в массив байт
		/// </summary>
		private Byte[] ParseBinaryValue(string s)
		{
			// Null or empty text gives an empty array.
			if(s == null || s.Length == 0) return new byte[0];
			string t = "";
			s = s.ToUpper();
			// The text is upper-cased and only 0-9 and A-F are kept, e.g. "1a 2B-3c" becomes
			// "1A2B3C".
			for(int i = 0; i < s.Length; i++)
				if((s[i] >= '0' && s[i] <= '9') || s[i] == 'A' || s[i] == 'B' || s[i] == 'C' || s[i] == 'D' || s[i] == 'E' || s[i] == 'F') t += s[i];
			s = t;
			// Text with no hex digits at all gives an empty array.
			if(s.Length == 0) return new byte[0];

			string ss;
			try
			{
				// Two digits make one byte, rounded up: 6 digits give 3 bytes, 5 digits also give
				// 3.
				Byte[] res = new byte[(s.Length + 1)/ 2];
				for(int i = 0; i < s.Length; i += 2)
				{
					// A trailing single digit is completed before parsing.
					if(i + 1 < s.Length) ss = s.Substring(i, 2);
					else ss = s.Substring(i, 1) + "I";
					try
					{
						res[i / 2] = Byte.Parse(ss, System.Globalization.NumberStyles.HexNumber);
					}
					catch
					{
						// A pair that does not parse ends the loop, leaving the remaining bytes 0.
						break;
					}
				}
				return res;
			}
			catch
			{
				return new byte[0];
			}
		}


		/// <summary>
		/// Художественое форматирование MultiString
		/// </summary>
		private string MultiStringFormatToString(string[] Value)
		{
			// Entries are joined with the <NEW_LINE> marker, e.g. {"a","b"} gives "a<NEW_LINE>b";
			// null gives an empty string.
			if(Value == null) return "";
			try
			{
				return string.Join("<NEW_LINE>", Value);
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Преобразует текст в массив строк
		/// </summary>
		private string[] MultiStringParseString(string s)
		{
			// Null or empty text gives an empty array.
			if(s == null || s.Length == 0) return new string[0];
			s = s.Replace("<NEW_LINE>", "\x0D");
			try
			{
				return s.Split('\n');
			}
			catch
			{
				return new string[0];
			}
		}
        
        #region Чтение подразделов
		/// <summary>
		/// Обработка делегата чтения подразделов
		/// </summary>
		/// <param name="workstation"></param>
		/// <param name="path"></param>
		/// <param name="node"></param>
		private void AddChildNodes(IWorkstation workstation, string path, System.Windows.Forms.TreeNode node)
		{
			// Created on first use and reused for every background subkey read.
			if(delegateAddChildNodes == null) delegateAddChildNodes    = new DelegateReadRegistryKeySubKeys(ReadChildNodes);

			// A loading marker as the only child means a read is already running for this node, so
			// none is started.
			if(node.Nodes.Count == 1 && node.Nodes[0].Text == Loc.Get("RegistryLoadingList")) return;
			// A single child other than the placeholder is a real subkey, so the node is already
			// loaded.
			if(node.Nodes.Count == 1 && node.Nodes[0].Text != DefaultNodeName) return;

			// Children are replaced by one loading marker inside BeginUpdate and EndUpdate, so the
			// tree is redrawn once.
			tvwKeys.BeginUpdate();

			// Получаем имена подразделов
			node.Nodes.Clear();

			// Просто для загрузки дерева
			System.Windows.Forms.TreeNode child = node.Nodes.Add(Loc.Get("RegistryLoadingList"));
			// The marker uses the open-key image while the read runs.
			child.ImageIndex				= this.imageKeyOpen;
			child.SelectedImageIndex		= this.imageKeyOpen;

			tvwKeys.EndUpdate();

			// Заполняем новыми данными
			this.delegateAddChildNodesAR = delegateAddChildNodes.BeginInvoke(workstation, path, node, null, null);
			// ReadChildNodes runs in the background and swaps in the real subkeys when it
			// finishes.
			return;
		}

		/// <summary>
		/// Обработчик делегата чтения подразделов
		/// </summary>
		/// <param name="workstation"></param>
		/// <param name="path"></param>
		/// <param name="node"></param>
		private void ReadChildNodes(IWorkstation workstation, string path, System.Windows.Forms.TreeNode node)
		{
			// Если есть признак процесс должен закончится - закрываемся
			if(bStopAddingChildNodes)
			{
				delegateAddChildNodesAR = null;
				return;
			}

			// The subkeys are built on a detached node with the same text and swapped in by
			// ReplaceNodeContentAsynk in the finally block; every exit, including the early
			// returns, passes through that swap.
			System.Windows.Forms.TreeNode n = new System.Windows.Forms.TreeNode(node.Text);
			try
			{
				// Подключаемся к провайдеру
				System.Management.ManagementClass managementRegistry = WMIRegistry.ConnectToRegistry(this, workstation.DnsName);
				// With no connection the detached node stays empty, so the swap leaves the node
				// without children.
				if(managementRegistry == null)
				{
					if(object.ReferenceEquals(workstation, WorkstationInfo))
					{
						n.Nodes.Clear();
					}
					return;
				}
				// A stop request after connecting ends the read before any subkeys are fetched.
				if(bStopAddingChildNodes) return;

				// Получаем список веток
				string[] KeyNames = WMIRegistry.GetRegistrySubKeys(managementRegistry, path);
				// A key with no subkeys gets an empty child list, which removes the placeholder
				// and its expand button.
				if(KeyNames == null || KeyNames.Length == 0)
				{
					if(object.ReferenceEquals(workstation, WorkstationInfo))
					{
						n.Nodes.Clear();
					}
					return;
				}
		
				// Формируем список для дальнейшей загрузки
				int c = n.Nodes.Count;
				// Each subkey gets a placeholder child so it shows an expand button and is read
				// only when expanded.
				for(int i = 0; i < KeyNames.Length; i++)
				{
					if(i < c)
					{
						if(n.Nodes[i].Text != KeyNames[i])
						{
							n.Nodes[i].Text = KeyNames[i];
							n.Nodes[i].Nodes.Clear();
							n.Nodes[i].Nodes.Add(DefaultNodeName);
						}
					}
					else
					{
						System.Windows.Forms.TreeNode child = new System.Windows.Forms.TreeNode(KeyNames[i]);
						child.Nodes.Add(DefaultNodeName);
						n.Nodes.Add(child);
					}
				}
				// Extra nodes beyond the number of subkeys are removed from the end.
				for(int i = n.Nodes.Count - 1; i >= KeyNames.Length; i--)
				{
					n.Nodes[i].Remove();
				}
				return;
			}
			catch
			{
				if(object.ReferenceEquals(workstation, WorkstationInfo))
				{
					// A failed read marks the node with the closed-key image, if the workstation
					// is still the one shown.
					n.ImageIndex			= this.imageKeyClosed;
					n.SelectedImageIndex	= this.imageKeyClosed;
				}
			}
			finally
			{
				delegateAddChildNodesAR = null;
				// The swap happens only while this workstation is still the one shown, so a late
				// result cannot overwrite another workstation's tree.
				if(object.ReferenceEquals(workstation, WorkstationInfo)) tvwKeys.ReplaceNodeContentAsynk(node, n);
			}
		}
		#endregion

		#region Чтение значений раздела
		private void ReadRegistryValue(IWorkstation workstation, string path)
		{
			// Created on first use and reused for every value read.
			if(delegateReadKeyValues == null) delegateReadKeyValues = new DelegateReadRegistryKeyValues(ReadKeyValues);

			// Устаналиваем мутекс
			if(delegateReadKeyValuesAR != null)
			{
				// A read still running is asked to stop and waited for before the next starts;
				// this wait blocks the calling thread without pumping messages.
				bStopReadingValues = true;
				// Ждем завершения загрузки
				this.delegateReadKeyValuesAR.AsyncWaitHandle.WaitOne();
				// The flag is cleared only after the old read has ended, so it cannot stop the new
				// one.
				bStopReadingValues = false;
				this.delegateReadKeyValuesAR = null;
			}

			// Запускаем загрузку
			delegateReadKeyValuesAR = delegateReadKeyValues.BeginInvoke(workstation, path, null, null);
		}

		/// <summary>
		/// Читаем список значений раздела реестра
		/// </summary>
		private void ReadKeyValues(IWorkstation workstation, string path)
		{
			// The list is cleared at the start of every read, before the stop check.
			this.lstParams.Items.Clear();

			// Если есть признак процесс должен закончится - закрываемся
			if(bStopReadingValues)
			{
				// A stopped read clears its handle and ends without adding rows.
				delegateReadKeyValuesAR = null;
				return;
			}

			try
			{
				string[]	value_names = null;
				Int32[]		value_types = null;
				object[]	values = null;
				string[]	values_text = null;

				//Отображать дефолтное значение
				int new_index = lstParams.Items.Add(new string[]{Loc.Get("RegistryDefaultValueName"), Loc.Get("RegBinaryValue"), Loc.Get("RegistryEmptyValue")});
				// Row 0 always stands for the key's default value: stored name "", string type, no
				// stored value, shown as empty until a value with an empty name is read.
				lstParams.Items[new_index].ImageIndex				= this.imageItemString;
				lstParams.Items[new_index, 0].Value					= "";
				lstParams.Items[new_index, 1].Value					= RegTypeString;
				lstParams.Items[new_index, 2].Value					= null;

				// Выходим если пусто
				if(path == null || path.Length == 0 || path.IndexOf('\\') < 0)
				{
					// A hive path has no backslash, so for a hive only the default value row is
					// shown.
					return;
				}

				// Подключаемся к провайдеру
				System.Management.ManagementClass managementRegistry = WMIRegistry.ConnectToRegistry(this, workstation.DnsName);
				// With no connection only the default value row remains.
				if(managementRegistry == null)
				{
					return;
				}
				// A stop request after connecting ends the read before values are fetched.
				if(bStopReadingValues) return;

				// Получаем список веток
				if(!WMIRegistry.GetRegistryValues(managementRegistry, path, out value_names, out value_types, out values, out values_text))
					return;
				// A key without values keeps just the default value row.
				if(value_names == null || value_names.Length == 0)
				{
					return;
				}

				for(int i = 0; i < value_names.Length; i++)
				{
					// The flag is checked before each value so a newer selection ends this read
					// quickly.
					if(bStopReadingValues) return;
					try
					{
						// Types other than the five known codes are not shown; an exception for
						// one value skips only that value.
						switch(value_types[i])
						{
							case RegTypeString:
								// A string with an empty name is the default value, so row 0 is
								// filled instead of adding a row.
								if(value_names[i].Length == 0)
								{
									// Тут все гораздо проше - отображаем дефолтное значение для раздела (не имя ключа реестра)
									lstParams.Items[0, 0].Value				= value_names[i];
									lstParams.Items[0, 1].Value				= RegTypeString;
									// The shown text is replaced only when a value is present;
									// otherwise row 0 keeps its empty text.
									if(values[i] != null) lstParams.Items[0, 2].Text = values_text[i];
									lstParams.Items[0, 2].Value				= values[i];
								}
								else
								{
									// Дабавялем в список параметров
									new_index = lstParams.Items.Add(new string[]{value_names[i].Length == 0 ? Loc.Get("RegistryDefaultValueName") : value_names[i], Loc.Get("RegStringValue"), values_text[i]});
									// Named string values become new rows carrying the stored
									// name, type code and raw value.
									if(new_index >= 0)
									{
										lstParams.Items[new_index].ImageIndex				= this.imageItemString;
										lstParams.Items[new_index, 0].Value					= value_names[i];
										lstParams.Items[new_index, 1].Value					= RegTypeString;
										lstParams.Items[new_index, 2].Value					= values[i];
									}
								}
								break;
							case RegTypeExpandString:
								// Expandable string values become rows with their own type code.
								new_index = lstParams.Items.Add(new string[]{value_names[i], Loc.Get("RegExpandStringValue"), values_text[i]});
								if(new_index >= 0)
								{
									lstParams.Items[new_index].ImageIndex				= this.imageItemString;
									lstParams.Items[new_index, 0].Value					= value_names[i];
									lstParams.Items[new_index, 1].Value					= RegTypeExpandString;
									lstParams.Items[new_index, 2].Value					= values[i];
								}
								break;
							case RegTypeMultiString:
								// Multi-string rows also mark column 2 so the list's editor treats
								// it as a multi-string.
								new_index = lstParams.Items.Add(new string[]{value_names[i], Loc.Get("RegMultiStringValue"), values_text[i]});
								if(new_index >= 0)
								{
									lstParams.Items[new_index].ImageIndex				= this.imageItemString;
									lstParams.Items[new_index, 0].Value					= value_names[i];
									lstParams.Items[new_index, 1].Value					= RegTypeMultiString;
									lstParams.Items[new_index, 2].Value					= values[i];
									lstParams.Items[new_index, 2].ValueType				= WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.vtMultiString;
								}
								break;
							case RegTypeDWORD:
								// DWORD rows use the DWORD image and mark column 2 as UInt32.
								new_index = lstParams.Items.Add(new string[]{value_names[i], Loc.Get("RegDWORDValue"), values_text[i]});
								if(new_index >= 0)
								{
									lstParams.Items[new_index].ImageIndex				= this.imageItemDWORD;
									lstParams.Items[new_index, 0].Value					= value_names[i];
									lstParams.Items[new_index, 1].Value					= RegTypeDWORD;
									lstParams.Items[new_index, 2].Value					= values[i];
									lstParams.Items[new_index, 2].ValueType				= WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.vtUint32;
								}
								break;
							case RegTypeBinary:
								// Binary rows use the binary image and mark column 2 as binary.
								new_index = lstParams.Items.Add(new string[]{value_names[i], Loc.Get("RegBinaryValue"), values_text[i]});
								if(new_index >= 0)
								{
									lstParams.Items[new_index].ImageIndex				= this.imageItemBinary;
									lstParams.Items[new_index, 0].Value					= value_names[i];
									lstParams.Items[new_index, 1].Value					= RegTypeBinary;
									lstParams.Items[new_index, 2].Value					= values[i];
									lstParams.Items[new_index, 2].ValueType				= WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.vtBinary;
								}
								break;
						}
					}
					catch
					{
					}
				}
			}
			finally
			{
				// Сохраняняем, какую секцию читаем
				workstation.Registry = path;

				// The handle is cleared after the workstation's Registry path is saved, even after
				// a stop or a failure, and the list is redrawn through RefreshAsynk.
				delegateReadKeyValuesAR = null;
				lstParams.RefreshAsynk();
			}
		}
		#endregion

		/// <summary>
		/// Удаление раздела реестра
		/// </summary>
		private bool DeleteKey(IWorkstation workstation, string KeyName)
		{
			// Connection failure gives false; errors during the delete are shown with the
			// workstation name and give false.
			System.Management.ManagementClass managementRegistry = WMIRegistry.ConnectToRegistry(this, workstation.DnsName);
			if(managementRegistry == null) return false;
			try
			{
				return WMIRegistry.DeleteKey(managementRegistry, KeyName);
			}
			catch(System.Exception e)
			{
				WorkTracer.MessagesStream.ShowMessageError(this, e.Message, (string)Loc.Get("RegistryError") + "Ц" + workstation.DisplayName);
				return false;
			}
		}

		/// <summary>
		/// Удаление параметра реестра
		/// </summary>
		private bool DeleteValue(IWorkstation workstation, string KeyName, string ValeName)
		{
			// Same pattern as DeleteKey, for a single value under the key; "" addresses the
			// default value.
			System.Management.ManagementClass managementRegistry = WMIRegistry.ConnectToRegistry(this, workstation.DnsName);
			if(managementRegistry == null) return false;
			try
			{
				return WMIRegistry.DeleteValue(managementRegistry, KeyName, ValeName);
			}
			catch(System.Exception e)
			{
				WorkTracer.MessagesStream.ShowMessageError(this, e.Message, (string)Loc.Get("RegistryError") + "Ц" + workstation.DisplayName);
				return false;
			}
		}

		/// <summary>
		/// Создание раздела реестра
		/// </summary>
		private bool CreateKey(IWorkstation workstation, string KeyName)
		{
			// Same pattern as DeleteKey; KeyName is the full path including the new key's name.
			System.Management.ManagementClass managementRegistry = WMIRegistry.ConnectToRegistry(this, workstation.DnsName);
			if(managementRegistry == null) return false;
			try
			{
				return WMIRegistry.CreateKey(managementRegistry, KeyName);
			}
			catch(System.Exception e)
			{
				WorkTracer.MessagesStream.ShowMessageError(this, e.Message, (string)Loc.Get("RegistryError") + "Ц" + workstation.DisplayName);
				return false;
			}
		}

		/// <summary>
		/// Запись значения реестра
		/// </summary>
		private bool SetValue(IWorkstation workstation, string KeyName, string ValueName, int iValueType, object Value)
		{
			// Unlike the other registry helpers, any exception here is swallowed without a message
			// and gives false.
			try
			{
				System.Management.ManagementClass managementRegistry = WMIRegistry.ConnectToRegistry(this, workstation.DnsName);
				if(managementRegistry == null) return false;
				return WMIRegistry.SetValue(managementRegistry, KeyName, ValueName, iValueType, Value);
			}
			catch{}
			return false;
		}

		/// <summary>
		/// Переименование значения реестра
		/// </summary>
		/// <param name="workstation">РС</param>
		/// <param name="KeyName">Узел</param>
		/// <param name="ValueNameOld">Имя старого</param>
		/// <param name="ValueNameNew">Имя нового</param>
		/// <param name="iValueType">Тип нового</param>
		/// <param name="Value">Значение нового</param>
		/// <returns></returns>
		private bool RenameValue(IWorkstation workstation, string KeyName, string ValueNameOld, string ValueNameNew, int iValueType, object Value)
		{
			// && stops after the first failure: if the old value cannot be deleted, nothing is
			// written under the new name.
			return DeleteValue(workstation, KeyName, ValueNameOld) && SetValue(workstation, KeyName, ValueNameNew, iValueType, Value);
		}

		/// <summary>
		/// Отображает тип прогресса чтения
		/// </summary>
		private void ShowProgress(float progress)
		{
			// Called from the search thread as well; Invoke waits for the window thread, which is
			// why FindRegistryKey pumps messages while waiting for an old search.
			if(this.InvokeRequired)
			{
				Invoke(new VoidDelegate(delegate() { DoProgressValueRefresh(progress); }));
				return;
			}
			DoProgressValueRefresh(progress);
		}

		/// <summary>
		/// Отображает тип прогресса чтения
		/// </summary>
		private void DoProgressValueRefresh(float progress)
		{
			// The argument only chooses between hiding and showing: below zero hides the bar and
			// stop button, e.g. ShowProgress(-1) at the end of a search; zero or more shows them.
			this.lstParams.Refresh();
			if(progress < 0)
			{
				this.pbStatus.Hide();
				this.cmdStopFinding.Visible = false;
			}
			else
			{
				this.pbStatus.Show();
				this.cmdStopFinding.Visible = true;
			}
		}

		/// <summary>
		/// Signatures for the BeginInvoke calls; DelegateSelectPath serves both the background path
		/// step and the post to the window thread.
		/// </summary>
		private delegate void DelegateSelectPath(string path, string[][] subKeys);
		private delegate void DelegateReadRegistryKeySubKeys(IWorkstation workstation, string path, System.Windows.Forms.TreeNode node);
		private delegate void DelegateReadRegistryKeyValues(IWorkstation workstation, string path);
		private delegate void DelegateFind(IWorkstation workstation_info, string path, string path0, string word, bool all, bool wholly, bool fKeys, bool fParamName, bool fParamValue);
	}
}
