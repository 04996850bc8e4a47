/*
 * Supplies a context menu whose look is driven by a theme value and a pair of highlight colours,
 * which are handed to MenuAdapter together with the menu itself. Setting Theme to XP calls
 * MenuAdapter.ApplyMenuStyleXP with the current colours, and any other supported theme calls
 * RemoveMenuStyleXP. OnPopup calls ApplyMenuStyleXP again each time the menu opens. So colour
 * changes made after Theme was set take effect on the next popup. WidthMin and ItemHeight are only
 * stored here.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Torbetra.Windows;
using ControlThemes = WorkTracer.Windows.Forms.ControlThemes;

namespace Torbetra.Windows
{
    using Forms;
    
    /// <summary>
    /// Описание операций контекстного меню
    /// </summary>
    [ToolboxBitmap(typeof(System.Windows.Forms.ContextMenu))]
    public class ContextMenu : System.Windows.Forms.ContextMenu
    {
        /// <summary>
        /// Тип используемой темы
        /// </summary>
        [Browsable(true)]
        [Category("Theme"), Description("Тип отображения")]
        public ControlThemes Theme
        {
            get
            {
                return _theme;
            }

            set
            {
                // ControlThemes is combined bitwise, so a value that shares no bit with
                // SupportedThemes is ignored silently: the field keeps its old theme and no
                // adapter call is made.
                if ((value & SupportedThemes) != 0)
                {
                    _theme = value;
                    // The switch reads the stored field, so assigning the current value again
                    // (Theme = Theme) still re-runs the adapter call. Callers use this to refresh
                    // the styling.
                    switch (_theme)
                    {
                        case ControlThemes.XP:
                            MenuAdapter.ApplyMenuStyleXP(this, FirstColor, SecondColor);
                            break;

                        default:
                            MenuAdapter.RemoveMenuStyleXP(this);
                            break;
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// Доступные типы темы
        /// </summary>
        [Browsable(false)]
        public ControlThemes SupportedThemes
        {
            get
            {
                return ControlThemes.Flat | ControlThemes.XP | ControlThemes.WindowsXP | ControlThemes.Mac | ControlThemes.Metallic;
            }
        }
        
        /// <summary>
        /// Первый цвет выделенного элемента
        /// </summary>
        [Category("Theme"), Browsable(true)]
        [Description("Первый цвет")]
        public Color FirstColor {
            get {
                // Color.Empty stands for "not set", so the default is filled in lazily on first
                // read. Assigning Color.Empty later makes the next read return the default again.
                if (firstColor.IsEmpty)
                    firstColor = Color.FromArgb(144, 160, 192);
                return firstColor;
            }
            set {
                firstColor = value;
            }
        }
        
        /// <summary>
        /// Второй цвет выделенного элемента
        /// </summary>
        [Category("Theme"), Browsable(true)]
        [Description("Второй цвет")]
        public Color SecondColor {
            get {
                // Same lazy default as FirstColor: an unset or Empty value reads back as DarkGray.
                if (secondColor.IsEmpty)
                    secondColor = Color.DarkGray;
                return secondColor;
            }
            set {
                secondColor = value;
            }
        }
        
        /// <summary>
        /// Минимальная ширина контекстного меню
        /// </summary>
        [Category("Theme"), Browsable(true)]
        [Description("Минимальная ширина")]
        public int WidthMin {
            set {
                _widthMin = value;
            }
            get {
                return _widthMin;
            }
        }
        
        /// <summary>
        /// Высота элемента меню
        /// </summary>
        [Browsable(true)]
        [Category("Theme"), Description("Высота элемента меню")]
        public int ItemHeight
        {
            set
            {
                _itemHeight = value;
            }
            get
            {
                return _itemHeight;
            }
        }
        
        /// <summary>
        /// Starts as XP, but the constructor applies no styling; it first happens on a Theme
        /// assignment or on popup.
        /// </summary>
        private ControlThemes _theme = ControlThemes.XP;
        private Color firstColor;
        private Color secondColor;
        private int _widthMin;

        /// <summary>
        /// Default height of 20 for an item; this class itself only stores the value.
        /// </summary>
        private int _itemHeight = 20;
        
        public ContextMenu()
            : base()
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void OnPopup(EventArgs e)
        {
            // The styling is re-applied with the current colours before base.OnPopup raises the
            // Popup event.
            MenuAdapter.ApplyMenuStyleXP(this, FirstColor, SecondColor);
            base.OnPopup(e);
        }
    }
}
