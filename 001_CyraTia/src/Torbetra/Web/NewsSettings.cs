/*
 * Holds the main news-list settings. Scalar values such as display mode, page size, pager
 * alignment, background image, grid lines and skin ID live in a lazily created ListDictionary
 * keyed by property name, and each of these getters except SkinID returns a fixed default while
 * its key is unset. Styles, pager settings and item settings are objects created along with the
 * instance. The CustomTable property ties the custom-table options to ShowAs, and Save and Load
 * read and write these properties.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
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
        IDictionary fields;
        /// <summary>
        /// Backing store for CustomTable. It survives changes to ShowAs, so switching away from
        /// CustomTable and back returns the same object with its earlier settings.
        /// </summary>
        CustomTableSettings _CustomTable;
        
        [Browsable(false)]
        protected IDictionary Fields
        {
            get
            {
                if (fields == null)
                    fields = new ListDictionary();
                return fields;
            }
        }

        /// <summary>
        /// Overwrites existing keys, so assigning a value repeatedly never duplicates an entry.
        /// </summary>
        protected void SetField(string name, object value)
        {
            if (Fields.Contains(name))
                Fields[name] = value;
            else
                Fields.Add(name, value);            
        }

        protected object GetField(string name)
        {
            if ( Fields.Contains(name) )
                return Fields[name];
            else 
                return null;
        }
        [Browsable(false)]
        public object this[string name]
        {
            get
            {
                return GetField(name);
            }
            set
            {
                SetField(name, value);
            }
        }

        [Category("Вид Отображения")]
        [DisplayName(@"Отображать как")]
        [DefaultValue(ListType.NamePreviewDate)]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        public ListType ShowAs
        {
            get
            {
                object o = this[@"ShowAs"];
                if (o == null)
                    return ListType.NamePreviewDate;
                return (ListType)o;
            }
            set
            {
                this[@"ShowAs"] = value;
            }
        }
        /// <summary>
        /// Created with the instance and exposed read-only; Load changes its properties in place.
        /// </summary>
        TableItemStyle rowStyle = new TableItemStyle();
        [DisplayName(@"Стиль строк")]
        [Category(@"Записи")]
        public TableItemStyle RowStyle
        {
            get
            {
                return rowStyle;
            }
        }
        


        [Category("Свои настройки таблицы")]
        [DisplayName(@"Настройки")]
        public CustomTableSettings CustomTable
        {
            get
            {
                // Returns null in every other mode, so callers, including Save and Load, must
                // check for null. In custom-table mode the object is created on first read. The
                // setter stores a value in any mode, but the value can be read only while ShowAs
                // is CustomTable.
                if (ShowAs != ListType.CustomTable)
                    return null;
                if (_CustomTable == null)
                    _CustomTable = new CustomTableSettings();
                return _CustomTable;
            }
            set
            {
                _CustomTable = value;
            }
        }
        PagerSettingsEx pagerSettings = new PagerSettingsEx();
        [Category("Навигация")]
        [DisplayName(@"Настройки навигатора страниц")]
        [Browsable(false)]
        public virtual PagerSettingsEx PagerSettings
        {
            get
            {
                return pagerSettings;
            }
        }

        [Category("Навигация")]
        [DefaultValue(20)]
        [DisplayName(@"Размер страницы")]
        public virtual int PageSize
        {
            get
            {
                object o = this[@"PageSize"];
                if (o == null)
                    return 20;
                return (int)o;
            }
            set
            {
                // Values of 0 or below become 1, so -5 is stored as 1. An unset page size reads as
                // 20.
                if (value <= 0)
                    value = 1;
                this[@"PageSize"] = value;
            }
        }

        [Category("Навигация")]
        [DefaultValue(HorizontalAlign.Center)]
        [DisplayName(@"Горизонтальное положение")]
        public virtual HorizontalAlign PagerAlign
        {
            get
            {
                object o = this[@"PagerAlign"];
                if (o == null)
                    return HorizontalAlign.Center;
                return (HorizontalAlign)o;
            }
            set
            {
                this[@"PagerAlign"] = value;
            }
        }
        Style style = new Style();
        [Category("Таблица")]
        [Browsable(false)]
        [DisplayName(@"Стиль таблицы")]
        public Style Style
        {
            get
            {
                return style;
            }
        }

        [Category("Таблица")]
        [DisplayName(@"Фоновый рисунок")]
        [Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string BackImageUrl
        {
            get
            {
                object o = this[@"BackImageUrl"];
                if (o == null)
                    return "";
                return (string)o;
            }
            set
            {
                this[@"BackImageUrl"] = value;
            }
        }

        [Category("Таблица")]
        [DisplayName(@"Отображать сетку")]
        [Browsable(false)]
        public virtual GridLines GridLines
        {
            get
            {
                object o = this[@"GridLines"];
                // An unset value reads as GridLines.Both. Load restores it by casting a parsed
                // uint without range checking.
                if (o == null)
                    return GridLines.Both;
                return (GridLines)o;
            }
            set
            {
                this[@"GridLines"] = value;
            }
        }
        
        [Category("Таблица")]
        [DisplayName(@"SkinID")]
        public virtual string SkinID
        {
            get
            {
                // Unlike the other bag-backed properties, no default is applied, so an unset
                // SkinID reads as null.
                object o = this[@"SkinID"];
                return (string)o;
            }
            set
            {
                this[@"SkinID"] = value;
            }
        }
        /// <summary>
        /// A public field created with the instance, which callers can replace. Save and Load read
        /// it directly, so it must be non-null when they run.
        /// </summary>
        [Browsable(false)]
        public NewsItemSettings ItemSettings = new NewsItemSettings();
        

    }
}
