using System;
using System.Drawing;
using System.Windows.Forms;

namespace Torbetra.Windows.Forms
{
    /// <summary>
    /// Диалог задачи или заметки календаря: заголовок, описание, клиент, сроки, отметки и переход по ссылке.
    /// </summary>
    public class NoteAddForm : Form
    {
        /// <summary>Планировщик, которому принадлежит задача.</summary>
        public Calendar Calendar;
        /// <summary>Редактируемая задача.</summary>
        public CalendarTask Task;
        /// <summary>Пользователь выбрал переход по ссылке задачи.</summary>
        public bool GoLink;

        private TextBox tbTitle;
        private TextBox tbSummary;
        private TextBox tbCustomer;
        private DateTimePicker dtStart;
        private DateTimePicker dtEnd;
        private CheckBox cbExecuted;
        private CheckBox cbImportant;
        private Button btnLink;
        private Button btnOk;
        private Button btnCancel;

        public NoteAddForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            tbTitle = new TextBox();
            tbSummary = new TextBox();
            tbCustomer = new TextBox();
            dtStart = new DateTimePicker();
            dtEnd = new DateTimePicker();
            cbExecuted = new CheckBox();
            cbImportant = new CheckBox();
            btnLink = new Button();
            btnOk = new Button();
            btnCancel = new Button();
            SuspendLayout();

            AddRow("Заголовок", tbTitle, 10);
            AddRow("Клиент", tbCustomer, 40);
            AddRow("Начало", dtStart, 70);
            AddRow("Окончание", dtEnd, 100);
            AddRow("Описание", tbSummary, 130);
            tbSummary.Multiline = true;
            tbSummary.Height = 80;
            dtStart.Format = dtEnd.Format = DateTimePickerFormat.Custom;
            dtStart.CustomFormat = dtEnd.CustomFormat = "g";

            cbExecuted.Text = "Выполнено";
            cbExecuted.SetBounds(100, 220, 120, 20);
            cbImportant.Text = "Важно";
            cbImportant.SetBounds(230, 220, 120, 20);

            btnLink.Text = "Ссылка";
            btnLink.SetBounds(10, 255, 100, 25);
            btnLink.Click += new EventHandler(BtnLink_Click);
            btnOk.Text = "ОК";
            btnOk.SetBounds(200, 255, 80, 25);
            btnOk.Click += new EventHandler(BtnOk_Click);
            btnCancel.Text = "Отмена";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(290, 255, 80, 25);

            Controls.AddRange(new Control[] { cbExecuted, cbImportant, btnLink, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            ClientSize = new Size(380, 290);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Load += new EventHandler(NoteAddForm_Load);
            ResumeLayout(false);
        }

        private void AddRow(string text, Control control, int y)
        {
            Label label = new Label();
            label.Text = text;
            label.SetBounds(10, y + 3, 90, 20);
            control.SetBounds(100, y, 270, 20);
            Controls.Add(label);
            Controls.Add(control);
        }

        private void NoteAddForm_Load(object sender, EventArgs e)
        {
            tbTitle.Text = Task.Title;
            tbSummary.Text = Task.Summary;
            tbCustomer.Text = Task.Customer;
            dtStart.Value = Task.DateStart;
            dtEnd.Value = Task.DateEnd < Task.DateStart ? Task.DateStart : Task.DateEnd;
            cbExecuted.Checked = Task.Executed;
            cbImportant.Checked = Task.Important;
            btnLink.Text = String.IsNullOrEmpty(Task.LinkName) ? btnLink.Text : Task.LinkName;
            btnLink.Enabled = !String.IsNullOrEmpty(Task.LinkValue);
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            Task.Title = tbTitle.Text;
            Task.Summary = tbSummary.Text;
            Task.Customer = tbCustomer.Text;
            Task.DateStart = dtStart.Value;
            Task.DateEnd = dtEnd.Value;
            Task.Executed = cbExecuted.Checked;
            Task.Important = cbImportant.Checked;
            DialogResult = DialogResult.OK;
        }

        private void BtnLink_Click(object sender, EventArgs e)
        {
            GoLink = true;
            DialogResult = DialogResult.Cancel;
        }
    }
}
