using System;
using System.Drawing;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// A rich text box that switches bold on and off for the selected text (and the text typed next).
    /// </summary>
    public class RichTextBoxEx : RichTextBox
    {
        public void SetSelectionBoldOn()
        {
            SetSelectionStyle(true);
        }

        public void SetSelectionBoldOff()
        {
            SetSelectionStyle(false);
        }

        private void SetSelectionStyle(bool bold)
        {
            Font font = SelectionFont ?? Font;
            FontStyle style = bold ? font.Style | FontStyle.Bold : font.Style & ~FontStyle.Bold;
            SelectionFont = new Font(font, style);
        }
    }
}
