using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// The console's icon in the notification area: balloon messages, and a notice box (its tooltip text)
    /// that can be put up and taken down again.
    /// </summary>
    public class NotifyIconEx : Component
    {
        private readonly NotifyIcon icon = new NotifyIcon();
        private string savedText = "";

        public NotifyIconEx()
        {
            icon.Icon = SystemIcons.Application;
        }

        public bool Visible
        {
            get { return icon.Visible; }
            set { icon.Visible = value; }
        }

        /// <summary>Shows a balloon message above the icon.</summary>
        public void ShowMessage(string title, string text, BalloonToolTipType type)
        {
            ToolTipIcon tipIcon = ToolTipIcon.None;
            switch (type)
            {
                case BalloonToolTipType.Info: tipIcon = ToolTipIcon.Info; break;
                case BalloonToolTipType.Warning: tipIcon = ToolTipIcon.Warning; break;
                case BalloonToolTipType.Error: tipIcon = ToolTipIcon.Error; break;
            }
            icon.ShowBalloonTip(5000, title ?? "", string.IsNullOrEmpty(text) ? " " : text, tipIcon);
        }

        /// <summary>Puts up the notice: the icon shows the text as its tooltip.</summary>
        public void AddNotifyBox(int imageIndex, string text)
        {
            savedText = icon.Text;
            text = text ?? "";
            icon.Text = text.Length > 63 ? text.Substring(0, 63) : text;
            icon.Visible = true;
        }

        /// <summary>Takes the notice down again.</summary>
        public void DeleteNotifyBox()
        {
            icon.Text = savedText;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                icon.Dispose();
            base.Dispose(disposing);
        }
    }
}
