/*
 * Lists the Windows services of the selected computer and lets the user start, stop, pause, resume
 * or restart them, or change their start mode, over WMI; the list can also be saved as a report
 * file. When a workstation is shown, UpdateWorkstationInfo fills the list from the service entries
 * cached on the workstation, or from a stored snapshot picked in the time combo box. It may also
 * queue a reload through UpdateListBegin, which leads to UpdateList, where WMI is queried and the
 * result is merged back into the cached list. Each raw service entry is a set of key=value lines
 * separated by newlines; it is stored on its row and read back by the menu handlers. Each
 * context-menu command queues a thread-pool worker that calls a Win32_Service method and reports
 * any nonzero return code; on success the worker reloads the list and assigns WorkstationInfo to
 * itself.
 */
using System;
using System.Management;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Xml;
using Microsoft.Win32;

using Torbetra;
using CyraTia.DataBase;

using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Plugin;
using WorkTracer.Reporting;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows.WMI;

using Tools = WorkTracer.Tools;

namespace WorkTracerPlugins.Workstation {
	/// <summary>
	/// Summary description for WorkstationServicesPage.
	/// </summary>
	public class WorkstationServicesPage : WorkstationControlPlugin {
		#region Fields
		private WorkTracer.Windows.Forms.ListView listView_services;
		private System.Windows.Forms.ProgressBar progressBar;
		private WorkTracer.Windows.Forms.Button button_buy;
		private WorkTracer.Windows.Forms.ContextMenu contextMenu_list;

		private WorkTracer.Windows.Forms.MenuItem menuItem_start;
		private WorkTracer.Windows.Forms.MenuItem menuItem_stop;
		private WorkTracer.Windows.Forms.MenuItem menuItem_pause;
		private WorkTracer.Windows.Forms.MenuItem menuItem_continue;
		private WorkTracer.Windows.Forms.MenuItem menuItem_restart;
		private WorkTracer.Windows.Forms.MenuItem menuItem_separator1;
		private WorkTracer.Windows.Forms.MenuItem menuItem_start_mode;
		private WorkTracer.Windows.Forms.MenuItem menuItem_auto;
		private WorkTracer.Windows.Forms.MenuItem menuItem_manual;
		private WorkTracer.Windows.Forms.MenuItem menuItem_disabled;
		private WorkTracer.Windows.Forms.MenuItem menuItem_separator2;
		private WorkTracer.Windows.Forms.MenuItem menuItem_properties;
		private WorkTracer.Windows.Forms.MenuItem menuItem_separator3;
		private WorkTracer.Windows.Forms.MenuItem memuItem_copy;
		private WorkTracer.Windows.Forms.MenuItem menuItem_save;
		private WorkTracer.Windows.Forms.MenuItem menuItem_separator4;
		private WorkTracer.Windows.Forms.MenuItem menuItem_refresh;

		private WorkTracer.Windows.Forms.ComboBox comboBox_time;
		private System.Windows.Forms.Label label_last_update_time;
		
		private System.ComponentModel.Container components;
		private bool m_ReadFlag = false;
		/// <summary>
		/// Delegate for the background report save. It stays null until SaveReportToFileAsync first
		/// needs it, then is created once and reused for later saves.
		/// </summary>
		private SaveReport save_report = null;
		#endregion

		#region WorkstationControlPlugin Members
		/// <summary>
		/// The DisplayName.
		/// </summary>
		public override string DisplayName {
			get { 
				// Joins the translated computer label and the services label with a backslash.
				// Only the first part goes through the translator; the second is returned as
				// written.
				return Tools.Language.Translate("Компьютер")+@"\"+"Сервисы"; 
			}
		}
		/// <summary>
		/// The Image.
		/// </summary>
		public override Image Image {
			get { 
				return Tools.Language.GetImage("service.ico");
			}
		}
		/// <summary>
		/// The Description.
		/// </summary>
		public override string Description {
			get { 
				return Tools.Language.Translate("Показывает состояние и и позволяет управлять сервисами");
			}
		}
		/// <summary>
		/// The Category.
		/// </summary>
		public override PluginCategory Category {
			get { 
				return PluginCategory.Workstations;
			}
		}
		/// <summary>
		/// Index.
		/// </summary>
		public override int Index {
			get { 
				return 11; 
			}
		}
		#endregion

		#region Base
		/// <summary>
		/// Constructor.
		/// </summary>
		public WorkstationServicesPage() {
			// InitializeComponent has to run first, because CustomInitialize sets images, columns
			// and translated texts on the controls it creates. With the order swapped, those
			// fields would still be null.
			InitializeComponent();

			CustomInitialize();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// InitializeComponent never assigns components, so the null check keeps Dispose from
			// failing. The child controls in Controls are disposed by the base Control.Dispose.
			if( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify.
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.listView_services = new WorkTracer.Windows.Forms.ListView();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.button_buy = new WorkTracer.Windows.Forms.Button();
			this.contextMenu_list = new WorkTracer.Windows.Forms.ContextMenu();
			this.menuItem_start = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem_stop = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem_pause = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem_continue = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem_restart = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem_separator1 = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem_start_mode = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem_auto = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem_manual = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem_disabled = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem_separator2 = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem_properties = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem_separator3 = new WorkTracer.Windows.Forms.MenuItem();
			this.memuItem_copy = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem_save = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem_separator4 = new WorkTracer.Windows.Forms.MenuItem();
			this.menuItem_refresh = new WorkTracer.Windows.Forms.MenuItem();
			this.comboBox_time = new WorkTracer.Windows.Forms.ComboBox();
			this.label_last_update_time = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// listView_services
			// 
			this.listView_services.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.listView_services.ColumnFont = new System.Drawing.Font("Courier New", 10F);
			this.listView_services.ColumnHeight = 22;
			this.listView_services.ColumnTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.listView_services.CommentHeight = 26;
			this.listView_services.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView_services.Editable = false;
			this.listView_services.EnableCollumnClick = true;
			this.listView_services.EnableFullRowSelect = true;
			this.listView_services.EnableMultiSelect = false;
			this.listView_services.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.listView_services.HotColor = System.Drawing.Color.FromArgb(((System.Byte)(100)), ((System.Byte)(200)), ((System.Byte)(208)), ((System.Byte)(225)));
			this.listView_services.Image = null;
			this.listView_services.ItemHeight = 20;
			this.listView_services.ItemTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.listView_services.Location = new System.Drawing.Point(0, 0);
			this.listView_services.Name = "listView_services";
			this.listView_services.SecondColor = System.Drawing.Color.DarkGray;
			this.listView_services.SelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(200)), ((System.Byte)(208)), ((System.Byte)(225)));
			this.listView_services.Size = new System.Drawing.Size(933, 756);
			this.listView_services.TabIndex = 0;
			this.listView_services.Theme = WorkTracer.Windows.Forms.ControlThemes.Office2003;
			this.listView_services.VisibleChanged += new System.EventHandler(this.listView_services_VisibleChanged);
			this.listView_services.ItemRightClick += new WorkTracer.Windows.Forms.ListView.ItemRightClickHandler(this.listView_services_ItemRightClick);
			this.listView_services.ItemDoubleClick += new WorkTracer.Windows.Forms.ListView.ItemDoubleClickHandler(this.listView_services_ItemDoubleClick);
			// 
			// progressBar
			// 
			this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar.Location = new System.Drawing.Point(678, 712);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(236, 16);
			this.progressBar.TabIndex = 5;
			this.progressBar.Value = 30;
			this.progressBar.Visible = false;
			// 
			// button_buy
			// 
			this.button_buy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button_buy.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.button_buy.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.button_buy.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.button_buy.Location = new System.Drawing.Point(840, 731);
			this.button_buy.Name = "button_buy";
			this.button_buy.SecondColor = System.Drawing.Color.DarkGray;
			this.button_buy.Size = new System.Drawing.Size(90, 22);
			this.button_buy.TabIndex = 6;
			this.button_buy.Text = "Обновить";
			this.button_buy.Click += new System.EventHandler(this.button_update_Click);
			// 
			// contextMenu_list
			// 
			this.contextMenu_list.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.contextMenu_list.ItemHeight = 20;
			this.contextMenu_list.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.menuItem_start,
																							  this.menuItem_stop,
																							  this.menuItem_pause,
																							  this.menuItem_continue,
																							  this.menuItem_restart,
																							  this.menuItem_separator1,
																							  this.menuItem_start_mode,
																							  this.menuItem_separator2,
																							  this.menuItem_properties,
																							  this.menuItem_separator3,
																							  this.memuItem_copy,
																							  this.menuItem_save,
																							  this.menuItem_separator4,
																							  this.menuItem_refresh});
			this.contextMenu_list.SecondColor = System.Drawing.Color.DarkGray;
			this.contextMenu_list.Theme = WorkTracer.Windows.Forms.ControlThemes.Office2003;
			this.contextMenu_list.WidthMin = 0;
			// 
			// menuItem_start
			// 
			this.menuItem_start.ID = 0;
			this.menuItem_start.Image = null;
			this.menuItem_start.Index = 0;
			this.menuItem_start.OwnerDraw = true;
			this.menuItem_start.Text = "Запустить";
			this.menuItem_start.Value = null;
			this.menuItem_start.Click += new System.EventHandler(this.menuItem_start_Click);
			// 
			// menuItem_stop
			// 
			this.menuItem_stop.ID = 0;
			this.menuItem_stop.Image = null;
			this.menuItem_stop.Index = 1;
			this.menuItem_stop.OwnerDraw = true;
			this.menuItem_stop.Text = "Остановить";
			this.menuItem_stop.Value = null;
			this.menuItem_stop.Click += new System.EventHandler(this.menuItem_stop_Click);
			// 
			// menuItem_pause
			// 
			this.menuItem_pause.ID = 0;
			this.menuItem_pause.Image = null;
			this.menuItem_pause.Index = 2;
			this.menuItem_pause.OwnerDraw = true;
			this.menuItem_pause.Text = "Приостановить";
			this.menuItem_pause.Value = null;
			this.menuItem_pause.Click += new System.EventHandler(this.menuItem_pause_Click);
			// 
			// menuItem_continue
			// 
			this.menuItem_continue.ID = 0;
			this.menuItem_continue.Image = null;
			this.menuItem_continue.Index = 3;
			this.menuItem_continue.OwnerDraw = true;
			this.menuItem_continue.Text = "Продолжить";
			this.menuItem_continue.Value = null;
			this.menuItem_continue.Click += new System.EventHandler(this.menuItem_continue_Click);
			// 
			// menuItem_restart
			// 
			this.menuItem_restart.ID = 0;
			this.menuItem_restart.Image = null;
			this.menuItem_restart.Index = 4;
			this.menuItem_restart.OwnerDraw = true;
			this.menuItem_restart.Text = "Перезапустить";
			this.menuItem_restart.Value = null;
			this.menuItem_restart.Click += new System.EventHandler(this.menuItem_restart_Click);
			// 
			// menuItem_separator1
			// 
			this.menuItem_separator1.ID = 0;
			this.menuItem_separator1.Image = null;
			this.menuItem_separator1.Index = 5;
			this.menuItem_separator1.OwnerDraw = true;
			this.menuItem_separator1.Text = "-";
			this.menuItem_separator1.Value = null;
			// 
			// menuItem_start_mode
			// 
			this.menuItem_start_mode.ID = 0;
			this.menuItem_start_mode.Image = null;
			this.menuItem_start_mode.Index = 6;
			this.menuItem_start_mode.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.menuItem_auto,
																							this.menuItem_manual,
																							this.menuItem_disabled});
			this.menuItem_start_mode.OwnerDraw = true;
			this.menuItem_start_mode.Text = "Тип запуска";
			this.menuItem_start_mode.Value = null;
			// 
			// menuItem_auto
			// 
			this.menuItem_auto.ID = 0;
			this.menuItem_auto.Image = null;
			this.menuItem_auto.Index = 0;
			this.menuItem_auto.OwnerDraw = true;
			this.menuItem_auto.Text = "Авто";
			this.menuItem_auto.Value = null;
			this.menuItem_auto.Click += new System.EventHandler(this.menuItem_auto_Click);
			// 
			// menuItem_manual
			// 
			this.menuItem_manual.ID = 0;
			this.menuItem_manual.Image = null;
			this.menuItem_manual.Index = 1;
			this.menuItem_manual.OwnerDraw = true;
			this.menuItem_manual.Text = "Вручную";
			this.menuItem_manual.Value = null;
			this.menuItem_manual.Click += new System.EventHandler(this.menuItem_manual_Click);
			// 
			// menuItem_disabled
			// 
			this.menuItem_disabled.ID = 0;
			this.menuItem_disabled.Image = null;
			this.menuItem_disabled.Index = 2;
			this.menuItem_disabled.OwnerDraw = true;
			this.menuItem_disabled.Text = "Отключено";
			this.menuItem_disabled.Value = null;
			this.menuItem_disabled.Click += new System.EventHandler(this.menuItem_disabled_Click);
			// 
			// menuItem_separator2
			// 
			this.menuItem_separator2.ID = 0;
			this.menuItem_separator2.Image = null;
			this.menuItem_separator2.Index = 7;
			this.menuItem_separator2.OwnerDraw = true;
			this.menuItem_separator2.Text = "-";
			this.menuItem_separator2.Value = null;
			// 
			// menuItem_properties
			// 
			this.menuItem_properties.ID = 0;
			this.menuItem_properties.Image = null;
			this.menuItem_properties.Index = 8;
			this.menuItem_properties.OwnerDraw = true;
			this.menuItem_properties.Text = "Свойства";
			this.menuItem_properties.Value = null;
			this.menuItem_properties.Click += new System.EventHandler(this.menuItem_properties_Click);
			// 
			// menuItem_separator3
			// 
			this.menuItem_separator3.ID = 0;
			this.menuItem_separator3.Image = null;
			this.menuItem_separator3.Index = 9;
			this.menuItem_separator3.OwnerDraw = true;
			this.menuItem_separator3.Text = "-";
			this.menuItem_separator3.Value = null;
			// 
			// memuItem_copy
			// 
			this.memuItem_copy.ID = 0;
			this.memuItem_copy.Image = null;
			this.memuItem_copy.Index = 10;
			this.memuItem_copy.OwnerDraw = true;
			this.memuItem_copy.Text = "Копировать";
			this.memuItem_copy.Value = null;
			this.memuItem_copy.Click += new System.EventHandler(this.memuItem_copy_Click);
			// 
			// menuItem_save
			// 
			this.menuItem_save.ID = 0;
			this.menuItem_save.Image = null;
			this.menuItem_save.Index = 11;
			this.menuItem_save.OwnerDraw = true;
			this.menuItem_save.Text = "Сохранить";
			this.menuItem_save.Value = null;
			this.menuItem_save.Click += new System.EventHandler(this.menuItem_save_Click);
			// 
			// menuItem_separator4
			// 
			this.menuItem_separator4.ID = 0;
			this.menuItem_separator4.Image = null;
			this.menuItem_separator4.Index = 12;
			this.menuItem_separator4.OwnerDraw = true;
			this.menuItem_separator4.Text = "-";
			this.menuItem_separator4.Value = null;
			// 
			// menuItem_refresh
			// 
			this.menuItem_refresh.ID = 0;
			this.menuItem_refresh.Image = null;
			this.menuItem_refresh.Index = 13;
			this.menuItem_refresh.OwnerDraw = true;
			this.menuItem_refresh.Text = "Обновить";
			this.menuItem_refresh.Value = null;
			this.menuItem_refresh.Click += new System.EventHandler(this.menuItem_refresh_Click);
			// 
			// comboBox_time
			// 
			this.comboBox_time.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBox_time.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.comboBox_time.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox_time.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this.comboBox_time.Image = null;
			this.comboBox_time.Location = new System.Drawing.Point(678, 731);
			this.comboBox_time.Name = "comboBox_time";
			this.comboBox_time.SecondColor = System.Drawing.Color.DarkGray;
			this.comboBox_time.Size = new System.Drawing.Size(156, 21);
			this.comboBox_time.Sorted = true;
			this.comboBox_time.TabIndex = 12;
			this.comboBox_time.Theme = WorkTracer.Windows.Forms.ControlThemes.Office2003;
			this.comboBox_time.SelectionChangeCommitted += new System.EventHandler(this.comboBox_time_SelectionChangeCommitted);
			// 
			// label_last_update_time
			// 
			this.label_last_update_time.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.label_last_update_time.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.label_last_update_time.Location = new System.Drawing.Point(562, 734);
			this.label_last_update_time.Name = "label_last_update_time";
			this.label_last_update_time.Size = new System.Drawing.Size(110, 13);
			this.label_last_update_time.TabIndex = 13;
			this.label_last_update_time.Text = "Время обновления";
			this.label_last_update_time.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// WorkstationServicesPage
			// 
			this.Controls.Add(this.label_last_update_time);
			this.Controls.Add(this.comboBox_time);
			this.Controls.Add(this.button_buy);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.listView_services);
			this.Name = "WorkstationServicesPage";
			this.Size = new System.Drawing.Size(933, 756);
			this.ResumeLayout(false);

		}
		#endregion

		#region CustomInitialize
		/// <summary>
		/// The CustomInitialize.
		/// </summary>
		protected void CustomInitialize() {
			// Language...
			button_buy.Image = Tools.Language.GetImage("update.ico");
			// The button and label are passed whole to the translator, while each menu item has
			// its Text replaced by the translated string of its designer text.
			Tools.Language.Translate(button_buy);
			Tools.Language.Translate(label_last_update_time);
			menuItem_start.Text = Tools.Language.Translate(menuItem_start.Text);
			menuItem_stop.Text = Tools.Language.Translate(menuItem_stop.Text);
			menuItem_pause.Text = Tools.Language.Translate(menuItem_pause.Text);
			menuItem_continue.Text = Tools.Language.Translate(menuItem_continue.Text);
			menuItem_restart.Text = Tools.Language.Translate(menuItem_restart.Text);
			menuItem_start_mode.Text = Tools.Language.Translate(menuItem_start_mode.Text);
			menuItem_auto.Text = Tools.Language.Translate(menuItem_auto.Text);
			menuItem_manual.Text = Tools.Language.Translate(menuItem_manual.Text);
			menuItem_disabled.Text = Tools.Language.Translate(menuItem_disabled.Text);
			menuItem_properties.Text = Tools.Language.Translate(menuItem_properties.Text);
			memuItem_copy.Text = Tools.Language.Translate(memuItem_copy.Text);
			menuItem_save.Text = Tools.Language.Translate(menuItem_save.Text);
			menuItem_refresh.Text = Tools.Language.Translate(menuItem_refresh.Text);
			// ListView...
			listView_services.Columns.Add( Tools.Language.Translate("Имя сервиса") , 200 );
			listView_services.Columns.Add( Tools.Language.Translate("Имя для вывода") , 150 );
			listView_services.Columns.Add( Tools.Language.Translate("Состояние") , 90 );
			listView_services.Columns.Add( Tools.Language.Translate("Тип запуска") , 90 );
			listView_services.Columns.Add( Tools.Language.Translate("Описание") , 120 );
			// The image order sets the indices used later: 0 for every new row, 1 for a row whose
			// state is stopped, and 2, 3 and 4 for running, stopped and paused state cells.
			// Inserting an image earlier in the list would shift all of them.
			listView_services.Images.Add( Tools.Language.GetImage("service.ico") );
			listView_services.Images.Add( Tools.Language.GetImage("service_auto.ico") );
			listView_services.Images.Add( Tools.Language.GetImage("service_running.ico") );
			listView_services.Images.Add( Tools.Language.GetImage("service_stopped.ico") );
			listView_services.Images.Add( Tools.Language.GetImage("service_paused.ico") );
			// ContextMenu
			menuItem_start.Image = Tools.Language.GetImage("start.ico");
			menuItem_stop.Image = Tools.Language.GetImage("stop.ico");
			menuItem_pause.Image = Tools.Language.GetImage("pause.ico");
			menuItem_continue.Image = Tools.Language.GetImage("continue.ico");
			menuItem_restart.Image = Tools.Language.GetImage("restart.ico");
			menuItem_properties.Image = Tools.Language.GetImage("properties.ico");
			menuItem_refresh.Image = Tools.Language.GetImage("update.ico");
			menuItem_save.Image = Tools.Language.GetImage("save.ico");
			// Subscribes to this page's own RequiredReload event, which UpdateList raises through
			// OnRequiredReload once a user-requested WMI connection succeeds.
			RequiredReload += new RequiredReloadHandle(WorkstationControlPlugin_RequiredReload);
		}
		#endregion

		#region UpdateWorkstationInfo
		/// <summary>
		/// Called when User select workstation item.
		/// </summary>
		/// <param name="info">A selected Workstation info.</param>
		public override void UpdateWorkstationInfo( IWorkstation info ) {
			// Clearing comes first, so both the null case and the no-data case show nothing left
			// over from the previously shown workstation.
			listView_services.Items.Clear();
			if( info == null ) {
				listView_services.Text = null;
				return;
			}

			bool enable_connect = false;
			bool enable_reload = false;
			// The first setting decides whether a workstation without cached services is fetched
			// automatically. The second decides whether a workstation that already has cached
			// services gets a refresh anyway.
			enable_connect = WorkTracerDataBaseTools.Settings.EnableAutoConnectAndLoad;
			enable_reload = WorkTracerDataBaseTools.Settings.EnableAutoConnectAndReLoad;

			if( info.Services == null || info.Services.Length == 0 ) {
				// A fetch starts only when the workstation differs from the last one shown.
				// Redrawing the same workstation, for example after a snapshot time is picked,
				// therefore does not queue another WMI round trip. The call passes WorkstationInfo
				// rather than info.
				if( info != LastWorkstationInfo && enable_connect == true) {
					// Reload...
					UpdateListBegin( WorkstationInfo , true );
				}
			}else {
				// serts starts as the live cached list. It is replaced below only when a stored
				// snapshot's time equals the selected combo entry.
				string[] serts = info.Services;
				CyraTia.DataBase.Workstation ws = (CyraTia.DataBase.Workstation)info;
				// MaxValue means no snapshot is chosen. When the blank entry or nothing is
				// selected, dt stays MaxValue, no stored time is expected to equal it, and the
				// cached list is shown.
				DateTime dt = DateTime.MaxValue;
				if( comboBox_time.SelectedItem != null && comboBox_time.SelectedItem.GetType() == typeof(DateTime) ) {
					dt = (DateTime)comboBox_time.SelectedItem;
				}
				// The combo box is rebuilt on every call because the workstation may have changed.
				// The old index is kept so that the user's choice survives the rebuild.
				int sel_index = comboBox_time.SelectedIndex;
				comboBox_time.Items.Clear();
				// The blank entry stands for the live list, and the refresh button selects index 0
				// to return to it. Because the combo box is sorted and an empty string sorts
				// before any text, the blank entry stays first.
				comboBox_time.Items.Add("");
				// Each workstation value named sn_Services is one saved snapshot of the service
				// list. Its time becomes a combo entry, and the snapshot whose time equals dt is
				// decoded with HtmlDecodeStringList into the entries shown.
				foreach( WorkstationValue wsv in ws.WorkstationValues ) {
					if( wsv.Name == CyraTia.DataBase.Workstation.sn_Services ) {
						comboBox_time.Items.Add(wsv.DateTime);
						if( dt == wsv.DateTime ) {
							serts = WorkTracer.Tools.HtmlDecodeStringList(wsv.Value);
						}
					}
				}
				m_ReadFlag = true;
				// Restoring the old index can throw when the rebuilt list is shorter. For example,
				// index 3 fails after switching to a workstation with two snapshots, which gives
				// three entries. The exception is swallowed and the combo box keeps whatever
				// selection it has.
				try {
					comboBox_time.SelectedIndex = sel_index;
				}catch{
				}
				// Pending window messages are processed here, before the flag is lowered again.
				Application.DoEvents();
				m_ReadFlag = false;

				// Null or empty entries are skipped and produce no row. Every other entry adds
				// exactly one row, even if none of its lines match a known key.
				for( int i = 0; i < serts.Length; i ++ ) {
					if( serts[i] == null || serts[i].Length == 0 ) {
						continue;
					}
					// The entry is split into lines, and each line is matched below by its key
					// prefix, case-sensitively. A line whose key is not listed below is ignored
					// for display but stays in the raw entry.
					string[] pt = serts[i].Split( '\n' );
					if( pt == null ) {
						continue;
					}
					// A row is added with one empty string per column, so cells 0 to 4 all exist
					// before any of them is assigned.
					int sel = listView_services.Items.Add( new string[ listView_services.Columns.Count ] );
					listView_services.Items[sel].ImageIndex = 0;
					listView_services.Items[sel,1].ValueType = WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.Object;
					// The whole raw entry is stored as the first cell's value. The copy,
					// properties and command handlers later read from it keys that have no column,
					// such as AcceptPause, AcceptStop and Name.
					listView_services.Items[sel,0].Value = serts[i];
					for( int j = 0; j < pt.Length; j ++ ) {
						// Example: the entry "Name=Spooler\nDisplayName=Print
						// Spooler\nState=Running\nStartMode=Auto" gives cell 0 "Print Spooler",
						// cell 1 "Spooler", cell 2 "Running" with image 2, and cell 3 "Auto".
						if( pt[j].IndexOf("DisplayName=") == 0 ) {
							listView_services.Items[sel,0].Text = pt[j].Substring("DisplayName=".Length);
						}
						// IndexOf must return 0, so the "DisplayName=" line does not match this
						// test. Only a line that begins with "Name=" fills cell 1.
						if( pt[j].IndexOf("Name=") == 0 ) {
							listView_services.Items[sel,1].Text = pt[j].Substring("Name=".Length);
						}
						if( pt[j].IndexOf("State=") == 0 ) {
							listView_services.Items[sel,2].Text = pt[j].Substring("State=".Length);
							// States are compared in lower case, so "Stopped" and "stopped" both
							// match. A stopped service also gets row image 1 besides its cell
							// image, and a state not listed in the switch gets no cell image.
							if( listView_services.Items[sel,2].Text.ToLower() == "stopped" ) {
								listView_services.Items[sel].ImageIndex = 1;
							}
							switch( listView_services.Items[sel,2].Text.ToLower() ) {
								case "running":
									listView_services.Items[sel,2].ImageIndex = 2;
									break;
								case "stopped":
									listView_services.Items[sel,2].ImageIndex = 3;
									break;
								case "paused":
									listView_services.Items[sel,2].ImageIndex = 4;
									break;
							}
						}
						if( pt[j].IndexOf("StartMode=") == 0 ) {
							listView_services.Items[sel,3].Text = pt[j].Substring("StartMode=".Length);
						}
						if( pt[j].IndexOf("Description=") == 0 ) {
							listView_services.Items[sel,4].Text = pt[j].Substring("Description=".Length);
						}
					}
				}
				// Even when cached data is shown, a newly selected workstation gets a refresh if
				// the auto-reload setting is on. The value true marks it as a background reload:
				// it waits first and shows no error dialog when the connection fails.
				if( info != LastWorkstationInfo && enable_reload == true) {
					// Begin only update list...
					UpdateListBegin( info , true );
				}
			}

			// Clears the selection, so handlers that check Selection.Item cannot act on a row
			// index left over from the previous list.
			listView_services.Selection.ItemIndex = -1;

			if( info.Services == null || info.Services.Length == 0 ) {
				listView_services.Text = DisplayName.Trim()+" "+Tools.Language.Translate("... нет данных")+" ...";
			}

			listView_services.Selection.ColumnIndex = -1;
			listView_services.SortByColumn(0, true, false);
			// The list's title text is always set to the computer label followed by the
			// workstation's ToString.
			listView_services.Text = Tools.Language.Translate("Компьютер")+" "+ info.ToString();
			listView_services.Refresh();
		}
		#endregion

		#region button_update_Click
		private void button_update_Click(object sender, System.EventArgs e) {
			if( WorkstationInfo == null ) {
				return;
			}
			try {
				// Index 0 is the blank entry, so a manual refresh switches the view back to the
				// live list. The try block covers an empty combo box, where setting index 0
				// throws.
				comboBox_time.SelectedIndex = 0;
			}catch{
			}
			// The value false marks a user request. There is no start delay, connection errors are
			// shown in a message box, and RequiredReload is raised once the connection succeeds.
			UpdateListBegin( WorkstationInfo , false);
			listView_services.Focus();
		}
		#endregion

		#region menuItem_clear_Click
		private void menuItem_clear_Click(object sender, System.EventArgs e) {
			WorkstationInfo.Services = null;
			WorkstationInfo = WorkstationInfo;
		}
		#endregion

		#region comboBox_time_SelectionChangeCommitted
		private void comboBox_time_SelectionChangeCommitted(object sender, System.EventArgs e) {
			// Assigns the current workstation to itself so that the base property's setter runs
			// again with the newly chosen snapshot time.
			WorkstationInfo = WorkstationInfo;
		}
		#endregion

		#region listView_services_ItemRightClick
		private void listView_services_ItemRightClick(WorkTracer.Windows.Forms.ListView.Item item, int item_index, int column_index, Rectangle item_rect) {
			if( item != null ) {
				// Every item is first made visible, enabled and unchecked, then narrowed below.
				// Without this reset, a choice from an earlier right-click, such as hidden items
				// after a click on empty space, would carry over.
				for( int i = 0; i < contextMenu_list.MenuItems.Count; i ++ ) {
					contextMenu_list.MenuItems[ i ].Visible = true;
					contextMenu_list.MenuItems[ i ].Enabled = true;
				}
				for( int j = 0; j < menuItem_start_mode.MenuItems.Count; j ++ ) {
					menuItem_start_mode.MenuItems[ j ].Visible = true;
					menuItem_start_mode.MenuItems[ j ].Enabled = true;
					menuItem_start_mode.MenuItems[ j ].Checked = false;
				}
				// The state decides which commands are enabled. A state other than stopped,
				// running or paused leaves every command enabled.
				if( listView_services.Items[ item_index , 2 ] != null && listView_services.Items[ item_index , 2 ].Text != null && listView_services.Items[ item_index , 2 ].Text.Length > 0 ) {
					string state = listView_services.Items[ item_index , 2 ].Text.ToLower();
					if( state == "stopped" ) {
						menuItem_start.Enabled = true;
						menuItem_stop.Enabled = false;
						menuItem_pause.Enabled = false;
						menuItem_continue.Enabled = false;
						menuItem_restart.Enabled = false;
					}else if( state == "running" ) {
						menuItem_start.Enabled = false;
						menuItem_stop.Enabled = true;
						menuItem_pause.Enabled = true;
						menuItem_continue.Enabled = false;
						menuItem_restart.Enabled = true;
					}else if( state == "paused" ) {
						menuItem_start.Enabled = false;
						menuItem_stop.Enabled = true;
						menuItem_pause.Enabled = false;
						menuItem_continue.Enabled = true;
						menuItem_restart.Enabled = true;
					}
				}
				// AcceptPause and AcceptStop are read from the raw entry, and a value of "false"
				// overrides the state-based choice. Example: a running service with
				// AcceptStop=False ends with stop and restart disabled while pause stays enabled.
				string value = listView_services.Items[item_index].Value as string;
				string accept_pause = Tools.GetValueFromSprList( value , "AcceptPause" , "\n" );
				string accept_stop = Tools.GetValueFromSprList( value , "AcceptStop" , "\n" );
				if( accept_pause.ToLower() == "false" ) {
					menuItem_pause.Enabled = false;
					menuItem_continue.Enabled = false;
				}
				if( accept_stop.ToLower() == "false" ) {
					menuItem_stop.Enabled = false;
					menuItem_restart.Enabled = false;
				}
				// One start-mode item is checked for each known mode. Disabled additionally turns
				// off start, pause, continue and restart, while stop keeps whatever the state
				// checks gave it.
				if( listView_services.Items[ item_index , 3 ] != null && listView_services.Items[ item_index , 3 ].Text != null && listView_services.Items[ item_index , 3 ].Text.Length > 0 ) {
					string start_mode = listView_services.Items[ item_index , 3 ].Text.ToLower();
					if( start_mode == "auto" ) {
						menuItem_auto.Checked = true;
					}else if( start_mode == "manual" ) {
						menuItem_manual.Checked = true;
					}else if( start_mode == "disabled" ) {
						menuItem_disabled.Checked = true;
						menuItem_start.Enabled = false;
						menuItem_pause.Enabled = false;
						menuItem_continue.Enabled = false;
						menuItem_restart.Enabled = false;
					}
				}
			}else {
				// A click outside any row hides every item except save, the separator before
				// refresh, and refresh, since the other commands need a service.
				for( int i = 0; i < contextMenu_list.MenuItems.Count; i ++ ) {
					contextMenu_list.MenuItems[ i ].Visible = false;
				}
				menuItem_save.Visible = true;
				menuItem_separator4.Visible = true;
				menuItem_refresh.Visible = true;
			}
			// The cursor's screen position is converted to this page's client coordinates, because
			// the menu is shown relative to the page.
			contextMenu_list.Show( this , PointToClient( Cursor.Position ) );
		}
		#endregion

		#region listView_services_ItemDoubleClick
		private void listView_services_ItemDoubleClick(WorkTracer.Windows.Forms.ListView.Item item, int item_index, int column_index, Rectangle item_rect) {
			// A double click runs the properties command, which works on the current selection and
			// returns at once if no row is selected.
			menuItem_properties_Click( this, EventArgs.Empty );
		}
		#endregion

		#region memuItem_copy_Click
		private void memuItem_copy_Click(object sender, System.EventArgs e) {
			// Returns without touching the clipboard when no row is selected.
			if( listView_services.Selection.Item == null ) {
				return;
			}
			try {
				string value = (string)listView_services.Items[listView_services.Selection.ItemIndex].Value;
				// The information markers are removed from the raw entry before copying. The
				// argument true keeps the data on the clipboard after the application exits. Any
				// exception, such as a null value or a busy clipboard, is swallowed, and the
				// clipboard is left as it was.
				value = value.Replace("[%INFORMATION%]","");
				value = value.Replace("[%END_INFORMATION%]","");
				Clipboard.SetDataObject( value , true );
			}catch{
			}
		}
		#endregion

		#region menuItem_refresh_Click
		private void menuItem_refresh_Click(object sender, System.EventArgs e) {
			button_update_Click( this, EventArgs.Empty );
		}
		#endregion

		#region menuItem_properties_Click
		private void menuItem_properties_Click(object sender, System.EventArgs e) {
			if( listView_services.Selection.Item == null ) {
				return;
			}
			Dialogs.DlgServiceProperties dlg = new Dialogs.DlgServiceProperties();
			dlg.WorkstationInfo = WorkstationInfo;
			// The dialog receives the workstation and the raw entry of the selected row. The list
			// is reloaded as a user request only when the dialog reports that a reload is needed.
			dlg.Service = listView_services.Items[listView_services.Selection.ItemIndex].Value as string;
			dlg.ShowDialog(this);
			if( dlg.IsNecessaryReload == true ) {
				UpdateListBegin( WorkstationInfo , false);
			}
		}
		#endregion

		#region menuItem_save_Click
		private void menuItem_save_Click(object sender, System.EventArgs e) {
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Title = Tools.Language.Translate("Сохранение списка сервисов как отчета");
			dlg.Filter = "Адаптивные Отчеты .xml" + "|*.xml|"
				+ "Статические Отчеты .htm" + "|*.htm|"
				+ "Веб страницы .html" + "|*.html|"
				+ "Отчеты в формате ActiveX (.mht)" + "|*.mht|"
				+ "Документы Word (.doc)" + "|*.doc|"
				+ "Таблицы Excel (.xls)" + "|*.xls";
			dlg.FilterIndex = 0 ;
			dlg.RestoreDirectory = true ;
			// The suggested file name joins the report time text, a services label and the
			// workstation name. The user then picks the extension, which decides the format.
			dlg.FileName = Tools.GetTimeForReport()+" Сервисы "+WorkstationInfo.ToString();
			// SaveReportToFileAsync returns at once; the report is built and written on another
			// thread.
			if( dlg.ShowDialog() == DialogResult.OK && dlg.FileName != null ) {
				SaveReportToFileAsync( dlg.FileName );
			}
		}
		#endregion

		#region menuItem_start_Click
		private void menuItem_start_Click(object sender, System.EventArgs e) {
			if( listView_services.Selection.Item == null || listView_services.Selection.ItemIndex < 0 ) {
				return;
			}
			// The service name comes from the "Name" key of the raw entry, with lines split on
			// newline. The command string is the Win32_Service method name that DoChangeServices
			// invokes. An empty or missing name makes ChangeServices return without doing
			// anything.
			string service = Tools.GetValueFromSprList( listView_services.Items[listView_services.Selection.ItemIndex].Value as string , "Name" , "\n" );
			ChangeServices( WorkstationInfo , service , "StartService" );
		}
		#endregion

		#region menuItem_stop_Click
		private void menuItem_stop_Click(object sender, System.EventArgs e) {
			if( listView_services.Selection.Item == null || listView_services.Selection.ItemIndex < 0 ) {
				return;
			}
			string service = Tools.GetValueFromSprList( listView_services.Items[listView_services.Selection.ItemIndex].Value as string , "Name" , "\n" );
			ChangeServices( WorkstationInfo , service , "StopService" );
		}
		#endregion

		#region menuItem_pause_Click
		private void menuItem_pause_Click(object sender, System.EventArgs e) {
			if( listView_services.Selection.Item == null || listView_services.Selection.ItemIndex < 0 ) {
				return;
			}
			string service = Tools.GetValueFromSprList( listView_services.Items[listView_services.Selection.ItemIndex].Value as string , "Name" , "\n" );
			ChangeServices( WorkstationInfo , service , "PauseService" );
		}
		#endregion

		#region menuItem_continue_Click
		private void menuItem_continue_Click(object sender, System.EventArgs e) {
			if( listView_services.Selection.Item == null || listView_services.Selection.ItemIndex < 0 ) {
				return;
			}
			string service = Tools.GetValueFromSprList( listView_services.Items[listView_services.Selection.ItemIndex].Value as string , "Name" , "\n" );
			ChangeServices( WorkstationInfo , service , "ResumeService" );
		}
		#endregion

		#region menuItem_restart_Click
		private void menuItem_restart_Click(object sender, System.EventArgs e) {
			if( listView_services.Selection.Item == null || listView_services.Selection.ItemIndex < 0 ) {
				return;
			}
			string service = Tools.GetValueFromSprList( listView_services.Items[listView_services.Selection.ItemIndex].Value as string , "Name" , "\n" );
			// A restart goes through CallService, which runs the stop and the start one after
			// another in a single worker.
			CallService( WorkstationInfo , service );
		}
		#endregion

		#region menuItem_auto_Click
		private void menuItem_auto_Click(object sender, System.EventArgs e) {
			if( listView_services.Selection.Item == null || listView_services.Selection.ItemIndex < 0 ) {
				return;
			}
			// Checked reflects the last right-click, so choosing the mode the service already has
			// is a no-op.
			if( menuItem_auto.Checked == true ) {
				return;
			}
			string service = Tools.GetValueFromSprList( listView_services.Items[listView_services.Selection.ItemIndex].Value as string , "Name" , "\n" );
			ChangeServicesStartMode( WorkstationInfo , service , "Auto" );
		}
		#endregion

		#region menuItem_manual_Click
		private void menuItem_manual_Click(object sender, System.EventArgs e) {
			if( listView_services.Selection.Item == null || listView_services.Selection.ItemIndex < 0 ) {
				return;
			}
			if( menuItem_manual.Checked == true ) {
				return;
			}
			string service = Tools.GetValueFromSprList( listView_services.Items[listView_services.Selection.ItemIndex].Value as string , "Name" , "\n" );
			ChangeServicesStartMode( WorkstationInfo , service , "Manual" );
		}
		#endregion

		#region menuItem_disabled_Click
		private void menuItem_disabled_Click(object sender, System.EventArgs e) {
			if( listView_services.Selection.Item == null || listView_services.Selection.ItemIndex < 0 ) {
				return;
			}
			if( menuItem_disabled.Checked == true ) {
				return;
			}
			string service = Tools.GetValueFromSprList( listView_services.Items[listView_services.Selection.ItemIndex].Value as string , "Name" , "\n" );
			ChangeServicesStartMode( WorkstationInfo , service , "Disabled" );
		}
		#endregion

		#region listView_services_VisibleChanged
		private void listView_services_VisibleChanged(object sender, System.EventArgs e) {
		}
		#endregion

		#region UpdateList
		/// <summary>
		/// Reads the list of services of the workstation.
		/// </summary>
		protected override void UpdateList( IWorkstation info , bool IsNecessaryReload ) {
			if( IsNecessaryReload == true ) {
				// A background reload first waits 1000 ms plus the tick count modulo 500. For
				// example, a tick count of 12345 gives 1000 + 345 = 1345 ms, so the wait is always
				// between 1000 and 1499 ms.
				Thread.Sleep( 1000 + Tools.GetTickCount() % 500 );
				// If the user has moved to another workstation during the wait, the reload is
				// dropped.
				if( info != WorkstationInfo ) {
					return;
				}
			}

			// Update component...
			string lastError;
			// A background reload passes null instead of this page as the owner of the connection.
			ManagementScopeEx coreScope = WorkTracer.Windows.WMI.WMICommon.ConnectToWMI( IsNecessaryReload == true ? null : this , info.DnsName , out lastError );
			if( coreScope == null ) {
				if( IsNecessaryReload == false ) {
					// The error box is shown only for user requests. Its last argument is true
					// when the user has moved to another workstation since the request was made.
					MessagesStream.ShowMessageError( this, lastError, Tools.Language.Translate("WMI подключение на компьютере")+" "+ info.DnsName , info != WorkstationInfo? true : IsNecessaryReload );
				}
				// IsRequiredUpdateList...
				if( info == WorkstationInfo && Visible == true ) {
					// For a background reload that is still current and visible, a warning tooltip
					// is shown on the refresh button. This happens only when there is an error
					// text and it differs from the generic cannot-connect message.
					if( IsNecessaryReload == true && lastError != null && lastError != Tools.Language.Translate("Не возможно подключение к WMI") ) {
						ToolTipMessage.ShowToolTipWarning( button_buy , lastError+" "+Tools.Language.Translate("Вы пробыхали сделать обновление?") , info.DnsName+" - "+Description );
					}
				}
				return;
			}
			if( IsNecessaryReload == false ) {
				// Raised only for user requests and only after the connection has succeeded.
				OnRequiredReload(this);
			}
			string[] sers = null;
			// GetServices reports progress through OnProgress and fills sers. On failure, the
			// error is shown in both modes, and info.Services keeps its old value.
			if( WMIService.GetServices( coreScope , out sers , out lastError , new WorkTracer.Windows.WMI.WMICommon.ProgressHandle(OnProgress) , info ) == false ) {
				MessagesStream.ShowMessageError( this, lastError, Tools.Language.Translate("Ошибка получения списка сервисов на компьютере")+" "+ info.DnsName , info != WorkstationInfo? true : IsNecessaryReload );
				return;
			}
			// The fetched list is merged with the cached one and stored back on the workstation.
			// The third argument is true only for user requests.
			info.Services = WMIService.MergeList( info.Services , sers , IsNecessaryReload == false );
		}
		#endregion

		#region EscapeWqlString
		private static string EscapeWqlString( string value ) {
			// Backslashes are doubled before quotes are escaped. Otherwise the backslash added for
			// a quote would itself be doubled. Example: O'Neil\x becomes O\'Neil\\x.
			return value.Replace("\\","\\\\").Replace("'","\\'");
		}
		#endregion

		#region ChangeServices
		private void ChangeServices( IWorkstation info , string service_name , string command ) {
			if( service_name == null || service_name.Length <= 0 ) {
				return;
			}
			// Progress is set to 0 on the calling thread before the worker is queued. The worker
			// later sets it to 0.8 after the call, or to -1 when nothing changed.
			SetProgress( 0.0f );
			// Begin thread...
			ThreadPool.UnsafeQueueUserWorkItem( delegate( object in_value ) {
				DoChangeServices( info , service_name , command );
			} , null );
		}
		#endregion

		#region DoChangeServices
		private void DoChangeServices( IWorkstation info , string service_name , string command ) {
			// is_change becomes true only when a method returns 0. The finally block uses it to
			// choose between a reload and a progress reset.
			bool is_change = false; 
			try {
				// Update component...
				string lastError;
				// This connection passes this page as the owner, unlike a background reload.
				ManagementScopeEx coreScope = WorkTracer.Windows.WMI.WMICommon.ConnectToWMI( this , info.DnsName , out lastError );
				if( coreScope == null ) {
					MessagesStream.ShowMessageError( this, lastError , Tools.Language.Translate("WMI подключение на компьютере")+" "+ info.DnsName , info != WorkstationInfo );
					return;
				}
				// The service name is escaped before it is placed inside the quoted WQL literal.
				SelectQuery theQuery = new SelectQuery("Select * from Win32_Service Where Name = '" + EscapeWqlString( service_name ) + "'");
				ManagementObjectSearcher Searcher = null;
				try {
					Searcher = new ManagementObjectSearcher(coreScope, theQuery);
				}catch( Exception ee ) {
					MessagesStream.ShowMessageError( this, ee.Message , Tools.Language.Translate("Ошибка изменения состояния сервиса на компьютере")+" "+ info.DnsName , info != WorkstationInfo );
					return;
				}
				try {
					// Every object matching the name gets the method call, and errors are reported
					// per object without stopping the loop.
					foreach (ManagementObject mgmtOBJ in Searcher.Get()) {
						try {
							// The method is called with no arguments, and its boxed return value
							// is read as a uint.
							uint res = (uint)mgmtOBJ.InvokeMethod( command , null );
							if( info == WorkstationInfo ) {
								// Set progress bar...
								SetProgress( 0.8f );
							}
							if( res == 0 ) {
								is_change = true;
							}else {
								// Error processing...
								string lastErrorMessage = null;
								// Codes 1 to 24 map to the translated messages in this table. Any
								// other nonzero code falls to the Win32Exception message for that
								// number.
								switch( res ) {
									case 0: lastErrorMessage = Tools.Language.Translate("Все правильно. Ошибки не обнаружены."); break;
									case 1: lastErrorMessage = Tools.Language.Translate("Запрос не поддерживается."); break;
									case 2: lastErrorMessage = Tools.Language.Translate("Недостаточно привилегий."); break;
									case 3: lastErrorMessage = Tools.Language.Translate("Недостаточно статус базы данных."); break;
									case 4: lastErrorMessage = Tools.Language.Translate("Недопустимый код запроса."); break;
									case 5: lastErrorMessage = Tools.Language.Translate("Атрибут не может быть остановлен."); break;
									case 6: lastErrorMessage = Tools.Language.Translate("Атрибут не может быть отменен."); break;
									case 7: lastErrorMessage = Tools.Language.Translate("Атрибут не отказывается."); break;
									case 8: lastErrorMessage = Tools.Language.Translate("Недопустимый набор указателей"); break;
									case 9: lastErrorMessage = Tools.Language.Translate("Службы зависят от других служб."); break;
									case 10: lastErrorMessage = Tools.Language.Translate("Недопустимый сервис."); break;
									case 11: lastErrorMessage = Tools.Language.Translate("Нет такой службы."); break;
									case 12: lastErrorMessage = Tools.Language.Translate("Служба не ответила на запрос в надлежащий срок."); break;
									case 13: lastErrorMessage = Tools.Language.Translate("Недопустимая учетная запись пользователя."); break;
									case 14: lastErrorMessage = Tools.Language.Translate("Недопустимый пароль."); break;
									case 15: lastErrorMessage = Tools.Language.Translate("Неверный код."); break;
									case 16: lastErrorMessage = Tools.Language.Translate("Запрос не может быть выполнен, так как учетная запись вошла через форму входа в службы."); break;
									case 17: lastErrorMessage = Tools.Language.Translate("Запрос не может быть выполнен, так как учетная запись была вошла в как служба."); break;
									case 18: lastErrorMessage = Tools.Language.Translate("Учетная запись пользователя имеет недопустимый тип."); break;
									case 19: lastErrorMessage = Tools.Language.Translate("Учетная запись пользователя заблокирована."); break;
									case 20: lastErrorMessage = Tools.Language.Translate("Учетная запись имеет доступ давно и у нее есть ограничения входа в систему."); break;
									case 21: lastErrorMessage = Tools.Language.Translate("Время входа учетной записи не достигается."); break;
									case 22: lastErrorMessage = Tools.Language.Translate("Учетная запись зарегистрирована выше время выполнения."); break;
									case 23: lastErrorMessage = Tools.Language.Translate("Учетная запись зарегистрирована выше время где она может вход."); break;
									case 24: lastErrorMessage = Tools.Language.Translate("Необходимо перезапустить одну или несколько служб, прежде чем сервис может быть запущен."); break;
									default:
										lastErrorMessage = new Win32Exception( (int)res ).Message;
										break;
								}
								MessagesStream.ShowMessageError( this, lastErrorMessage , Tools.Language.Translate("Ошибка изменения состояния сервиса на компьютере")+" "+ info.DnsName , info != WorkstationInfo );
							}
						}catch( Exception ee ) {
							MessagesStream.ShowMessageError( this, ee.Message , Tools.Language.Translate("Ошибка изменения состояния сервиса на компьютере")+" "+ info.DnsName , info != WorkstationInfo );
						}
					}
					// The searcher is disposed only when enumeration completes. An exception
					// thrown by Get or during enumeration is swallowed without a message.
					Searcher.Dispose();
				}catch( Exception ) {
				}
			}finally {
				// The finally block also runs after the early returns above, so a failed
				// connection still resets the progress to -1 for the current workstation.
				if( is_change == true ) {
					// UpdateList with true runs on this worker thread. It waits 1000 to 1499 ms,
					// reloads the cache, and then the worker waits another second before the
					// self-assignment. That adds about 2 to 2.5 seconds before the WMI time
					// itself.
					UpdateList( info , true );
					Thread.Sleep( 1000 );
					if( info == WorkstationInfo ) {
						WorkstationInfo = WorkstationInfo;
					}
				}else {
					// Set progress bar...
					if( info == WorkstationInfo ) {
						SetProgress( -1.0f );
					}
				}
			}
		}
		#endregion

		#region CallService
		private void CallService( IWorkstation info , string service_name ) {
			// The list is repainted before the name check, so this also happens for an empty name.
			listView_services.Refresh();
			if( service_name == null || service_name.Length <= 0 ) {
				return;
			}
			SetProgress( 0.0f );
			// Begin thread...
			ThreadPool.UnsafeQueueUserWorkItem( delegate( object in_value ) {
				RestartService( info , service_name );
			} , null );
		}
		#endregion

		#region RestartService
		private void RestartService( IWorkstation info , string service_name ) {
			bool is_change = false; 
			try {
				// Update component...
				string lastError;
				ManagementScopeEx coreScope = WorkTracer.Windows.WMI.WMICommon.ConnectToWMI( this , info.DnsName , out lastError );
				if( coreScope == null ) {
					MessagesStream.ShowMessageError( this, lastError , Tools.Language.Translate("WMI подключение на компьютере")+" "+ info.DnsName , info != WorkstationInfo );
					return;
				}
				SelectQuery theQuery = new SelectQuery("Select * from Win32_Service Where Name = '" + EscapeWqlString( service_name ) + "'");
				ManagementObjectSearcher Searcher = null;
				try {
					Searcher = new ManagementObjectSearcher(coreScope, theQuery);
				}catch( Exception ee ) {
					MessagesStream.ShowMessageError( this, ee.Message , Tools.Language.Translate("Ошибка изменения состояния сервиса на компьютере") + " "+ info.DnsName , info != WorkstationInfo );
					return;
				}
				try {
					foreach (ManagementObject mgmtOBJ in Searcher.Get()) {
						try {
							// StopService runs first, and StartService is called only if the stop
							// returned 0.
							uint res = (uint)mgmtOBJ.InvokeMethod( "StopService" , null );
							if( res == 0 ) {
								// is_change is set as soon as the stop succeeds. The list is
								// therefore reloaded even when the start fails afterwards, and
								// shows the service as it then is.
								is_change = true;
								res = (uint)mgmtOBJ.InvokeMethod( "StartService" , null );
							}
							// res holds the code of whichever call ran last: the stop if it
							// failed, otherwise the start.
							if( res != 0 ) {
								// Error processing...
								string lastErrorMessage = null;
								switch( res ) {
									case 0: lastErrorMessage = Tools.Language.Translate("Все правильно. Ошибки не обнаружены."); break;
									case 1: lastErrorMessage = Tools.Language.Translate("Запрос не поддерживается."); break;
									case 2: lastErrorMessage = Tools.Language.Translate("Недостаточно привилегий."); break;
									case 3: lastErrorMessage = Tools.Language.Translate("Недостаточно статус базы данных."); break;
									case 4: lastErrorMessage = Tools.Language.Translate("Недопустимый код запроса."); break;
									case 5: lastErrorMessage = Tools.Language.Translate("Атрибут не может быть остановлен."); break;
									case 6: lastErrorMessage = Tools.Language.Translate("Атрибут не может быть отменен."); break;
									case 7: lastErrorMessage = Tools.Language.Translate("Атрибут не отказывается."); break;
									case 8: lastErrorMessage = Tools.Language.Translate("Недопустимый набор указателей"); break;
									case 9: lastErrorMessage = Tools.Language.Translate("Службы зависят от других служб."); break;
									case 10: lastErrorMessage = Tools.Language.Translate("Недопустимый сервис."); break;
									case 11: lastErrorMessage = Tools.Language.Translate("Нет такой службы."); break;
									case 12: lastErrorMessage = Tools.Language.Translate("Служба не ответила на запрос в надлежащий срок."); break;
									case 13: lastErrorMessage = Tools.Language.Translate("Недопустимая учетная запись пользователя."); break;
									case 14: lastErrorMessage = Tools.Language.Translate("Недопустимый пароль."); break;
									case 15: lastErrorMessage = Tools.Language.Translate("Неверный код."); break;
									case 16: lastErrorMessage = Tools.Language.Translate("Запрос не может быть выполнен, так как учетная запись вошла через форму входа в службы."); break;
									case 17: lastErrorMessage = Tools.Language.Translate("Запрос не может быть выполнен, так как учетная запись была вошла в как служба."); break;
									case 18: lastErrorMessage = Tools.Language.Translate("Учетная запись пользователя имеет недопустимый тип."); break;
									case 19: lastErrorMessage = Tools.Language.Translate("Учетная запись пользователя заблокирована."); break;
									case 20: lastErrorMessage = Tools.Language.Translate("Учетная запись имеет доступ давно и у нее есть ограничения входа в систему."); break;
									case 21: lastErrorMessage = Tools.Language.Translate("Время входа учетной записи не достигается."); break;
									case 22: lastErrorMessage = Tools.Language.Translate("Учетная запись зарегистрирована выше время выполнения."); break;
									case 23: lastErrorMessage = Tools.Language.Translate("Учетная запись зарегистрирована выше время где она может вход."); break;
									case 24: lastErrorMessage = Tools.Language.Translate("Необходимо перезапустить одну или несколько служб, прежде чем сервис может быть запущен."); break;
									default:
										lastErrorMessage = new Win32Exception( (int)res ).Message;
										break;
								}
								MessagesStream.ShowMessageError( this, lastErrorMessage , Tools.Language.Translate("Ошибка изменения состояния сервиса на компьютере") + " "+ info.DnsName , info != WorkstationInfo );
							}
						}catch( Exception ee ) {
							MessagesStream.ShowMessageError( this, ee.Message , Tools.Language.Translate("Ошибка изменения состояния сервиса на компьютере")+" "+ info.DnsName , info != WorkstationInfo );
						}
					}
					Searcher.Dispose();
				}catch( Exception ) {
				}
			}finally {
				if( is_change == true ) {
					UpdateList( info , true );
					Thread.Sleep( 1000 );
					if( info == WorkstationInfo ) {
						WorkstationInfo = WorkstationInfo;
					}
				}else {
					// Set progress bar...
					if( info == WorkstationInfo ) {
						SetProgress( -1.0f );
					}
				}
			}
		}
		#endregion

		#region ChangeServicesStartMode
		private void ChangeServicesStartMode( IWorkstation info , string service_name , string start_mode ) {
			if( service_name == null || service_name.Length <= 0 ) {
				return;
			}
			SetProgress( 0.0f );
			// Begin thread...
			ThreadPool.UnsafeQueueUserWorkItem( delegate( object in_value ) {
				DoChangeServicesStartMode( info , service_name , start_mode );
			} , null );
		}
		#endregion

		#region DoChangeServicesStartMode
		private void DoChangeServicesStartMode( IWorkstation info , string service_name , string start_mode ) {
			bool is_change = false; 
			try {
				// Update component...
				string lastError;
				ManagementScopeEx coreScope = WorkTracer.Windows.WMI.WMICommon.ConnectToWMI( this , info.DnsName , out lastError );
				if( coreScope == null ) {
					MessagesStream.ShowMessageError( this, lastError , Tools.Language.Translate("WMI подключение на компьютере")+" " + info.DnsName , info != WorkstationInfo );
					return;
				}
				SelectQuery theQuery = new SelectQuery("Select * from Win32_Service Where Name = '" + EscapeWqlString( service_name ) + "'");
				ManagementObjectSearcher Searcher = null;
				try {
					Searcher = new ManagementObjectSearcher(coreScope, theQuery);
				}catch( Exception ee ) {
					MessagesStream.ShowMessageError( this, ee.Message , Tools.Language.Translate("Ошибка изменения состояния сервиса на компьютере")+" " + info.DnsName , info != WorkstationInfo );
					return;
				}
				try {
					foreach (ManagementObject mgmtOBJ in Searcher.Get()) {
						try {
							// ChangeStartMode takes the mode string as its single argument. This
							// page passes "Auto", "Manual" or "Disabled".
							uint res = (uint)mgmtOBJ.InvokeMethod( "ChangeStartMode" , new object[]{ start_mode } );
							if( res == 0 ) {
								is_change = true;
							}else {
								// Error processing...
								string lastErrorMessage = null;
								switch( res ) {
									case 0: lastErrorMessage = Tools.Language.Translate("Все правильно. Ошибки не обнаружены."); break;
									case 1: lastErrorMessage = Tools.Language.Translate("Запрос не поддерживается."); break;
									case 2: lastErrorMessage = Tools.Language.Translate("Недостаточно привилегий."); break;
									case 3: lastErrorMessage = Tools.Language.Translate("Недостаточно статус базы данных."); break;
									case 4: lastErrorMessage = Tools.Language.Translate("Недопустимый код запроса."); break;
									case 5: lastErrorMessage = Tools.Language.Translate("Атрибут не может быть остановлен."); break;
									case 6: lastErrorMessage = Tools.Language.Translate("Атрибут не может быть отменен."); break;
									case 7: lastErrorMessage = Tools.Language.Translate("Атрибут не отказывается."); break;
									case 8: lastErrorMessage = Tools.Language.Translate("Недопустимый набор указателей"); break;
									case 9: lastErrorMessage = Tools.Language.Translate("Службы зависят от других служб."); break;
									case 10: lastErrorMessage = Tools.Language.Translate("Недопустимый сервис."); break;
									case 11: lastErrorMessage = Tools.Language.Translate("Нет такой службы."); break;
									case 12: lastErrorMessage = Tools.Language.Translate("Служба не ответила на запрос в надлежащий срок."); break;
									case 13: lastErrorMessage = Tools.Language.Translate("Недопустимая учетная запись пользователя."); break;
									case 14: lastErrorMessage = Tools.Language.Translate("Недопустимый пароль."); break;
									case 15: lastErrorMessage = Tools.Language.Translate("Неверный код."); break;
									case 16: lastErrorMessage = Tools.Language.Translate("Запрос не может быть выполнен, так как учетная запись вошла через форму входа в службы."); break;
									case 17: lastErrorMessage = Tools.Language.Translate("Запрос не может быть выполнен, так как учетная запись была вошла в как служба."); break;
									case 18: lastErrorMessage = Tools.Language.Translate("Учетная запись пользователя имеет недопустимый тип."); break;
									case 19: lastErrorMessage = Tools.Language.Translate("Учетная запись пользователя заблокирована."); break;
									case 20: lastErrorMessage = Tools.Language.Translate("Учетная запись имеет доступ давно и у нее есть ограничения входа в систему."); break;
									case 21: lastErrorMessage = Tools.Language.Translate("Время входа учетной записи не достигается."); break;
									case 22: lastErrorMessage = Tools.Language.Translate("Учетная запись зарегистрирована выше время выполнения."); break;
									case 23: lastErrorMessage = Tools.Language.Translate("Учетная запись зарегистрирована выше время где она может вход."); break;
									case 24: lastErrorMessage = Tools.Language.Translate("Необходимо перезапустить одну или несколько служб, прежде чем сервис может быть запущен."); break;
									default:
										lastErrorMessage = new Win32Exception( (int)res ).Message;
										break;
								}
								MessagesStream.ShowMessageError( this, lastErrorMessage , Tools.Language.Translate("Ошибка изменения состояния сервиса на компьютере")+" " + info.DnsName , info != WorkstationInfo );
							}
						}catch( Exception ee ) {
							MessagesStream.ShowMessageError( this, ee.Message , Tools.Language.Translate("Ошибка изменения состояния сервиса на компьютере")+" " + info.DnsName , info != WorkstationInfo );
						}
					}
					Searcher.Dispose();
				}catch( Exception ) {
				}
			}finally {
				if( is_change == true ) {
					UpdateList( info , true );
					// The extra wait here is 500 ms, after the same randomized delay inside
					// UpdateList.
					Thread.Sleep( 500 );
					if( info == WorkstationInfo ) {
						WorkstationInfo = WorkstationInfo;
					}
				}else {
					// Set progress bar...
					if( info == WorkstationInfo ) {
						SetProgress( -1.0f );
					}
				}
			}
		}
		#endregion

		#region Save report
		/// <summary>
		/// Signature for SaveReportToFile, so that the save can be started with BeginInvoke.
		/// </summary>
		private delegate void SaveReport( string filename );

		void SaveReportToFileAsync( string filename ) {
			if( save_report == null ) {
				save_report = new SaveReport( SaveReportToFile );
			}
			// BeginInvoke runs SaveReportToFile on a pool thread. Because no callback or state is
			// given, the caller learns nothing about the result.
			save_report.BeginInvoke( filename , null , null );
		}
		void SaveReportToFile( string filename ) {
			string title = Tools.Language.Translate("Сервисы")+" "+WorkstationInfo.ToString();
			// The report is built from the list view as currently shown, so it follows the chosen
			// snapshot and the current sort order.
			XmlDocument xdoc = Report.MakeXmlReportFromListView( listView_services , title , null );
			if( xdoc != null ) {
				bool res = false;
				// Formats are chosen by substring tests in this order, and the first match wins.
				// Example: "a.xml.htm" contains ".xml" and is saved as XML. A ".html" name is
				// already caught by the ".htm" test.
				if( filename.ToLower().IndexOf(".xml") > 0 ) {
					res = Report.SaveReportAsXmlFile( xdoc , filename );
				}else if( filename.ToLower().IndexOf(".htm") > 0 || filename.ToLower().IndexOf(".html") > 0 ) {
					res = Report.SaveReportAsHtmlFile( xdoc , filename );
				}else if( filename.ToLower().IndexOf(".mht") > 0 || filename.ToLower().IndexOf(".mhtml") > 0 ) {
					res = Report.SaveReportAsMHtmlFile( xdoc , filename );
				}else if( filename.ToLower().IndexOf(".doc") > 0 ) {
					res = Report.SaveReportAsDocFile( xdoc , filename );
				}else if( filename.ToLower().IndexOf(".xls") > 0 ) {
					res = Report.SaveReportAsExcelFile( xdoc , filename );
				}
				if( res == true ) {
					// The saved file is opened with its associated program only when saving
					// succeeded. A name matching none of the tests writes nothing and opens
					// nothing.
					System.Diagnostics.Process.Start(filename);
				}
			}
		}
		#endregion
	}
}
