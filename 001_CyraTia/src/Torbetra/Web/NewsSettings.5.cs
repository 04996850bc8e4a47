/*
 * Wraps one System.Web.UI.WebControls.PagerSettings instance and forwards each property to it,
 * adding designer metadata and a clamp on the page-button count. Save reads these properties into
 * the Pager element and Load assigns them back, so the wrapped instance is the only store for
 * every pager value.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Torbetra.Web
{
    public partial class NewsSettings : System.ComponentModel.Component  
    {
        /// <summary>
        /// NewsSettings creates one instance and exposes it through a read-only property, so its
        /// state lives as long as that NewsSettings object.
        /// </summary>
        public class PagerSettingsEx : System.ComponentModel.Component  
        {
            /// <summary>
            /// Every getter and setter reads and writes this object; the wrapper caches nothing
            /// itself.
            /// </summary>
            System.Web.UI.WebControls.PagerSettings settings = new System.Web.UI.WebControls.PagerSettings();

            /// <summary>
            /// UrlProperty and the Editor attribute, which names its editor by an
            /// assembly-qualified type string, are metadata for designers. The getter and setter
            /// only forward the value.
            /// </summary>
            [DisplayName(@"Изображение - переход на первую страницу")]
            [UrlProperty]
            [Editor("System.Web.UI.Design.ImageUrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
            [DefaultValue("")]
            [NotifyParentProperty(true)]
            public string FirstPageImageUrl
            {
                get
                {
                    return settings.FirstPageImageUrl;
                }
                set
                {
                    settings.FirstPageImageUrl = value;
                }
            }

            /// <summary>
            /// DefaultValue only tells designers which value counts as the default. The actual
            /// starting text is whatever the wrapped PagerSettings returns, since nothing here
            /// assigns one.
            /// </summary>
            [NotifyParentProperty(true)]
            [DisplayName(@"Текст - переход на первую страницу")]
            [DefaultValue("Начало")]
            public string FirstPageText
            {
                get
                {
                    return settings.FirstPageText;
                }
                set
                {
                    settings.FirstPageText = value;
                }
            }

            [UrlProperty]
            [Editor("System.Web.UI.Design.ImageUrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
            [DisplayName(@"Изображение - переход на последную страницу")]
            [NotifyParentProperty(true)]
            [DefaultValue("")]
            public string LastPageImageUrl
            {
                get
                {
                    return settings.LastPageImageUrl;
                }
                set
                {
                    settings.LastPageImageUrl = value;
                }
            }

            [NotifyParentProperty(true)]
            [DisplayName(@"Текст - переход на последную страницу")]
            [DefaultValue("Конец")]
            public string LastPageText
            {
                get
                {
                    return settings.LastPageText;
                }
                set
                {
                    settings.LastPageText = value;
                }
            }

            /// <summary>
            /// Save stores this as its numeric value, and Load casts it back from a parsed uint.
            /// </summary>
            [NotifyParentProperty(true)]
            [DisplayName(@"Режим отображения")]
            [DefaultValue(PagerButtons.Numeric)]
            public PagerButtons Mode
            {
                get
                {
                    return settings.Mode;
                }
                set
                {
                    settings.Mode = value;
                }
            }

            [Editor("System.Web.UI.Design.ImageUrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
            [NotifyParentProperty(true)]
            [DisplayName(@"Изображение - переход на следующую страницу")]
            [UrlProperty]
            [DefaultValue("")]
            public string NextPageImageUrl
            {
                get
                {
                    return settings.NextPageImageUrl;
                }
                set
                {
                    settings.NextPageImageUrl = value;
                }
            }

            [DefaultValue("Далее")]
            [DisplayName(@"Текст - переход на следующую страницу")]
            [NotifyParentProperty(true)]
            public string NextPageText
            {
                get
                {
                    return settings.NextPageText;
                }
                set
                {
                    settings.NextPageText = value;
                }
            }

            [DefaultValue(10)]
            [NotifyParentProperty(true)]
            [DisplayName(@"Количество кнопок перехода на страницы")]
            public int PageButtonCount
            {
                get
                {
                    return settings.PageButtonCount;
                }
                // Clamps instead of rejecting: 0 or any negative number becomes 1, 15 becomes 12,
                // and 1 to 12 pass through unchanged. Load assigns stored values here without its
                // own range check.
                set
                {
                    if (value < 1)
                        value = 1;
                    if (value > 12)
                        value = 12;
                    settings.PageButtonCount = value;
                }
            }

            /// <summary>
            /// Save writes this as the numeric PagerPosition value, and Load casts it back from a
            /// parsed uint.
            /// </summary>
            [NotifyParentProperty(true)]
            [DisplayName(@"Положение навигатора")]
            public PagerPosition Position
            {
                get
                {
                    return settings.Position;
                }
                set
                {
                    settings.Position = value;
                }
            }

            [DisplayName(@"Изображение - переход на предыдущую страницу")]
            [UrlProperty]
            [NotifyParentProperty(true)]
            [Editor("System.Web.UI.Design.ImageUrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
            [DefaultValue("")]
            public string PreviousPageImageUrl
            {
                get
                {
                    return settings.PreviousPageImageUrl;
                }
                set
                {
                    settings.PreviousPageImageUrl = value;
                }
            }

            [NotifyParentProperty(true)]
            [DefaultValue("Назад")]
            [DisplayName(@"Текст - переход на предыдущую страницу")]
            public string PreviousPageText
            {
                get
                {
                    return settings.PreviousPageText;
                }
                set
                {
                    settings.PreviousPageText = value;
                }
            }

            /// <summary>
            /// Saved as True or False and restored with bool.Parse.
            /// </summary>
            [NotifyParentProperty(true)]
            [DisplayName(@"Отображать навигатор")]
            [DefaultValue(true)]
            public bool Visible
            {
                get
                {
                    return settings.Visible;
                }
                set
                {
                    settings.Visible = value;
                }
            }

            /// <summary>
            /// Returns empty text so that display code that formats the object through ToString
            /// shows nothing instead of the type name.
            /// </summary>
            public override string ToString()
            {
                return "";
            }
        }
    }
}
