using System.Windows.Forms;

namespace Torbetra.Windows.Forms
{
    /// <summary>
    /// Флажок библиотеки: основа DbCheckBox и кнопок OutlockContainer.
    /// </summary>
    public class CheckBoxEx : CheckBox
    {
    }
}
