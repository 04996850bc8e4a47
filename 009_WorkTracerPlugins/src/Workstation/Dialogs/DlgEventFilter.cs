using System;
using System.Drawing;
using System.Windows.Forms;

namespace WorkTracerPlugins.Workstation.Dialogs
{
	/// <summary>
	/// The event log page's filter: the journal, the event types, source, category, event id, user,
	/// workstation and the time range that the page turns into its WQL query.
	/// </summary>
	public class DlgEventFilter : System.Windows.Forms.Form
	{
		public WorkTracer.Windows.Forms.ComboBox cb_Journal;
		public System.Windows.Forms.CheckBox ch_Informations;
		public System.Windows.Forms.CheckBox ch_Warnings;
		public System.Windows.Forms.CheckBox ch_Errors;
		public System.Windows.Forms.CheckBox ch_AuditFailure;
		public System.Windows.Forms.CheckBox ch_AuditSuccess;
		public System.Windows.Forms.ComboBox cb_EventSource;
		public System.Windows.Forms.ComboBox cb_Category;
		public System.Windows.Forms.TextBox ed_EventId;
		public System.Windows.Forms.TextBox ed_User;
		public System.Windows.Forms.TextBox ed_Workstation;
		public System.Windows.Forms.DateTimePicker time_FromDate;
		public System.Windows.Forms.DateTimePicker time_ToDate;
		private WorkTracer.Windows.Forms.Button bt_Ok;
		private WorkTracer.Windows.Forms.Button bt_Cancel;

		public DlgEventFilter()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.cb_Journal = new WorkTracer.Windows.Forms.ComboBox();
			this.ch_Informations = new CheckBox();
			this.ch_Warnings = new CheckBox();
			this.ch_Errors = new CheckBox();
			this.ch_AuditFailure = new CheckBox();
			this.ch_AuditSuccess = new CheckBox();
			this.cb_EventSource = new System.Windows.Forms.ComboBox();
			this.cb_Category = new System.Windows.Forms.ComboBox();
			this.ed_EventId = new TextBox();
			this.ed_User = new TextBox();
			this.ed_Workstation = new TextBox();
			this.time_FromDate = new DateTimePicker();
			this.time_ToDate = new DateTimePicker();
			this.bt_Ok = new WorkTracer.Windows.Forms.Button();
			this.bt_Cancel = new WorkTracer.Windows.Forms.Button();
			this.SuspendLayout();

			this.cb_Journal.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cb_Journal.Items.AddRange(new object[] { Loc.Get("Системный журнал"), Loc.Get("Журнал приложений"), Loc.Get("Журнал безопасности") });
			int y = 8;
			AddRow(Loc.Get("Журнал"), this.cb_Journal, ref y);
			CheckBox[] types = { ch_Informations, ch_Warnings, ch_Errors, ch_AuditFailure, ch_AuditSuccess };
			string[] typeNames = { "Информация", "Предупреждение", "Ошибка", "Аудит отказов", "Аудит успехов" };
			for (int i = 0; i < types.Length; i++)
			{
				types[i].Text = Loc.Get(typeNames[i]);
				types[i].Checked = true;
				types[i].Location = new Point(8 + (i % 3) * 130, y + (i / 3) * 24);
				types[i].Size = new Size(126, 22);
				this.Controls.Add(types[i]);
			}
			y += 56;
			AddRow(Loc.Get("Источник"), this.cb_EventSource, ref y);
			AddRow(Loc.Get("Категория"), this.cb_Category, ref y);
			AddRow(Loc.Get("Код события"), this.ed_EventId, ref y);
			AddRow(Loc.Get("Пользователь"), this.ed_User, ref y);
			AddRow(Loc.Get("Компьютер"), this.ed_Workstation, ref y);
			this.time_FromDate.ShowCheckBox = true;
			this.time_FromDate.Checked = false;
			this.time_ToDate.ShowCheckBox = true;
			this.time_ToDate.Checked = false;
			AddRow(Loc.Get("С"), this.time_FromDate, ref y);
			AddRow(Loc.Get("По"), this.time_ToDate, ref y);

			this.bt_Ok.DialogResult = DialogResult.OK;
			this.bt_Ok.FlatStyle = FlatStyle.Popup;
			this.bt_Ok.Location = new Point(236, y + 8);
			this.bt_Ok.Size = new Size(86, 22);
			this.bt_Ok.Text = Loc.Get("OK");
			this.bt_Cancel.DialogResult = DialogResult.Cancel;
			this.bt_Cancel.FlatStyle = FlatStyle.Popup;
			this.bt_Cancel.Location = new Point(328, y + 8);
			this.bt_Cancel.Size = new Size(86, 22);
			this.bt_Cancel.Text = Loc.Get("Отмена");
			this.Controls.Add(this.bt_Ok);
			this.Controls.Add(this.bt_Cancel);

			this.AcceptButton = this.bt_Ok;
			this.CancelButton = this.bt_Cancel;
			this.ClientSize = new Size(424, y + 40);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgEventFilter";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = Loc.Get("Фильтр...");
			this.ResumeLayout(false);
		}

		private void AddRow(string text, Control field, ref int y)
		{
			System.Windows.Forms.Label label = new System.Windows.Forms.Label();
			label.Text = text;
			label.Location = new Point(8, y + 3);
			label.Size = new Size(120, 18);
			field.Location = new Point(132, y);
			field.Size = new Size(282, 21);
			this.Controls.Add(label);
			this.Controls.Add(field);
			y += 28;
		}
	}
}
