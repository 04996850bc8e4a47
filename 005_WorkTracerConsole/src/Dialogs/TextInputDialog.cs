using System;
using System.Windows.Forms;

namespace Dialogs
{
	/// <summary>
	/// Asks for a block of text (a licence or activation key pasted by the user); label_Top says what to paste.
	/// </summary>
	internal class TextInputDialog : Form
	{
		public Label label_Top;
		private TextBox textBoxInput;
		private WorkTracer.Windows.Forms.Button buttonOk;
		private WorkTracer.Windows.Forms.Button buttonCancel;

		public string InputText
		{
			get { return textBoxInput.Text; }
		}

		public TextInputDialog()
		{
			label_Top = new Label();
			label_Top.SetBounds(8, 8, 416, 32);
			label_Top.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			textBoxInput = new TextBox();
			textBoxInput.Multiline = true;
			textBoxInput.ScrollBars = ScrollBars.Vertical;
			textBoxInput.SetBounds(8, 44, 416, 180);
			textBoxInput.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			buttonOk = new WorkTracer.Windows.Forms.Button();
			buttonOk.Text = WorkTracerConsole.凃.掎("OK");
			buttonOk.DialogResult = DialogResult.OK;
			buttonOk.SetBounds(264, 232, 75, 23);
			buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonCancel = new WorkTracer.Windows.Forms.Button();
			buttonCancel.Text = WorkTracerConsole.凃.掎("Cancel");
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.SetBounds(349, 232, 75, 23);
			buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			Controls.AddRange(new Control[] { label_Top, textBoxInput, buttonOk, buttonCancel });
			AcceptButton = buttonOk;
			CancelButton = buttonCancel;
			ClientSize = new System.Drawing.Size(432, 263);
			StartPosition = FormStartPosition.CenterParent;
		}
	}
}
