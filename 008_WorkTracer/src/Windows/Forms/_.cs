/*
 * Gives Windows Forms menus an owner-drawn look: shared defaults, a MainMenu subclass whose Theme
 * property turns that look on or off, a helper that hooks measure and draw handlers into menu
 * trees, and a painter for top-level bar items. Setting Theme to XP calls
 * MenuThemeHelper.ApplyXpTheme, which walks the item tree recursively, marks items OwnerDraw and
 * subscribes shared static handlers. RemoveTheme unsubscribes those handlers and clears OwnerDraw.
 * Top-level bar items of a main menu get the OnMainItem handlers, and all other items get the
 * OnItem handlers. Font, minimum height and the extra width per item come from the static
 * MenuDefaults fields, which every menu shares.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// Static, process-wide settings read by the measure and draw handlers, so changing a field
    /// affects every themed menu at once.
    /// </summary>
    internal class MenuDefaults
    {
        // 内部のフィールド
        public static int GradientAreaWidth = 22;
        /// <summary>
        /// Used as the item height whenever the text height plus 7 is below 25.
        /// </summary>
        public static int MinMenuHeight = 22;
        /// <summary>
        /// Captured once when the class is first used, so later changes to the system menu font are
        /// not picked up.
        /// </summary>
        public static Font menuFont = SystemInformation.MenuFont;
        public static Color TextColor = Color.FromKnownColor(KnownColor.MenuText);
        public static Color TextDisabledColor = Color.FromKnownColor(KnownColor.GrayText);
        /// <summary>
        /// Global defaults replaced by MenuThemeHelper.SetDefaultColors; MainMenu keeps its own
        /// colours in instance fields instead.
        /// </summary>
        public static Color FirstColor = Color.FromArgb(144, 160, 192);
        public static Color SecondColor = Color.LightGray;

        // 新しい色の生成メソッド
        public static Color Lighten(Color o)
        {
            // Adds 25 to each colour channel, clamped at 255, e.g. (240, 10, 100) becomes (255,
            // 35, 125).
            return ShiftBrightness(o, 25);
        }

        public static Color Darken(Color o)
        {
            // Subtracts 25 from each channel, clamped at 0, e.g. (240, 10, 100) becomes (215, 0,
            // 75).
            return ShiftBrightness(o, -25);
        }

        /// <summary>
        /// Shifts R, G and B by the same amount k, which may be negative. The result is built with
        /// the three-argument FromArgb, so it is always fully opaque whatever the input alpha was.
        /// </summary>
        public static Color ShiftBrightness(Color o, int k)
        {
            int a, b, c;

            a = o.R + k;
            b = o.G + k;
            c = o.B + k;

            // Clamping to 0..255 is required because FromArgb throws for channel values outside
            // that range.
            a = a < 0 ? 0 : a;
            b = b < 0 ? 0 : b;
            c = c < 0 ? 0 : c;

            a = a > 255 ? 255 : a;
            b = b > 255 ? 255 : b;
            c = c > 255 ? 255 : c;

            return Color.FromArgb(a, b, c);
        }
    }
/// <summary>
/// A main menu that carries its own gradient colours and applies or removes the owner-drawn theme
/// when Theme is assigned.
/// </summary>
[ToolboxBitmap(typeof(System.Windows.Forms.MainMenu))]
public class MainMenu : System.Windows.Forms.MainMenu
{
    /// <summary>
    /// Start as Color.Empty, which the property getters treat as "use the default".
    /// </summary>
    private Color firstColor = new System.Drawing.Color();
    private Color secondColor = new System.Drawing.Color();
    private ControlThemes theme = ControlThemes.XP;

    public ControlThemes Theme
    {
        get
        {
            return theme;
        }
        set
        {
            // A value that shares no flag with SupportedThemes is ignored and leaves both the
            // stored theme and the menu untouched.
            if ((value & SupportedThemes) == 0)
            {
                return;
            }
            this.theme = value;
            ControlThemes num = theme;

            // Only XP installs the theme, using the current colours. Any other accepted value
            // removes it, so changing the colours later does not repaint until Theme is set again.
            if (num == ControlThemes.XP)
            {
                MenuThemeHelper.ApplyXpTheme(this, FirstColor, SecondColor);
                return;
            }
            MenuThemeHelper.RemoveTheme(this);
        }
    }

    /// <summary>
    /// Fixed mask checked by the Theme setter.
    /// </summary>
    public ControlThemes SupportedThemes
    {
        get
        {
            return ControlThemes.Image;
        }
    }

    public Color FirstColor
    {
        get
        {
            // Lazily replaces the empty colour with the default on first read, so assigning
            // Color.Empty resets it to the default.
            if (this.firstColor.IsEmpty)
            {
                this.firstColor = Color.FromArgb(144, 160, 192);
            }
            return this.firstColor;
        }
        set
        {
            this.firstColor = value;
        }
    }

    public Color SecondColor
    {
        get
        {
            if (this.secondColor.IsEmpty)
            {
                this.secondColor = Color.DarkGray;
            }
            return this.secondColor;
        }
        set
        {
            this.secondColor = value;
        }
    }
    public MainMenu()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Only forwards to the base class; no extra resources are held here.
    /// </summary>
    protected override void Dispose(bool o)
    {
        base.Dispose(o);
    }

    private void InitializeComponent()
    {
    }
}
/// <summary>
/// Installs and removes the shared static measure and draw handlers on whole menu trees and reports
/// failure through its bool result.
/// </summary>
internal class MenuThemeHelper
{
    // Methods
    public static bool SetDefaultColors(Color o, Color k)
    {
        // Overwrites the process-wide MenuDefaults colours and always reports success.
        MenuDefaults.FirstColor = o;
        MenuDefaults.SecondColor = k;
        return true;
    }

    /// <summary>
    /// Returns false for null or when any exception occurs. Items handled before the exception stay
    /// themed. Colours k and j are passed to MenuItem.SetColors for each item visited.
    /// </summary>
    public static bool ApplyXpTheme(Menu o, Color k, Color j)
    {
        if (o == null)
        {
            return false;
        }
        try
        {
            // Top-level items of a main menu get the bar handlers, and their descendants get the
            // item handlers through ApplyToChildren.
            if (o is System.Windows.Forms.MainMenu)
            {
                for (int i = 0; i < o.MenuItems.Count; i++)
                {
                    // Subscribing only when OwnerDraw is still false keeps repeated calls from
                    // adding the same handler twice.
                    if (!o.MenuItems[i].OwnerDraw)
                    {
                        o.MenuItems[i].MeasureItem += mainMeasureHandler;
                        o.MenuItems[i].DrawItem += mainDrawHandler;
                        o.MenuItems[i].OwnerDraw = true;
                    }
                    MenuItem.SetColors(o.MenuItems[i], k, j);
                    ApplyToChildren(o.MenuItems[i], k, j);
                }
            }
            else if (o is System.Windows.Forms.ContextMenu)
            {
                for (int i = 0; i < o.MenuItems.Count; i++)
                {
                    if (!o.MenuItems[i].OwnerDraw)
                    {
                        o.MenuItems[i].MeasureItem += itemMeasureHandler;
                        o.MenuItems[i].DrawItem += itemDrawHandler;
                        o.MenuItems[i].OwnerDraw = true;
                    }
                    MenuItem.SetColors(o.MenuItems[i], k, j);
                    // Recursing on the item itself takes the MenuItem branch, which re-subscribes
                    // this item's handlers and then themes its children.
                    ApplyXpTheme(o.MenuItems[i], k, j);
                }
            }
            else if (o is System.Windows.Forms.MenuItem)
            {
                System.Windows.Forms.MenuItem item = o as System.Windows.Forms.MenuItem;
                try
                {
                    // Removing first means the following subscription leaves exactly one copy of
                    // each handler, however often the theme is applied; removing a handler that
                    // was never added has no effect.
                    item.MeasureItem -= itemMeasureHandler;
                    item.DrawItem -= itemDrawHandler;
                }
                catch
                {
                }
                item.MeasureItem += itemMeasureHandler;
                item.DrawItem += itemDrawHandler;
                item.OwnerDraw = true;
                MenuItem.SetColors(item, k, j);
                for (int i = 0; i < item.MenuItems.Count; i++)
                {
                    ApplyXpTheme(item.MenuItems[i], k, j);
                }
            }
        }
        catch (Exception)
        {
            // Any failure anywhere in the tree is reported only as false.
            return false;
        }
        return true;
    }

    /// <summary>
    /// Mirror of ApplyXpTheme: unsubscribes the handlers, clears OwnerDraw and then clears every
    /// descendant; returns false for null or an unexpected exception.
    /// </summary>
    public static bool RemoveTheme(Menu o)
    {
        if (o == null)
        {
            return false;
        }
        try
        {
            if (o is MainMenu)
            {
                for (int i = 0; i < o.MenuItems.Count; i++)
                {
                    try
                    {
                        // Only items still marked OwnerDraw are unhooked here, but
                        // RemoveFromChildren below clears descendants unconditionally.
                        if (o.MenuItems[i].OwnerDraw)
                        {
                            o.MenuItems[i].MeasureItem -= mainMeasureHandler;
                            o.MenuItems[i].DrawItem -= mainDrawHandler;
                            o.MenuItems[i].OwnerDraw = false;
                        }
                    }
                    catch
                    {
                    }
                    RemoveFromChildren(o.MenuItems[i]);
                }
            }
            else if (o is ContextMenu)
            {
                for (int i = 0; i < o.MenuItems.Count; i++)
                {
                    try
                    {
                        if (o.MenuItems[i].OwnerDraw)
                        {
                            o.MenuItems[i].MeasureItem -= itemMeasureHandler;
                            o.MenuItems[i].DrawItem -= itemDrawHandler;
                            o.MenuItems[i].OwnerDraw = false;
                        }
                    }
                    catch
                    {
                    }
                    RemoveFromChildren(o.MenuItems[i]);
                }
            }
            else if (o is MenuItem)
            {
                MenuItem item = o as MenuItem;
                try
                {
                    if (item.OwnerDraw)
                    {
                        item.MeasureItem -= itemMeasureHandler;
                        item.DrawItem -= itemDrawHandler;
                        item.OwnerDraw = false;
                    }
                }
                catch
                {
                }
                RemoveFromChildren(item);
            }
        }
        catch (Exception)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Each handler is created once, so the same delegate instance is subscribed and unsubscribed;
    /// otherwise the -= calls would not match earlier subscriptions.
    /// </summary>
    private static MeasureItemEventHandler mainMeasureHandler = new MeasureItemEventHandler(OnMainItemMeasure);

    private static DrawItemEventHandler mainDrawHandler = new DrawItemEventHandler(OnMainItemDraw);

    private static MeasureItemEventHandler itemMeasureHandler = new MeasureItemEventHandler(OnItemMeasure);

    private static DrawItemEventHandler itemDrawHandler = new DrawItemEventHandler(OnItemDraw);

    private static void OnMainItemMeasure(Object o, MeasureItemEventArgs k)
    {
        MenuItem item = (MenuItem)o;
        // Bar item width is the text width in the menu font; the height is fixed at 20.
        System.Drawing.SizeF za = k.Graphics.MeasureString(item.Text, MenuDefaults.menuFont);
        k.ItemWidth = Convert.ToInt32(za.Width);
        k.ItemHeight = 20;
    }

    private static void OnMainItemDraw(Object o, DrawItemEventArgs k)
    {
        MainMenuItemRenderer.DrawItem(k, (MenuItem)o);
    }

    private static void OnItemMeasure(Object o, MeasureItemEventArgs k)
    {
        MenuItem item = (MenuItem)o;
        // A specific marker text is measured as a 7-pixel-high item without any text measurement.
        if (item.Text == " &" + Convert.ToChar(0x1B))
        {
            k.ItemHeight = 7;
            return;
        }
        System.Drawing.SizeF za = k.Graphics.MeasureString(item.Text, MenuDefaults.menuFont);
        // Width of the shortcut's enum name in the menu font, counted even when ShowShortcut is
        // false.
        int softkey = 0;
        if (item.Shortcut != Shortcut.None)
        {
            System.Drawing.SizeF za2 = k.Graphics.MeasureString(item.Shortcut.ToString(), MenuDefaults.menuFont);
            softkey = Convert.ToInt32(za2.Width);
        }
        // Text height plus 7, falling back to MinMenuHeight below 25: a 13-pixel text gives 20, so
        // 22 is used, while an 18-pixel text keeps 25.
        int num2 = Convert.ToInt32(za.Height) + 7;
        if (num2 < 25)
        {
            num2 = MenuDefaults.MinMenuHeight;
        }
        k.ItemHeight = num2;
        // Example: text 60, shortcut 40, no children, shortcut shown gives 60 + 40 + 22 + 30 =
        // 152; child items add 10 more.
        k.ItemWidth = (Convert.ToInt32(za.Width) + softkey) + MenuDefaults.GradientAreaWidth;
        if (item.MenuItems.Count > 0)
        {
            k.ItemWidth += 10;
        }
        if ((item.Shortcut != Shortcut.None) && item.ShowShortcut)
        {
            k.ItemWidth += 30;
        }
        // Only when the owning menu is this namespace's ContextMenu type do its WidthMin and
        // ItemHeight override the measured size.
        ContextMenu context = item.GetContextMenu() as ContextMenu;
        if (context != null)
        {
            if (k.ItemWidth < context.WidthMin)
            {
                // With WidthMin 200 and a measured 152, the width becomes 200 - 22 + 5 = 183.
                k.ItemWidth = (context.WidthMin - MenuDefaults.GradientAreaWidth) + 5;
            }
            // Overrides the height computed above, including the MinMenuHeight fallback.
            k.ItemHeight = context.ItemHeight;
        }
    }

    private static void OnItemDraw(Object o, DrawItemEventArgs k)
    {
        MenuItemPainter.DrawItem(k, (MenuItem)o);
    }

    private static void ApplyToChildren(Menu o, Color k, Color j)
    {
        for (int i = 0; i < o.MenuItems.Count; i++)
        {
            ApplyXpTheme(o.MenuItems[i], k, j);
        }
    }

    /// <summary>
    /// Recursively unhooks the item handlers and clears OwnerDraw on every descendant. An exception
    /// on one item is swallowed, so the rest of the tree is still processed.
    /// </summary>
    private static void RemoveFromChildren(Menu o)
    {
        for (int i = 0; i < o.MenuItems.Count; i++)
        {
            try
            {
                o.MenuItems[i].MeasureItem -= itemMeasureHandler;
                o.MenuItems[i].DrawItem -= itemDrawHandler;
                o.MenuItems[i].OwnerDraw = false;
            }
            catch
            {
            }
            RemoveFromChildren(o.MenuItems[i]);
        }
    }
}
/// <summary>
/// Paints top-level bar items: a gradient box for hot or selected items, a plain control-coloured
/// fill otherwise, then centred black text.
/// </summary>
internal class MainMenuItemRenderer
{
    // Methods
    public static void DrawItem(DrawItemEventArgs o, MenuItem k)
    {
        System.Drawing.Rectangle r;
        SolidBrush brush2;
        Pen pen2;
        SolidBrush brush3;
        StringFormat format;
        // HotLight is checked first, so an item that is both hot and selected gets the hot-light
        // gradient.
        if ((o.State & DrawItemState.HotLight) == DrawItemState.HotLight)
        {
            DrawHotLight(o, k);
        }
        else if ((o.State & DrawItemState.Selected) == DrawItemState.Selected)
        {
            DrawSelected(o, k);
        }
        else
        {
            System.Drawing.Rectangle bounds = o.Bounds;
            // One pixel shorter than the bounds so the outline drawn with DrawRectangle stays
            // inside the item.
            r = new System.Drawing.Rectangle(bounds.X, o.Bounds.Y, o.Bounds.Width, o.Bounds.Height - 1);
            brush2 = new SolidBrush(Color.FromKnownColor(KnownColor.Control));
            try
            {
                pen2 = new Pen(Color.FromKnownColor(KnownColor.Control), 1F);
                try
                {
                    o.Graphics.FillRectangle(brush2, r);
                    o.Graphics.DrawRectangle(pen2, r);
                }
                finally
                {
                    if (pen2 != null) ((System.IDisposable)pen2).Dispose();
                }
            }
            finally
            {
                if (brush2 != null) ((System.IDisposable)brush2).Dispose();
            }
        }
        brush3 = new SolidBrush(Color.Black);
        try
        {
            format = new StringFormat();
            try
            {
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Center;
                // Every " &" sequence is removed before drawing; the text is drawn black in every
                // state.
                string text = k.Text.Replace(" &", "");
                o.Graphics.DrawString(text, MenuDefaults.menuFont, brush3, o.Bounds, format);
                k.Text.IndexOf(" &");
            }
            finally
            {
                if (format != null) ((System.IDisposable)format).Dispose();
            }
        }
        finally
        {
            if (brush3 != null) ((System.IDisposable)brush3).Dispose();
        }
    }

    private static void DrawHotLight(DrawItemEventArgs o, MenuItem k)
    {
        System.Drawing.Rectangle r;
        Pen pen;
        LinearGradientBrush brush2;
        System.Drawing.Rectangle bounds = o.Bounds;
        // Inset by one pixel at the top and bottom before the fill and the black outline.
        r = new System.Drawing.Rectangle(bounds.X, o.Bounds.Y + 1, o.Bounds.Width, o.Bounds.Height - 2);
        pen = new Pen(Color.Black);
        try
        {
            // Vertical gradient from white to the item's second colour; DrawSelected uses the
            // first colour instead.
            brush2 = new LinearGradientBrush(r, Color.White, MenuItem.GetSecondColor(k), LinearGradientMode.Vertical);
            try
            {
                o.Graphics.FillRectangle(brush2, r);
                o.Graphics.DrawRectangle(pen, r);
            }
            finally
            {
                if (brush2 != null) ((System.IDisposable)brush2).Dispose();
            }
        }
        finally
        {
            if (pen != null) ((System.IDisposable)pen).Dispose();
        }
    }

    private static void DrawSelected(DrawItemEventArgs o, MenuItem k)
    {
        System.Drawing.Rectangle r;
        Pen pen;
        LinearGradientBrush brush2;
        System.Drawing.Rectangle bounds = o.Bounds;
        r = new System.Drawing.Rectangle(bounds.X, o.Bounds.Y + 1, o.Bounds.Width, o.Bounds.Height - 2);
        pen = new Pen(Color.Black);
        try
        {
            brush2 = new LinearGradientBrush(r, Color.White, MenuItem.GetFirstColor(k), LinearGradientMode.Vertical);
            try
            {
                o.Graphics.FillRectangle(brush2, r);
                o.Graphics.DrawRectangle(pen, r);
            }
            finally
            {
                if (brush2 != null) ((System.IDisposable)brush2).Dispose();
            }
        }
        finally
        {
            if (pen != null) ((System.IDisposable)pen).Dispose();
        }
    }
}
}
