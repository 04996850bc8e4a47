/*
 * Shows a workstation's custom name/type/value entries in an editable list view and writes every
 * change back to the workstation's CustomValues array. Each entry in that array is one string of
 * '\n'-separated fields, each field starting with an ItemValue prefix (Name, Type, ValueStr and,
 * for registry reads, ValueType). UpdateWorkstationInfo fills the rows from the workstation's own
 * entries and then appends common settings whose names are not yet listed. Context-menu commands
 * and in-place edits pass through BeforeItemEdit and AfterItemEdit, and most of them end in
 * UpdateCustomValueFromListView, which rebuilds the whole array from the rows. Loading runs
 * DiscoverModleProc on a thread-pool thread through delegate BeginInvoke, keyed in AsyncCallsCache
 * by type name and DNS name, and fills ":REG_NONE" entries from the remote registry over WMI.
 */
using WorkTracer;
using WorkTracer.Plugin;
using WorkTracer.Reporting;
using WorkTracer.Windows;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows.WMI;
using WorkTracer.Windows.Forms.Controls;
using WorkTracer.Data;
using System.Collections;
using Microsoft.Win32;
using System.Drawing;
using System;
using System.Windows.Forms;
using System.Xml;
using System.Threading;
using System.Data;
using System.Globalization;
using System.Management;
using System.Text;
using System.IO;
using CyraTia;
using CyraTia.DataBase;
using System.ComponentModel;
using ListView = WorkTracer.Windows.Forms.ListView;
using Button = WorkTracer.Windows.Forms.Button;
using ContextMenu = WorkTracer.Windows.Forms.ContextMenu;
using MenuItem = WorkTracer.Windows.Forms.MenuItem;
namespace WorkTracerPlugins.Workstation
{
        /// <summary>
	/// Summary description for WorkstationCustomPage
	/// </summary>
	public class WorkstationCustomPage : WorkstationControlPlugin
	{
			/// <summary>
			/// 显示名
			/// </summary>
			public override string DisplayName 
			{
    			// The suffix is appended after the lookup, so it is not translated with the rest
    			// of the name.
    			get 
				{ 
					return Language.Strings.GetString("注册表用户自定义信息")+"(只读)" ; 
				}
			}

			/// <summary>
			/// 图片
			/// </summary>
			public override Image Image 
			{
    			get 
				{ 
					return Language.Strings.GetImage("regusercustom16.png");
				}
			}

			/// <summary>
			/// 描述 
			/// </summary>
			public override string Description 
			{
    			get 
				{ 
					return Language.Strings.GetString("注册表中自定义的键值对信息"); 
				}
			}

			/// <summary>
			/// 属于大类型
			/// </summary>
			public override PluginCategory Category
			{
				get
				{
					return PluginCategory.WorkstationPlugin;
				}
			}

			/// <summary>
			/// 显示顺序
			/// </summary>
			public override int Index
			{
				get
				{
					return 1;
				}
			}

		#region 变量

		private Hashtable m_WaitDicover = new Hashtable();
		private bool m_NeverShown = true;
		private ListView m_ListView;
		private System.Windows.Forms.ProgressBar m_ProgressBar;
		private Button m_Button;
		private ContextMenu m_ContextMenuMain;
		/// <summary>
		/// Designer container; Dispose disposes it only when it is non-null.
		/// </summary>
		private System.ComponentModel.Container components = null;


		private MenuItem m_MenuItemAdd;
		private MenuItem m_MenuItemExport;
		private MenuItem m_MenuItemHead1;
		private MenuItem m_MenuItemHead2;
		private MenuItem m_MenuItemHead3;
		private MenuItem m_MenuItemReload;
		private MenuItem m_MenuItemInitValue;
		private MenuItem m_MenuItemClear;
		private MenuItem m_MenuItemDelete;

		private MenuItem m_MenuItemNew;
		private MenuItem m_MenuItemAddString;
		private MenuItem m_MenuItemAddMulString;
		private MenuItem m_MenuItemNewHead1;
		private MenuItem m_MenuItemAddBin;
		private MenuItem m_MenuItemAddDword;
		private MenuItem m_MenuItemAddQword;
		private MenuItem m_MenuItemNewHead2;
		private MenuItem m_MenuItemAddImage;
		private MenuItem m_MenuItemNewHead3;
		private MenuItem m_MenuItemAddNone;

		private MenuItem m_MenuItemModify;
		private MenuItem m_MenuItemRename;

		private MenuItem m_MenuItemCopy;

		/// <summary>
		/// Indices into m_ListView.Images, set in CustomInitialize. Every row icon uses one of
		/// them, so CustomInitialize must run before any row is added.
		/// </summary>
		private int m_StringImageIndex;
		private int m_MulStringImageIndex;
		private int m_DwordImageIndex;
		private int m_QwordImageIndex;
		private int m_BinImageIndex;
		private int m_NoneImageIndex ;
		private int m_DisableImageIndex;

		#endregion
#region 事件Handlers

		public WorkstationCustomPage()
		{
			// Designer setup has to come first because CustomInitialize adds columns and images to
			// the controls created here.
			InitializeComponent();
			CustomInitialize();
		}

		/// <summary>
		/// 析构函数，清理所有正在使用的资源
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

		private void WorkstationCustomPage_Load(object sender, EventArgs e)
		{
		}

		private void m_Button_Click(object sender, System.EventArgs e)
		{
			// DiscoverModle reads the workstation's DnsName, so there is nothing to load without a
			// bound workstation.
			if (WorkstationInfo==null)
			{
				return;
			}
			// AutoCall false means a manual load: there is no start-up delay, and a failed
			// registry connection is reported in a message box instead of a tooltip.
			DiscoverModle(WorkstationInfo,false);
			m_ListView.Focus();
		}

		private void m_ListView_ItemRightClick(ListView.Item item, int itemIndex, int subItemIndex, Rectangle rect)
		{
    		//菜单
			if (item==null)
			{
				m_MenuItemModify   .Enabled = false;
				m_MenuItemRename   .Enabled = false; 
				m_MenuItemDelete   .Enabled = false; 
				m_MenuItemInitValue.Enabled = false; 
				m_MenuItemCopy     .Enabled = false; 
			}
			else
			{
				m_MenuItemModify   .Enabled = true;
				m_MenuItemRename   .Enabled = true; 
				m_MenuItemDelete   .Enabled = true; 
				m_MenuItemInitValue.Enabled = true; 
				m_MenuItemCopy     .Enabled = true; 
				// Modify and Rename edit only the row at Selection.ItemIndex, so they are turned
				// off when more than one row is selected.
				if (m_ListView.Selection.ItemsCount>1)
				{
					m_MenuItemModify.Enabled = false;
					m_MenuItemRename.Enabled = false; 
				}
			}

			// Cursor.Position is in screen coordinates; PointToClient converts it so the menu
			// opens at the pointer relative to this page.
			m_ContextMenuMain.Show(this,PointToClient(Cursor.Position));
		}

		private void m_MenuItemCopy_Click(object sender, System.EventArgs e)
		{
    		//菜单 复制
			if (m_ListView.Selection.Item==null)
			{
				return;
			}
			try
			{
				string CopyString="";
				// The loop runs from the last selected row to the first, so the text lists rows in
				// reverse order. For example, with ItemIndex 3 and ItemsCount 2, row 4 comes
				// before row 3.
				for (int Index=m_ListView.Selection.ItemsCount-1;Index>=0;Index--)
				{
					CopyString=CopyString
						+"项："
						+m_ListView.Items[m_ListView.Selection.ItemIndex+Index,0].Text
						+"\t类型："
						+m_ListView.Items[m_ListView.Selection.ItemIndex+Index,1].Text
						+"\t值：" 
						+m_ListView.Items[m_ListView.Selection.ItemIndex+Index,2].Text
						+"\r\n";
				}
				// Collapsing CRLF to LF and then expanding every LF to CRLF also turns any bare LF
				// inside a value into CRLF, so the clipboard text uses one line ending throughout.
				CopyString=CopyString.Replace("\r\n","\n");
				CopyString=CopyString.Replace("\n","\r\n");
				// Passing true keeps the text on the clipboard after the application exits. Any
				// clipboard failure is swallowed by the empty catch.
				Clipboard.SetDataObject(CopyString,true);
			}
			catch
			{
			}
		}

		private void m_MenuItemExport_Click(object sender, System.EventArgs e)
		{
    		//菜单 导出 
			SaveFileDialog SaveFd=new SaveFileDialog();
			SaveFd.Title = Language.Strings.GetString("导出报表文件");
			SaveFd.Filter = "HTML文件(*.html)|*.html|多页HTML文件(*.html)|*.html|多页HTML文件(*.mhtml)|*.mhtml|MicroSoft Word文件(*.docx)|*.docx|MicroSoft Excel文件(*.xlsx)|*.xlsx|csv文件(*.csv)|*.csv";
			SaveFd.FilterIndex = 0;
			SaveFd.RestoreDirectory = true;
			// Default name is a report timestamp, a fixed label and the workstation's string form;
			// the user picks the extension, and ReadReportFileProc later chooses the writer from
			// it.
			SaveFd.FileName=Tools.GetTimeForReport()+"_注册表信息_"+WorkstationInfo.ToString() ;
			if (SaveFd.ShowDialog()==DialogResult.OK)
			{
				if (SaveFd.FileName!=null)
				{
					// The report is built and saved on a background thread, so the dialog returns
					// at once.
					ReadReportFile(SaveFd.FileName );
				}
			}
		}

		private void m_MenuItemReload_Click(object sender, System.EventArgs e)
		{
    		//菜单 加载 
			m_Button_Click(this,EventArgs.Empty);
		}

		private void m_MenuItemAddString_Click(object sender, System.EventArgs e)
		{
    		//菜单 新加 字符串
			try
			{
				// New rows follow one pattern. Column 1 shows the localized type while its Value
				// holds the canonical ":REG_..." string that all later logic compares against.
				// Column 0's Value stays null until AfterItemEdit commits a name, which is how
				// that handler recognizes a row that is still new.
				string DefaultName=Language.Strings.GetString(":rNEW REG_SZ");
				// Column -1 is passed before Add, and the index that Add returns is then used
				// directly for the new row.
				m_ListView.SortByColumn(-1,false,false);
				int Index=m_ListView.Items.Add(new string[]{DefaultName,Language.Strings.GetString(":REG_SZ"),""});
				if (Index>=0)
				{
					m_ListView.Items[Index].ImageIndex=m_MulStringImageIndex;
					m_ListView.Items[Index,1].Value=":"+"REG_SZ";
					// Editing starts on the name cell straight away. If the user leaves the
					// default name unchanged, AfterItemEdit removes the row again.
					m_ListView.BeginItemEdit(Index,0);
				}
			}
			catch
			{
			}
			m_ListView.Invalidate();
			m_ListView.Refresh();
		}

		private void m_MenuItemAddMulString_Click(object sender, System.EventArgs e)
		{
    		//菜单 新加 多字符串
			string DefaultName=Language.Strings.GetString(":rNEW REG_MULTI_SZ");
			m_ListView.SortByColumn(-1,false,false);
			int Index=m_ListView.Items.Add(new string[]{DefaultName,Language.Strings.GetString(":REG_MULTI_SZ"),""});
			if (Index>=0)
			{
				m_ListView.Items[Index].ImageIndex=m_MulStringImageIndex;
				m_ListView.Items[Index,1].Value=":"+"REG_MULTI_SZ";
				m_ListView.BeginItemEdit(Index,0);
				// VT_STRING_LIST sets the value editor for this cell; the value cell itself is
				// edited later through Modify.
				m_ListView.Items[Index,2].ValueType=ListView.Item.ValueTypeEnum.VT_STRING_LIST;
			}
			m_ListView.Invalidate();
			m_ListView.Refresh();
		}

		private void m_MenuItemAddBin_Click(object sender, System.EventArgs e)
		{
    		//菜单 新加 二进制
			string DefaultName=Language.Strings.GetString(":rNEW REG_BINARY");
			m_ListView.SortByColumn(-1,false,false);
			int Index=m_ListView.Items.Add(new string[]{DefaultName,Language.Strings.GetString(":REG_BINARY"),""});
			if (Index>=0)
			{
				m_ListView.Items[Index].ImageIndex=m_QwordImageIndex;
				m_ListView.Items[Index,1].Value=":"+"REG_BINARY";
				m_ListView.BeginItemEdit(Index,0);
				// VT_BYTEARRAY marks the value cell as binary data, which AfterItemEdit parses
				// with HexToBinary.
				m_ListView.Items[Index,2].ValueType=ListView.Item.ValueTypeEnum.VT_BYTEARRAY;
			}
			m_ListView.Invalidate();
			m_ListView.Refresh();
		}

		private void m_MenuItemAddDword_Click(object sender, System.EventArgs e)
		{
    		//菜单 新加 DWORD
			string DefaultName=Language.Strings.GetString(":rNEW REG_DWORD");
			m_ListView.SortByColumn(-1,false,false);
			int Index=m_ListView.Items.Add(new string[]{DefaultName,Language.Strings.GetString(":REG_DWORD"),""});
			if (Index>=0)
			{
				m_ListView.Items[Index].ImageIndex=m_DwordImageIndex;
				m_ListView.Items[Index,1].Value=":"+"REG_DWORD";
				m_ListView.BeginItemEdit(Index,0);
				// VT_DWORD marks the value cell as a number, which AfterItemEdit parses with
				// HexToUint and shows through UintToHex.
				m_ListView.Items[Index,2].ValueType=ListView.Item.ValueTypeEnum.VT_DWORD;
			}
			m_ListView.Invalidate();
			m_ListView.Refresh();
		}

		private void m_MenuItemAddQword_Click(object sender, System.EventArgs e)
		{
    		//菜单 新加 QWORD
			string DefaultName=Language.Strings.GetString(":rNEW REG_QWORD");
			m_ListView.SortByColumn(-1,false,false);
			int Index=m_ListView.Items.Add(new string[]{DefaultName,Language.Strings.GetString(":REG_QWORD"),""});
			if (Index>=0)
			{
				m_ListView.Items[Index].ImageIndex=m_DisableImageIndex;
				m_ListView.Items[Index,1].Value=":"+"REG_QWORD";
				m_ListView.BeginItemEdit(Index,0);
				m_ListView.Items[Index,2].ValueType=ListView.Item.ValueTypeEnum.VT_BOOL;
			}
			m_ListView.Invalidate();
			m_ListView.Refresh();
		}

		private void m_MenuItemAddImage_Click(object sender, System.EventArgs e)
		{
    		//菜单 新加 图片
			string DefaultName=Language.Strings.GetString(":rNEW REG_IMAGE");
			m_ListView.SortByColumn(-1,false,false);
			int Index=m_ListView.Items.Add(new string[]{DefaultName,Language.Strings.GetString(":REG_IMAGE"),""});
			if (Index>=0)
			{
				m_ListView.Items[Index].ImageIndex=m_NoneImageIndex;
				m_ListView.Items[Index,1].Value=":"+"REG_IMAGE";
				m_ListView.BeginItemEdit(Index,0);
				// Image values are never typed in; BeforeItemEdit opens a file dialog for this
				// cell instead.
				m_ListView.Items[Index,2].ValueType=ListView.Item.ValueTypeEnum.VT_IMAGE;
			}
			m_ListView.Invalidate();
			m_ListView.Refresh();
		}

        private void m_MenuItemAddNone_Click(object sender, System.EventArgs e)
		{
    		//菜单 新加 空类型
			string DefaultName=Language.Strings.GetString(":rNEW REG_NONE");
			m_ListView.SortByColumn(-1,false,false);
			int Index=m_ListView.Items.Add(new string[]{DefaultName,Language.Strings.GetString(":REG_NONE"),""});
			if (Index>=0)
			{
				m_ListView.Items[Index].ImageIndex=m_BinImageIndex;
				m_ListView.Items[Index,1].Value=":"+"REG_NONE";
				// No ValueType is set; AfterItemEdit restores the old text whenever a REG_NONE
				// value cell is edited.
				m_ListView.BeginItemEdit(Index,0);
			}
			m_ListView.Invalidate();
			m_ListView.Refresh();
		}

		private void m_MenuItemModify_Click(object sender, System.EventArgs e)
		{
    		//菜单 修改 
			if (m_ListView.Selection.Item==null)
			{
				return;
			}
			// Column 2 is the value cell; BeforeItemEdit decides whether the edit happens in place
			// or through a dialog.
			m_ListView.BeginItemEdit(m_ListView.Selection.ItemIndex,2);
		}

		private void m_MenuItemRename_Click(object sender, System.EventArgs e)
		{
    		//菜单 重命名
			if (m_ListView.Selection.Item==null)
			{
				return;
			}
			// Column 0 is the name cell; the duplicate-name check in AfterItemEdit applies to
			// renames as well.
			m_ListView.BeginItemEdit(m_ListView.Selection.ItemIndex,0);
		}

		private void m_MenuItemInitValue_Click(object sender, System.EventArgs e)
		{
		//菜单 初始化值
			if (m_ListView.Selection.Item==null)
			{
				return;
			}
			// Text, Value and Value2 are all cleared, because UpdateCustomValueFromListView reads
			// a different one depending on the type. A cleared REG_MULTI_SZ row, for example, has
			// a null array, which LinesToMulti turns into an empty string.
			for (int Index=0;Index<m_ListView.Selection.ItemsCount;Index++)
			{
				m_ListView.Items[m_ListView.Selection.ItemIndex+Index,2].Text=null;
				m_ListView.Items[m_ListView.Selection.ItemIndex+Index,2].Value=null;
				m_ListView.Items[m_ListView.Selection.ItemIndex+Index,2].Value2=null;
			}
			// Writes the cleared values back into WorkstationInfo.CustomValues at once.
			UpdateCustomValueFromListView();
			m_ListView.Invalidate();
			m_ListView.Refresh();
		}
        private void m_MenuItemDelete_Click(object sender, System.EventArgs e)
		{
    		//菜单 删除
			if (m_ListView.Selection.Item==null)
			{
				return;
			}
			if (DlgYesNo.ShowModal(this,Language.Strings.GetString("删除"),Language.Strings.GetString("是否要删除所选项？"))!=DialogResult.Yes)
			{
				return;
			}
			// Rows are removed from the highest index down, so the indices of the rows still to be
			// removed do not shift.
			for (int Index=m_ListView.Selection.ItemsCount-1;Index>=0;Index--)
			{
				m_ListView.Items.RemoveAt(m_ListView.Selection.ItemIndex+Index);
			}
			// Resetting the count clears the selection, which would otherwise still refer to the
			// removed rows.
			m_ListView.Selection.ItemsCount=0;
			UpdateCustomValueFromListView();
			m_ListView.Invalidate();
			m_ListView.Refresh();
		}

		private void m_ListView_BeforeItemEdit(ListView.Item item, int itemIndex, int subItemIndex, Rectangle rect, out bool bCancel)
		{
			bCancel=false;
			try
			{
				// Editing is refused for any type cell (column 1), and for the name cell of a row
				// whose name is null or is the default entry marker.
				if ( item==null || (  ((item.Text==null || item.Text=="(默认)") && subItemIndex==0 ) || subItemIndex==1 ) )
				{
					bCancel=true;
					return;
				}
				if (subItemIndex==2)//修改值
				{
					try
					{
						// The type comes from the row at Selection.ItemIndex, not from the
						// itemIndex argument.
						string type=(string)m_ListView.Items[m_ListView.Selection.ItemIndex,1].Value;
						if (type == ":REG_DWORD")
						{
							// When Value holds a boxed uint, the editor starts from its decimal
							// form; otherwise the displayed text is kept.
							if (m_ListView.Items[m_ListView.Selection.ItemIndex,2].Value!=null)
							{
								item.Text=((uint)m_ListView.Items[m_ListView.Selection.ItemIndex,2].Value).ToString();
							}
							else
							{
								item.Text=m_ListView.Items[m_ListView.Selection.ItemIndex,2].Text;
							}
						}
						// Image values are picked from a file, and the in-place edit is always
						// cancelled because the value is stored here directly.
						if (type == ":REG_IMAGE")
						{
							OpenFileDialog dialog=new OpenFileDialog(); 
							dialog.Title = Language.Strings.GetString("修改二进制文件");
							dialog.Filter = Language.Strings.GetString("可执行文件(*.exe)")+"|*.exe|"+Language.Strings.GetString("动态连接库文件(*.dll)")+"|*.dll"; 
							dialog.FilterIndex = 0;
							// Cancelling the dialog cancels the edit and leaves the stored image
							// as it was.
							if (dialog.ShowDialog()!=DialogResult.OK || dialog.FileName==null)
							{
								bCancel=true;
								return;
							}
							System.Drawing.Image NewImage=System.Drawing.Image.FromFile(dialog.FileName);
							if (NewImage==null)
							{
								bCancel=true;
								return;
							}
							System.IO.MemoryStream stream=new System.IO.MemoryStream();
							int imageWidth=196;
							int imageHeight=196;
							int imageWidth2=imageWidth;
							int imageHeight2=imageHeight;
							// An image larger than 196 pixels in either direction is scaled to fit
							// within 196x196, keeping its aspect ratio. For example, 400x300
							// becomes 196 wide and 196*300/400 = 147 high.
							if (NewImage.Height>imageHeight || NewImage.Width>imageWidth)
							{
								if (NewImage.Height>NewImage.Width)
								{
									imageHeight2=imageHeight;
									imageWidth2=(imageHeight*NewImage.Width)/NewImage.Height;
								}
								else
								{
									imageWidth2=imageWidth;
									imageHeight2=(imageWidth*NewImage.Height)/NewImage.Width;
								}
								NewImage= NewImage.GetThumbnailImage(imageWidth2, imageHeight2,null,IntPtr.Zero);
								// A scaled thumbnail is always saved as PNG; an image small enough
								// to keep its size is saved in its original format.
								NewImage.Save(stream,System.Drawing.Imaging.ImageFormat.Png);
							}
							else
							{
								NewImage.Save(stream,NewImage.RawFormat);
							}
							byte[] bytes=new byte[stream.Length];
							stream.Seek(0,System.IO.SeekOrigin.Begin);
							stream.Read(bytes,0,(int)stream.Length);
							stream.Close();
							// The Image goes into Value for display, and its Base64 form goes into
							// Value2, which is what UpdateCustomValueFromListView writes for
							// REG_IMAGE rows.
							string base64Str=System.Convert.ToBase64String(bytes);
							item.Value=NewImage;
							item.Value2=base64Str;
							item.ValueType=ListView.Item.ValueTypeEnum.VT_IMAGE;
							UpdateCustomValueFromListView();
							// The edit is cancelled here too, so the editor does not overwrite the
							// value that was just set.
							bCancel=true;
							return;
						}
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}
        private void m_ListView_AfterItemEdit(string oldText, ListView.Item item, int itemIndex, int subItemIndex)
		{
			if (item==null)
			{
				return;
			}
			try
			{
				// When the text has not changed, the edit either cancels a new row or only
				// reformats the displayed value; nothing new is stored.
				if (oldText!=null && item.Text!=null && oldText==item.Text)
				{
					// A new row (column 0 Value still null) whose default name was left unchanged
					// is taken as a cancelled add and removed.
					if (subItemIndex==0 && item.Value==null)//新加 时取消
					{
						m_ListView.Items.RemoveAt(itemIndex);
					}
					else if (subItemIndex==2)
					{
						try
						{
							string type=(string)m_ListView.Items[itemIndex,1].Value;
							if (type == ":REG_DWORD")
							{
								// Reformats the DWORD text in place, for example "255" becomes
								// "000000FF(255)".
								item.Text=UintToHex(HexToUint(item.Text));
							}
							if (type == ":REG_QWORD")
							{
								item.Text=GetValueType(item.Text);
							}
						}
						catch
						{
						}
					}
					// A return inside the try block still runs the finally block, so removals and
					// reformats are written back too.
					return;
				}

				//检查重复
				if (subItemIndex==0)
				{
					for (int Loop=0;Loop<m_ListView.Items.Count;Loop++)
					{
						if (m_ListView.Items[Loop] != item && m_ListView.Items[Loop].Text == item.Text)
						{
							m_ListView.Items.RemoveAt(itemIndex);
							return;
						}
					}
				}

				// Column 0's Value holds the committed name. When it is null, the row is new and
				// gets a default value for its type; otherwise only the committed name is updated.
				if (subItemIndex==0)
				{
					string oldValue=m_ListView.Items[itemIndex].Value as string;
					string newValue=m_ListView.Items[itemIndex].Text;
					string type=(string)m_ListView.Items[itemIndex,1].Value;
					object defaValue=null;
					if (type == ":REG_SZ")
					{
						defaValue = "";
					}
					if (type == ":REG_MULTI_SZ")
					{
						defaValue = new string[0];
					}
					if (type == ":REG_DWORD")
					{
						defaValue = 0;
					}
					if (type == ":REG_QWORD")
					{
						defaValue = false;
					}
					if (type == ":REG_BINARY")
					{
						defaValue = new byte[0];
					}
					if (type == ":REG_NONE")
					{
						defaValue = new byte[0];
					}
					if (oldValue == null)
					{
						m_ListView.Items[itemIndex].Value = newValue;
						m_ListView.Items[itemIndex,2].Value=defaValue;
					}
					else
					{
						object oldSubValue = m_ListView.Items[itemIndex,2].Value;
						m_ListView.Items[itemIndex].Value = newValue;
					}
				}
				// The text the user typed is converted into the typed value for the row's
				// canonical type.
				if (subItemIndex==2)
				{
					object vv0=m_ListView.Items[itemIndex,0].Value;
					string type=(string)m_ListView.Items[itemIndex,1].Value;
					object newValue=null;
					if (type == ":REG_SZ")
					{
						newValue=item.Text;
					}
					if (type == ":REG_MULTI_SZ")
					{
						newValue=LinesFromMulti(item.Text);
					}
					if (type == ":REG_DWORD")
					{
						newValue=HexToUint(item.Text);
					}
					if (type == ":REG_IMAGE")
					{
						newValue=HexToBinary(item.Text);
					}
					if (type == ":REG_QWORD")
					{
						newValue=System.Convert.ToBoolean(GetValueType(item.Text));
					}
					if (type == ":REG_BINARY")
					{
						newValue=HexToBinary(item.Text);
					}
					// REG_NONE values are not edited in place: the old text is put back and
					// nothing is converted.
					if (type == ":REG_NONE")
					{
						item.Text=oldText;
						return;
					}
					// newValue stays null only for REG_SZ text that is null or for a type not
					// listed above; the previous text is then restored.
					if (newValue==null)
					{
						item.Text=oldText;
						if (type == ":REG_DWORD")
						{
							item.Text = UintToHex((uint)item.Value);
						}
						if (type == ":REG_BINARY")
						{
							item.Text = BinaryToHex((byte[])item.Value);
						}
					}
					else//检查类型
					{
						// The text is rewritten from the parsed value so it always shows the
						// normalized form. For REG_BINARY, for example, "de ad" is filtered to
						// "DEAD" and parsed to {0xDE,0xAD}, and is shown as "DEAD".
						if (type == ":REG_SZ")
						{
							item.Value=item.Text;
						}
						if (type == ":REG_MULTI_SZ")
						{
							item.Text = LinesToMulti((string[])newValue);
							item.Value = newValue;
						}
						if (type == ":REG_DWORD")
						{
							item.Text = UintToHex((uint)newValue);
							item.Value = newValue;
						}
						if (type == ":REG_QWORD")
						{
							item.Text = ((bool)newValue).ToString();
							item.Value = newValue;
						}
						if (type == ":REG_BINARY")
						{
							item.Text = BinaryToHex((byte[])newValue);
							item.Value = newValue;
						}
						if (type == ":REG_NONE")
						{
							item.Text = BinaryToHex((byte[])newValue);
							item.Value = newValue;
						}
					}
				}
			}
			catch
			{
			}
			finally//有修改时
			{
				// Runs on every exit path, including early returns and swallowed exceptions, so
				// CustomValues always matches the list after an edit.
				UpdateCustomValueFromListView();
				m_ListView.Invalidate();
				m_ListView.Refresh();
			}
		}
#endregion 

#region 自定义函数

		private void DiscoverModleProc(object inNull)
		{
			if (WorkstationInfo!=null)
			{
				if (inNull==null || inNull!=this)
				{
					DiscoverModle(WorkstationInfo,true);
				}
			}
		}
		private delegate void DiscoverModleDelegate(IWorkstation inWorkstation, bool AutoCall);
		/// <summary>
		/// Created once and reused; BeginInvoke runs DiscoverModleProc on a thread-pool thread.
		/// </summary>
		private DiscoverModleDelegate m_DiscoverModleDelegate ;
		private void DiscoverModle(IWorkstation inWorkstation, bool AutoCall)
		{
			if (m_DiscoverModleDelegate==null)
			{
				m_DiscoverModleDelegate=new DiscoverModleDelegate(DiscoverModleProc);
			}
			// A load already pending for this plugin type and host is not started a second time.
			if (AsyncCallsCache.Check(GetType().Name,inWorkstation.DnsName))
			{
				return;
			}
			// The UI is touched only when the target is the workstation being shown. Current list
			// edits are written to CustomValues first, because the worker reads that array.
			if (inWorkstation==WorkstationInfo)
			{
				m_Button .Enabled = false;
				SetProgress(0);
				UpdateCustomValueFromListView();
			}

			IAsyncResult asyncResult= m_DiscoverModleDelegate.BeginInvoke(inWorkstation,AutoCall,null,null);
			// The cache entry is registered after the call has started. DiscoverModleProc removes
			// it once it has written its results back.
			AsyncCallsCache.Add(GetType().Name,inWorkstation.DnsName, asyncResult );
		}
    
		
		private void DiscoverModleProc(IWorkstation inWorkstation, bool AutoCall)
		{
			// Automatic loads wait 1000 ms plus the random value modulo 500, then give up if the
			// user has moved to another workstation in the meantime.
			if (AutoCall)
			{
				Thread.Sleep(1000+Language.Strings.GetRandomValue()%500);
				if (inWorkstation!=WorkstationInfo)
				{
					return;
				}
			}

			
			try 
			{
				if (inWorkstation==WorkstationInfo)
				{
					SetProgress(0);					
				}

				// This first pass only checks whether any entry has type ":REG_NONE"; the remote
				// registry is contacted only when at least one does.
				string[] workstationcustom=inWorkstation.CustomValues;
				bool bConnectRegistry=false;
				if (workstationcustom!=null)
				{
					for(int i=0;i<workstationcustom.Length;i++)
					{
						if (workstationcustom[i]!=null && workstationcustom[i].Length>0)
						{
							string name=Tools.GetValueFromSprList(workstationcustom[i],ItemValue.Name,'\n');
							if (name != null && name.Length>0)
							{
								string type=Tools.GetValueFromSprList(workstationcustom[i],ItemValue.Type,'\n');
								string valuestr=Tools.GetValueFromSprList(workstationcustom[i],ItemValue.ValueStr,'\n');
								string strTemp=type;
								switch (strTemp)
								{	  
									case ":REG_NONE":
									{
										bConnectRegistry=true;
									}
									break;
								}
							}
						}
					}
				}

				if(bConnectRegistry)
				{
					string ConnectToRegistryError;
					// The page is passed as owner only for manual loads; automatic loads pass
					// null.
					ManagementClass WMIRegObject=WMIRegistry.ConnectToRegistry(AutoCall?null:this,inWorkstation.DnsName,out ConnectToRegistryError);
					if (WMIRegObject==null)
					{
						if (AutoCall==false)
						{
							MessagesStream.ShowMessageError(this,ConnectToRegistryError,Language.Strings.GetString("加载注册表信息")+":"+inWorkstation.DnsName,inWorkstation!=WorkstationInfo?true:AutoCall);
						}
						// Automatic loads report a failure in a tooltip, and only when this
						// workstation is still shown, the page is visible and the error is not the
						// generic remote-access failure.
						if (inWorkstation==WorkstationInfo && Visible)
						{
							if (AutoCall==true && ConnectToRegistryError!=null && ConnectToRegistryError!=Language.Strings.GetString("访问远程计算机注册表失败。"))
							{
								ToolTipMessage.ShowToolTipWarning(m_Button ,ConnectToRegistryError+"\n"+Language.Strings.GetString("您可以批量进行加载或者尝试使用计算机管理员权限！"),inWorkstation.DnsName+":"+Description);
							}
						}
						return;
					}
					if (inWorkstation==WorkstationInfo)
					{
						SetProgress(0.1f);					
					}
					for(int i=0;i<workstationcustom.Length;i++)
					{
						if (workstationcustom[i]!=null && workstationcustom[i].Length>0)
						{
							string name=Tools.GetValueFromSprList(workstationcustom[i],ItemValue.Name,'\n');
							if (name != null && name.Length>0)
							{
								string type=Tools.GetValueFromSprList(workstationcustom[i],ItemValue.Type,'\n');
								string valuestr=Tools.GetValueFromSprList(workstationcustom[i],ItemValue.ValueStr,'\n');
								string strTemp=type;
								switch (strTemp)
								{	  
									case ":REG_NONE":
									{
										string skey=name.ToString();
										string sValueName=name.ToString();
										// The name is split at its last backslash into key path
										// and value name. For example, "SOFTWARE\A\B" gives key
										// "SOFTWARE\A" and value "B"; a name with no backslash is
										// used whole as the key with an empty value name.
										int index=name.LastIndexOf(@"\");
										if (index>=0)
										{
											skey=name.Substring(0,index);
											sValueName=name.Substring(index+1);
										}
										else
										{
											skey=name;
											sValueName="";
										}
										int Type;
										object Value;
										string StringValue;
										WMIRegistry.GetValue(WMIRegObject,skey,sValueName,out Type,out Value, out StringValue );
										bConnectRegistry=true;
										// Only entries for which the read returns a string are
										// rewritten: the value is XML-encoded into ValueStr and
										// the registry type number is added as ValueType. Other
										// entries keep their previous contents.
										if (StringValue!=null)
										{
											workstationcustom[i]=ItemValue.Name+name+'\n'+ItemValue.Type+type+'\n'+ItemValue.ValueStr+XmlTools.XmlEncode(StringValue)+'\n'+ItemValue.ValueType+Type.ToString()+'\n';
										}
									}
									break;
								}
							}
						}
					}
					// The updated array, changed in place, is stored back on the workstation that
					// was loaded.
					inWorkstation.CustomValues=workstationcustom;
					AsyncCallsCache.Remove(GetType().Name,inWorkstation.DnsName );
					if (inWorkstation==WorkstationInfo)
					{
						SetProgress(1f);
						WorkstationInfo=WorkstationInfo;
					}
				}
			} 
			finally
			{
				// Runs on every exit, including the early returns after a failed connection.
				if (inWorkstation==WorkstationInfo)
				{
					SetProgress(-1);					
				}
			}
		}
		private delegate void ReadReportFileDelegate(string inFileName);
		private ReadReportFileDelegate m_ReadReportFileDelegate ;
		private void ReadReportFile(string inFileName)
		{
			if (m_ReadReportFileDelegate==null)
			{
				m_ReadReportFileDelegate=new ReadReportFileDelegate(ReadReportFileProc);
			}
			// Report building and saving run on a thread-pool thread, so the export menu returns
			// at once.
			m_ReadReportFileDelegate.BeginInvoke(inFileName,null,null);
		}
		private void ReadReportFileProc(string inFileName)
		{
			string TitleString=Language.Strings.GetString("注册表信息")+"_"+WorkstationInfo.ToString() ;
			// The report's data comes from the rows and columns currently in the list view.
			System.Xml.XmlDocument ReportDataSource=Report.MakeXmlReportFromListView(this.m_ListView,TitleString, null );
			if (ReportDataSource!=null)
			{
				bool bSave=false;
				// The writer is chosen by substring match on the lowercased path. ".docx"
				// therefore matches ".doc" and ".xlsx" matches ".xls"; ".mhtml" contains neither
				// ".html" nor ".htm" and so reaches the MHTML branch.
				if (inFileName.ToLower().IndexOf(".xml")>0)
				{
					bSave=Report.SaveReportAsXmlFile(ReportDataSource,inFileName);
				}
				else if (inFileName.ToLower().IndexOf(".html")>0 || inFileName.ToLower().IndexOf(".htm")>0)
				{
					bSave=Report.SaveReportAsHtmlFile(ReportDataSource,inFileName);
				}
				else if (inFileName.ToLower().IndexOf(".mhtml")>0 || inFileName.ToLower().IndexOf(".mht")>0)
				{
					bSave=Report.SaveReportAsMHtmlFile(ReportDataSource,inFileName);
				}
				else if (inFileName.ToLower().IndexOf(".doc")>0)
				{
					bSave=Report.SaveReportAsDocFile(ReportDataSource,inFileName);
				}
				else if (inFileName.ToLower().IndexOf(".xls")>0)
				{
					bSave=Report.SaveReportAsExcelFile(ReportDataSource,inFileName);
				}
				if (bSave)
				{
					// The saved file is opened with the application the shell associates with its
					// extension, and only when the writer reported success.
					System.Diagnostics.Process.Start(inFileName);
				}
			}
		}

		/// <summary>
		/// Rebuilds the whole CustomValues array from the rows in their current display order.
		/// </summary>
		private bool UpdateCustomValueFromListView( )
		{
			string[] newWorkstationCustom=new string[m_ListView.Items.Count];
			string[] newWorkstationCustom2=new string[m_ListView.Items.Count];
			
			for (int loop=0;loop<m_ListView.Items.Count;loop++)
			{
				string type=(string)m_ListView.Items[loop,1].Value ;
				newWorkstationCustom2[loop]= ItemValue.Name+m_ListView.Items[loop,0].Text+'\n'+ItemValue.Type+(string)m_ListView.Items[loop,1].Value+'\n';
				// REG_IMAGE and REG_NONE store Value2: the Base64 image, or the raw encoded string
				// from the registry read.
				if (type==":REG_IMAGE" || type == ":REG_NONE" )
				{
					newWorkstationCustom[loop]= ItemValue.Name+m_ListView.Items[loop,0].Text+'\n'
						+ItemValue.Type+(string)m_ListView.Items[loop,1].Value +'\n'
						+ItemValue.ValueStr+(string)m_ListView.Items[loop,2].Value2+'\n';
				}
				else if (type==":REG_MULTI_SZ")
				{
					// REG_MULTI_SZ joins the string array with '\n' and XML-encodes the result,
					// matching the XmlDecode done when the rows are loaded.
					newWorkstationCustom[loop]= ItemValue.Name+m_ListView.Items[loop,0].Text+'\n'+ItemValue.Type+(string)m_ListView.Items[loop,1].Value +'\n'+ItemValue.ValueStr +XmlTools.XmlEncode(LinesToMulti((string[])m_ListView.Items[loop,2].Value))+'\n';
				}
				else
				{
					// All other types store the displayed text of the value cell as it is.
					newWorkstationCustom[loop]= ItemValue.Name+m_ListView.Items[loop,0].Text+'\n'+ItemValue.Type+(string)m_ListView.Items[loop,1].Value +'\n'+ItemValue.ValueStr +m_ListView.Items[loop,2].Text+'\n';
				}
			}
			WorkstationInfo.CustomValues=newWorkstationCustom;
			return true ;
		}
		/// <summary>
		/// Case-insensitive: the listed multi-string aliases map to ":REG_MULTI_SZ"; everything
		/// else, including null or empty input, maps to ":REG_SZ".
		/// </summary>
		private string GetValueType(string dValue)
		{
			if (dValue==null || dValue.Length==0)
			{
				return ":REG_SZ";
			}

			dValue=dValue.ToLower();
			if (dValue=="多字符串" || dValue==":rreg_multi_sz" || dValue==":rmulti_sz" || dValue==":rreg_multi_string" || dValue==":rmulti_string")
			{
				return ":REG_MULTI_SZ";
			}
			return ":REG_SZ";
		}
		/// <summary>
		/// Produces eight uppercase hex digits followed by the decimal value in brackets, for
		/// example 26 gives "0000001A(26)"; the "0x" prefix is added and then stripped.
		/// </summary>
		private string UintToHex(uint val)
		{
			System.Text.StringBuilder str=new System.Text.StringBuilder();
			str.AppendFormat("0x{0:X8}",val);
			return str.ToString().Replace("0x","")+"("+val.ToString()+")";
		}
		/// <summary>
		/// Text with a "0x" prefix is read as hex up to the first space, so "0x1A (26)" gives 26;
		/// other text is read as decimal, so "42" gives 42. Null, empty or unparsable input returns
		/// 0.
		/// </summary>
		private uint HexToUint(string hex)
		{
			if (hex==null || hex.Length==0)
			{
				return 0;
			}
			try
			{
				if (FastString.StartWith(hex , "0x"))
				{
					hex=hex.Substring(2);

					int Index=hex.IndexOf(' ');
					if (Index>=0)
					{
						hex=hex.Substring(0,Index );
					}
					return uint.Parse(hex ,System.Globalization.NumberStyles.HexNumber);
				}
				return uint.Parse(hex);
			}
			catch 
			{
				return 0;
			}
		}
		/// <summary>
		/// Writes two uppercase hex digits per byte with no separators, for example {0x0A,0xFF}
		/// gives "0AFF"; null input gives an empty string.
		/// </summary>
		private string BinaryToHex(byte[] bin)
		{
			if (bin==null)
			{
				return "";
			}
			try
			{
				System.Text.StringBuilder str=new System.Text.StringBuilder();
				for(int i=0;i<bin.Length;i++)
				{
					str.AppendFormat("{0:X2}",bin[i]);
				}
				string result = str.ToString().Replace("0x","");
				result=result.Replace(" ","");
				return result ;
			}
			catch 
			{
				return "";
			}
		}
		/// <summary>
		/// Keeps only hex digits after uppercasing and reads them in pairs. An odd count pads the
		/// last nibble with 0, so "ABC" gives {0xAB,0xC0}, and input with no hex digits gives an
		/// empty array.
		/// </summary>
		private byte[] HexToBinary(string hex)
		{
			if (hex==null || hex.Length==0)
			{
				return new byte[0];
			}
			string newhex="";
			hex=hex.ToUpper();
			for (int loop=0;loop<hex.Length;loop++)
			{
				if ((hex[loop]>='0' && hex[loop]<='9') || (hex[loop]=='A' || hex[loop]=='B' || hex[loop]=='C' || hex[loop]=='D' || hex[loop]=='E' || hex[loop]=='F'))
				{
					newhex=newhex+hex[loop].ToString();
				}
			}
			hex=newhex;
			
			if (hex.Length==0)
			{
				return new byte[0];
			}
			try
			{
				// (Length+1)/2 rounds up so a trailing single digit still gets its own byte.
				byte[] result=new byte[(hex.Length+1)/2];
				for (int i=0;i<hex.Length ;i+=2)
				{
					string b;
					if (i+1<hex.Length)
					{
						b = hex.Substring(i,2);
					}
					else
					{
						b = hex.Substring(i,1)+"0";
					}
					try
					{
						result[i/2]= byte.Parse(b , System.Globalization.NumberStyles.HexNumber);
					}
					catch
					{
						// A pair that fails to parse stops the loop, and the bytes after it stay
						// zero.
						break;
					}
				}
				return result;
			}
			catch 
			{
				return new byte[0];
			}
		}
		/// <summary>
		/// Lines are joined with '\n' only, the same separator LinesFromMulti splits on; null gives
		/// an empty string.
		/// </summary>
		private string LinesToMulti(string[] value)
		{
			if (value == null)
			{
				return "";
			}
			try
			{
				return string.Join("\n",value);
			}
			catch
			{
				return "";
			}
		}
		private string[] LinesFromMulti(string value)
		{
			if (value==null || value.Length==0)
			{
				return new string[0];
			}
			// CRLF is reduced to LF before splitting, so "a\r\nb" gives {"a","b"}; a trailing
			// newline yields a final empty element.
			value=value.Replace("\r\n","\n");
			try
			{
				return value.Split('\n');
			}
			catch
			{
				return new string[0];
			}
		}
		#endregion
		#region 组件设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.m_ListView = new WorkTracer.Windows.Forms.ListView();
			this.m_ProgressBar = new System.Windows.Forms.ProgressBar();
			this.m_Button = new WorkTracer.Windows.Forms.Button();
			this.m_ContextMenuMain = new WorkTracer.Windows.Forms.ContextMenu();
			this.m_MenuItemNew = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemAddString = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemAddMulString = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemNewHead1 = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemAddQword = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemAddDword = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemAddBin = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemNewHead2 = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemAddImage = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemNewHead3 = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemAddNone = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemAdd = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemRename = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemModify = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemDelete = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemHead2 = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemCopy = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemHead1 = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemExport = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemHead3 = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemReload = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemInitValue = new WorkTracer.Windows.Forms.MenuItem();
			this.m_MenuItemClear = new WorkTracer.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// m_ListView
			// 
			this.m_ListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_ListView.ColumnFont = new System.Drawing.Font("宋体", 10F);
			this.m_ListView.ColumnHeight = 22;
			this.m_ListView.ColumnTextColor = System.Drawing.Color.FromArgb(((byte)(0)), ((byte)(0)), ((byte)(0)));
			this.m_ListView.CommentHeight = 26;
			this.m_ListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_ListView.Editable = true;
			this.m_ListView.EnableMultiSelect = true;
			this.m_ListView.FirstColor = System.Drawing.Color.FromArgb(((byte)(144)), ((byte)(160)), ((byte)(192)));
			this.m_ListView.HotColor = System.Drawing.Color.FromArgb(((byte)(100)), ((byte)(200)), ((byte)(208)), ((byte)(225)));
			this.m_ListView.Image = null;
			this.m_ListView.ItemHeight = 20;
			this.m_ListView.ItemTextColor = System.Drawing.Color.FromArgb(((byte)(0)), ((byte)(0)), ((byte)(0)));
			this.m_ListView.Location = new System.Drawing.Point(0, 0);
			this.m_ListView.Name = "m_ListView";
			this.m_ListView.SecondColor = System.Drawing.Color.DarkGray;
			this.m_ListView.SelectedColor = System.Drawing.Color.FromArgb(((byte)(200)), ((byte)(208)), ((byte)(225)));
			this.m_ListView.Size = new System.Drawing.Size(1106, 483);
			this.m_ListView.TabIndex = 0;
			this.m_ListView.Theme = WorkTracer.Windows.Forms.ControlThemes.GreenSky;
			this.m_ListView.AfterItemEdit += new WorkTracer.Windows.Forms.ListView.AfterItemEditHandler(this.m_ListView_AfterItemEdit);
			this.m_ListView.BeforeItemEdit += new WorkTracer.Windows.Forms.ListView.BeforeItemEditHandler(this.m_ListView_BeforeItemEdit);
			this.m_ListView.ItemRightClick += new WorkTracer.Windows.Forms.ListView.ItemRightClickHandler(this.m_ListView_ItemRightClick);
			// 
			// m_ProgressBar
			// 
			this.m_ProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ProgressBar.Location = new System.Drawing.Point(894, 461);
			this.m_ProgressBar.Name = "m_ProgressBar";
			this.m_ProgressBar.Size = new System.Drawing.Size(114, 16);
			this.m_ProgressBar.TabIndex = 5;
			this.m_ProgressBar.Value = 30;
			this.m_ProgressBar.Visible = false;
			// 
			// m_Button
			// 
			this.m_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_Button.FirstColor = System.Drawing.Color.FromArgb(((byte)(144)), ((byte)(160)), ((byte)(192)));
			this.m_Button.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.m_Button.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_Button.Location = new System.Drawing.Point(1013, 458);
			this.m_Button.Name = "m_Button";
			this.m_Button.SecondColor = System.Drawing.Color.DarkGray;
			this.m_Button.Size = new System.Drawing.Size(90, 22);
			this.m_Button.TabIndex = 6;
			this.m_Button.Text = "加载";
			this.m_Button.Click += new System.EventHandler(this.m_Button_Click);
			// 
			// m_ContextMenuMain
			// 
			this.m_ContextMenuMain.FirstColor = System.Drawing.Color.FromArgb(((byte)(144)), ((byte)(160)), ((byte)(192)));
			this.m_ContextMenuMain.MenuItems.AddRange(new WorkTracer.Windows.Forms.MenuItem[] {
																								   this.m_MenuItemNew,
																								   this.m_MenuItemAdd,
																								   this.m_MenuItemRename,
																								   this.m_MenuItemModify,
																								   this.m_MenuItemClear,
																								   this.m_MenuItemInitValue,
																								   this.m_MenuItemDelete,
																								   this.m_MenuItemHead2,
																								   this.m_MenuItemCopy,
																								   this.m_MenuItemHead1,
																								   this.m_MenuItemExport,
																								   this.m_MenuItemHead3,
																								   this.m_MenuItemReload});
			this.m_ContextMenuMain.SecondColor = System.Drawing.Color.DarkGray;
			this.m_ContextMenuMain.Theme = WorkTracer.Windows.Forms.ControlThemes.GreenSky;
			// 
			// m_MenuItemNew
			// 
			this.m_MenuItemNew.ID = 0;
			this.m_MenuItemNew.Image = null;
			this.m_MenuItemNew.Index = 0;
			this.m_MenuItemNew.MenuItems.AddRange(new WorkTracer.Windows.Forms.MenuItem[] {
																							  this.m_MenuItemAddString,
																							  this.m_MenuItemAddMulString,
																							  this.m_MenuItemNewHead1,
																							  this.m_MenuItemAddQword,
																							  this.m_MenuItemAddDword,
																							  this.m_MenuItemAddBin,
																							  this.m_MenuItemNewHead2,
																							  this.m_MenuItemAddImage,
																							  this.m_MenuItemNewHead3,
																							  this.m_MenuItemAddNone});
			this.m_MenuItemNew.OwnerDraw = true;
			this.m_MenuItemNew.Text = "新建";
			this.m_MenuItemNew.Value = null;
			// 
			// m_MenuItemAddString
			// 
			this.m_MenuItemAddString.ID = 0;
			this.m_MenuItemAddString.Image = null;
			this.m_MenuItemAddString.Index = 0;
			this.m_MenuItemAddString.OwnerDraw = true;
			this.m_MenuItemAddString.Text = "字符串值";
			this.m_MenuItemAddString.Value = null;
			this.m_MenuItemAddString.Click += new System.EventHandler(this.m_MenuItemAddString_Click);
			// 
			// m_MenuItemAddMulString
			// 
			this.m_MenuItemAddMulString.ID = 0;
			this.m_MenuItemAddMulString.Image = null;
			this.m_MenuItemAddMulString.Index = 1;
			this.m_MenuItemAddMulString.OwnerDraw = true;
			this.m_MenuItemAddMulString.Text = "多字符串值";
			this.m_MenuItemAddMulString.Value = null;
			this.m_MenuItemAddMulString.Click += new System.EventHandler(this.m_MenuItemAddMulString_Click);
			// 
			// m_MenuItemNewHead1
			// 
			this.m_MenuItemNewHead1.ID = 0;
			this.m_MenuItemNewHead1.Image = null;
			this.m_MenuItemNewHead1.Index = 2;
			this.m_MenuItemNewHead1.OwnerDraw = true;
			this.m_MenuItemNewHead1.Text = "-";
			this.m_MenuItemNewHead1.Value = null;
			// 
			// m_MenuItemAddQword
			// 
			this.m_MenuItemAddQword.ID = 0;
			this.m_MenuItemAddQword.Image = null;
			this.m_MenuItemAddQword.Index = 3;
			this.m_MenuItemAddQword.OwnerDraw = true;
			this.m_MenuItemAddQword.Text = "QWORD值";
			this.m_MenuItemAddQword.Value = null;
			this.m_MenuItemAddQword.Click += new System.EventHandler(this.m_MenuItemAddQword_Click);
			// 
			// m_MenuItemAddDword
			// 
			this.m_MenuItemAddDword.ID = 0;
			this.m_MenuItemAddDword.Image = null;
			this.m_MenuItemAddDword.Index = 4;
			this.m_MenuItemAddDword.OwnerDraw = true;
			this.m_MenuItemAddDword.Text = "DWORD值";
			this.m_MenuItemAddDword.Value = null;
			this.m_MenuItemAddDword.Click += new System.EventHandler(this.m_MenuItemAddDword_Click);
			// 
			// m_MenuItemAddBin
			// 
			this.m_MenuItemAddBin.ID = 0;
			this.m_MenuItemAddBin.Image = null;
			this.m_MenuItemAddBin.Index = 5;
			this.m_MenuItemAddBin.OwnerDraw = true;
			this.m_MenuItemAddBin.Text = "二进制值";
			this.m_MenuItemAddBin.Value = null;
			this.m_MenuItemAddBin.Click += new System.EventHandler(this.m_MenuItemAddBin_Click);
			// 
			// m_MenuItemNewHead2
			// 
			this.m_MenuItemNewHead2.ID = 0;
			this.m_MenuItemNewHead2.Image = null;
			this.m_MenuItemNewHead2.Index = 6;
			this.m_MenuItemNewHead2.OwnerDraw = true;
			this.m_MenuItemNewHead2.Text = "-";
			this.m_MenuItemNewHead2.Value = null;
			// 
			// m_MenuItemAddImage
			// 
			this.m_MenuItemAddImage.ID = 0;
			this.m_MenuItemAddImage.Image = null;
			this.m_MenuItemAddImage.Index = 7;
			this.m_MenuItemAddImage.OwnerDraw = true;
			this.m_MenuItemAddImage.Text = "图片值";
			this.m_MenuItemAddImage.Value = null;
			this.m_MenuItemAddImage.Click += new System.EventHandler(this.m_MenuItemAddImage_Click);
			// 
			// m_MenuItemNewHead3
			// 
			this.m_MenuItemNewHead3.ID = 0;
			this.m_MenuItemNewHead3.Image = null;
			this.m_MenuItemNewHead3.Index = 8;
			this.m_MenuItemNewHead3.OwnerDraw = true;
			this.m_MenuItemNewHead3.Text = "-";
			this.m_MenuItemNewHead3.Value = null;
			// 
			// m_MenuItemAddNone
			// 
			this.m_MenuItemAddNone.ID = 0;
			this.m_MenuItemAddNone.Image = null;
			this.m_MenuItemAddNone.Index = 9;
			this.m_MenuItemAddNone.OwnerDraw = true;
			this.m_MenuItemAddNone.Text = "空类型";
			this.m_MenuItemAddNone.Value = null;
			this.m_MenuItemAddNone.Click += new System.EventHandler(this.m_MenuItemAddNone_Click);
			// 
			// m_MenuItemAdd
			// 
			this.m_MenuItemAdd.ID = 0;
			this.m_MenuItemAdd.Image = null;
			this.m_MenuItemAdd.Index = 1;
			this.m_MenuItemAdd.OwnerDraw = true;
			this.m_MenuItemAdd.Text = "新加项";
			this.m_MenuItemAdd.Value = null;
			// 
			// m_MenuItemRename
			// 
			this.m_MenuItemRename.ID = 0;
			this.m_MenuItemRename.Image = null;
			this.m_MenuItemRename.Index = 2;
			this.m_MenuItemRename.OwnerDraw = true;
			this.m_MenuItemRename.Text = "项重命名";
			this.m_MenuItemRename.Value = null;
			this.m_MenuItemRename.Click += new System.EventHandler(this.m_MenuItemRename_Click);
			// 
			// m_MenuItemModify
			// 
			this.m_MenuItemModify.ID = 0;
			this.m_MenuItemModify.Image = null;
			this.m_MenuItemModify.Index = 3;
			this.m_MenuItemModify.OwnerDraw = true;
			this.m_MenuItemModify.Text = "修改项";
			this.m_MenuItemModify.Value = null;
			this.m_MenuItemModify.Click += new System.EventHandler(this.m_MenuItemModify_Click);
			// 
			// m_MenuItemDelete
			// 
			this.m_MenuItemDelete.ID = 0;
			this.m_MenuItemDelete.Image = null;
			this.m_MenuItemDelete.Index = 6;
			this.m_MenuItemDelete.OwnerDraw = true;
			this.m_MenuItemDelete.Text = "删除";
			this.m_MenuItemDelete.Value = null;
			this.m_MenuItemDelete.Click += new System.EventHandler(this.m_MenuItemDelete_Click);
			// 
			// m_MenuItemHead2
			// 
			this.m_MenuItemHead2.ID = 0;
			this.m_MenuItemHead2.Image = null;
			this.m_MenuItemHead2.Index = 7;
			this.m_MenuItemHead2.OwnerDraw = true;
			this.m_MenuItemHead2.Text = "-";
			this.m_MenuItemHead2.Value = null;
			// 
			// m_MenuItemCopy
			// 
			this.m_MenuItemCopy.ID = 0;
			this.m_MenuItemCopy.Image = null;
			this.m_MenuItemCopy.Index = 8;
			this.m_MenuItemCopy.OwnerDraw = true;
			this.m_MenuItemCopy.Text = "复制";
			this.m_MenuItemCopy.Value = null;
			this.m_MenuItemCopy.Click += new System.EventHandler(this.m_MenuItemCopy_Click);
			// 
			// m_MenuItemHead1
			// 
			this.m_MenuItemHead1.ID = 0;
			this.m_MenuItemHead1.Image = null;
			this.m_MenuItemHead1.Index = 9;
			this.m_MenuItemHead1.OwnerDraw = true;
			this.m_MenuItemHead1.Text = "-";
			this.m_MenuItemHead1.Value = null;
			// 
			// m_MenuItemExport
			// 
			this.m_MenuItemExport.ID = 0;
			this.m_MenuItemExport.Image = null;
			this.m_MenuItemExport.Index = 10;
			this.m_MenuItemExport.OwnerDraw = true;
			this.m_MenuItemExport.Text = "导出";
			this.m_MenuItemExport.Value = null;
			this.m_MenuItemExport.Click += new System.EventHandler(this.m_MenuItemExport_Click);
			// 
			// m_MenuItemHead3
			// 
			this.m_MenuItemHead3.ID = 0;
			this.m_MenuItemHead3.Image = null;
			this.m_MenuItemHead3.Index = 11;
			this.m_MenuItemHead3.OwnerDraw = true;
			this.m_MenuItemHead3.Text = "-";
			this.m_MenuItemHead3.Value = null;
			// 
			// m_MenuItemReload
			// 
			this.m_MenuItemReload.ID = 0;
			this.m_MenuItemReload.Image = null;
			this.m_MenuItemReload.Index = 12;
			this.m_MenuItemReload.OwnerDraw = true;
			this.m_MenuItemReload.Text = "加载";
			this.m_MenuItemReload.Value = null;
			this.m_MenuItemReload.Click += new System.EventHandler(this.m_MenuItemReload_Click);
			// 
			// m_MenuItemInitValue
			// 
			this.m_MenuItemInitValue.Index = 5;
			this.m_MenuItemInitValue.Text = "项值初始化";
			this.m_MenuItemInitValue.Click += new System.EventHandler(this.m_MenuItemInitValue_Click);
			// 
			// m_MenuItemClear
			// 
			this.m_MenuItemClear.Index = 4;
			this.m_MenuItemClear.Text = "清空";
			// 
			// WorkstationCustomPage
			// 
			this.Controls.Add(this.m_Button);
			this.Controls.Add(this.m_ProgressBar);
			this.Controls.Add(this.m_ListView);
			this.Name = "WorkstationCustomPage";
			this.Size = new System.Drawing.Size(1106, 483);
			this.Load += new System.EventHandler(this.WorkstationCustomPage_Load);
			this.VisibleChanged += new System.EventHandler(this.WorkstationCustomPage_VisibleChanged);
			this.ResumeLayout(false);

		}

		#endregion

		protected void CustomInitialize()
		{
			m_Button.Image=Language.Strings.GetImage("refresh.png");
			m_Button.Text=Language.Strings.GetString("加载");

			// The context menu's item texts are translated after the designer has set them.
			Language.Strings.TranslateContextMenu(m_ContextMenuMain );

			// Three columns: name (index 0), type (1) and value (2). All the handlers address
			// cells by these indices.
			m_ListView.Columns.Add(Language.Strings.GetString("名"),150);
			m_ListView.Columns.Add(Language.Strings.GetString("类型"),130);
			m_ListView.Columns.Add(Language.Strings.GetString("值"),250);
			
			// Each Add returns a new index, so the same picture added twice still gets two
			// separate indices.
			m_StringImageIndex=m_ListView.Images.Add(Language.Strings.GetImage("list_folder.png"));
			m_MulStringImageIndex=m_ListView.Images.Add(Language.Strings.GetImage("list_folder.png"));
			m_DwordImageIndex=m_ListView.Images.Add(Language.Strings.GetImage("list_dword.png"));
			m_QwordImageIndex=m_ListView.Images.Add(Language.Strings.GetImage("list_dword.png"));
			m_BinImageIndex = m_ListView.Images.Add(Language.Strings.GetImage("list_bin.png"));
			m_NoneImageIndex = m_ListView.Images.Add(Language.Strings.GetImage("list_bin.png"));
			m_DisableImageIndex= m_ListView.Images.Add(Language.Strings.GetImage("list_stop.png"));

			m_MenuItemCopy.Image=Language.Strings.GetImage("copy.png");
			m_MenuItemReload.Image=Language.Strings.GetImage("refresh.png");
			m_MenuItemExport.Image=Language.Strings.GetImage("export.png");
  
			m_MenuItemNew.Image=Language.Strings.GetImage("cal_add.png");
			m_MenuItemModify.Image=Language.Strings.GetImage("list_folder.png");
			m_MenuItemRename.Image=Language.Strings.GetImage("rename.png");
			m_MenuItemInitValue.Image=Language.Strings.GetImage("empty.png");
			m_MenuItemDelete.Image=Language.Strings.GetImage("cal_del.png");

			m_MenuItemAddString.Image=Language.Strings.GetImage("list_folder.png");
			m_MenuItemAddQword.Image=Language.Strings.GetImage("list_dword.png");
			m_MenuItemAddImage.Image=Language.Strings.GetImage("image16.png");
			m_MenuItemAddNone.Image=Language.Strings.GetImage("bin16.png");
		}
		private void WorkstationCustomPage_VisibleChanged(object sender, EventArgs e)
		{
			// m_NeverShown only records that the page has been visible at least once.
			if (Visible && m_NeverShown)
			{
				m_NeverShown=false;
			}
			if (Visible && WorkstationInfo!=null)
			{
				// When the page becomes visible, the button and progress bar are matched to
				// whether a load for the current host is still pending in AsyncCallsCache.
				if (AsyncCallsCache.Check(GetType().Name,WorkstationInfo.DnsName ))
				{
					m_Button.Enabled=false;
					SetProgress(0);
				}
				else
				{
					m_Button.Enabled=true;
					m_ProgressBar.Hide();
					m_ProgressBar.Value=0;
				}
			}
		}
		public override void UpdateWorkstationInfo(WorkTracer.Data.IWorkstation workstation )
		{
			// The list is always cleared first; a null workstation leaves it empty with no
			// heading.
			m_ListView.Items.Clear();
			if (workstation==null)
			{
				m_ListView .Text= null;
			}
			else
			{
				bool bDefaultAutoCall=false;
				bDefaultAutoCall=WorkTracerDataBaseTools.Settings.EnableAutoConnectAndLoad;
				bool ReloadEvrytime=WorkTracerDataBaseTools.Settings.EnableAutoConnectAndReLoad ;

				string[]valuelist=workstation.CustomValues;
				string[] acvs=null;
				acvs=CyraTia.DataBase.Workstation.CommonCustomSettings;

	            // An automatic load starts only when the workstation has no stored entries and the
	            // auto connect-and-load setting is on.
	            if (valuelist != null || acvs != null)
				{
					if(valuelist==null)
					{
						if (bDefaultAutoCall)
						{
							DiscoverModle(workstation,true);
						}
					}
				}
				if (valuelist != null)
				{				
					for(int i=0;i<valuelist.Length;i++)
					{
						if (valuelist[i]!=null && valuelist[i].Length>0)
						{
							string name=Tools.GetValueFromSprList(valuelist[i],ItemValue.Name,'\n');
							if (name != null && name.Length>0)
							{
								// Each row starts with one empty string per column, then column
								// 0's Text and Value both get the name, so the row counts as
								// committed and not new.
								int itemIndex=m_ListView.Items.Add(new string[m_ListView.Columns.Count]);
								m_ListView.Items[itemIndex,0].Text=name;
								m_ListView.Items[itemIndex,0].Value=name;

								string type=Tools.GetValueFromSprList(valuelist[i],ItemValue.Type,'\n');
								// Column 1 shows the translated type, while its Value keeps the
								// canonical string that the rest of the code compares against.
								m_ListView.Items[itemIndex,1].Text=Language.Strings.GetString(type);
								m_ListView.Items[itemIndex,1].Value=type;

								string sValueStr=Tools.GetValueFromSprList(valuelist[i],ItemValue.ValueStr,'\n');
								string sValueType=Tools.GetValueFromSprList(valuelist[i],ItemValue.ValueType,'\n');
								m_ListView.Items[itemIndex,2].Text=sValueStr;
								m_ListView.Items[itemIndex,2].Value=sValueStr;
								switch(type)
								{	  
									case ":REG_SZ":
									{
										m_ListView.Items[itemIndex,0].ImageIndex=m_MulStringImageIndex;
									}
									break;
									case ":REG_MULTI_SZ":
									{
										m_ListView.Items[itemIndex,0].ImageIndex=m_MulStringImageIndex;
										m_ListView.Items[itemIndex,2].ValueType=ListView.Item.ValueTypeEnum.VT_STRING_LIST;
										// Stored multi-strings are XML-encoded, so they are
										// decoded before being split into the array and the
										// display text.
										m_ListView.Items[itemIndex,2].Value = LinesFromMulti(XmlTools.XmlDecode(sValueStr));
										m_ListView.Items[itemIndex,2].Text = XmlTools.XmlDecode(sValueStr);
									}
									break;
									case ":REG_QWORD":
									{
										m_ListView.Items[itemIndex,0].ImageIndex=m_DisableImageIndex;
										m_ListView.Items[itemIndex,2].ValueType=ListView.Item.ValueTypeEnum.VT_BOOL;
									}
									break;
									case ":REG_DWORD":
									{
										m_ListView.Items[itemIndex,0].ImageIndex=m_DwordImageIndex;
										m_ListView.Items[itemIndex,2].ValueType=ListView.Item.ValueTypeEnum.VT_DWORD;
									}
									break;
									case ":REG_BINARY":
									{
										m_ListView.Items[itemIndex,0].ImageIndex=m_QwordImageIndex;
										m_ListView.Items[itemIndex,2].ValueType=ListView.Item.ValueTypeEnum.VT_BYTEARRAY;
									}
									break;
									case ":REG_IMAGE":
									{
										m_ListView.Items[itemIndex,2].Text="";
										try
										{
											m_ListView.Items[itemIndex,2].Value=null;
											m_ListView.Items[itemIndex,2].Value2=sValueStr;
											if (sValueStr!=null && sValueStr.Length>0)
											{
												// The Base64 text is decoded into an Image for
												// display, and Value2 keeps the Base64 so it can be
												// saved again unchanged. If decoding fails, Value
												// stays null and the row still gets its icon.
												byte[] bytes=System.Convert.FromBase64String(sValueStr);
												System.IO.MemoryStream stream=new System.IO.MemoryStream(bytes);
												System.Drawing.Image image=System.Drawing.Image.FromStream (stream) ;
												stream.Close();
												m_ListView.Items[itemIndex,2].Value=image;
											}
										}
										catch
										{
										}
										m_ListView.Items[itemIndex,0].ImageIndex=m_NoneImageIndex;
										m_ListView.Items[itemIndex,2].ValueType=ListView.Item.ValueTypeEnum.VT_IMAGE;
									}
									break;
									case ":REG_NONE":
									{
										m_ListView.Items[itemIndex,2].Value2=sValueStr;
										m_ListView.Items[itemIndex,2].Value=XmlTools.XmlDecode(sValueStr);
										m_ListView.Items[itemIndex,2].Text=XmlTools.XmlDecode(sValueStr);
										// The editor kind comes from the registry type number
										// saved by DiscoverModleProc: multi-string values get a
										// list editor and binary values a byte editor.
										if (sValueType!=null)
										{
											if (sValueType==((int)RegistryValueKind.MultiString).ToString())
											{
												m_ListView.Items[itemIndex,2].ValueType=ListView.Item.ValueTypeEnum.VT_STRING_LIST;
											}
											else if (sValueType==((int)RegistryValueKind.Binary).ToString())
											{
												m_ListView.Items[itemIndex,2].ValueType=ListView.Item.ValueTypeEnum.VT_BYTEARRAY;
											}
										}
										m_ListView.Items[itemIndex,0].ImageIndex=m_BinImageIndex;
									}
									break;
								}
							}
						}
					}
				}
				if (acvs != null)
				{				
					for(int i2=0;i2<acvs.Length;i2++)
					{
						if (acvs[i2]!=null && acvs[i2].Length>0)
						{
							string name=Tools.GetValueFromSprList(acvs[i2],ItemValue.Name,'\n');
							if (name != null && name.Length>0)
							{
								bool isNext=false;
								int itemIndex0;
								// A common setting is skipped when a row with the same name
								// already exists, so the workstation's own entry, or the first
								// common one, wins.
								for (itemIndex0=0;itemIndex0<m_ListView.Items.Count;itemIndex0++)
								{
									if (m_ListView.Items[itemIndex0,0].Text == name)
									{
										isNext=true;
										break;
									}
								}
								if (isNext == true)
								{
									continue;
								}
								int itemIndex=m_ListView.Items.Add(new string[m_ListView.Columns.Count]);
								m_ListView.Items[itemIndex,0].Text=name;
								m_ListView.Items[itemIndex,0].Value=name;
								string type=Tools.GetValueFromSprList(acvs[i2],ItemValue.Type,'\n');
								m_ListView.Items[itemIndex,1].Text=Language.Strings.GetString(type);
								m_ListView.Items[itemIndex,1].Value=type;
								string sValueStr=Tools.GetValueFromSprList(acvs[i2],ItemValue.ValueStr,'\n');
								m_ListView.Items[itemIndex,2].Text=sValueStr;
								m_ListView.Items[itemIndex,2].Value=sValueStr;

								// Common settings get icons and editor kinds, but their values are
								// decoded only for REG_MULTI_SZ; image values are not converted.
								switch(type)
								{	  
									case ":REG_SZ":
									{
										m_ListView.Items[itemIndex,0].ImageIndex=m_MulStringImageIndex;
									}
									break;
									case ":REG_MULTI_SZ":
									{
										m_ListView.Items[itemIndex,0].ImageIndex=m_MulStringImageIndex;
										m_ListView.Items[itemIndex,2].ValueType=ListView.Item.ValueTypeEnum.VT_STRING_LIST;
										m_ListView.Items[itemIndex,2].Value = LinesFromMulti(XmlTools.XmlDecode(sValueStr));
										m_ListView.Items[itemIndex,2].Text = XmlTools.XmlDecode(sValueStr);
									}
									break;
									case ":REG_QWORD":
									{
										m_ListView.Items[itemIndex,0].ImageIndex=m_DisableImageIndex;
										m_ListView.Items[itemIndex,2].ValueType=ListView.Item.ValueTypeEnum.VT_BOOL;
									}
									break;
									case ":REG_DWORD":
									{
										m_ListView.Items[itemIndex,0].ImageIndex=m_DwordImageIndex;
										m_ListView.Items[itemIndex,2].ValueType=ListView.Item.ValueTypeEnum.VT_DWORD;
									}
									break;
									case ":REG_BINARY":
									{
										m_ListView.Items[itemIndex,0].ImageIndex=m_QwordImageIndex;
										m_ListView.Items[itemIndex,2].ValueType=ListView.Item.ValueTypeEnum.VT_BYTEARRAY;
									}
									break;
									case ":REG_IMAGE":
									{
										m_ListView.Items[itemIndex,0].ImageIndex=m_NoneImageIndex;
										m_ListView.Items[itemIndex,2].ValueType=ListView.Item.ValueTypeEnum.VT_IMAGE;
									}
									break;
									case ":REG_NONE":
									{
										m_ListView.Items[itemIndex,0].ImageIndex=m_BinImageIndex;
									}
									break;
								}
							}
						}
					}
				}
				// Rows are sorted by the type column and the selection is cleared, so no old row
				// index stays selected.
				m_ListView.SortByColumn(1,true,false);
				m_ListView.Selection.ItemIndex=-1;
				m_ListView.Selection.ColumnIndex=-1;
				m_ListView.Text=Language.Strings.GetString("主机注册表")+" "+workstation.ToString()+" 上的用户自定义信息：";
				m_ListView.Refresh();
				// If a load for the current workstation is still pending, the progress bar is
				// shown again.
				if (AsyncCallsCache.Check(GetType().Name,WorkstationInfo.DnsName ))
				{
						SetProgress(0);					
				}
			}
		}
	}
}
