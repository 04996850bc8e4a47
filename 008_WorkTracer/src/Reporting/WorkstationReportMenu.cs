/*
 * Builds the workstation reports menu and turns its clicks into saved report files. The MenuItem
 * getter creates the menu once, adding one item per plugin from Kernel.GetWSReportPlugins, and
 * each time the menu is selected it refreshes a submenu of report templates. Every click handler
 * asks for a save path and passes WorkstationList to nbtnMakeCustomReport (plugin reports) or
 * nbtnMakeCustomReportTemplate (template reports). These show a progress dialog and start
 * MakeReport or MakeReportTemplate asynchronously through a delegate, and the workers build an
 * XmlDocument, save it in the format chosen by the path and open the file. WorkstationList must be
 * filled before a click, because each start hands over the current list and then resets it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using WorkTracer.Plugin;
using WorkTracer.Windows.Forms;

namespace WorkTracer.Reporting
{
    /// <summary>
    /// Holds the menu, the workstation selection and the plugin array shared by all handlers; the
    /// plugin array is only set once the MenuItem getter has run.
    /// </summary>
    public class WorkstationReportMenu : IDisposable
	{
        /// <summary>
        /// Cached root menu, built on the first read of MenuItem and returned unchanged on every
        /// later read.
        /// </summary>
        private WorkTracer.Windows.Forms.MenuItem menu;
        /// <summary>
        /// Backing list for WorkstationList; a null value means the next read creates a new empty
        /// list.
        /// </summary>
        private ArrayList imlist;
        /// <summary>
        /// Owner window for the custom report selection dialog.
        /// </summary>
        private System.Windows.Forms.Control m_parent;
        /// <summary>
        /// Plugins loaded by the MenuItem getter; a plugin item's ID and every index in a report's
        /// plugin list are positions in this array.
        /// </summary>
        private WSReportPlugin[] wsReportPlugins;

        /// <summary>
        /// Passed unchanged to ReportTemplate.MakeXmlReportTemplate for every template report
        /// started from this class.
        /// </summary>
        public int AmountOfComputers = 100000;
        /// <summary>
        /// Signature of MakeReport, so that it can be started with BeginInvoke and run apart from
        /// the UI call that requested it.
        /// </summary>
        private delegate void AsynchLogin(ArrayList _wslist, ArrayList _repIndex, string _repPath, bool _rescan, bool _detail, DlgWorkstationProgress _dlg);
        /// <summary>
        /// Created on the first plugin report and reused for every later one.
        /// </summary>
        private AsynchLogin alMakeReport;
        /// <summary>
        /// Signature of MakeReportTemplate, so that it can be started with BeginInvoke; the last
        /// argument carries AmountOfComputers.
        /// </summary>
        private delegate void TemplateAsynchLogin(ArrayList _wslist, string _repTemplateType, string _repFileName, bool _rescan, DlgWorkstationProgress _dlg, int _amountOfComputers);
        private TemplateAsynchLogin alMakeReportTemplate;
        /// <summary>
        /// Set by Dispose(bool) so that a second Dispose call does nothing.
        /// </summary>
        private bool _disposed;
          //*****************************************
         //Свойства
        //*****************************************

        public string DisplayName
        {
            // Menu caption, translated from the same resource key that Image uses.
            get
            {
                return Tools.Translate(L.R.Get("FmMain_workstationReports"));
            }
        }

        public Image Image
        {
            // Looks up the icon with the same key as DisplayName, so the caption and the picture
            // stay paired.
            get
            {
                return Tools.GetImage(L.R.Get("FmMain_workstationReports"));
            }
        }

        public string Description
        {
            // Translated text from a separate description key.
            get
            {
                return Tools.Translate(L.R.Get("FmMain_workstationReportsDesc"));
            }
        }

        public WorkTracer.Windows.Forms.MenuItem MenuItem
        {
            get
            {
                // The structure is built only once, so plugins loaded later do not show up in this
                // menu; only the template submenu is refreshed on each Select.
                if (menu == null)
                {
                    menu = new WorkTracer.Windows.Forms.MenuItem();
                    menu.Text = this.DisplayName;
                    menu.Image = this.Image;

                    WorkTracer.Windows.Forms.MenuItem nbtnCustomReport;
                    WorkTracer.Windows.Forms.MenuItem bt;
                    WorkTracer.Windows.Forms.MenuItem nbtnCustomReportSimple;

                    nbtnCustomReport = new WorkTracer.Windows.Forms.MenuItem();
                    nbtnCustomReport.Text = Tools.Translate(L.R.Get("FmMain_btnCustomReport"));
                    nbtnCustomReport.Image = Tools.GetImage(L.R.Get("FmMain_btnCustomReport"));

                    // reportTemplateMapPopUp reads MenuItems[1] of the selected item, which is
                    // nbtnCustomReport because bt is added first and nbtnCustomReport second just
                    // below.
                    menu.Select += new EventHandler(reportTemplateMapPopUp);

                    bt = new WorkTracer.Windows.Forms.MenuItem();
                    bt.Text = Tools.Translate(L.R.Get("FmMain_btnCustomReportSimple"));
                    bt.Image = Tools.GetImage(L.R.Get("FmMain_btnCustomReportSimple"));

                    // bt and nbtnCustomReportSimple share the same caption and icon key; bt is the
                    // submenu and nbtnCustomReportSimple is the entry inside it that opens the
                    // multi-plugin dialog.
                    menu.MenuItems.Add(bt);
                    menu.MenuItems.Add(nbtnCustomReport);            

                    nbtnCustomReportSimple = new WorkTracer.Windows.Forms.MenuItem();
                    nbtnCustomReportSimple.Text = Tools.Translate(L.R.Get("FmMain_btnCustomReportSimple"));
                    nbtnCustomReportSimple.Image = Tools.GetImage(L.R.Get("FmMain_btnCustomReportSimple"));
                    nbtnCustomReportSimple.Click += new EventHandler(nbtnCustomReport_Popup);

                    // The submenu under bt is filled only when at least one plugin exists; with
                    // null or an empty array, bt stays empty and nbtnCustomReport_Popup later
                    // returns at once on null.
                    wsReportPlugins = Kernel.GetWSReportPlugins();
                    if ((wsReportPlugins != null) && (wsReportPlugins.Length > 0))
                    {
                        bt.MenuItems.Add(new WorkTracer.Windows.Forms.MenuItem(L.R.Get("FmMain_btnTemplateReport")));
                        bt.MenuItems.Add(nbtnCustomReportSimple);
                        bt.MenuItems.Add(new WorkTracer.Windows.Forms.MenuItem(L.R.Get("FmMain_btnCreateTemplate")));

                        // Each plugin item gets ID equal to its index, so with three plugins the
                        // IDs are 0, 1 and 2, and nbtnReport_Click_Simple uses that ID as the
                        // index into wsReportPlugins.
                        for (int i = 0; i < wsReportPlugins.Length; i++)
                        {
                            WorkTracer.Windows.Forms.MenuItem miReport = null;
                            miReport = new WorkTracer.Windows.Forms.MenuItem();
                            // Тектс пункта
                            miReport.Text = wsReportPlugins[i].DisplayName;
                            // Картинка
                            miReport.Image = wsReportPlugins[i].Image;
                            miReport.ID = i;
                            miReport.Click += new EventHandler(nbtnReport_Click_Simple);

                            bt.MenuItems.Add(miReport);
                        }
                    }
                }      
                return menu;
            }
        }

        public ArrayList WorkstationList
        {
            get
            {
                // Never returns null: after a reset to null the next read creates and keeps a new
                // empty list.
                if (imlist == null)
                {
                    imlist = new ArrayList();
                }
                return imlist;
            }
            set
            {
                // Stores the caller's list itself, so later changes to that list are seen here
                // until the next report starts.
                imlist = value;
            }
        }

        public System.Windows.Forms.Control Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        //*****************************************
        //Подготовка к созданию отчета
        //*****************************************
        private void nbtnCustomReport_Popup(object sender, EventArgs e)
        {
            // wsReportPlugins is null until the MenuItem getter has run, so the dialog is not
            // shown before that.
            if (wsReportPlugins == null) return;
            DlgCustomReport dlg = new DlgCustomReport();
            dlg.Init(wsReportPlugins);
            // A cancelled selection dialog ends the handler before any save dialog appears.
            if (dlg.ShowDialog(Parent) != DialogResult.OK) return;

            // Считываем имя отчета
            WorkTracer.Windows.Forms.MenuItem mi = sender as WorkTracer.Windows.Forms.MenuItem;

            // открытие диалога выбора директории и имени файла для сохранения отчета
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title =  Tools.Translate(L.R.Get("FmMain_SaveReportAs"));            
            saveFileDialog.Filter = L.R.Get("FmMain_ReportFilesFilter");
            saveFileDialog.FilterIndex = 0;
            saveFileDialog.RestoreDirectory = true ;
            // The suggested file name joins a time stamp, a delimiter, the clicked item's caption
            // and a format suffix, all taken from Tools and the resource table.
            saveFileDialog.FileName = Tools.GetTimeForReport() + L.R.Get("DlgCustomReportReportTitleDelimiter") + mi.Text + L.R.Get("DlgCustomReportReportTitleFormat");

            // запуск создания отчета по новому сценарию
            if (saveFileDialog.ShowDialog()== DialogResult.OK && saveFileDialog.FileName != null)
            {
                ArrayList list = new ArrayList();
                // Turns the dialog's ticks into plugin indices by matching each row's text to a
                // plugin's DisplayName; with plugins A, B, C and rows A and C ticked, the list
                // becomes {0, 2}.
                for (int i = 0; i < wsReportPlugins.Length; i++)
                {
                    bool selected = false;
                    // The first row with matching text decides, so when two plugins share a
                    // DisplayName both take that row's tick; a plugin without a matching row stays
                    // unselected.
                    for (int j = 0; j < dlg.listView.Items.Count; j++)
                    {
                        if (dlg.listView.Items[j].Text == wsReportPlugins[i].DisplayName)
                        {
                            // The row's Value is cast to bool, so each row must carry a boolean
                            // there.
                            selected = (bool)dlg.listView.Items[j].Value;
                            break;
                        }
                    }
                    if (selected)
                    {
                        list.Add(i);
                    }
                }
                
                // The rescan and detail options come from the dialog's two check boxes, unlike the
                // single-plugin path, which always passes false for both.
                nbtnMakeCustomReport(WorkstationList, list, saveFileDialog.FileName, dlg.ch_Rescan.Checked, dlg.checkBox_Detail.Checked);
            }
        }
        //запуск создания отчета по старому сценарию
        private void nbtnReport_Click_Simple(object sender, EventArgs e)
        { 
            // открытие диалога выбора директории и имени файла для сохранения отчета
            WorkTracer.Windows.Forms.MenuItem mi = sender as WorkTracer.Windows.Forms.MenuItem;
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title =  Tools.Translate(L.R.Get("FmMain_SaveReportAs"));            
            saveFileDialog.Filter = L.R.Get("FmMain_ReportFilesFilter");
            saveFileDialog.FilterIndex = 0;
            saveFileDialog.RestoreDirectory = true ;
            saveFileDialog.FileName = Tools.GetTimeForReport() + L.R.Get("DlgCustomReportReportTitleDelimiter") + mi.Text + L.R.Get("DlgCustomReportReportTitleFormat");

            // запуск создания отчета по старому сценарию
            if (saveFileDialog.ShowDialog()== DialogResult.OK && saveFileDialog.FileName != null)
            {
                ArrayList list = new ArrayList();
                // A one-element index list holding the clicked plugin's position, so the same
                // report path as the multi-plugin dialog is used for a single plugin.
                list.Add(mi.ID);                
                nbtnMakeCustomReport(WorkstationList, list, saveFileDialog.FileName, false, false);
            }
        }
        //*****************************************
        //Создание шаблона отчета с помощью категорий
        //*****************************************
        void nbtnReport_ClickTemplate(object sender, EventArgs e)
        { 
            // Считываем имя отчета
            WorkTracer.Windows.Forms.MenuItem mi = sender as WorkTracer.Windows.Forms.MenuItem;

            // открытие диалога выбора директории и имени файла для сохранения отчета
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title =  Tools.Translate(L.R.Get("FmMain_SaveReportAs"));            
            saveFileDialog.Filter = L.R.Get("FmMain_ReportFilesFilter");
            saveFileDialog.FilterIndex = 0;
            saveFileDialog.RestoreDirectory = true ;
            saveFileDialog.FileName = Tools.GetTimeForReport() + L.R.Get("DlgCustomReportReportTitleDelimiter") + mi.Text + L.R.Get("DlgCustomReportReportTitleFormat");
            
            // запуск создания отчета по новому сценарию
            if (saveFileDialog.ShowDialog()== DialogResult.OK && saveFileDialog.FileName != null)
            {
                // The clicked item's caption is the template name, which reportTemplateMapPopUp
                // set from ReportTemplate.GetReportTemplates.
                string _repTemplateType = mi.Text;
                // Passes rescan as false, which makes nbtnMakeCustomReportTemplate ask the user
                // whether to rescan.
                nbtnMakeCustomReportTemplate(WorkstationList, _repTemplateType, saveFileDialog.FileName, false, AmountOfComputers);
            }

        }
        //*****************************************
        //Создание меню создания шаблонов отчетов
        //*****************************************
        private void reportTemplateMapPopUp(object sender, EventArgs e)
        { 
            // Генерация меню для создания нового шаблона отчета
            string[] reportTemplateNames = ReportTemplate.GetReportTemplates();

            // With no template list, the submenu keeps whatever items it already has.
            if (reportTemplateNames == null) return;

            WorkTracer.Windows.Forms.MenuItem parentItem = sender as WorkTracer.Windows.Forms.MenuItem;
            
            // Index 1 is the template submenu added second in the MenuItem getter.
            WorkTracer.Windows.Forms.MenuItem mitems = parentItem.MenuItems[1] as WorkTracer.Windows.Forms.MenuItem;

            // Если все пункты уже на месте, то ничего не делать
            bool needGenerateNewMenuStructure = false;
            // The submenu is rebuilt only when the count or the text at any position differs; for
            // example, current items {A, B} against names {A, C} differ at position 1 and force a
            // rebuild, while {A, B} against {A, B} leave the menu untouched.
            if (mitems.MenuItems.Count != reportTemplateNames.Length)
            {
                needGenerateNewMenuStructure = true;
            }
            else
            {
                for (int i = 0; i < reportTemplateNames.Length; i++)
                {
                    if (mitems.MenuItems[i].Text != reportTemplateNames[i])
                    {
                        needGenerateNewMenuStructure = true;
                        break;
                    }
                }

            }
            if (!needGenerateNewMenuStructure) return;

            // Очищаем из меню отчетов все пункты
            for (int i = mitems.MenuItems.Count - 1; i >= 0; i--)
            {
                // Removing from the last index down keeps the lower indices valid while the
                // collection shrinks.
                mitems.MenuItems.RemoveAt(i);
            }

            // Создание пунктов меню созданий новых шаблонов
            for (int i = 0; i < reportTemplateNames.Length; i++)
            {
                WorkTracer.Windows.Forms.MenuItem menuitem = null;
                menuitem = new WorkTracer.Windows.Forms.MenuItem();
     
                menuitem.Text = reportTemplateNames[i];
                
                //Иконка напротив текста
                menuitem.Image =  Tools.GetImage(L.R.Get("FmMain_btnReportTemplate"));

                // ID records the template's position in the name list; the click handler reads
                // Text, not ID.
                menuitem.ID = i;
                
                // Starts from the generic template icon and replaces it when the template type
                // equals one of the four known type strings; if none match, the generic icon
                // stays.
                string rtType = ReportTemplate.GetReportTemplateType(reportTemplateNames[i]);
                if (rtType == L.R.Get("ReportType_String"))
                {
                    menuitem.Image =  Tools.GetImage(L.R.Get("FmMain_btnReportTemplateString"));                    
                }
                if (rtType == L.R.Get("ReportType_Rtf"))
                {
                    menuitem.Image =   Tools.GetImage(L.R.Get("FmMain_btnReportTemplateRtf"));                    
                }
                if (rtType == L.R.Get("ReportType_Details"))
                {
                    menuitem.Image =   Tools.GetImage(L.R.Get("FmMain_btnReportTemplateDetails"));
                }
                if (rtType == L.R.Get("ReportType_Table"))
                {
                    menuitem.Image =   Tools.GetImage(L.R.Get("FmMain_btnReportTemplateTable"));
                }

                // Every template item opens nbtnReport_ClickTemplate, which uses the item's
                // caption as the template name.
                menuitem.Click += new EventHandler(nbtnReport_ClickTemplate);

                mitems.MenuItems.Add(menuitem);
            }

            // Обновление отображения меню
            mitems.Enabled = false;
            // Switching Enabled off and on again follows the rebuild so the changed items are
            // shown.
            mitems.Enabled = true;
            WorkTracer.Windows.Forms.ContextMenu newContextMenu = (WorkTracer.Windows.Forms.ContextMenu)mitems.GetContextMenu();
            ControlThemes currentTheme = ((WorkTracer.Windows.Forms.ContextMenu)mitems.GetContextMenu()).Theme;
            // The theme read from the item's context menu is assigned to that context menu.
            newContextMenu.Theme = currentTheme;
        }

        //*****************************************
        //Создание отчета используя шаблон
        //*****************************************
        public void ReportTemplateCreate(string ReportType)
        { 
            // открытие диалога выбора директории и имени файла для сохранения отчета
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title =  Tools.Translate(L.R.Get("FmMain_SaveReportAs"));            
            saveFileDialog.Filter = L.R.Get("FmMain_ReportFilesFilter");
            saveFileDialog.FilterIndex = 0;
            saveFileDialog.RestoreDirectory = true ;
            saveFileDialog.FileName = Tools.GetTimeForReport() + L.R.Get("DlgCustomReportReportTitleDelimiter") + ReportType + L.R.Get("DlgCustomReportReportTitleFormat");
            
            // запуск создания отчета по новому сценарию
            if (saveFileDialog.ShowDialog() == DialogResult.OK && saveFileDialog.FileName != null)
            {
                nbtnMakeCustomReportTemplate(WorkstationList, ReportType, saveFileDialog.FileName, false, AmountOfComputers);
            }

        }
        
        //*****************************************
        //Создание пользовательского отчета
        //*****************************************
        private void nbtnMakeCustomReport(ArrayList _wslist, ArrayList _repIndex, string _repPath, bool _rescan, bool _detail)
        {
            // The delegate is created once and reused, and every call only adds a new BeginInvoke.
            if (alMakeReport == null)
                alMakeReport = new AsynchLogin(MakeReport);

            
            DlgWorkstationProgress dlg = new DlgWorkstationProgress();
            dlg.CaptionText = Tools.Translate(L.R.Get("DlgReportProgress_Caption"));
            // The dialog is filled from WorkstationList, which is the same list the callers pass
            // as _wslist, before that field is reset below.
            dlg.AddWorkstationList(WorkstationList);
            // Show is modeless, so this method returns right after BeginInvoke while the worker
            // keeps the dialog for progress and completion.
            dlg.Show();            

            // The null callback and state mean nothing is called back when the worker ends; its
            // outcome is seen only through the dialog and the opened file.
            alMakeReport.BeginInvoke(_wslist, _repIndex, _repPath, _rescan, _detail, dlg, null, null);

            // Убираем ссылку на список рабочих станций, чтобы дать возможность более одного раза вызвать
            // функцию создания отчета.
            WorkstationList = null;
        }

        /// <summary>
        /// Runs asynchronously through BeginInvoke; every exception is caught here and shown with
        /// MessagesStream, so none escapes the worker.
        /// </summary>
        private void MakeReport(ArrayList _wslist, ArrayList _repIndex, string _repPath, bool _rescan, bool _detail, DlgWorkstationProgress dlg)
        {
            // Если была запрошена отмена операции - выходим из функции
            if (WorkstationList == null)
            {
                return;
            }
        
            try
            {
                // формируем отчет для вывода
                XmlDocument xdoc = ReportMenu(_wslist, _repIndex, _rescan, _detail, dlg);
                // отчет пуст => выходим
                if (xdoc == null)
                {
                    if (dlg != null)
                    {
                        // Marks the dialog as finished with an error, so no file is written or
                        // opened in this case.
                        dlg.IsCompletedWithError = true;
                    }
                    return;
                }
            
                // сохранение отчета по нужному пути сохранения
                bool isReportExisting = false;
                // The first branch whose resource extension string occurs after position 0 of the
                // lowercased path picks the saver, so branch order decides when more than one
                // string occurs; with no match no file is saved and isReportExisting stays false.
                if (_repPath.ToLower().IndexOf(L.R.Get("FileExtensionXml")) > 0)
                {
                    isReportExisting = Report.SaveReportAsXmlFile(xdoc, _repPath);
                }
                else if (_repPath.ToLower().IndexOf(L.R.Get("FileExtensionHtml")) > 0 ||
                         _repPath.ToLower().IndexOf(L.R.Get("FileExtensionHtm")) > 0)
                {
                    isReportExisting = Report.SaveReportAsHtmlFile(xdoc, _repPath);                
                }
                else if (_repPath.ToLower().IndexOf(L.R.Get("FileExtensionMhtml")) > 0 ||
                         _repPath.ToLower().IndexOf(L.R.Get("FileExtensionMht")) > 0)
                {
                    isReportExisting = Report.SaveReportAsMHtmlFile(xdoc, _repPath);
                }
                else if (_repPath.ToLower().IndexOf(L.R.Get("FileExtensionDoc")) > 0)
                {
                    isReportExisting = Report.SaveReportAsDocFile(xdoc, _repPath);
                }
                else if (_repPath.ToLower().IndexOf(L.R.Get("FileExtensionXls")) > 0)
                {
                    isReportExisting = Report.SaveReportAsExcelFile(xdoc, _repPath);
                }

                if (dlg != null)
                {
                    // A final state line with the generate message is added before the dialog is
                    // marked complete.
                    dlg.SetWorkstationState(null, 1, Tools.Translate(L.R.Get("ReportProgressGenerate")), ProgressState.Excite);
                }

                // An exception from marking the dialog complete is ignored, so it cannot stop the
                // file from being opened.
                try
                {
                    if (dlg != null)
                    {
                        dlg.IsCompleted = true;                        
                    }
                }
                catch{}

                // открытие отчета для просмотра
            
                if (isReportExisting)
                {
                    // отобразить отчет на экране
                    System.Diagnostics.Process.Start( _repPath );
                }
                
                             
            }
            catch (Exception ex)
            {
                MessagesStream.ShowMessageDebug(null, ex.ToString(), L.R.Get("WorkstationReportMenu"));
            }
        }

        //*****************************************
        //Создание отчета по выбранным категориям
        //*****************************************
        private XmlDocument ReportMenu(ArrayList _wslist, ArrayList plugins, bool _rescan, bool _detail, DlgWorkstationProgress dlg)
        {
            XmlDocument xdoc = new XmlDocument();
            try
            {

                // The header carries the translated title and the current time in the current
                // culture's default format.
                string xmlOut = L.R.Get("XmlHeader") + 
                    Tools.Translate(L.R.Get("RepDlgCustomTitle2")) +
                    L.R.Get("XmlHeaderBetween1") + DateTime.Now.ToString() + L.R.Get("XmlHeaderBetween2");

                // The progress callback is bound to dlg, so a null dlg throws here and the outer
                // catch returns null; both callers pass a dialog.
                WSReportPlugin.ProgressHandle ph = new WSReportPlugin.ProgressHandle(dlg.OnProgress);
                if (plugins != null)
                {
                    // Indices are used in list order, so the fragments appear in the report in the
                    // order the plugins were chosen.
                    for (int i = 0; i < plugins.Count; i++)
                    {
                        try
                        {
                            int index = (int)plugins[i];
                            // Indices outside wsReportPlugins are skipped; with two plugins, the
                            // list {0, 2} yields only plugin 0's fragment.
                            if ((index < 0) || (index >= wsReportPlugins.Length)) continue;
                            string report = wsReportPlugins[index].MakeReport(_wslist, _detail, _rescan, ph, dlg);
                            xmlOut += report;
                        }
                        catch
                        {
                        }
                    }
                }

                xmlOut += L.R.Get("XmlFooter") + Tools.Translate(L.R.Get("RepDlgCustomTitle2")) + L.R.Get("XmlFooter2");
               
                xmlOut += L.R.Get("XmlFooterEnd");

                //загрузка созданного отчета в многоуровневый объект с результатами
                try
                {
                    // Parsing checks that the joined fragments form well-formed XML; any malformed
                    // fragment makes the whole report null, not just that part.
                    xdoc.LoadXml(xmlOut);
                }
                catch (Exception ex)
                {
                    MessagesStream.ShowMessageDebug(null, ex.ToString(), L.R.Get("WorkstationReportMenu"));
                    xdoc = null;
                }

                return xdoc;
                
            }
            catch (Exception ex)
            {
                MessagesStream.ShowMessageDebug(null, ex.ToString(), L.R.Get("WorkstationReportMenu"));
                return null;
            }
        }

        //*****************************************
        //Создание шаблонов отчета
        //*****************************************
        private void nbtnMakeCustomReportTemplate(ArrayList _wslist, string _repTemplateType, string _repFileName, bool _rescan, int _amountOfComputers)
        {
            if (alMakeReportTemplate == null)
                alMakeReportTemplate = new TemplateAsynchLogin(MakeReportTemplate);
            

            DlgWorkstationProgress dlg = new DlgWorkstationProgress();
            dlg.CaptionText = Tools.Translate(L.R.Get("DlgReportProgress_Caption"));
            dlg.AddWorkstationList(WorkstationList);
            dlg.Show();

            // Both callers here pass false, so the yes/no question owned by the progress dialog is
            // shown each time, and Yes switches the report to a rescan.
            if (!_rescan)
            {
                if (WorkTracer.Windows.Forms.DlgYesNo.ShowModal(dlg, Tools.Translate(L.R.Get("MessageBoxYesNoScan")), Tools.Translate(L.R.Get("DlgCustomReportTemplateAdditionalReportTitle"))) == DialogResult.Yes)
                {
                    _rescan = true;
                }
            }

            // The possibly changed rescan flag and AmountOfComputers go to the worker; nothing is
            // called back on completion.
            alMakeReportTemplate.BeginInvoke(_wslist, _repTemplateType, _repFileName, _rescan, dlg, _amountOfComputers, null, null);

            // Убираем ссылку на список рабочих станций, чтобы дать возможность более одного раза вызвать
            // функцию создания отчета.
            WorkstationList = null;
        }

        /// <summary>
        /// Same save and open sequence as MakeReport, but the document comes from
        /// ReportTemplate.MakeXmlReportTemplate and no final state line is added.
        /// </summary>
        private void MakeReportTemplate(ArrayList _wslist, string _repTemplateType, string _repFileName, bool _rescan, DlgWorkstationProgress dlg, int _amountOfComputers)
        {
            // Если была запрошена отмена операции - выходим из функции
            if (WorkstationList == null)
            {
                return;
            }

            try
            {
                // формируем отчет для вывода
                XmlDocument xdoc = ReportTemplate.MakeXmlReportTemplate(_wslist, _repTemplateType, _rescan, dlg, _amountOfComputers);
                // отчет пуст => выходим
                if (xdoc == null)
                {
                    if (dlg != null)
                    {
                        // Unlike MakeReport, a null document marks the dialog as completed rather
                        // than completed with an error.
                        dlg.IsCompleted = true;
                    }
                    return;
                }
               
                // сохранение отчета по нужному пути сохранения
                bool isReportExisting = false;
                // Same extension dispatch as in MakeReport: the first matching branch wins, and no
                // match means no file is written or opened.
                if (_repFileName.ToLower().IndexOf(L.R.Get("FileExtensionXml")) > 0)
                {
                    isReportExisting = Report.SaveReportAsXmlFile(xdoc, _repFileName);
                }
                else if (_repFileName.ToLower().IndexOf(L.R.Get("FileExtensionHtml")) > 0 ||
                    _repFileName.ToLower().IndexOf(L.R.Get("FileExtensionHtm")) > 0)
                {
                    isReportExisting = Report.SaveReportAsHtmlFile(xdoc, _repFileName);
                }
                else if (_repFileName.ToLower().IndexOf(L.R.Get("FileExtensionMhtml")) > 0 ||
                    _repFileName.ToLower().IndexOf(L.R.Get("FileExtensionMht")) > 0)
                {
                    isReportExisting = Report.SaveReportAsMHtmlFile(xdoc, _repFileName);
                }
                else if (_repFileName.ToLower().IndexOf(L.R.Get("FileExtensionDoc")) > 0)
                {
                    isReportExisting = Report.SaveReportAsDocFile(xdoc, _repFileName);
                }
                else if (_repFileName.ToLower().IndexOf(L.R.Get("FileExtensionXls")) > 0)
                {
                    isReportExisting = Report.SaveReportAsExcelFile(xdoc, _repFileName);
                }

                try
                {
                    // As in MakeReport, an error while completing the dialog is ignored before the
                    // file is opened.
                    if (dlg != null)
                    {
                        dlg.IsCompleted = true;
                    }
                }
                catch
                {
                }

                // открытие отчета для просмотра

                if (isReportExisting)
                {
                    // отобразить отчет на экране
                    System.Diagnostics.Process.Start(_repFileName);
                }                             
            }
            catch (Exception ex)
            {
                // Shows any exception from building, saving or opening as a debug message, so the
                // worker never throws to its caller.
                MessagesStream.ShowMessageDebug(null, ex.ToString(), L.R.Get("WorkstationReportMenu"));
            }
        }
        
        //**************************
        //Освобождение памяти
        //**************************
        public void Dispose()
        {
            // Runs the disposing path and tells the garbage collector not to finalize this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            // The only effect is setting _disposed; the menu, plugins and delegates stay as they
            // are, and a second call does nothing.
            if (!_disposed)
            {
                try{}
                finally
                {
                    _disposed = true;
                }
            }
        }
	}
}
