/*
 * Turns the news-list settings into an XML string. Save builds a NewsSettings root with one Table
 * element and writes the scalar settings as its attributes. It then adds Collomns, Header, Row,
 * Style, Pager and Item child elements, and passes every style to one of the two SaveStyle
 * overloads. Enums are written as unsigned numbers, booleans as True or False and colors as
 * unsigned ARGB numbers, which are the formats Load and LoadStyle parse back. Column and header
 * data are written only when CustomTable is non-null, which happens only while ShowAs is
 * CustomTable.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;

namespace Torbetra.Web
{
    public partial class NewsSettings : System.ComponentModel.Component  
    {
        /// <summary>
        /// Builds a fresh document on each call, so the result reflects only the current property
        /// values and nothing is merged with earlier saved text. The returned string is the input
        /// Load expects.
        /// </summary>
        public string Save()
        {
            XmlDocument doc = new XmlDocument();
            // The text has no XML declaration, so ChildNodes[0] below is the NewsSettings element
            // itself.
            doc.LoadXml(@"<NewsSettings></NewsSettings>");

            // Table is the only child of the root and every later element hangs under it, but Load
            // finds each element by name anywhere in the document rather than by this nesting.
            XmlNode root = doc.ChildNodes[0].AppendChild(doc.CreateNode(XmlNodeType.Element, @"Table", @""));
            XmlAttribute attribute;

            attribute = doc.CreateAttribute(@"BackImageUrl");
            attribute.Value = BackImageUrl;
            root.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"PageSize");
            // Load reads this back with int.Parse, and the PageSize setter turns 0 or below into
            // 1.
            attribute.Value = PageSize.ToString();
            root.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"PagerAlign");
            // Enums are stored as numbers, not names. Renaming an enum member keeps saved strings
            // readable, but renumbering or reordering members changes what old strings mean,
            // because Load casts the stored number straight back to the enum type.
            attribute.Value = ((uint)PagerAlign).ToString();
            root.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"GridLines");
            attribute.Value = ((uint)GridLines).ToString();
            root.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"ShowAs");
            attribute.Value = ((uint)ShowAs).ToString();
            root.Attributes.Append(attribute);

            // Collomns is appended even when CustomTable is null and then stays empty. Load reads
            // it only when CustomTable is non-null, and this spelling must match the name Load
            // searches for.
            XmlNode columns = root.AppendChild(doc.CreateNode(XmlNodeType.Element, @"Collomns", @""));

            // CustomTable returns null unless ShowAs is ListType.CustomTable, so in every other
            // mode the column flags, column positions and header style are left out of the output.
            if (CustomTable != null)
            {
                // This flag goes on the Table element, not on Collomns, because Load reads it from
                // the Table node's attributes.
                attribute = doc.CreateAttribute(@"CustomTable_ShowHeader");
                attribute.Value = CustomTable.ShowHeader.ToString();
                root.Attributes.Append(attribute);

                attribute = doc.CreateAttribute(@"ID");
                attribute.Value = CustomTable.Columns.ID.ToString();
                columns.Attributes.Append(attribute);
                attribute = doc.CreateAttribute(@"Name");
                attribute.Value = CustomTable.Columns.Name.ToString();
                columns.Attributes.Append(attribute);
                attribute = doc.CreateAttribute(@"Comment");
                attribute.Value = CustomTable.Columns.Comment.ToString();
                columns.Attributes.Append(attribute);
                attribute = doc.CreateAttribute(@"Link");
                attribute.Value = CustomTable.Columns.Link.ToString();
                columns.Attributes.Append(attribute);
                attribute = doc.CreateAttribute(@"DateTime");
                attribute.Value = CustomTable.Columns.DateTime.ToString();
                columns.Attributes.Append(attribute);

                // Positions stay within 1 to 5 because CollumnsIndex starts them there and ignores
                // assignments outside that range. Load parses them with int.Parse and assigns them
                // through the same range check.
                attribute = doc.CreateAttribute(@"ID_Index");
                attribute.Value = CustomTable.ColumnsIndex.ID_Index.ToString();
                columns.Attributes.Append(attribute);

                attribute = doc.CreateAttribute(@"Name_Index");
                attribute.Value = CustomTable.ColumnsIndex.Name_Index.ToString();
                columns.Attributes.Append(attribute);

                attribute = doc.CreateAttribute(@"Comment_Index");
                attribute.Value = CustomTable.ColumnsIndex.Comment_Index.ToString();
                columns.Attributes.Append(attribute);

                attribute = doc.CreateAttribute(@"Link_Index");
                attribute.Value = CustomTable.ColumnsIndex.Link_Index.ToString();
                columns.Attributes.Append(attribute);

                attribute = doc.CreateAttribute(@"DateTime_Index");
                attribute.Value = CustomTable.ColumnsIndex.DateTime_Index.ToString();
                columns.Attributes.Append(attribute);
            }

            // Header is always appended, but it receives style attributes only in custom-table
            // mode, and Load applies it only when CustomTable is non-null.
            XmlNode Headers = root.AppendChild(doc.CreateNode(XmlNodeType.Element, @"Header", @""));
            if (CustomTable != null)
            {
                SaveStyle(CustomTable.HeaderStyle, Headers);
            }

            XmlNode Rows = root.AppendChild(doc.CreateNode(XmlNodeType.Element, @"Row", @""));
            // RowStyle is a TableItemStyle, so overload resolution picks the TableItemStyle
            // overload, and alignment and wrap are saved too.
            SaveStyle(RowStyle, Rows);

            XmlNode styles = root.AppendChild(doc.CreateNode(XmlNodeType.Element, @"Style", @""));
            // Style is the base Style type, so this call uses the narrower overload, which has no
            // alignment or wrap attributes.
            SaveStyle(Style, styles);

            // All twelve pager attributes are written every time. Load reads them as one group
            // inside a single try block, so an attribute absent from edited input stops the
            // loading of every pager value after it.
            XmlNode pagersettings = root.AppendChild(doc.CreateNode(XmlNodeType.Element, @"Pager", @""));

            attribute = doc.CreateAttribute(@"FirstPageImageUrl");
            attribute.Value = PagerSettings.FirstPageImageUrl;
            pagersettings.Attributes.Append(attribute);


            attribute = doc.CreateAttribute(@"FirstPageText");
            attribute.Value = PagerSettings.FirstPageText;
            pagersettings.Attributes.Append(attribute);


            attribute = doc.CreateAttribute(@"LastPageImageUrl");
            attribute.Value = PagerSettings.LastPageImageUrl;
            pagersettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"LastPageText");
            attribute.Value = PagerSettings.LastPageText;
            pagersettings.Attributes.Append(attribute);


            attribute = doc.CreateAttribute(@"NextPageImageUrl");
            attribute.Value = PagerSettings.NextPageImageUrl;
            pagersettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"NextPageText");
            attribute.Value = PagerSettings.NextPageText;
            pagersettings.Attributes.Append(attribute);


            attribute = doc.CreateAttribute(@"PreviousPageImageUrl");
            attribute.Value = PagerSettings.PreviousPageImageUrl;
            pagersettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"PreviousPageText");
            attribute.Value = PagerSettings.PreviousPageText;
            pagersettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"Mode");
            attribute.Value = ((uint)PagerSettings.Mode).ToString();
            pagersettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"PageButtonCount");
            // PagerSettingsEx keeps PageButtonCount between 1 and 12, so the cast to uint never
            // sees a negative number.
            attribute.Value = ((uint)PagerSettings.PageButtonCount).ToString();
            pagersettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"Position");
            attribute.Value = ((uint)PagerSettings.Position).ToString();
            pagersettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"Visible");
            // bool.ToString yields True or False, and bool.Parse in Load accepts both.
            attribute.Value = PagerSettings.Visible.ToString();
            pagersettings.Attributes.Append(attribute);

            // Item holds the per-entry display switches from ItemSettings and is written in every
            // mode, independent of CustomTable.
            XmlNode itemsettings = root.AppendChild(doc.CreateNode(XmlNodeType.Element, @"Item", @""));

            attribute = doc.CreateAttribute(@"DateAlign");
            attribute.Value = ((uint)ItemSettings.DateAlign).ToString();
            itemsettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"ShowDate");
            attribute.Value = ItemSettings.ShowDate.ToString();
            itemsettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"LinkAlign");
            attribute.Value = ((uint)ItemSettings.LinkAlign).ToString();
            itemsettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"ShowLink");
            attribute.Value = ItemSettings.ShowLink.ToString();
            itemsettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"ShowBody");
            attribute.Value = ItemSettings.ShowBody.ToString();
            itemsettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"ShowComment");
            attribute.Value = ItemSettings.ShowComment.ToString();
            itemsettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"ShowHeader");
            attribute.Value = ItemSettings.ShowHeader.ToString();
            itemsettings.Attributes.Append(attribute);

            // OuterXml returns the whole document as a single unindented string that starts with
            // the NewsSettings element.
            return doc.OuterXml;
        }

        /// <summary>
        /// Writes one style's settings as attributes on the given node. Colors, border width,
        /// height, width and font size are written only when set, so LoadStyle leaves those target
        /// properties untouched when they are absent, while every other attribute is always
        /// written. HorizontalAlign, VerticalAlign and Wrap appear here because TableItemStyle has
        /// them and the base Style handled by the other overload does not.
        /// </summary>
        public void SaveStyle(TableItemStyle item, XmlNode node)
        {
            // Attributes must be created by the document that owns the node, because
            // XmlAttributeCollection.Append rejects an attribute from another document. The node
            // must therefore already belong to a document.
            XmlDocument doc = node.OwnerDocument;
            XmlAttribute attribute;
            if (!item.BackColor.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"BackColor");
                // ToArgb returns a signed int, and the uint cast keeps the text non-negative. For
                // example, Color.Red gives -65536, which is written as 4294901760, and LoadStyle
                // casts it back to int -65536 before calling Color.FromArgb.
                attribute.Value = ((uint)item.BackColor.ToArgb()).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.BorderColor.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"BorderColor");
                attribute.Value = ((uint)item.BorderColor.ToArgb()).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.ForeColor.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"ForeColor");
                attribute.Value = ((uint)item.ForeColor.ToArgb()).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.BorderWidth.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"BorderWidth");
                // The number and its unit type are written as a pair, and LoadStyle needs both:
                // Unit.Percentage(50) becomes BorderWidth="50" plus BWType holding the numeric
                // UnitType.Percentage. The double is formatted in the current culture and parsed
                // back with double.Parse in the current culture, so a value such as 1.5 reads back
                // correctly only when both run under cultures with the same decimal separator.
                attribute.Value = item.BorderWidth.Value.ToString();
                node.Attributes.Append(attribute);


                attribute = doc.CreateAttribute(@"BWType");
                attribute.Value = ((uint)item.BorderWidth.Type).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.Height.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"Height");
                attribute.Value = item.Height.Value.ToString();
                node.Attributes.Append(attribute);

                attribute = doc.CreateAttribute(@"HType");
                attribute.Value = ((uint)item.Height.Type).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.Width.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"Width");
                attribute.Value = item.Width.Value.ToString();
                node.Attributes.Append(attribute);

                attribute = doc.CreateAttribute(@"WType");
                attribute.Value = ((uint)item.Width.Type).ToString();
                node.Attributes.Append(attribute);
            }

            // BorderStyle, the CSS classes, wrap and the font flags are written even when they
            // hold their defaults, so a loaded style gets explicit values for them.
            attribute = doc.CreateAttribute(@"BorderStyle");
            attribute.Value = ((uint)item.BorderStyle).ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"HorizontalAlign");
            attribute.Value = ((uint)item.HorizontalAlign).ToString();
            node.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"VerticalAlign");
            attribute.Value = ((uint)item.VerticalAlign).ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"RegisteredCssClass");
            attribute.Value = item.RegisteredCssClass.ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"CssClass");
            attribute.Value = item.CssClass.ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"Wrap");
            attribute.Value = item.Wrap.ToString();
            node.Attributes.Append(attribute);

            // Dots are legal in XML attribute names, and LoadStyle looks up the same dotted names.
            attribute = doc.CreateAttribute(@"Font.Bold");
            attribute.Value = item.Font.Bold.ToString();
            node.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"Font.Italic");
            attribute.Value = item.Font.Italic.ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"Font.Name");
            attribute.Value = item.Font.Name;
            node.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"Font.Overline");
            attribute.Value = item.Font.Overline.ToString();
            node.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"Font.Strikeout");
            attribute.Value = item.Font.Strikeout.ToString();
            node.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"Font.Underline");
            attribute.Value = item.Font.Underline.ToString();
            node.Attributes.Append(attribute);
            if (!item.Font.Size.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"Font.Size");
                // FontUnit.ToString gives text such as 12pt or a named size, which is the form the
                // FontUnit(string) constructor in LoadStyle parses.
                attribute.Value = item.Font.Size.ToString();
                node.Attributes.Append(attribute);
            }

        }
        /// <summary>
        /// Uses the same format as the TableItemStyle overload minus HorizontalAlign, VerticalAlign
        /// and Wrap, which Style does not have. Because the attribute names are shared, either
        /// LoadStyle overload can read output from either SaveStyle overload.
        /// </summary>
        public void SaveStyle(Style item, XmlNode node)
        {
            XmlDocument doc = node.OwnerDocument;
            XmlAttribute attribute;
            if (!item.BackColor.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"BackColor");
                attribute.Value = ((uint)item.BackColor.ToArgb()).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.BorderColor.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"BorderColor");
                attribute.Value = ((uint)item.BorderColor.ToArgb()).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.ForeColor.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"ForeColor");
                attribute.Value = ((uint)item.ForeColor.ToArgb()).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.BorderWidth.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"BorderWidth");
                attribute.Value = item.BorderWidth.Value.ToString();
                node.Attributes.Append(attribute);


                attribute = doc.CreateAttribute(@"BWType");
                attribute.Value = ((uint)item.BorderWidth.Type).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.Height.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"Height");
                attribute.Value = item.Height.Value.ToString();
                node.Attributes.Append(attribute);

                attribute = doc.CreateAttribute(@"HType");
                attribute.Value = ((uint)item.Height.Type).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.Width.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"Width");
                attribute.Value = item.Width.Value.ToString();
                node.Attributes.Append(attribute);

                attribute = doc.CreateAttribute(@"WType");
                attribute.Value = ((uint)item.Width.Type).ToString();
                node.Attributes.Append(attribute);
            }

            attribute = doc.CreateAttribute(@"BorderStyle");
            attribute.Value = ((uint)item.BorderStyle).ToString();
            node.Attributes.Append(attribute);



            attribute = doc.CreateAttribute(@"RegisteredCssClass");
            attribute.Value = item.RegisteredCssClass.ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"CssClass");
            attribute.Value = item.CssClass.ToString();
            node.Attributes.Append(attribute);


            attribute = doc.CreateAttribute(@"Font.Bold");
            attribute.Value = item.Font.Bold.ToString();
            node.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"Font.Italic");
            attribute.Value = item.Font.Italic.ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"Font.Name");
            attribute.Value = item.Font.Name;
            node.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"Font.Overline");
            attribute.Value = item.Font.Overline.ToString();
            node.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"Font.Strikeout");
            attribute.Value = item.Font.Strikeout.ToString();
            node.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"Font.Underline");
            attribute.Value = item.Font.Underline.ToString();
            node.Attributes.Append(attribute);
            if (!item.Font.Size.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"Font.Size");
                attribute.Value = item.Font.Size.ToString();
                node.Attributes.Append(attribute);
            }

        }

    }
}
