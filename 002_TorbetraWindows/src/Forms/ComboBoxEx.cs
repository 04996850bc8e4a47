using System;
using System.Windows.Forms;

namespace Torbetra.Windows.Forms
{
    /// <summary>
    /// Представляет поле со списком комбо-бокс
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(Control), "ComboBoxEx")]
    public class ComboBoxEx : ComboBox
    {
        /// <summary>
        /// Привязывает чек-бокс к комбо-боксу
        /// </summary>
        /// <param name="cb_control">Чек-бокс управляющий комбо-боксом</param>
        public void SetCheckBoxControl(CheckBox cb_control)
        {
            cb_control.CheckedChanged += new EventHandler(SetCheckBoxControl_CheckedChanged);
            SetCheckBoxControl_CheckedChanged(cb_control, EventArgs.Empty);
        }

        /// <summary>
        /// Событие управления активностью комбо-бокса в соответствии с состоянием чек-бокса
        /// </summary>
        private void SetCheckBoxControl_CheckedChanged(object sender, EventArgs e)
        {
			CheckBox cb = (CheckBox)sender;

			if (cb.Checked)
			{
				this.Enabled = true;
				return;
			}
			this.Enabled = false;
        }
    }
}
