/*
 * Shows every task and note of the attached calendar as one flat list, with a toolbar and context
 * menu to add, open, mark, complete and delete entries. The list is rebuilt from Calendar.GetTasks
 * over the whole date range whenever the control becomes visible or UpdateCalendar is called, and
 * each row's Tag holds its CalendarTask. Selecting rows copies those tasks into
 * Calendar.CurrentSelect, and the edit handlers act on that shared list rather than on the rows.
 * New entries go into the first CalendarData collection, so adding does nothing while that list is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Torbetra;

namespace Torbetra.Windows.Forms
{
    public class CalendarAllTasks : UserControl
    {
        /// <summary>
        /// Must be set before any handler runs; UpdateCalendar returns early while it is null, but
        /// the other handlers use it without a check.
        /// </summary>
        public Calendar Calendar;

        private System.ComponentModel.IContainer components;
        public DbListView listView;
        private ColumnHeader columnTitle;
        private ColumnHeader columnSummary;
        private ColumnHeader columnCustomer;
        private ColumnHeader columnStart;
        private ColumnHeader columnEnd;
        private ColumnHeader columnExecuted;
        private ContextMenuStrip contextMenu;
        private ToolStripMenuItem AddTaskItem;
        private ToolStripMenuItem AddNoteItem;
        private ToolStripSeparator menuSeparator1;
        private ToolStripMenuItem GotoTaskItem;
        private ToolStripSeparator menuSeparator2;
        private ToolStripMenuItem OpenTask;
        private ToolStripSeparator menuSeparator3;
        private ToolStripMenuItem MarkTask;
        private ToolStripSeparator menuSeparator4;
        private ToolStripMenuItem CheckTask;
        private ToolStripSeparator menuSeparator5;
        private ToolStripMenuItem DeleteTask;
        private ImageList imageList;
        public ToolStripEx toolStripTools;
        private ToolStripSeparator toolSeparator1;
        private ToolStripButton toolStripButtonAddTask;
        private ToolStripButton toolStripButtonAddNote;
        private ToolStripSeparator toolSeparator2;
        private ToolStripButton toolStripButtonOpen;
        private ToolStripSeparator toolSeparator3;
        private ToolStripButton toolStripButtonCheck;
        private ToolStripSeparator toolSeparator4;
        private ToolStripButton toolStripButtonDelete;
        private ToolStripSeparator toolSeparator5;
        private Label labelLine;

        public CalendarAllTasks()
        {
            InitializeComponent ();
            // Selection changes feed Calendar.CurrentSelect, which the menu and toolbar handlers
            // read.
            listView.SelectedIndexChanged += new EventHandler(OnSelectTask);
        }

        private void OnSelectTask(object sender, EventArgs e)
        {
            // Clearing first makes CurrentSelect match exactly the rows now selected; with no
            // selection it ends up empty.
            Calendar.CurrentSelect.Clear();
            foreach (ListViewItem Item in listView.SelectedItems)
                Calendar.CurrentSelect.Add((CalendarTask)Item.Tag);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // Reloads the rows each time the control is shown, so changes made while it was hidden
            // appear.
            if (Visible)
                UpdateCalendar(false);
        }

        /// <summary>
        /// The full flag is not read; every call clears and rebuilds all rows.
        /// </summary>
        public void UpdateCalendar(bool full)
        {
            if (Calendar == null)
                return;


            // Asking from MinValue to MaxValue returns tasks of any date, so the list is not
            // limited to a visible period.
            List<CalendarTask> Lista = Calendar.GetTasks(DateTime.MinValue, DateTime.MaxValue);

            listView.Items.Clear();

            foreach (CalendarTask T in Lista)
            {
                ListViewItem Item = new ListViewItem(T.Title);
                // Every handler maps a row back to its task through this Tag.
                Item.Tag = T;

                // Sub-items must follow the column order: summary, customer, start, end, executed.
                Item.SubItems.Add(T.Summary);
                Item.SubItems.Add(T.Customer);
                Item.SubItems.Add(T.Start);
                Item.SubItems.Add(T.End);
                Item.SubItems.Add(T.Executed ? lang.GetText ("сделано") : lang.GetText(""));

                // Picks an icon from imageList: 0 for an open task, 1 for an executed task, 2 for
                // a note, 3 for a contract view; other types keep the default index.
                if (T.Type == CalendarTask.CalendarTaskType.Task)
                    Item.ImageIndex = T.Executed ? 1 : 0;

                if (T.Type == CalendarTask.CalendarTaskType.Note)
                    Item.ImageIndex = 2;

                if (T.Type == CalendarTask.CalendarTaskType.ContractView)
                    Item.ImageIndex = 3;

                listView.Items.Add(Item);
            }

        }

        private void OnCheckTask(object sender, EventArgs e)
        {
            // Works on CurrentSelect, so every selected row is marked executed, not only the
            // first.
            List<CalendarTask> Lista = Calendar.CurrentSelect;

            foreach (CalendarTask T in Lista)
                T.Executed = true;

            Calendar.UpdateCalendar();
            Calendar.NotifyEvent();
        }

        private void OnRemoveTask(object sender, EventArgs e)
        {
            DialogResult Dlg = MessageBox.Show(lang.GetText("Вы действительно хотите удалить выбранные задачи или заметки -? "),
                lang.GetText(""),
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

            // Anything but Yes cancels; No is the default button, so pressing Enter does not
            // delete.
            if (Dlg != DialogResult.Yes)
                return;

            // The ControlUpdate object is held only across the deletions and refresh and is
            // disposed by the using block before NotifyEvent runs.
            using (ControlUpdate Upd = ControlUpdate.Lock(this))
            {
                List<CalendarTask> Lista = Calendar.CurrentSelect;

                foreach (CalendarTask T in Lista)
                    Calendar.DeleteTask(T);

                Calendar.UpdateCalendar();
            }

            Calendar.NotifyEvent();
        }

        /// <summary>
        /// Public way to create a task carrying link_value; a null name falls back to the localized
        /// default title. The draft starts now and lasts three hours, e.g. 10:00 to 13:00.
        /// </summary>
        public void AddTask(string name, string link_value)
        {
            if (Calendar.CalendarData.Count == 0)
                return;

            CalendarTask T = new CalendarTask();
            T.LinkValue = link_value;

            T.DateStart = DateTime.Now;
            T.DateEnd = T.DateStart.AddHours(3);

            T.Type = CalendarTask.CalendarTaskType.Task;
            T.Title = name == null ? lang.GetText ("") : name;

            NoteAddForm F = new NoteAddForm();
            F.Calendar = Calendar;
            F.Task = T;
            // Cancelling discards the draft; nothing has been added to the calendar yet.
            if (F.ShowDialog() != DialogResult.OK)
                return;

            Calendar.CalendarData[0].DataList.Add(T);
            Calendar.UpdateCalendar();

            Calendar.NotifyEvent();
        }

        /// <summary>
        /// Opens an edit dialog for each selected task in turn; cancelling one skips to the next.
        /// When the dialog reports GoLink, the task is passed to Calendar.SetAddon.
        /// </summary>
        private void OnOpenTask(object sender, EventArgs e)
        {
            foreach (CalendarTask T in Calendar.CurrentSelect)
            {
                NoteAddForm F = new NoteAddForm();
                F.Calendar = Calendar;
                F.Task = T;
                if (F.ShowDialog() != DialogResult.OK)
                    continue;

                if (F.GoLink)
                    Calendar.SetAddon(T);
            }

            // Runs even when nothing was selected or every dialog was cancelled.
            Calendar.NotifyEvent();
        }

        /// <summary>
        /// Same flow as AddTask, but with no link value and the default title.
        /// </summary>
        private void OnAddTask(object sender, EventArgs e)
        {
            if (Calendar.CalendarData.Count == 0)
                return;

            CalendarTask T = new CalendarTask();
            T.DateStart = DateTime.Now;
            T.DateEnd = T.DateStart.AddHours(3);

            T.Type = CalendarTask.CalendarTaskType.Task;
            T.Title = lang.GetText ("");

            NoteAddForm F = new NoteAddForm();
            F.Calendar = Calendar;
            F.Task = T;
            if (F.ShowDialog() != DialogResult.OK)
                return;

            Calendar.CalendarData[0].DataList.Add(T);
            Calendar.UpdateCalendar();

            Calendar.NotifyEvent();
        }

        /// <summary>
        /// Creates a Note rather than a Task, with its own default title and the same three-hour
        /// span.
        /// </summary>
        private void OnAddNote(object sender, EventArgs e)
        {
            if (Calendar.CalendarData.Count == 0)
                return;

            CalendarTask T = new CalendarTask();
            T.DateStart = DateTime.Now;
            DateTime T2 = T.DateStart;
            T.DateEnd = T2.AddHours(3);

            T.Type = CalendarTask.CalendarTaskType.Note;
            T.Title = lang.GetText("᩺\u1A9C᪑᪐᪰ᚂ\u1A9A᪔᪡\u1A9B᪩᪢᪙");

            NoteAddForm F = new NoteAddForm();
            F.Calendar = Calendar;
            F.Task = T;
            if (F.ShowDialog() != DialogResult.OK)
                return;

            Calendar.CalendarData[0].DataList.Add(T);
            Calendar.UpdateCalendar();

            Calendar.NotifyEvent();
        }

        private void OnMarkTask(object sender, EventArgs e)
        {
            List<CalendarTask> Lista = Calendar.CurrentSelect;

            // Toggles each selected task on its own, so a mixed selection swaps states instead of
            // making them all equal.
            foreach (CalendarTask T in Lista)
                T.Important = !T.Important;

            Calendar.UpdateCalendar();
            Calendar.NotifyEvent();
        }


        /// <summary>
        /// Per-task items are enabled only with a selection; the Mark check state reflects only the
        /// first selected task.
        /// </summary>
        private void OnPopUpOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (listView.SelectedItems.Count == 0)
            {
                OpenTask.Enabled = false;
                DeleteTask.Enabled = false;
                CheckTask.Enabled = false;
                MarkTask.Enabled = false;
                MarkTask.Checked = false;

                return;
            }


            CalendarTask T = (CalendarTask)listView.SelectedItems[0].Tag;

            OpenTask.Enabled = true;
            DeleteTask.Enabled = true;
            CheckTask.Enabled = true;
            MarkTask.Enabled = true;
            MarkTask.Checked = T.Important;
        }

        /// <summary>
        /// Strips one trailing '*' from a header, e.g. "Start*" becomes "Start"; null and empty
        /// values are returned unchanged.
        /// </summary>
        private string RemoveSorting(string Value)
        {
            if (Value != null && Value.Length > 0 && Value[Value.Length - 1] == '*')
                return Value.Substring(0, Value.Length - 1);

            return Value;
        }

        /// <summary>
        /// Appends the localized marker to the header text; a null header becomes the marker alone.
        /// </summary>
        private string AddSorting(string Value)
        {
            if (Value != null)
                return Value + lang.GetText ("*");

            return lang.GetText ("*");
        }

        /// <summary>
        /// Switches the calendar to week view and moves it to the first selected task's start;
        /// further selected rows are ignored.
        /// </summary>
        private void GotoTask(object sender, EventArgs e)
        {
            if (listView.SelectedItems.Count == 0)
                return;

            CalendarTask T = (CalendarTask)listView.SelectedItems[0].Tag;

            Calendar.Style = CalendarStyle.Week;
            Calendar.Date = T.start;
        }


        /// <summary>
        /// Sort direction and column kept between header clicks; -1 means no column has been sorted
        /// yet.
        /// </summary>
        SortOrder Order = SortOrder.None;
        int LastColumn = -1;

        private void OnSort(object sender, ColumnClickEventArgs e)
        {
            // Removes the marker from the previously sorted header before a new one is marked.
            if (LastColumn != -1)
                listView.Columns[LastColumn].Text = RemoveSorting(listView.Columns[LastColumn].Text);

            // A repeat click on the ascending column flips it to Descending; any other click
            // starts Ascending. E.g. clicks on column 3, 3, 3 give Ascending, Descending,
            // Ascending.
            if (LastColumn == e.Column && Order == SortOrder.Ascending)
                Order = SortOrder.Descending;
            else
                Order = SortOrder.Ascending;

            LastColumn = e.Column;

            listView.Columns[LastColumn].Text = AddSorting(listView.Columns[LastColumn].Text);

            // The comparer receives the column's Tag as its key; assigning a new sorter makes the
            // list re-sort at once.
            listView.ListViewItemSorter = new DbListViewItemComparer((string)listView.Columns[e.Column].Tag, Order);
        }

        /// <summary>
        /// Only the open, check and delete buttons follow the selection, updated on mouse click;
        /// the add buttons stay enabled.
        /// </summary>
        private void OnListClick(object sender, EventArgs e)
        {
            if (listView.SelectedItems.Count == 0)
            {
                toolStripButtonOpen.Enabled = false;
                toolStripButtonDelete.Enabled = false;
                toolStripButtonCheck.Enabled = false;

                return;
            }

            toolStripButtonOpen.Enabled = true;
            toolStripButtonDelete.Enabled = true;
            toolStripButtonCheck.Enabled = true;

        }

        /// <summary>
        /// Disposing the container also releases the context menu and image list created on it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Menu items and toolbar buttons share handlers, so each action behaves the same from
        /// either; double-clicking a row opens it and a header click sorts.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalendarAllTasks));
            this.toolSeparator1 = new ToolStripSeparator();
            this.toolSeparator2 = new ToolStripSeparator();
            this.toolSeparator3 = new ToolStripSeparator();
            this.contextMenu = new ContextMenuStrip(this.components);
            this.AddTaskItem = new ToolStripMenuItem();
            this.AddNoteItem = new ToolStripMenuItem();
            this.menuSeparator1 = new ToolStripSeparator();
            this.GotoTaskItem = new ToolStripMenuItem();
            this.menuSeparator2 = new ToolStripSeparator();
            this.OpenTask = new ToolStripMenuItem();
            this.menuSeparator3 = new ToolStripSeparator();
            this.MarkTask = new ToolStripMenuItem();
            this.menuSeparator4 = new ToolStripSeparator();
            this.CheckTask = new ToolStripMenuItem();
            this.menuSeparator5 = new ToolStripSeparator();
            this.DeleteTask = new ToolStripMenuItem();
            this.imageList = new ImageList(this.components);
            this.listView = new DbListView();
            this.columnTitle = new ColumnHeader();
            this.columnSummary = new ColumnHeader();
            this.columnStart = new ColumnHeader();
            this.columnEnd = new ColumnHeader();
            this.columnExecuted = new ColumnHeader();
            this.toolStripTools = new ToolStripEx();
            this.toolStripButtonAddTask = new ToolStripButton();
            this.toolStripButtonAddNote = new ToolStripButton();
            this.toolStripButtonOpen = new ToolStripButton();
            this.toolStripButtonCheck = new ToolStripButton();
            this.toolSeparator4 = new ToolStripSeparator();
            this.toolStripButtonDelete = new ToolStripButton();
            this.toolSeparator5 = new ToolStripSeparator();
            this.labelLine = new Label();
            this.columnCustomer = new ColumnHeader();
            this.contextMenu.SuspendLayout();
            this.toolStripTools.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolSeparator1
            // 
            this.toolSeparator1.Margin = new Padding(1, 0, 1, 0);
            this.toolSeparator1.Name = lang.GetText("");
            this.toolSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolSeparator2
            // 
            this.toolSeparator2.Margin = new Padding(1, 0, 1, 0);
            this.toolSeparator2.Name = lang.GetText("");
            this.toolSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolSeparator3
            // 
            this.toolSeparator3.Margin = new Padding(1, 0, 1, 0);
            this.toolSeparator3.Name = lang.GetText("");
            this.toolSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new ToolStripItem[] {
                this.AddTaskItem,
                this.AddNoteItem,
                this.menuSeparator1,
                this.GotoTaskItem,
                this.menuSeparator2,
                this.OpenTask,
                this.menuSeparator3,
                this.MarkTask,
                this.menuSeparator4,
                this.CheckTask,
                this.menuSeparator5,
                this.DeleteTask});
            this.contextMenu.Name = lang.GetText("");
            this.contextMenu.Size = new System.Drawing.Size(221, 188);
            this.contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnPopUpOpening);
            // 
            // AddTaskItem
            // 
            this.AddTaskItem.Image = TorbetraWinCommon.Properties.Resources.Task16;
            this.AddTaskItem.Name = lang.GetText("");
            this.AddTaskItem.Size = new System.Drawing.Size(220, 22);
            this.AddTaskItem.Text = lang.GetText("");
            this.AddTaskItem.Click += new EventHandler(this.OnAddTask);
            // 
            // AddNoteItem
            // 
            this.AddNoteItem.Image = TorbetraWinCommon.Properties.Resources.Note16;
            this.AddNoteItem.Name = lang.GetText("");
            this.AddNoteItem.Size = new System.Drawing.Size(220, 22);
            this.AddNoteItem.Text = lang.GetText("");
            this.AddNoteItem.Click += new EventHandler(this.OnAddNote);
            // 
            // menuSeparator1
            // 
            this.menuSeparator1.Name = lang.GetText("");
            this.menuSeparator1.Size = new System.Drawing.Size(217, 6);
            // 
            // GotoTaskItem
            // 
            this.GotoTaskItem.Image = TorbetraWinCommon.Properties.Resources.Forward16;
            this.GotoTaskItem.Name = lang.GetText("");
            this.GotoTaskItem.Size = new System.Drawing.Size(220, 22);
            this.GotoTaskItem.Text = lang.GetText("");
            this.GotoTaskItem.Click += new EventHandler(this.GotoTask);
            // 
            // menuSeparator2
            // 
            this.menuSeparator2.Name = lang.GetText("");
            this.menuSeparator2.Size = new System.Drawing.Size(217, 6);
            // 
            // OpenTask
            // 
            this.OpenTask.Image = TorbetraWinCommon.Properties.Resources.Property16;
            this.OpenTask.Name = lang.GetText("");
            this.OpenTask.Size = new System.Drawing.Size(220, 22);
            this.OpenTask.Text = lang.GetText("");
            this.OpenTask.Click += new EventHandler(this.OnOpenTask);
            // 
            // menuSeparator3
            // 
            this.menuSeparator3.Name = lang.GetText("");
            this.menuSeparator3.Size = new System.Drawing.Size(217, 6);
            // 
            // MarkTask
            // 
            this.MarkTask.Image = TorbetraWinCommon.Properties.Resources.Important16;
            this.MarkTask.Name = lang.GetText("");
            this.MarkTask.Size = new System.Drawing.Size(220, 22);
            this.MarkTask.Text = lang.GetText("");
            this.MarkTask.Click += new EventHandler(this.OnMarkTask);
            // 
            // menuSeparator4
            // 
            this.menuSeparator4.Name = lang.GetText("");
            this.menuSeparator4.Size = new System.Drawing.Size(217, 6);
            // 
            // CheckTask
            // 
            this.CheckTask.Image = TorbetraWinCommon.Properties.Resources.Check16;
            this.CheckTask.Name = lang.GetText("");
            this.CheckTask.Size = new System.Drawing.Size(220, 22);
            this.CheckTask.Text = lang.GetText("");
            this.CheckTask.Click += new EventHandler(this.OnCheckTask);
            // 
            // menuSeparator5
            // 
            this.menuSeparator5.Name = lang.GetText("");
            this.menuSeparator5.Size = new System.Drawing.Size(217, 6);
            // 
            // DeleteTask
            // 
            this.DeleteTask.Image = TorbetraWinCommon.Properties.Resources.Wrong16;
            this.DeleteTask.Name = lang.GetText("");
            this.DeleteTask.Size = new System.Drawing.Size(220, 22);
            this.DeleteTask.Text = lang.GetText("");
            this.DeleteTask.Click += new EventHandler(this.OnRemoveTask);
            // 
            // imageList
            // 
            this.imageList.ImageStream = (ImageListStreamer)resources.GetObject(lang.GetText(""));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, lang.GetText(""));
            this.imageList.Images.SetKeyName(1, lang.GetText(""));
            this.imageList.Images.SetKeyName(2, lang.GetText(""));
            this.imageList.Images.SetKeyName(3, lang.GetText(""));
            // 
            // listView
            // 
            this.listView.BorderStyle = BorderStyle.None;
            this.listView.Columns.AddRange(new ColumnHeader[] {
                this.columnTitle,
                this.columnSummary,
                this.columnCustomer,
                this.columnStart,
                this.columnEnd,
                this.columnExecuted});
            this.listView.ContextMenuStrip = this.contextMenu;
            this.listView.Dock = DockStyle.Fill;
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(0, 27);
            this.listView.Name = lang.GetText("");
            this.listView.ShowGroups = false;
            this.listView.Size = new System.Drawing.Size(852, 577);
            this.listView.SmallImageList = this.imageList;
            this.listView.TabIndex = 14;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = View.Details;
            this.listView.DoubleClick += new EventHandler(this.OnOpenTask);
            this.listView.ColumnClick += new ColumnClickEventHandler(this.OnSort);
            this.listView.Click += new EventHandler(this.OnListClick);
            // 
            // columnTitle
            // 
            this.columnTitle.Tag = lang.GetText("");
            this.columnTitle.Text = lang.GetText("");
            this.columnTitle.Width = 205;
            // 
            // columnSummary
            // 
            this.columnSummary.Text = lang.GetText("");
            this.columnSummary.Width = 170;
            // 
            // columnStart
            // 
            this.columnStart.Tag = lang.GetText("");
            this.columnStart.Text = lang.GetText("");
            this.columnStart.Width = 128;
            // 
            // columnEnd
            // 
            this.columnEnd.Tag = lang.GetText("");
            this.columnEnd.Text = lang.GetText("");
            this.columnEnd.Width = 121;
            // 
            // columnExecuted
            // 
            this.columnExecuted.Tag = lang.GetText("");
            this.columnExecuted.Text = lang.GetText("");
            this.columnExecuted.Width = 90;
            // 
            // toolStripTools
            // 
            this.toolStripTools.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripTools.Items.AddRange(new ToolStripItem[] {
                this.toolSeparator1,
                this.toolStripButtonAddTask,
                this.toolStripButtonAddNote,
                this.toolSeparator2,
                this.toolStripButtonOpen,
                this.toolSeparator3,
                this.toolStripButtonCheck,
                this.toolSeparator4,
                this.toolStripButtonDelete,
                this.toolSeparator5});
            this.toolStripTools.Location = new System.Drawing.Point(0, 0);
            this.toolStripTools.Name = lang.GetText("");
            this.toolStripTools.Padding = new Padding(4, 0, 1, 0);
            this.toolStripTools.RenderMode = ToolStripRenderMode.Professional;
            this.toolStripTools.Size = new System.Drawing.Size(852, 25);
            this.toolStripTools.TabIndex = 15;
            // 
            // toolStripButtonAddTask
            // 
            this.toolStripButtonAddTask.Image = TorbetraWinCommon.Properties.Resources.Task16;
            this.toolStripButtonAddTask.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAddTask.Name = lang.GetText("");
            this.toolStripButtonAddTask.Size = new System.Drawing.Size(116, 22);
            this.toolStripButtonAddTask.Text = lang.GetText("");
            this.toolStripButtonAddTask.Click += new EventHandler(this.OnAddTask);
            // 
            // toolStripButtonAddNote
            // 
            this.toolStripButtonAddNote.Image = TorbetraWinCommon.Properties.Resources.Note16;
            this.toolStripButtonAddNote.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAddNote.Name = lang.GetText("");
            this.toolStripButtonAddNote.Size = new System.Drawing.Size(121, 22);
            this.toolStripButtonAddNote.Text = lang.GetText("");
            this.toolStripButtonAddNote.Click += new EventHandler(this.OnAddNote);
            // 
            // toolStripButtonOpen
            // 
            this.toolStripButtonOpen.Image = TorbetraWinCommon.Properties.Resources.Property16;
            this.toolStripButtonOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonOpen.Name = lang.GetText("");
            this.toolStripButtonOpen.Size = new System.Drawing.Size(106, 22);
            this.toolStripButtonOpen.Text = lang.GetText("");
            this.toolStripButtonOpen.Click += new EventHandler(this.OnOpenTask);
            // 
            // toolStripButtonCheck
            // 
            this.toolStripButtonCheck.Image = TorbetraWinCommon.Properties.Resources.Check16;
            this.toolStripButtonCheck.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonCheck.Name = lang.GetText("");
            this.toolStripButtonCheck.Size = new System.Drawing.Size(162, 22);
            this.toolStripButtonCheck.Text = lang.GetText("");
            this.toolStripButtonCheck.Click += new EventHandler(this.OnCheckTask);
            // 
            // toolSeparator4
            // 
            this.toolSeparator4.Name = lang.GetText("");
            this.toolSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonDelete
            // 
            this.toolStripButtonDelete.Image = TorbetraWinCommon.Properties.Resources.Wrong16;
            this.toolStripButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDelete.Name = lang.GetText("");
            this.toolStripButtonDelete.Size = new System.Drawing.Size(71, 22);
            this.toolStripButtonDelete.Text = lang.GetText("");
            this.toolStripButtonDelete.Click += new EventHandler(this.OnRemoveTask);
            // 
            // toolSeparator5
            // 
            this.toolSeparator5.Name = lang.GetText("");
            this.toolSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // labelLine
            // 
            this.labelLine.BorderStyle = BorderStyle.Fixed3D;
            this.labelLine.Dock = DockStyle.Top;
            this.labelLine.Location = new System.Drawing.Point(0, 25);
            this.labelLine.Name = lang.GetText("");
            this.labelLine.Size = new System.Drawing.Size(852, 2);
            this.labelLine.TabIndex = 16;
            // 
            // columnCustomer
            // 
            this.columnCustomer.Text = lang.GetText("");
            this.columnCustomer.Width = 124;
            // 
            // CalendarAllTasks
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.listView);
            this.Controls.Add(this.labelLine);
            this.Controls.Add(this.toolStripTools);
            this.Name = lang.GetText("");
            this.Size = new System.Drawing.Size(852, 604);
            this.contextMenu.ResumeLayout(false);
            this.toolStripTools.ResumeLayout(false);
            this.toolStripTools.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
