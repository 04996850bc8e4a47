/*
 * Holds the custom-table options that NewsSettings exposes only in custom-table mode: a header
 * visibility flag, a header style, and the column visibility and column position objects. The flag
 * is kept in a lazily created ListDictionary property bag. Save and Load write these options to
 * the Table, Collomns and Header elements.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

namespace Torbetra.Web
{
    public partial class NewsSettings : System.ComponentModel.Component  
    {
        /// <summary>
        /// NewsSettings.CustomTable creates an instance on first read in custom-table mode and
        /// keeps it while another ShowAs mode hides it.
        /// </summary>
        public class CustomTableSettings : System.ComponentModel.Component  
        {

            IDictionary fields;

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
            /// Adds the key on first use and overwrites it afterwards, so each name maps to at most
            /// one value.
            /// </summary>
            protected void SetField(string name, object value)
            {
                if (Fields.Contains(name))
                    Fields[name] = value;
                else
                    Fields.Add(name, value);
            }

            /// <summary>
            /// Returns null for names never set, which is how the property getters detect the unset
            /// state and fall back to their defaults.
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

            [Category("Заголовок таблицы")]
            [DisplayName(@"Отображать заголовок")]
            [DefaultValue(true)]
            public bool ShowHeader
            {
                get
                {
                    // An unset flag reads as true. The (bool) unboxing throws InvalidCastException
                    // if a non-bool was stored under ShowHeader through the public indexer.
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

            /// <summary>
            /// Created eagerly and exposed read-only, so callers change its properties instead of
            /// replacing it.
            /// </summary>
            System.Web.UI.WebControls.TableItemStyle headerStyle = new System.Web.UI.WebControls.TableItemStyle();

            [DisplayName(@"Стиль заголовка")]
            [Category(@"Заголовок таблицы")]
            [DefaultValue("")]
            [Browsable(false)]
            public TableItemStyle HeaderStyle
            {
                get
                {
                    return headerStyle;
                }
            }

            Collumns columns;
            [Category("Столбцы")]
            [DisplayName(@"Отображать столбцы")]
            public Collumns Columns
            {
                get
                {
                    // Created on first read. Assigning null through the setter makes the next read
                    // create a fresh instance with its initial values, and ColumnsIndex below
                    // behaves the same way.
                    if (columns == null)
                        columns = new Collumns();
                    return columns;
                }
                set
                {
                    columns = value;
                }
            }
            CollumnsIndex columnsindex;
            [Category("Столбцы")]
            [DisplayName(@"Порядок столбцов")]
            [Browsable(false)]
            [RefreshProperties(RefreshProperties.All)]
            public CollumnsIndex ColumnsIndex
            {
                get
                {
                    if (columnsindex == null)
                        columnsindex = new CollumnsIndex();
                    return columnsindex;
                }
                set
                {
                    columnsindex = value;
                }
            }
   

        }
    }

}
