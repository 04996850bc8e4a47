/*
 * Holds the per-item display switches for news entries: whether the header, comment, body, date
 * and link are shown, and how the date and link are aligned. Values live in a lazily created
 * ListDictionary keyed by property name. Each getter returns a fixed default while its key is
 * unset, so a new object reports defaults without storing anything. Save writes every property to
 * the Item element, and Load assigns them back from it.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Specialized;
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
        /// NewsSettings creates one instance as a public field; the XML format is handled entirely
        /// by NewsSettings.
        /// </summary>
        public class NewsItemSettings : System.ComponentModel.Component
        {
            IDictionary fields;

            [Browsable(false)]
            protected IDictionary Fields
            {
                get
                {
                    // Created on first access through Fields.
                    if (fields == null)
                        fields = new ListDictionary();
                    return fields;
                }
            }

            /// <summary>
            /// Add would throw on an existing key, so an existing entry is overwritten instead.
            /// </summary>
            protected void SetField(string name, object value)
            {
                if (Fields.Contains(name))
                    Fields[name] = value;
                else
                    Fields.Add(name, value);
            }

            /// <summary>
            /// Null means the property is unset, and the getters below map it to their defaults.
            /// </summary>
            protected object GetField(string name)
            {
                if (Fields.Contains(name))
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

            [Category("Заголовок")]
            [DisplayName(@"Отображать заголовок")]
            [DefaultValue(true)]
            public bool ShowHeader
            {
                get
                {
                    // ShowHeader, ShowBody, ShowDate and ShowLink read as true when unset, and
                    // ShowComment reads as false. If a non-bool was stored under the same key
                    // through the indexer, the unboxing cast throws.
                    object o = this[@"ShowHeader"];
                    if (o == null)
                        return true;
                    return (bool)o;
                }
                set
                {
                    this[@"ShowHeader"] = value;
                }
            }


            [Category("Комментарий")]
            [DisplayName(@"Отображать комментарий")]
            [DefaultValue(false)]
            public bool ShowComment
            {
                get
                {
                    object o = this[@"ShowComment"];
                    if (o == null)
                        return false;
                    return (bool)o;
                }
                set
                {
                    this[@"ShowComment"] = value;
                }
            }
            [Category("Содержимое")]
            [DisplayName(@"Отображать Html содержимое")]
            [DefaultValue(true)]
            public bool ShowBody
            {
                get
                {
                    object o = this[@"ShowBody"];
                    if (o == null)
                        return true;
                    return (bool)o;
                }
                set
                {
                    this[@"ShowBody"] = value;
                }
            }
            [Category("Дата")]
            [DefaultValue(true)]
            [DisplayName(@"Отображать дату")]
            public bool ShowDate
            {
                get
                {
                    object o = this[@"ShowDate"];
                    if (o == null)
                        return true;
                    return (bool)o;
                }
                set
                {
                    this[@"ShowDate"] = value;
                }

            }
            [Category("Дата")]
            [DefaultValue(HorizontalAlign.Right)]
            [DisplayName(@"Положение даты")]
            public virtual HorizontalAlign DateAlign
            {
                get
                {
                    // DateAlign and LinkAlign read as HorizontalAlign.Right when unset. Load
                    // assigns them by casting a parsed uint, so a stored number outside
                    // HorizontalAlign is kept unchanged.
                    object o = this[@"DateAlign"];
                    if (o == null)
                        return HorizontalAlign.Right;
                    return (HorizontalAlign)o;
                }
                set
                {
                    this[@"DateAlign"] = value;
                }
            }
            [Category("Ссылка")]
            [DefaultValue(true)]
            [DisplayName(@"Отображать ссылку")]
            public bool ShowLink
            {
                get
                {
                    object o = this[@"ShowLink"];
                    if (o == null)
                        return true;
                    return (bool)o;
                }
                set
                {
                    this[@"ShowLink"] = value;
                }
            }
            [Category("Ссылка")]
            [DefaultValue(HorizontalAlign.Right)]
            [DisplayName(@"Положение ссылки")]
            public virtual HorizontalAlign LinkAlign
            {
                get
                {
                    object o = this[@"LinkAlign"];
                    if (o == null)
                        return HorizontalAlign.Right;
                    return (HorizontalAlign)o;
                }
                set
                {
                    this[@"LinkAlign"] = value;
                }
            }
            /// <summary>
            /// Returns empty text so that display code formatting the object through ToString shows
            /// no type name.
            /// </summary>
            public override string ToString()
            {
                return "";
            }
        }
    }
    
}
