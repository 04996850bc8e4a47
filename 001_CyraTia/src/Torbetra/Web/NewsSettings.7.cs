/*
 * Stores which of the five custom-table columns are visible as plain boolean fields. ID, Name,
 * Comment and DateTime start visible and Link starts hidden. Save writes each flag to the Collomns
 * element as True or False, and Load assigns them back.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Torbetra.Web
{
    public partial class NewsSettings : System.ComponentModel.Component  
    {
        /// <summary>
        /// Has no validation, so any combination of visible columns is accepted, including none.
        /// </summary>
        public class Collumns : System.ComponentModel.Component 
        {            
            /// <summary>
            /// These initializers, not the DefaultValue attributes, set the starting visibility;
            /// DefaultValue is read only by designers.
            /// </summary>
            bool link = false;
            bool id = true;
            bool name = true;
            bool comment = true;
            bool datetime = true;
            [Category("Видимые столбцы")]
            [DisplayName(@"ID")]
            [Description("")]
            [DefaultValue(true)]
            public bool ID
            {
                get
                {
                    return id;
                }
                set
                {
                    id = value;
                }
            }

            [Category("Видимые столбцы")]
            [DisplayName(@"Название")]
            [DefaultValue(true)]
            public bool Name
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }

            [Category("Видимые столбцы")]
            [DisplayName(@"Анонс")]
            [DefaultValue(false)]
            public bool Comment
            {
                get
                {
                    return comment;
                }
                set
                {
                    comment = value;
                }
            }
            [Category("Видимые столбцы")]
            [DefaultValue(false)]
            [DisplayName(@"Ссылка на источник")]
            public bool Link
            {
                get
                {
                    return link;
                }
                set
                {
                    link = value;
                }
            }
            [Category("Видимые столбцы")]
            [DefaultValue(true)]
            [DisplayName(@"Дата")]
            public bool DateTime
            {
                get
                {
                    return datetime;
                }
                set
                {
                    datetime = value;
                }
            }
            /// <summary>
            /// Returns empty text so that ToString-based displays show no type name.
            /// </summary>
            public override string ToString()
            {
                return "";
            }


        }

    }
}
