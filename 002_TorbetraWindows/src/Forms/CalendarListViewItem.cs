/*
 * Holds one row's state for CalendarListViewList: Color fills the swatch, Checked picks the check
 * glyph, and Text is drawn and renamed, while the list never reads Tag. Serializable lets the
 * runtime serializers store its fields.
 */
using System.Drawing;
using System;
using Torbetra;
using Torbetra.Windows.Forms;

namespace Torbetra.Windows.Forms
{
    [Serializable]
    public class CalendarListViewItem
    {
        private Color color;
        private bool isChecked;
        private string text;
        private object tag;

        public bool Checked
        {
            get { return isChecked; }
            set { isChecked = value; }
        }
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }
        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
    }
}
