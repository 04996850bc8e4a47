/*
 * Attaches or removes owner-draw handlers across a menu tree so that its items are measured and
 * painted by the custom drawers. Top-level items of a MainMenu get the menu-bar pair, which paints
 * through MenuDrawer. Every other item, including everything below a top-level item and all items
 * of a ContextMenu, gets the context pair, which paints through MenuItemDrawer. Applying walks the
 * tree through ApplyMenuStyleXP and PerformMenuCount, and removing walks it through
 * PerformMenuCount2. Both report failure by returning false rather than throwing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Torbetra.Windows
{
    class MenuAdapter
    {
        /// <summary>
        /// The handlers are kept as static delegates so that the same ones are used for subscribing
        /// and unsubscribing everywhere in the tree.
        /// </summary>
        static MeasureItemEventHandler _mmie = new MeasureItemEventHandler(OnMyMenuMeasureItem);
        static DrawItemEventHandler _mmde = new DrawItemEventHandler(OnMyMenuDrawItem);
        static MeasureItemEventHandler _cmie = new MeasureItemEventHandler(OnMyContextMenuMeasureItem);
        static DrawItemEventHandler _cmde = new DrawItemEventHandler(OnMyContextMenuDrawItem);

        /// <summary>
        /// Only the base colors are replaced; ColorHelper's derived shades keep the values computed
        /// when that type initialized. Always returns true.
        /// </summary>
        public static bool SetFirstSecondColor(Color FirstColor, Color SecondColor)
        {
            ColorHelper.FirstColor = FirstColor;
            ColorHelper.SecondColor = SecondColor;
            return true;
        }

        public static bool ApplyMenuStyleXP(Menu menu)
        {
            return ApplyMenuStyleXP(menu, ColorHelper.FirstColor, ColorHelper.SecondColor);
        }
        /// <summary>
        /// Returns false for a null menu or when any step throws; in that case, items processed
        /// before the exception stay styled. Menu types that match no branch return true with
        /// nothing changed.
        /// </summary>
        public static bool ApplyMenuStyleXP(Menu menu, Color FirstColor, Color SecondColor)
        {
            if (menu == null)
            {
                return false;
            }


            try
            {
                // if current menu is MainMenu
                if (menu is System.Windows.Forms.MainMenu)
                {
                    for (int i = 0; i < menu.MenuItems.Count; i++)
                    {
                        // attach events
                        if (!menu.MenuItems[i].OwnerDraw)
                        {
                            // Top-level items that are already owner-drawn keep whatever handlers
                            // they have and are not subscribed again, so repeated calls do not
                            // stack the menu-bar handlers.
                            menu.MenuItems[i].MeasureItem += _mmie;
                            menu.MenuItems[i].DrawItem += _mmde;
                            menu.MenuItems[i].OwnerDraw = true;
                        }
                        // Colors are set on every call. PerformMenuCount then sends each child
                        // through the MenuItem branch below, which gives children the context
                        // handlers rather than the menu-bar pair.
                        MenuItem.SetColors(menu.MenuItems[i], FirstColor, SecondColor);

                        // for each sub-menu
                        PerformMenuCount(menu.MenuItems[i], FirstColor, SecondColor);
                    }
                }
                else if (menu is System.Windows.Forms.ContextMenu)
                {
                    // if current menu is ContextMenu
                    for (int i = 0; i < menu.MenuItems.Count; i++)
                    {
                        // attach events
                        if (!menu.MenuItems[i].OwnerDraw)
                        {
                            menu.MenuItems[i].MeasureItem += _cmie;
                            menu.MenuItems[i].DrawItem += _cmde;
                            menu.MenuItems[i].OwnerDraw = true;
                        }
                        // The recursive call that follows reaches the MenuItem branch for this
                        // same item. That branch removes and re-adds the context handlers, so the
                        // item still ends with one subscription of each.
                        MenuItem.SetColors(menu.MenuItems[i], FirstColor, SecondColor);

                        // for each sub-menu
                        ApplyMenuStyleXP(menu.MenuItems[i], FirstColor, SecondColor);
                    }
                }
                else if (menu is System.Windows.Forms.MenuItem)
                {
                    // if current menu is MenuItem
                    System.Windows.Forms.MenuItem mi = menu as System.Windows.Forms.MenuItem;
                    // Removing before adding keeps exactly one subscription of each handler per
                    // item, however often the style is applied; removing a handler that was never
                    // attached has no effect.
                    try
                    {
                        mi.MeasureItem -= _cmie;
                        mi.DrawItem -= _cmde;
                    }
                    catch { }

                    // attach events
                    mi.MeasureItem += _cmie;
                    mi.DrawItem += _cmde;
                    mi.OwnerDraw = true;
                    MenuItem.SetColors(mi, FirstColor, SecondColor);

                    // for each sub-menu
                    for (int i = 0; i < mi.MenuItems.Count; i++)
                    {
                        ApplyMenuStyleXP(mi.MenuItems[i], FirstColor, SecondColor);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false for null or on an exception. Top-level and context-menu items are detached
        /// only if they are currently owner-drawn, while PerformMenuCount2 clears every descendant
        /// regardless.
        /// </summary>
        public static bool RemoveMenuStyleXP(Menu menu)
        {
            if (menu == null)
            {
                return false;
            }

            try
            {
                // if current menu is MainMenu
                if (menu is System.Windows.Forms.MainMenu)
                {
                    for (int i = 0; i < menu.MenuItems.Count; i++)
                    {
                        // detach events
                        try
                        {
                            if (menu.MenuItems[i].OwnerDraw)
                            {
                                menu.MenuItems[i].MeasureItem -= _mmie;
                                menu.MenuItems[i].DrawItem -= _mmde;
                                menu.MenuItems[i].OwnerDraw = false;
                            }
                        }
                        catch { }

                        // for each sub-menu
                        PerformMenuCount2(menu.MenuItems[i]);
                    }
                }
                else if (menu is System.Windows.Forms.ContextMenu)
                {
                    // if current menu is ContextMenu
                    for (int i = 0; i < menu.MenuItems.Count; i++)
                    {
                        // detach events
                        try
                        {
                            if (menu.MenuItems[i].OwnerDraw)
                            {
                                menu.MenuItems[i].MeasureItem -= _cmie;
                                menu.MenuItems[i].DrawItem -= _cmde;
                                menu.MenuItems[i].OwnerDraw = false;
                            }
                        }
                        catch { }

                        // for each sub-menu
                        PerformMenuCount2(menu.MenuItems[i]);
                    }
                }
                else if (menu is System.Windows.Forms.MenuItem)
                {
                    // if current menu is MenuItem
                    System.Windows.Forms.MenuItem mi = menu as System.Windows.Forms.MenuItem;
                    try
                    {
                        // detach events
                        if (mi.OwnerDraw)
                        {
                            mi.MeasureItem -= _cmie;
                            mi.DrawItem -= _cmde;
                            mi.OwnerDraw = false;
                        }
                    }
                    catch { }

                    // for each sub-menu
                    PerformMenuCount2(mi);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Menu-bar items are sized from their raw text, including any '&amp;' characters, with a
        /// fixed height of 20.
        /// </summary>
        static void OnMyMenuMeasureItem(object sender, MeasureItemEventArgs e)
        {
            System.Windows.Forms.MenuItem mi = (System.Windows.Forms.MenuItem)sender;
            SizeF sf = e.Graphics.MeasureString(mi.Text, ColorHelper.menuFont);
            e.ItemWidth = Convert.ToInt32(sf.Width);
            e.ItemHeight = 20;
        }

        static void OnMyMenuDrawItem(object sender, DrawItemEventArgs e)
        {
            MenuDrawer.DrawMenu(e, (System.Windows.Forms.MenuItem)sender);
        }

        static void OnMyContextMenuMeasureItem(Object sender, MeasureItemEventArgs e)
        {
            System.Windows.Forms.MenuItem mi = (System.Windows.Forms.MenuItem)sender;

            // Separators get a height of 7 and keep the default width. Returning here also skips
            // the context-menu overrides below.
            if (mi.Text == "-")
            {
                e.ItemHeight = 7;
                return;
            }

            SizeF sf = e.Graphics.MeasureString(mi.Text, ColorHelper.menuFont);
            int shortCutLength = 0;

            if (mi.Shortcut != Shortcut.None)
            {
                SizeF shortcutStr = e.Graphics.MeasureString(mi.Shortcut.ToString(), ColorHelper.menuFont);
                shortCutLength = Convert.ToInt32(shortcutStr.Width);
            }

            // Heights under 25 drop to MinMenuHeight: text 18 pixels high gives 25 and is kept,
            // while text 17 high gives 24 and becomes 22.
            int h = Convert.ToInt32(sf.Height) + 7;

            if (h < 25)
                h = ColorHelper.MinMenuHeight;

            // Pass height and width info back to oMeasureItemEventArgs
            e.ItemHeight = h;
            // Width is the text plus the shortcut text plus the gradient area. The shortcut text
            // is the Shortcut enum name, measured even when it is not shown. Example: 60-pixel
            // text with no shortcut and no children gives 82.
            e.ItemWidth = Convert.ToInt32(sf.Width) + shortCutLength + ColorHelper.GradientAreaWidth;

            // If the item has more than one item, add extra width for arrow
            if (mi.MenuItems.Count > 0)
                e.ItemWidth += 10;

            // Add extra space for shortcuts if they should be displayed
            if (mi.Shortcut != Shortcut.None && mi.ShowShortcut == true)
                e.ItemWidth += 30;

            // GetContextMenu returns null for items that belong to a MainMenu. Only context-menu
            // items reach this block, and only when their menu is of the ContextMenu type used
            // here.
            ContextMenu cm = mi.GetContextMenu() as ContextMenu;
            if (cm != null)
            {
                // dynamically determine our minimum width
                if (e.ItemWidth < cm.WidthMin)
                {
                    // A width below WidthMin is replaced by WidthMin minus the gradient area plus
                    // 5, so a WidthMin of 150 gives 133. The height then comes from the menu's
                    // ItemHeight, replacing the value computed above.
                    e.ItemWidth = cm.WidthMin - ColorHelper.GradientAreaWidth + 5;
                }

                // dynamically set our height
                e.ItemHeight = cm.ItemHeight;
            }
        }

        static void OnMyContextMenuDrawItem(object sender, DrawItemEventArgs e)
        {
            MenuItemDrawer.DrawItem(e, (System.Windows.Forms.MenuItem)sender);
        }

        static void PerformMenuCount(Menu mi, Color FirstColor, Color SecondColor)
        {
            for (int i = 0; i < mi.MenuItems.Count; i++)
            {
                ApplyMenuStyleXP(mi.MenuItems[i], FirstColor, SecondColor);
            }
        }

        /// <summary>
        /// Detaches the context handlers and turns off owner-draw for every descendant, depth
        /// first. An error on one item is swallowed, so the remaining items are still processed.
        /// </summary>
        static void PerformMenuCount2(Menu mi)
        {
            for (int i = 0; i < mi.MenuItems.Count; i++)
            {
                try
                {
                    mi.MenuItems[i].MeasureItem -= _cmie;
                    mi.MenuItems[i].DrawItem -= _cmde;
                    mi.MenuItems[i].OwnerDraw = false;
                }
                catch { }
                PerformMenuCount2(mi.MenuItems[i]);
            }
        }
    }
}
