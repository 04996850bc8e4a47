/*
 * Public entry points that pass a menu or a control to the menu and control styling routines, plus
 * two loaders that read embedded manifest resources as an Image or an Icon. The loaders share one
 * Hashtable keyed by resource name. A name is read from the assembly again only until one load
 * succeeds; after that the cached object is returned.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Torbetra.Windows
{
    /// <summary>
    /// 美化API头文件
    /// </summary>
    public class Design {

        /// <summary>
        /// Created lazily by whichever loader runs first. Both loaders store entries under the same
        /// keys, so a name cached as an Image and later asked for as an Icon comes back null
        /// through the as cast.
        /// </summary>
        private static System.Collections.Hashtable resourceCache = null;

        public static bool ApplyMenuStyle(Menu menu) {
            return MenuAdapter.ApplyMenuStyleXP(menu);
        }

        /// <summary>
        /// 应用风格到控件上，主要美化Form，ComboBox，ListBox，Button[控件等]
        /// </summary>
        /// <param name="control">一般为Form</param>
        public static bool ApplyControlStyle(Control control) {
            return StyleApplier.Apply(control);
        }

        /// <summary>
        /// Checks the cache first. Otherwise it reads the named resource from the assembly given by
        /// GetCallingAssembly, decodes it with Image.FromStream and caches it. A missing resource
        /// or any exception returns null, and nothing is cached then, so a later call tries the
        /// load again.
        /// </summary>
        internal static Image GetResourceImage(string name) {
            try {
                if (resourceCache == null) {
                    resourceCache = new System.Collections.Hashtable();
                }
                if (resourceCache.Contains(name)) {
                    return resourceCache[name] as Image;
                }

                System.IO.Stream st = null;
                Image img = null;

                st = System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream(name);
                if (st != null) {
                    img = Image.FromStream(st);
                }

                if (img != null) {
                    resourceCache.Add(name, img);
                }

                return img;
            }
            catch {
                return null;
            }
        }

        internal static System.Drawing.Icon GetResourceIcon(string name) {
            try {
                if (resourceCache == null) {
                    resourceCache = new System.Collections.Hashtable();
                }
                if (resourceCache.Contains(name)) {
                    return resourceCache[name] as System.Drawing.Icon;
                }

                System.IO.Stream st = null;
                System.Drawing.Icon img = null;

                st = System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream(name);
                if (st != null) {
                    // Same path as GetResourceImage, except the stream is decoded by the Icon
                    // constructor.
                    img = new System.Drawing.Icon(st);
                }

                if (img != null) {
                    resourceCache.Add(name, img);
                }

                return img;
            }
            catch {
                return null;
            }
        }
    }

}
