/*
 * Keeps the display position, from 1 to 5, of each custom-table column in a five-slot array
 * ordered ID, Name, Comment, Link, DateTime. Each property reads its own slot and writes through
 * SetPosition, which drops out-of-range values. Save and Load round-trip the five positions
 * through the Collomns element.
 */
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
        public class CollumnsIndex : System.ComponentModel.Component  
        {
            int count = 5;
            /// <summary>
            /// Starts as 1 to 5, so each column begins in its own position in declaration order.
            /// </summary>
            int[] ids = new int[] { 1, 2, 3, 4, 5 };


            /// <summary>
            /// Ignores ind below 1 or above count, so setting ID_Index to 0 or 6 keeps its old
            /// position. Other slots are not adjusted: setting Name_Index to 1 leaves ID_Index at 1
            /// as well, so two columns can report the same position.
            /// </summary>
            void SetPosition(int n, int ind)
            {
                if (ind < 1 || ind > count)
                    return;
                if (ids[n] == ind)
                    return;
                ids[n] = ind;
            }
            [DisplayName(@"ID")]
            [Description("")]
            [RefreshProperties(RefreshProperties.All)]  
            [DefaultValue(1)]
            public int ID_Index
            {
                get
                {
                    return ids[0];
                }
                set
                {
                    SetPosition(0, value);
                }
            }

            [DisplayName(@"Название")]
            [RefreshProperties(RefreshProperties.All)]  
            [DefaultValue(2)]
            public int Name_Index
            {
                get
                {
                    return ids[1];
                }
                set
                {
                    SetPosition(1, value);
                }
            }

            [DisplayName(@"Анонс")]
            [RefreshProperties(RefreshProperties.All)]  
            [DefaultValue(3)]
            public int Comment_Index
            {
                get
                {
                    return ids[2];
                }
                set
                {
                    SetPosition(2, value);
                }
            }

            [DisplayName(@"Ссылка на источник")]
            [RefreshProperties(RefreshProperties.All)]  
            [DefaultValue(4)]
            public int Link_Index
            {
                get
                {
                    return ids[3];
                }
                set
                {
                    SetPosition(3, value);
                }
            }
            [DisplayName(@"Дата")]
            [RefreshProperties(RefreshProperties.All)]  
            [DefaultValue(5)]
            public int DateTime_Index
            {
                get
                {
                    return ids[4];
                }
                set
                {
                    SetPosition(4, value);
                }
            }

            public override string ToString()
            {
                return "";
            }


        }

    }
}
