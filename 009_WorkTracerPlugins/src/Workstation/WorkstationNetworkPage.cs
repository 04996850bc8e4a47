/*
 * Shows a workstation's network entries in a five-column list, loads them over WMI, and lets the
 * user copy, save or reload them. UpdateWorkstationInfo rebuilds the list from the workstation's
 * Network strings, or from a stored snapshot chosen by date in the combo box, and may start a
 * background load through UpdateListBegin, depending on two settings. UpdateList, the overridden
 * loader, connects to WMI, reports progress in three steps and merges fresh entries into
 * workstation.Network. Reload requests arrive through the static RequiredReload event, and saving
 * builds a report from the list on a delegate thread.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Management;

using CyraTia.DataBase;
using WorkTracer;
using WorkTracer.Plugin;
using WorkTracer.Data;
using WorkTracer.Reporting;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows.WMI;

using ListView = WorkTracer.Windows.Forms.ListView;
using Button = WorkTracer.Windows.Forms.Button;
using ContextMenu = WorkTracer.Windows.Forms.ContextMenu;
using MenuItem = WorkTracer.Windows.Forms.MenuItem;
using ComboBox = WorkTracer.Windows.Forms.ComboBox;
using Message = WorkTracerPlugins.Workstation.NetworkPageMessage;

namespace WorkTracerPlugins.Workstation
{
	/// <summary>
	/// 网络信息列表虚拟对象
	/// <br>版本：1.0</br>
	/// <br>日期：2005-06-23</br>
	/// </summary>
	public class WorkstationNetworkPage:WorkstationControlPlugin
	{
		/// <summary>
		/// Each row's column-0 cell keeps the raw entry string as its Value, and the other cells
		/// show fields taken from that string.
		/// </summary>
		private ListView _NetworkList;
		private System.Windows.Forms.ProgressBar _Progress;
		private Button _Save;
		private ContextMenu _ListContextMenu;
		private MenuItem _ReloadSave;
		private MenuItem _Copy;
		private MenuItem _Reload;
		private MenuItem _Save2;
		private MenuItem _Reload2;
		private ComboBox _ReportType;
		private System.Windows.Forms.Label _CopyText;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Index that Images.Add returns in CustomInitialize; every row is given this icon, and
		/// OnCopy reads it back to embed the picture in RTF.
		/// </summary>
		private int _PluginIcon;
		/// <summary>
		/// Raised only while UpdateWorkstationInfo restores the combo selection in code, so that
		/// restore can be told apart from a user choice.
		/// </summary>
		private bool _IgnoreSelectChangeEvent;

		public override string DisplayName
		{
			// Used trimmed as the prefix of the list caption when the workstation has no network
			// entries.
			get{return Tools.Language.GetString(Message.CodeUI)+Message.CodeTitle;}
		}
		public override  Image Image
		{
			get{return Tools.Language.GetImage(Message.CodeMenu);}
		}
		public override string Description
		{
			get{return Tools.Language.GetString(Message.CodeUI);}
		}
		public override PluginCategory Category
		{
			get{return PluginCategory.Vertical;}
		}
		public override int Index
		{
			get{return 8;}
		}

		public WorkstationNetworkPage()
		{
			InitializeComponent();
			CustomInitialize();
		}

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

		private void WorkstationNetworkPage_Load(object sender, System.EventArgs e)
		{
		}
		
		#region 组件设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this._NetworkList = new ListView();
			this._Progress = new System.Windows.Forms.ProgressBar();
			this._Save = new Button();
			this._ListContextMenu = new ContextMenu();
			this._Copy = new MenuItem();
			this._Save2 = new MenuItem();
			this._Reload = new MenuItem();
			this._Reload2 = new MenuItem();
			this._ReloadSave = new MenuItem();
			this._ReportType = new ComboBox();
			this._CopyText = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			// _NetworkList
			// 
			this._NetworkList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._NetworkList.ColumnFont = new System.Drawing.Font("Tahoma", 10F);
			this._NetworkList.ColumnHeight = 22;
			this._NetworkList.ColumnTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this._NetworkList.CommentHeight = 26;
			this._NetworkList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._NetworkList.Editable = false;
			this._NetworkList.EnableCollumnClick = true;
			this._NetworkList.EnableFullRowSelect = true;
			this._NetworkList.EnableMultiSelect = true;
			this._NetworkList.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this._NetworkList.HotColor = System.Drawing.Color.FromArgb(((System.Byte)(100)), ((System.Byte)(200)), ((System.Byte)(208)), ((System.Byte)(225)));
			this._NetworkList.Image = null;
			this._NetworkList.ItemHeight = 24;
			this._NetworkList.ItemTextColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this._NetworkList.Location = new System.Drawing.Point(0, 0);
			this._NetworkList.Name = "_NetworkList";
			this._NetworkList.SecondColor = System.Drawing.Color.DarkGray;
			this._NetworkList.SelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(200)), ((System.Byte)(208)), ((System.Byte)(225)));
			this._NetworkList.Size = new System.Drawing.Size(933, 756);
			this._NetworkList.TabIndex = 0;
			this._NetworkList.Theme = WorkTracer.Windows.Forms.ControlThemes.Dark;
			this._NetworkList.ItemRightClick += new WorkTracer.Windows.Forms.ListView.ItemRightClickHandler(this.OnItemRightClick);
			//
			// _Progress
			// 
			this._Progress.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this._Progress.Location = new System.Drawing.Point(678, 712);
			this._Progress.Name = "_Progress";
			this._Progress.Size = new System.Drawing.Size(236, 16);
			this._Progress.TabIndex = 5;
			this._Progress.Value = 30;
			this._Progress.Visible = false;
			//
			// _Reload
			// 
			this._Save.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this._Save.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this._Save.FlatStyle = FlatStyle.Popup;
			this._Save.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._Save.Location = new System.Drawing.Point(840, 731);
			this._Save.Name = "_Reload";
			this._Save.SecondColor = System.Drawing.Color.DarkGray;
			this._Save.Size = new System.Drawing.Size(90, 22);
			this._Save.TabIndex = 6;
			this._Save.Text = "";
			this._Save.Click += new System.EventHandler(this.OnReload);
			//
			// _ListContextMenu
			// 
			this._ListContextMenu.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this._ListContextMenu.ItemHeight = 20;
			this._ListContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this._Copy,
				this._Save2,
				this._Reload,
				this._Reload2,
				this._ReloadSave});
			this._ListContextMenu.SecondColor = System.Drawing.Color.DarkGray;
			this._ListContextMenu.Theme = WorkTracer.Windows.Forms.ControlThemes.Dark;
			this._ListContextMenu.WidthMin = 0;
			// 
			// _Copy
			// 
			this._Copy.ID = 0;
			this._Copy.Image = null;
			this._Copy.Index = 0;
			this._Copy.OwnerDraw = true;
			this._Copy.Text = "";
			this._Copy.Value = null;
			this._Copy.Click += new System.EventHandler(this.OnCopy);
			this._Save2.ID = 0;
			this._Save2.Image = null;
			this._Save2.Index = 1;
			this._Save2.OwnerDraw = true;
			this._Save2.Text = "|";
			this._Save2.Value = null;
			//
			// _Reload
			// 
			this._Reload.ID = 0;
			this._Reload.Image = null;
			this._Reload.Index = 2;
			this._Reload.OwnerDraw = true;
			this._Reload.Text = "";
			this._Reload.Value = null;
			this._Reload.Click += new System.EventHandler(this.OnSave);
			//
 			// _Reload2
			// 
			this._Reload2.ID = 0;
			this._Reload2.Image = null;
			this._Reload2.Index = 3;
			this._Reload2.OwnerDraw = true;
			this._Reload2.Text = "|";
			this._Reload2.Value = null;
			//
			// _ReloadSave
			// 
			this._ReloadSave.ID = 0;
			this._ReloadSave.Image = null;
			this._ReloadSave.Index = 4;
			this._ReloadSave.OwnerDraw = true;
			this._ReloadSave.Text = "";
			this._ReloadSave.Value = null;
			this._ReloadSave.Click += new System.EventHandler(this.OnReloadSave);
			//
			// _ReportType
			//
			this._ReportType.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this._ReportType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this._ReportType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._ReportType.FirstColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(160)), ((System.Byte)(192)));
			this._ReportType.Image = null;
			this._ReportType.Location = new System.Drawing.Point(678, 731);
			this._ReportType.Name = "_ReportType";
			this._ReportType.SecondColor = System.Drawing.Color.DarkGray;
			this._ReportType.Size = new System.Drawing.Size(156, 21);
			this._ReportType.Sorted = true;
			this._ReportType.TabIndex = 12;
			this._ReportType.Theme = WorkTracer.Windows.Forms.ControlThemes.Dark;
			this._ReportType.SelectionChangeCommitted += new System.EventHandler(this.OnReportTypeSelectChanged);
			//
			// _CopyText
			// 
			this._CopyText.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this._CopyText.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this._CopyText.Location = new System.Drawing.Point(562, 734);
			this._CopyText.Name = "_CopyText";
			this._CopyText.Size = new System.Drawing.Size(110, 13);
			this._CopyText.TabIndex = 13;
			this._CopyText.Text = "";
			this._CopyText.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// WorkstationNetworkInfo
			// 
			this.Controls.Add(this._CopyText);
			this.Controls.Add(this._ReportType);
			this.Controls.Add(this._Save);
			this.Controls.Add(this._Progress);
			this.Controls.Add(this._NetworkList);
			this.Name = "WorkstationNetworkInfo";
			this.Size = new System.Drawing.Size(933, 756);
			this.Load += new System.EventHandler(this.WorkstationNetworkPage_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Must run after InitializeComponent because it configures the controls created there; the
		/// five columns added here fix the cell count of every row built later.
		/// </summary>
		protected void CustomInitialize()
		{
			this._Save.Image=Tools.Language.GetImage(Message.CodeMenu);
			Tools.Language.DoControl(this._Save);
			Tools.Language.DoControl(this._CopyText);

			this._NetworkList.Columns.Add(Tools.Language.GetString(Message.CodeName),200);
			this._NetworkList.Columns.Add(Tools.Language.GetString(Message.CodeAddressR),100);
			this._NetworkList.Columns.Add(Tools.Language.GetString(Message.CodeMAC),130);
			this._NetworkList.Columns.Add(Tools.Language.GetString(Message.CodeBit),120);
			this._NetworkList.Columns.Add(Tools.Language.GetString(Message.CodeIPGate),180);

			this._PluginIcon=this._NetworkList.Images.Add(Tools.Language.GetImage(Message.CodeName));
			this._Copy.Text=Tools.Language.GetString(this._Copy.Text);
			this._Reload.Text=Tools.Language.GetString(this._Reload.Text);
			this._ReloadSave.Text=Tools.Language.GetString(this._ReloadSave.Text);

			this._Copy.Image=Tools.Language.GetImage(Message.CodeCopy);
			this._ReloadSave.Image=Tools.Language.GetImage(Message.CodeReloadSave);
			this._Reload.Image=Tools.Language.GetImage(Message.CodeReload);

			// The event is static, so each page instance subscribes and is then called for every
			// reload request raised through the base class.
			WorkTracer.Plugin.WorkstationControlPlugin.RequiredReload+=new RequiredReloadHandle(this.WorkstationControlPlugin_RequiredReload);
		}

		/// <summary>
		/// A null workstation empties the list and returns from inside the try, so the selection,
		/// sort and caption code after the catch is skipped in that case.
		/// </summary>
		public override void UpdateWorkstationInfo(IWorkstation workstation)
		{
			try
			{
				this._NetworkList.Items.Clear();

				if(workstation==null)
				{
					this._NetworkList.Text=null;
					return;
				}

				//检查设置
				bool LoadOnStart=WorkTracerDataBaseTools.Settings.EnableAutoConnectAndLoad;
				bool ReloadOnStart=WorkTracerDataBaseTools.Settings.EnableAutoConnectAndReLoad;

				//无信息，加载
				if(workstation.Network==null || workstation.Network.Length==0)
				{
					// Loading starts only when the workstation is a different object from
					// LastWorkstationInfo, so refreshing the same object does not start another
					// load.
					if(!Object.ReferenceEquals(workstation,this.LastWorkstationInfo))
					{
						if(LoadOnStart)
						{
							this.UpdateListBegin(this.WorkstationInfo,true);
						}
					}
				}
				else
				{
					string[] printers=workstation.Network;
					CyraTia.DataBase.Workstation ws=(CyraTia.DataBase.Workstation)workstation;

					// MaxValue stands for no snapshot chosen; the blank first combo item is a
					// string rather than a DateTime, so it leaves st unchanged and the current
					// Network array is shown.
					DateTime st=DateTime.MaxValue;
					if(this._ReportType.SelectedItem!=null && this._ReportType.SelectedItem.GetType()==typeof(DateTime))
					{
						st=(DateTime)this._ReportType.SelectedItem;
					}			
					// The old index is kept across the rebuild and restored afterwards; for
					// example, index 2 is reselected, and if fewer items now exist the empty catch
					// ignores the out-of-range error.
					int ict=this._ReportType.SelectedIndex;
					this._ReportType.Items.Clear();
					this._ReportType.Items.Add("");
					// Each stored value whose Name equals CodeName counts as a dated snapshot; the
					// one whose DateTime equals st is HTML-decoded and replaces the entries shown.
					foreach(WorkstationValue value in ws.WorkstationValues)
					{
						if(value.Name == Message.CodeName)
						{
							this._ReportType.Items.Add(value.DateTime);
							if(st==value.DateTime)
							{
								printers=WorkTracer.Tools.HtmlDecodeStringList(value.Value);
							}
						}
					}
			
					this._IgnoreSelectChangeEvent=true ;
					try
					{
						this._ReportType.SelectedIndex=ict;
					}
					catch{}
					// Pending messages are processed while the flag is still set, so events raised
					// by the restore run before it is cleared.
					Application.DoEvents();
					this._IgnoreSelectChangeEvent=false ;

					// Blank entries are skipped; each remaining entry holds '\n'-separated fields
					// that GetValueFromSprList looks up by key for name, IP, MAC, bit and gateway.
					for(int t=0;t<printers.Length;t++)
					{
						if(FastString.IsEmpty(printers[t]))
						{
							continue;
						}

						// 设置各列的内容
						int i=this._NetworkList.Items.Add(new string[this._NetworkList.Columns.Count]);
						
						// 置图标
						this._NetworkList.Items[i].ImageIndex=this._PluginIcon;
						//设置值
						this._NetworkList.Items[i,0].Value=printers[t];
						this._NetworkList.Items[i,0].ValueType=WorkTracer.Windows.Forms.ListView.Item.ValueTypeEnum.CodePrinter;

						//设置名称
						this._NetworkList.Items[i,0].Text=Tools.GetValueFromSprList(printers[t],Message.KeyName,'\n');
						
						// 设置地址
						this._NetworkList.Items[i,1].Text=Tools.GetValueFromSprList(printers[t],Message.KeyIP,'\n');
						// Only non-empty cells get the light grey background (232,232,232), so
						// missing fields stand out.
						if(!FastString.IsEmpty(this._NetworkList.Items[i,1].Text))
						{
							this._NetworkList.Items[i,1].Color=Color.FromArgb(232,232,232);
						}

						this._NetworkList.Items[i,2].Text=Tools.GetValueFromSprList(printers[t],Message.KeyMAC,'\n');
						if(!FastString.IsEmpty(this._NetworkList.Items[i,2].Text))
						{
							this._NetworkList.Items[i,2].Color=Color.FromArgb(232,232,232);
						}

						this._NetworkList.Items[i,3].Text=Tools.GetValueFromSprList(printers[t],Message.KeyBit,'\n');
						if(!FastString.IsEmpty(this._NetworkList.Items[i,3].Text))
						{
							this._NetworkList.Items[i,3].Color=Color.FromArgb(232,232,232);
						}

						this._NetworkList.Items[i,4].Text=Tools.GetValueFromSprList(printers[t],Message.KeyGateway,'\n');
						if(!FastString.IsEmpty(this._NetworkList.Items[i,4].Text))
						{
							this._NetworkList.Items[i,4].Color=Color.FromArgb(232,232,232);
						}
					}

					// Once the stored entries are shown, ReloadOnStart refreshes them for a
					// workstation not shown before.
					if(!Object.ReferenceEquals(workstation,this.LastWorkstationInfo))
					{
						if(ReloadOnStart)
						{
							this.UpdateListBegin(workstation,true);
						}
					}
				}
			}
			catch(Exception Ex)
			{
				// The error is both logged and shown, and execution continues to the selection and
				// caption code below.
				MessagesStream.Exception(Ex);
				MessagesStream.Message(Ex.Message);
			}

			// Rows were rebuilt, so the old selection indexes are cleared before sorting by column
			// 0.
			this._NetworkList.Selection.ItemIndex=-1;
			this._NetworkList.Selection.ColumnIndex=-1;
			this._NetworkList.SortByColumn(0,true,false);

			this._NetworkList.Text=Tools.Language.GetString(Message.CodeTitle)+":"+workstation.ToString()+Message.MsgNum;
			// This depends on workstation.Network, not on the rows shown, so the no-value caption
			// also replaces the title while a stored snapshot is displayed.
			if(workstation.Network==null || workstation.Network.Length==0)
			{
				this._NetworkList.Text=DisplayName.Trim()+"="+Tools.Language.GetString(Message.MsgNoValue)+Message.MsgEnd;
			}

			this._NetworkList.Refresh();
		}

		/// <summary>
		/// Selecting the blank combo item first makes the reloaded data the current Network rather
		/// than a snapshot; false marks the load as manual.
		/// </summary>
		private void OnReload(object sender,System.EventArgs e)
		{
			// 重新搜集信息
			if(this.WorkstationInfo==null)
				return;

			try
			{
				this._ReportType.SelectedIndex=0;
			}
			catch{}

			this.UpdateListBegin(this.WorkstationInfo,false);
			this._NetworkList.Focus();
		}
		private void OnClear(object sender,System.EventArgs e)
		{
			this.WorkstationInfo.Network=null;
			this.WorkstationInfo=this.WorkstationInfo;
		}
		private void OnReportTypeSelectChanged(object sender,System.EventArgs e)
		{
			this.WorkstationInfo=this.WorkstationInfo;
		}

		/// <summary>
		/// Both branches enable every menu item, and the clicked-item branch also makes each one
		/// visible; the menu opens at the cursor in this control's coordinates.
		/// </summary>
		private void OnItemRightClick(ListView.Item item,int column,int columns,Rectangle bounds)
		{
			// 检测右键事件
			if(item==null)
			{
				for(int i=0;i<this._ListContextMenu.MenuItems.Count;i++)
				{
					this._ListContextMenu.MenuItems[i].Enabled=true;
				}
			}
			else
			{
				for(int i=0;i<this._ListContextMenu.MenuItems.Count;i++)
				{
					this._ListContextMenu.MenuItems[i].Visible=true;
					this._ListContextMenu.MenuItems[i].Enabled=true;
				}
			}
			this._ListContextMenu.Show(this,this.PointToClient(Cursor.Position));
		}
		/// <summary>
		/// Copies ItemsCount consecutive rows starting at Selection.ItemIndex, as tab-joined Values
		/// for text and as icon, column-1 text and language-converted Value for RTF; a failing row
		/// is skipped by its empty catch.
		/// </summary>
		private void OnCopy(object sender,System.EventArgs e)
		{
			if(this._NetworkList.Selection.Item==null)
				return;
			
			//复制
			string strClipboardTextData="";
			string strClipboardRtfData=Message.RtfHeader;
			for(int c=0;c<this._NetworkList.Selection.ItemsCount;c++)
			{
				strClipboardRtfData+=Message.RtfLine;
				try
				{
					//文本
					strClipboardTextData+=(string)this._NetworkList.Items[this._NetworkList.Selection.ItemIndex+c].Value;
					strClipboardTextData+="\t";

					//RTF
					string imgrtf=ImageTools.CovertToRTF(this._NetworkList.Images[this._NetworkList.Items[this._NetworkList.Selection.ItemIndex+c,0].ImageIndex])+Message.RtfImageTabCaption;
					strClipboardRtfData+=imgrtf+Message.RtfItemCaption+this._NetworkList.Items[this._NetworkList.Selection.ItemIndex+c,1].Text+Message.RtfTab;
					strClipboardRtfData+=Message.RtfTab;

					strClipboardRtfData+=Tools.Language.LanguageRtf((string)this._NetworkList.Items[this._NetworkList.Selection.ItemIndex+c].Value).Replace("\t",Message.RtfTabStop);

				}
				catch{}
			}

			//尾
			strClipboardRtfData+=Message.RtfEnd;

			//Replace
			strClipboardTextData=strClipboardTextData.Replace(Message.TakeChar	,Message.PutChar);
			strClipboardTextData=strClipboardTextData.Replace(Message.PutChar	,Message.TakeChar);
			try
			{
				//拷贝
				DataObject DataObj = new DataObject();
				DataObj.SetData(DataFormats.Text,strClipboardTextData);
				DataObj.SetData(DataFormats.Rtf,strClipboardRtfData);
				// Both formats go into one DataObject so the paste target picks one; true keeps
				// the data on the clipboard after the application exits.
				Clipboard.SetDataObject(DataObj, true);
			}
			catch{}
		}

		private void OnSave(object sender,System.EventArgs e)
		{
			//保存
			System.Windows.Forms.SaveFileDialog Saver=new SaveFileDialog();
			Saver.Title=Tools.Language.GetString(Message.CodeSave);
			Saver.Filter=Message.CodeFilter;
			Saver.FilterIndex=0;
            Saver.RestoreDirectory=true;
			// The default name joins the report time, the workstation name and MsgSave; Save is
			// called only after the user confirms the dialog.
			Saver.FileName=WorkTracer.Tools.GetTimeForReport()+Message.MsgMinus+this.WorkstationInfo.ToString()+Message.MsgSave;
			if(Saver.ShowDialog()==DialogResult.OK)
			{
				if(Saver.FileName !=null)
				{
					Save(Saver.FileName);
				}
			}
		}
		private void OnReloadSave(object sender,System.EventArgs e)
		{
			//重建汇总
			this.OnReload(this,System.EventArgs.Empty);
		}
		private AsyncSaveFileDelegate _AsyncSaveFile;
		private delegate void AsyncSaveFileDelegate(string filename);
		/// <summary>
		/// The delegate is created once and reused; BeginInvoke runs SaveFileAsync on a thread-pool
		/// thread, so the dialog returns without waiting for the report.
		/// </summary>
		private void Save(string filename)
		{
			if(_AsyncSaveFile==null)
				_AsyncSaveFile=new AsyncSaveFileDelegate(SaveFileAsync);
			_AsyncSaveFile.BeginInvoke(filename,null,null);
		}
		private void SaveFileAsync(string finename)
		{
			string Title=Tools.Language.GetString(Message.CodeTitle)+":"+this.WorkstationInfo.ToString()+Message.MsgMark;
			System.Xml.XmlDocument ReportXml=Report.MakeXmlReportFromListView(this._NetworkList,Title,System.Drawing.Imaging.ImageFormat.Bmp);
			if(ReportXml!=null)
			{
				bool bSave=false;
				// The format comes from the first extension substring found in the lower-cased
				// name (IndexOf greater than 0); for example "a.htm" goes to the HTML writer, and
				// a name matching none writes nothing.
				if(finename.ToLower().IndexOf(Message.WorkTracerReportFileExtension)>0)
				{
					bSave=Report.SaveReportAsXmlFile(ReportXml,finename);
				}
				else if(finename.ToLower().IndexOf(Message.HtmlReportFileExtension)>0 || finename.ToLower().IndexOf(Message.HtmReportFileExtension)>0)
				{
					bSave=Report.SaveReportAsHtmlFile(ReportXml,finename);
				}
				else if(finename.ToLower().IndexOf(Message.MimeHtmlReportFileExtension)>0 || finename.ToLower().IndexOf(Message.MhtmlReportFileExtension)>0)
				{
					bSave=Report.SaveReportAsMHtmlFile(ReportXml,finename);
				}
				else if(finename.ToLower().IndexOf(Message.DocReportFileExtension)>0)
				{
					bSave=Report.SaveReportAsDocFile(ReportXml,finename);
				}
				else if(finename.ToLower().IndexOf(Message.XlsReportFileExtension)>0)
				{
					bSave=Report.SaveReportAsExcelFile(ReportXml,finename);
				}
				if(bSave)
				{
					// After a successful write the file opens in the application the system
					// associates with its extension.
					System.Diagnostics.Process.Start(finename);
				}
			}
		}
		private void WorkstationControlPlugin_RequiredReload(object sender,EventArgs e)
		{
			// Any reload request raised through the base class reloads this page as a manual load.
			this.OnReload(sender,EventArgs.Empty);
		}

		#region 系统信息收集函数
		/// <summary>
		/// 从WMI获取网络列表
		/// </summary>
		/// <param name="workstation">电脑信息对象</param>
		/// <param name="bOnStart">启动重载或手动初次加载</param>
		protected override void UpdateList(IWorkstation workstation,bool bOnStart)
		{
			// At startup it waits 1000 ms plus Random()%500 before connecting, then gives up if
			// another workstation has been chosen in the meantime.
			if(bOnStart)
			{
				//等待其它工作主机连接ManagementScope对象，防止失败。
				Thread.Sleep(1000+Tools.Random()%500);
			
				//排它
				if(!System.Object.ReferenceEquals(workstation,this.WorkstationInfo))
					return;
			}

			//设置进度
			if(System.Object.ReferenceEquals(workstation,this.WorkstationInfo))
			{
				// Progress is shown only for the workstation currently displayed, so background
				// loads for others leave the bar alone.
				this.SetProgress(0.0F);				
			}

			string Description;
			// A manual load passes this page as the owner, while a startup load passes null;
			// Description receives the connection error text.
			ManagementScopeEx ManagementScope=WMICommon.ConnectToWMI(bOnStart?null:this,workstation.DnsName,out Description);
			if(ManagementScope==null)
			{
				if(!bOnStart)
				{
					// Manual failures show an error message; startup failures show only a tooltip
					// on the save button, when the page is visible and the text differs from the
					// not-connected message.
					MessagesStream.ShowMessageError(this,Description,Tools.Language.GetString(Message.WMIConnectError)+Message.MsgMark+workstation.DnsName,System.Object.ReferenceEquals(workstation,this.WorkstationInfo)?true:bOnStart);
				}
				if(System.Object.ReferenceEquals(workstation,this.WorkstationInfo) && this.Visible)
				{
					if(bOnStart && Description!=null && Description!=Tools.Language.GetString(Message.MsgNotConnect))
					{
						ToolTipMessage.ShowToolTipWarning(this._Save,Description+Message.MsgLine+Tools.Language.GetString(Message.MsgConnect),workstation.DnsName+Message.MsgMark+this.Description);
						
					}
				}
				return;
			}

			//重建
			if(!bOnStart)
			{
				// After a successful manual connect, other pages are notified through the base
				// class, with this page as the sender.
				WorkstationControlPlugin.OnRequiredReload(this);
			}

			if(System.Object.ReferenceEquals(workstation,this.WorkstationInfo))
			{
				//设置进度
				this.SetProgress(0.1F);				
			}

			string[] Networks=null;
			if(WMINetwork.GetNetworks(ManagementScope,out Networks,out Description,new WMICommon.ProgressHandle(this.OnProgress),workstation,workstation))
			{
				// Results are merged into the existing array rather than replacing it; the merge
				// flag is false at startup and true for manual loads.
				workstation.Network=WMINetwork.MergeList(workstation.Network,Networks,bOnStart?false:true);
			}

			//进度
			if(System.Object.ReferenceEquals(workstation,this.WorkstationInfo))
			{
				this.SetProgress(1.0F);
			}
		}
		#endregion
	}
}
