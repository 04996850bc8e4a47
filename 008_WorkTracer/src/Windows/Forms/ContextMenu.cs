/*
 * Extends the standard context menu with a theme, two colours, a minimum width and an item height,
 * and leaves the drawing to MenuThemeHelper. Setting Theme to a value that has no flag in common
 * with SupportedThemes is ignored. XP applies the theme with the current colours, and any other
 * accepted value removes it. Each popup applies the XP theme again before the base popup runs,
 * whatever Theme holds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
	[ToolboxBitmap(typeof(System.Windows.Forms.ContextMenu))]
	public class ContextMenu : System.Windows.Forms.ContextMenu
	{
		private ControlThemes    theme = ControlThemes.XP;
		public ControlThemes Theme
		{
			get
			{
				return theme;
			}
			set

			{
				// Check for valid theme for this type of control
				if ((value & SupportedThemes) == ControlThemes.None)
					return;

				theme = value;

				switch (theme)
				{
				case ControlThemes.XP:
					// The colours are read when the theme is set, so colours changed afterwards
					// take effect only at the next popup.
					MenuThemeHelper.ApplyXpTheme(this, FirstColor, SecondColor);
					break;
				default:
					MenuThemeHelper.RemoveTheme(this);
					break;
				}

			}
		}

		public ControlThemes SupportedThemes
		{
			get
			{
				return ControlThemes.WinXPCustom | ControlThemes.WinXPDefault | ControlThemes.Windows9xDefault | ControlThemes.XP;
			}
		}

		private Color firstColor;
		/// <summary>
		/// An empty colour is replaced by the default on first read and then kept, so assigning
		/// Color.Empty brings the default back.
		/// </summary>
		public Color FirstColor { get { if(firstColor.IsEmpty) firstColor = System.Drawing.Color.FromArgb(144, 160, 192); return firstColor; } set { firstColor = value; } }
		private Color secondColor;
		public Color SecondColor { get { if(secondColor.IsEmpty) secondColor = System.Drawing.Color.DarkGray; return secondColor; } set { secondColor = value; } }
		private int widthMin;
		public int WidthMin { get { return widthMin; } set { widthMin = value;} }
		private int itemHeight = 20;
		public int ItemHeight { get { return itemHeight; } set { itemHeight = value; } }

		public ContextMenu() : base()
		{
			Init();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		private void Init()
		{
		}

		protected override void OnPopup(EventArgs e)
		{
			MenuThemeHelper.ApplyXpTheme(this, FirstColor, SecondColor);
			base.OnPopup (e);
		}
	}
}
