/*
 * Builds an employee-report submenu whose entries either run one plugin report or open a dialog
 * for choosing several plugins. After a save-file dialog, the chosen plugin indexes, the employee
 * list and the target path go to MakeReport. MakeReport shows a progress window and runs
 * DoMakeReport asynchronously through a delegate. DoMakeReport has CreateReportDoc join each
 * plugin's XML fragment between fixed begin and end tags, parse the result, save it in a format
 * picked from the file name, and open the saved file. The plugins array is filled only when the
 * MenuItem property is first read, and menu item IDs and plugin numbers are indexes into that
 * array.
 */
using System;
using System.Xml;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using WorkTracer;
using WorkTracer.Windows.Forms;
using WorkTracer.Reporting;
using WorkTracer.Plugin;
using MenuItem = WorkTracer.Windows.Forms.MenuItem;

namespace WorkTracer.Reporting
{
    /// <summary>
    /// 員工報表這個 Menu
    /// </summary>
    public partial class EmployeeReportMenu : IDisposable
    {
        /// <summary>
        /// Built on the first read of MenuItem and returned unchanged afterwards.
        /// </summary>
        private MenuItem menuItem;
        private ArrayList employeeList;
        private Control parent;
        /// <summary>
        /// Loaded from Kernel on the first MenuItem read, so the click handlers and CreateReportDoc
        /// see null until then.
        /// </summary>
        private EmpReportPlugin[] plugins;
        /// <summary>
        /// Created once on the first MakeReport call and reused for every later report.
        /// </summary>
        private MakeReportHandler makeReportHandler;

        public string DisplayName
        {
            get
            {
                return Tools.TransString(Const.EmployeeReportName);
            }
        }

        public Image Image
        {
            get
            {
                return Tools.GetImage(Const.EmployeeReportImage);
            }
        }

        public string Description
        {
            get
            {
                return Tools.TransString(Const.EmployeeReportDescription);
            }
        }

        public MenuItem MenuItem
        {
            get
            {
                // If Kernel returns null or no plugins, the menu is disabled and gets no children,
                // not even the custom entry.
                if(menuItem==null)
                {
                    menuItem=new MenuItem();
                    menuItem.Text=DisplayName;
                    menuItem.Image=Image;

                    MenuItem customItem=new MenuItem();
                    customItem.Text=Tools.TransString(Const.CustomReportName);
                    customItem.Image=Tools.GetImage(Const.CustomReportImage);
                    customItem.Click+=new EventHandler(OnCustomReportClick);

                    plugins=Kernel.GetEmpReportPlugins();
                    if(plugins!=null&&plugins.Length>0)
                    {
                        menuItem.MenuItems.Add(customItem);
                        menuItem.MenuItems.Add(new MenuItem(Const.MenuSeparator));
                        for(int i=0;i<plugins.Length;i++)
                        {
                            MenuItem pluginItem=new MenuItem();
                            pluginItem.Text=plugins[i].DisplayName;
                            pluginItem.Image=plugins[i].Image;
                            // The plugin's array index is kept in ID so OnPluginReportClick can
                            // pass it back; for example, the third plugin gets ID 2.
                            pluginItem.ID=i;
                            pluginItem.Click+=new EventHandler(OnPluginReportClick);
                            menuItem.MenuItems.Add(pluginItem);
                        }
                    }
                    else
                    {
                        menuItem.Enabled=false;
                    }
                }
                return menuItem;
            }
        }

        public ArrayList EmployeeList
        {
            get
            {
                // The getter never returns null: a null stored by the setter is replaced by a new
                // empty list on the next read.
                if(employeeList==null)
                    employeeList=new ArrayList();
                return employeeList;
            }
            set
            {
                employeeList=value;
            }
        }

        /// <summary>
        /// Owner window for the custom report dialog.
        /// </summary>
        public Control Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent=value;
            }
        }

        void OnCustomReportClick(Object sender,EventArgs e)
        {
            // Returns early if the menu was never built, and again below if the user cancels
            // either dialog.
            if(plugins==null) return;
            
            
            DlgCustomReport dlg=new DlgCustomReport();
            dlg.Init(plugins);
            if(dlg.ShowDialog(Parent)!=DialogResult.OK) return;
            
            MenuItem item=sender as MenuItem;
            SaveFileDialog dialog=new SaveFileDialog();
            dialog.Title=Tools.TransString("請選擇輸出檔名");
            dialog.Filter=Const.ReportFileFilter;
            dialog.FilterIndex=0;
            dialog.RestoreDirectory=true;
            // The default name is the report timestamp, a separator, the clicked item's text and
            // the report extension.
            dialog.FileName=Tools.GetTimeForReport()+Const.ReportFileNameSeparator+item.Text+Const.ReportFileExtension;
            if(dialog.ShowDialog()==DialogResult.OK&&dialog.FileName!=null)
            {
                
                //利用這兩個陣列決定要執行的報表
                
                ArrayList nums=new ArrayList();
                // Plugins are matched to list rows by display name and kept in plugin order, so
                // with plugins 0 and 2 checked, nums is [0, 2] whatever the row order. A plugin
                // with no matching row counts as unselected.
                for(int i=0;i<plugins.Length;i++)
                {
                    bool isSelected=false;
                    for(int j=0;j<dlg.listView.Items.Count;j++)
                    {
                        if(dlg.listView.Items[j].Text==plugins[i].DisplayName)
                        {
                            // Each matched row's Value is unboxed as a bool.
                            isSelected=(bool)dlg.listView.Items[j].Value;
                            break;
                        }
                    }
                    if(isSelected==true)
                        nums.Add(i);
                }
                
                // The dialog's rescan and detail check boxes become the refresh and detail flags.
                MakeReport(EmployeeList,nums,dialog.FileName,dlg.ch_Rescan.Checked,dlg.checkBox_Detail.Checked);
            }
            return;
        }
        /// <summary>
        /// Runs the single plugin whose index is stored in the clicked item's ID, always without
        /// refresh or detail.
        /// </summary>
        void OnPluginReportClick(Object sender,EventArgs e)
        {
            MenuItem item=sender as MenuItem;
            SaveFileDialog dialog=new SaveFileDialog();
            dialog.Title=Tools.TransString("請選擇輸出檔名");
            dialog.Filter=Const.ReportFileFilter;
            dialog.FilterIndex=0;
            dialog.RestoreDirectory=true;
            dialog.FileName=Tools.GetTimeForReport()+Const.ReportFileNameSeparator+item.Text+Const.ReportFileExtension;
            if(dialog.ShowDialog()==DialogResult.OK&&dialog.FileName!=null)
            {
                ArrayList nums=new ArrayList();
                nums.Add(item.ID);
                MakeReport(EmployeeList,nums,dialog.FileName,false,false);
            }
        }
        
        /// <summary>
        /// 顯示進度視窗, 並在背景產生報表
        /// </summary>
        private void MakeReport(ArrayList employeeList,ArrayList pluginNumbers,string szFilePath,bool refresh,bool detail)
        {
            // The progress dialog is shown modelessly before the background work starts, so the
            // method returns right away while it stays open.
            if(makeReportHandler==null)
                makeReportHandler=new MakeReportHandler(DoMakeReport);

            DlgEmployeeProgress dlg=new DlgEmployeeProgress();
            dlg.CaptionText=DisplayName;
            dlg.AddEmployeeList(employeeList);
            dlg.Show();

            // Passes no callback or state, and the result is never collected, so DoMakeReport
            // reports its own errors.
            makeReportHandler.BeginInvoke(employeeList,pluginNumbers,szFilePath,refresh,detail,dlg,null,null);
        }

        delegate void MakeReportHandler(ArrayList employeeList,ArrayList pluginNumbers ,string szFilePath,bool refresh, bool detail,DlgEmployeeProgress DlgProgress);

        /// <summary>
        /// Runs on a thread-pool thread through BeginInvoke, not on the thread that called
        /// MakeReport.
        /// </summary>
        private void DoMakeReport(ArrayList employeeList,ArrayList pluginNumbers ,string szFilePath,bool refresh, bool detail,DlgEmployeeProgress DlgProgress)
        {
            if(EmployeeList==null) return;
            
            try
            {
                XmlDocument doc=CreateReportDoc(employeeList,pluginNumbers,refresh, detail,DlgProgress);
                
                // A null document means building or parsing failed and has already been reported,
                // so the dialog is only marked complete.
                if(doc==null) 
                {
                    if(DlgProgress!=null)
                        DlgProgress.IsCompleted=true;
                    return;
                }
                
                bool ret=false;
                // The first match in this order wins, and a match must come after index 0 of the
                // lowercased path; for "a.xml.html", ".xml" is found at 1, so the file is saved as
                // XML. If nothing matches, ret stays false and nothing is saved or opened.
                if(szFilePath.ToLower().IndexOf(".xml")>0)
                    ret=Report.SaveReportAsXmlFile(doc,szFilePath);
                else if(szFilePath.ToLower().IndexOf(".html")>0||szFilePath.ToLower().IndexOf(".htm")>0)
                    ret=Report.SaveReportAsHtmlFile(doc,szFilePath);
                else if(szFilePath.ToLower().IndexOf(".mht")>0||szFilePath.ToLower().IndexOf(".mhtml")>0)
                    ret=Report.SaveReportAsMHtmlFile(doc,szFilePath);
                else if(szFilePath.ToLower().IndexOf(".doc")>0)
                    ret=Report.SaveReportAsDocFile(doc,szFilePath);
                else if(szFilePath.ToLower().IndexOf(".xls")>0)
                    ret=Report.SaveReportAsExcelFile(doc,szFilePath);
                
                // Errors while marking the dialog complete are swallowed so the saved file still
                // gets opened.
                try
                {
                    if(DlgProgress!=null)
                        DlgProgress.IsCompleted=true;
                }
                catch
                {
                }
                // Opens the file with the shell's default handler, and only when the save returned
                // true.
                if(ret) System.Diagnostics.Process.Start(szFilePath);
            }
            catch(Exception e)
            {
                MessagesStream.ShowMessageDebug(null,e.ToString(),"WorkTracer");
            }
        }

        /// <summary>
        /// Joins the header, every selected plugin's fragment and the end tag into one string,
        /// parses it, and returns null when building or parsing throws.
        /// </summary>
        private XmlDocument CreateReportDoc(ArrayList employeeList,ArrayList pluginNumbers,bool refreshData ,bool detailReport,DlgEmployeeProgress dlgProgress)
        {
            XmlDocument doc=new XmlDocument();
            try
            {
                string szReportXml=Const.ReportBeginTag + Tools.TransString("人員資料報表") + Const.ReportTitleEnd+ "<CompileDate>" + DateTime.Now.ToString() + Const.ReportElementEnd;
                
                // Plugins report progress through the dialog's OnProgress; a null dialog throws
                // here, and the outer catch then returns null.
                WorkTracer.Plugin.EmpReportPlugin.ProgressHandle ph = new WorkTracer.Plugin.EmpReportPlugin.ProgressHandle(dlgProgress.OnProgress);
                
                if(pluginNumbers!=null)
                {
                    for(int j=0;j<pluginNumbers.Count;j++)
                    {
                        try
                        {
                            // Each entry is unboxed as an int; indexes outside the plugins array
                            // are skipped, and a plugin that throws loses only its own fragment.
                            int i=(int)pluginNumbers[j];
                            if( i >=0 &&i<plugins.Length)
                            {
                                string ret=plugins[i].MakeReport(employeeList,refreshData,detailReport,ph,dlgProgress);
                                szReportXml+=ret;
                            }
                        }
                        catch
                        {
                        }
                    }    
                }
                // The end tag is added even when no plugin contributed, so an empty selection
                // gives a document holding only the title and compile date.
                szReportXml+=Const.ReportEndTag;
                
                try
                {
                    // One malformed fragment makes the whole string fail to parse, so no partial
                    // report is produced.
                    doc.LoadXml(szReportXml);
                }
                catch(Exception e)
                {
                    MessagesStream.ShowMessageDebug(null,e.ToString(),"WorkTracer");
                    doc=null;
                }
                return doc;
            }
            catch(Exception e)
            {
                MessagesStream.ShowMessageDebug(null,e.ToString(),"WorkTracer");
                return null;
            }
        }

        bool disposed= false;
        /// <summary>
        /// Only sets the disposed flag, so repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(!this.disposed)
            {
                try
                {
                }
                finally
                {
                    disposed=true;
                }
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime not to run a finalizer for this object once it has been disposed.
            GC.SuppressFinalize(this);
        }
    }
}
