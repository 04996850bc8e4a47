/*
 * Walks a control tree and attaches owner-draw styling. StyleApplier.Apply styles a form's main
 * menu and each control's context menu through MenuAdapter, and recurses into every child. It also
 * passes each ComboBox, ListBox or Button child to its styler. Combo and list boxes switch to
 * OwnerDrawFixed and get a shared static DrawItem handler. Standard-style buttons with no
 * background get the embedded background image and Popup style.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Torbetra.Windows
{
    class StyleApplier
    {

        public static bool Apply(Control control) {
            if (control == null) {
                return false;
            }

            try {
                // Each stage has its own empty catch, so a failure in one does not skip the
                // others. The result is true for any non-null control, even if every stage threw.
                if (control is Form) {
                    Form f = control as Form;
                    if (f.Menu != null) {
                        MenuAdapter.ApplyMenuStyleXP(f.Menu);
                    }
                }
            }
            catch { }

            try {
                if (control.ContextMenu != null) {
                    MenuAdapter.ApplyMenuStyleXP(control.ContextMenu);
                }
            }
            catch { }

            try {
                // A child's own subtree is styled before the child itself. The catch sits outside
                // the loop, so an exception on one child leaves the siblings after it unstyled.
                foreach (Control c in control.Controls) {
                    StyleApplier.Apply(c);

                    //控件的风格
                    if (c is ComboBox) {
                        ComboBoxStyle.Apply(c as ComboBox);
                    }

                    if (c is ListBox) {
                        ListBoxStyle.Apply(c as ListBox);
                    }

                    if (c is Button) {
                        ButtonStyle.Apply(c as Button);
                    }
                }
            }
            catch { }

            return true;

        }
    }

    class ComboBoxStyle
    {
        /// <summary>
        /// One static delegate instance lets the -= remove exactly what an earlier += added.
        /// Calling Apply more than once therefore leaves a single handler attached.
        /// </summary>
        private static DrawItemEventHandler drawItemHandler = new DrawItemEventHandler(CBStyler.DrawCombo);

        /// <summary>
        /// 绘制下拉列表
        /// </summary>
        public static bool Apply(ComboBox combo_box) {
            if (combo_box == null) {
                return false;
            }

            combo_box.DrawMode = DrawMode.OwnerDrawFixed;
            try {
                combo_box.DrawItem -= drawItemHandler;
                combo_box.Height = 20;
            }
            catch {
            }

            try {
                combo_box.DrawItem += drawItemHandler;
            }
            catch {
            }
            return true;
        }
    }

    class ListBoxStyle
    {
        /// <summary>
        /// Same remove-then-add pattern as ComboBoxStyle, with its own shared delegate.
        /// </summary>
        private static DrawItemEventHandler drawItemHandler = new System.Windows.Forms.DrawItemEventHandler(MenuListOwnerDrawn.WinListBox_DrawItem);

        public static bool Apply(ListBox combo_box) {
            if (combo_box == null) {
                return false;
            }

            combo_box.DrawMode = DrawMode.OwnerDrawFixed;
            try {
                combo_box.DrawItem -= drawItemHandler;
            }
            catch {
            }

            try {
                combo_box.DrawItem += drawItemHandler;
            }
            catch {
            }
            return true;
        }
    }

    class ButtonStyle
    {
        /// <summary>
        /// 绘制按钮
        /// </summary>
        public static bool Apply(Button button) {
            if (button == null) {
                return false;
            }

            SetDefaultStyle(button);

            return true;
        }

        public static void SetDefaultStyle(Button button) {
            // Buttons that are already customised are left alone. Because a styled button becomes
            // Popup, calling this again on it changes nothing.
            if (button == null || button.FlatStyle != FlatStyle.Standard || button.BackgroundImage != null) {
                return;
            }

            button.BackgroundImage = backgroundImage;
            
            button.FlatStyle = FlatStyle.Popup;
        }


        /// <summary>
        /// Loaded once when the class initialises. If the resource cannot be loaded this is null,
        /// and buttons then get a null background but still switch to Popup.
        /// </summary>
        private static Image backgroundImage = Design.GetResourceImage(儸.兢.嚛(""));

        /// <summary>
        /// Same cache-then-load steps as Design.GetResourceImage, but with its own Hashtable and no
        /// exception handling.
        /// </summary>
        private static Image LoadImage(string name) {
            if (imageCache == null) {
                imageCache = new System.Collections.Hashtable();
            }
            if (imageCache.Contains(name)) {
                return imageCache[name] as Image;
            }

            System.IO.Stream st = null;
            Image img = null;

            st = System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream(name);
            if (st != null) {
                img = Image.FromStream(st);
            }

            if (img != null) {
                imageCache.Add(name, img);
            }

            return img;
        }

        private static System.Collections.Hashtable imageCache = null;

    }
}
