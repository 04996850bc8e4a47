/*
 * A MainMenu subclass whose Theme property switches the owner-drawn XP style on or off for its
 * items through MenuAdapter. The style uses two colors that fall back to defaults when left empty.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CyraTia;
using ControlThemes = WorkTracer.Windows.Forms.ControlThemes;

namespace Torbetra.Windows
{
    /// <summary>
    /// Описывает основное меню в определеном стиле
    /// </summary>
    [ToolboxBitmap(typeof(System.Windows.Forms.MainMenu))]
    public class MainMenu : System.Windows.Forms.MainMenu
    {
        /// <summary>
        /// Тип отображения
        /// </summary>
        [Browsable(true)]
        [Description("Тип отображения")]
        [Category("Theme")]
        public ControlThemes Theme
        {
            get
            {
                return m_theme;
            }
            set
            {
                // Values that share no flag with SupportedThemes are ignored and leave the current
                // theme unchanged. XP applies the style with this menu's current colors, and any
                // other accepted value removes it. The colors are read only here, so changing
                // FirstColor or SecondColor takes effect the next time Theme is set.
                if ((value & SupportedThemes) == 0)
                    return;
                m_theme = value;
                switch (m_theme)
                {
                    case ControlThemes.XP:
                        MenuAdapter.ApplyMenuStyleXP(this, FirstColor, SecondColor);
                        break;
                    default:
                        MenuAdapter.RemoveMenuStyleXP(this);
                        break;
                }
            }
        }

        ControlThemes m_theme = ControlThemes.XP;
        /// <summary>
        /// Тип отображения
        /// </summary>
        [Browsable(false)]
        public ControlThemes SupportedThemes
        {
            get
            {
                return ControlThemes.Standalone 
                    | ControlThemes.XP 
                    | ControlThemes.Custom;
            }
        }

        Color m_firstColor = Color.Empty;
        /// <summary>
        /// Первый цвет
        /// </summary>
        [Browsable(true)]
        [Description("Первый цвет")]
        [Category("Theme")]
        public Color FirstColor
        {
            get
            {
                // An empty color means unset: after assigning Color.Empty, the next read returns
                // the default (144,160,192) again.
                if (m_firstColor.IsEmpty)
                {
                    m_firstColor = Color.FromArgb(144, 160, 192);
                }
                return m_firstColor;
            }
            set
            {
                m_firstColor = value;
            }
        }

        Color m_secondColor = Color.Empty;
        /// <summary>
        /// Второй цвет
        /// </summary>
        [Browsable(true)]
        [Description("Второй цвет")]
        [Category("Theme")]
        public Color SecondColor
        {
            get
            {
                // Uses the same fallback rule as FirstColor, with DarkGray as the default.
                if (m_secondColor.IsEmpty)
                {
                    m_secondColor = Color.DarkGray;
                }
                return m_secondColor;
            }
            set
            {
                m_secondColor = value;
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public MainMenu()
        {
            InitComponent();
        }

        private void InitComponent()
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose (disposing);
        }
    }
}
