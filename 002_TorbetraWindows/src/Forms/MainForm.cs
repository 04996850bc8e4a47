/*
 * Each constructed MainForm stores itself in the public static Form field.
 */
using System.Windows.Forms;

namespace Torbetra.Windows.Forms
{
    public class MainForm : Form
    {
        public static MainForm Form;

        public MainForm()
        {
            Form = this;
        }
    }
}
