using System;
using System.Drawing;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// A tab page with an image, which TabControl draws on the tab and in its page menu.
    /// </summary>
    public class TabPageEx : TabPage
    {
        private Image image;

        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                if (Parent != null)
                    Parent.Invalidate();
            }
        }
    }
}
