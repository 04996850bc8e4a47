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
        public string Save()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(@"");

            XmlNode root = doc.ChildNodes[0].AppendChild(doc.CreateNode(XmlNodeType.Element, @"", @""));
            XmlAttribute attribute;

            attribute = doc.CreateAttribute(@"");
            attribute.Value = BackImageUrl;
            root.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"");
            attribute.Value = PageSize.ToString();
            root.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"");
            attribute.Value = ((uint)PagerAlign).ToString();
            root.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = ((uint)GridLines).ToString();
            root.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = ((uint)ShowAs).ToString();
            root.Attributes.Append(attribute);

            XmlNode columns = root.AppendChild(doc.CreateNode(XmlNodeType.Element, @"", @""));

            if (CustomTable != null)
            {
                attribute = doc.CreateAttribute(@"");
                attribute.Value = CustomTable.ShowHeader.ToString();
                root.Attributes.Append(attribute);

                attribute = doc.CreateAttribute(@"");
                attribute.Value = CustomTable.Columns.ID.ToString();
                columns.Attributes.Append(attribute);
                attribute = doc.CreateAttribute(@"");
                attribute.Value = CustomTable.Columns.Name.ToString();
                columns.Attributes.Append(attribute);
                attribute = doc.CreateAttribute(@"");
                attribute.Value = CustomTable.Columns.Comment.ToString();
                columns.Attributes.Append(attribute);
                attribute = doc.CreateAttribute(@"");
                attribute.Value = CustomTable.Columns.Link.ToString();
                columns.Attributes.Append(attribute);
                attribute = doc.CreateAttribute(@"");
                attribute.Value = CustomTable.Columns.DateTime.ToString();
                columns.Attributes.Append(attribute);

                attribute = doc.CreateAttribute(@"");
                attribute.Value = CustomTable.ColumnsIndex.ID_Index.ToString();
                columns.Attributes.Append(attribute);

                attribute = doc.CreateAttribute(@"");
                attribute.Value = CustomTable.ColumnsIndex.Name_Index.ToString();
                columns.Attributes.Append(attribute);

                attribute = doc.CreateAttribute(@"");
                attribute.Value = CustomTable.ColumnsIndex.Comment_Index.ToString();
                columns.Attributes.Append(attribute);

                attribute = doc.CreateAttribute(@"");
                attribute.Value = CustomTable.ColumnsIndex.Link_Index.ToString();
                columns.Attributes.Append(attribute);

                attribute = doc.CreateAttribute(@"");
                attribute.Value = CustomTable.ColumnsIndex.DateTime_Index.ToString();
                columns.Attributes.Append(attribute);
            }

            XmlNode Headers = root.AppendChild(doc.CreateNode(XmlNodeType.Element, @"", @""));
            if (CustomTable != null)
            {
                SaveStyle(CustomTable.HeaderStyle, Headers);
            }

            XmlNode Rows = root.AppendChild(doc.CreateNode(XmlNodeType.Element, @"", @""));
            SaveStyle(RowStyle, Rows);

            XmlNode styles = root.AppendChild(doc.CreateNode(XmlNodeType.Element, @"", @""));
            SaveStyle(Style, styles);

            XmlNode pagersettings = root.AppendChild(doc.CreateNode(XmlNodeType.Element, @"", @""));

            attribute = doc.CreateAttribute(@"");
            attribute.Value = PagerSettings.FirstPageImageUrl;
            pagersettings.Attributes.Append(attribute);


            attribute = doc.CreateAttribute(@"");
            attribute.Value = PagerSettings.FirstPageText;
            pagersettings.Attributes.Append(attribute);


            attribute = doc.CreateAttribute(@"");
            attribute.Value = PagerSettings.LastPageImageUrl;
            pagersettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = PagerSettings.LastPageText;
            pagersettings.Attributes.Append(attribute);


            attribute = doc.CreateAttribute(@"");
            attribute.Value = PagerSettings.NextPageImageUrl;
            pagersettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = PagerSettings.NextPageText;
            pagersettings.Attributes.Append(attribute);


            attribute = doc.CreateAttribute(@"");
            attribute.Value = PagerSettings.PreviousPageImageUrl;
            pagersettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = PagerSettings.PreviousPageText;
            pagersettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = ((uint)PagerSettings.Mode).ToString();
            pagersettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = ((uint)PagerSettings.PageButtonCount).ToString();
            pagersettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = ((uint)PagerSettings.Position).ToString();
            pagersettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = PagerSettings.Visible.ToString();
            pagersettings.Attributes.Append(attribute);

            XmlNode itemsettings = root.AppendChild(doc.CreateNode(XmlNodeType.Element, @"", @""));

            attribute = doc.CreateAttribute(@"");
            attribute.Value = ((uint)ItemSettings.DateAlign).ToString();
            itemsettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = ItemSettings.ShowDate.ToString();
            itemsettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = ((uint)ItemSettings.LinkAlign).ToString();
            itemsettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = ItemSettings.ShowLink.ToString();
            itemsettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = ItemSettings.ShowBody.ToString();
            itemsettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = ItemSettings.ShowComment.ToString();
            itemsettings.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = ItemSettings.ShowHeader.ToString();
            itemsettings.Attributes.Append(attribute);

            return doc.OuterXml;
        }

        public void SaveStyle(TableItemStyle item, XmlNode node)
        {
            XmlDocument doc = node.OwnerDocument;
            XmlAttribute attribute;
            if (!item.BackColor.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"");
                attribute.Value = ((uint)item.BackColor.ToArgb()).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.BorderColor.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"");
                attribute.Value = ((uint)item.BorderColor.ToArgb()).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.ForeColor.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"");
                attribute.Value = ((uint)item.ForeColor.ToArgb()).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.BorderWidth.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"");
                attribute.Value = item.BorderWidth.Value.ToString();
                node.Attributes.Append(attribute);


                attribute = doc.CreateAttribute(@"");
                attribute.Value = ((uint)item.BorderWidth.Type).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.Height.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"");
                attribute.Value = item.Height.Value.ToString();
                node.Attributes.Append(attribute);

                attribute = doc.CreateAttribute(@"");
                attribute.Value = ((uint)item.Height.Type).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.Width.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"");
                attribute.Value = item.Width.Value.ToString();
                node.Attributes.Append(attribute);

                attribute = doc.CreateAttribute(@"");
                attribute.Value = ((uint)item.Width.Type).ToString();
                node.Attributes.Append(attribute);
            }

            attribute = doc.CreateAttribute(@"");
            attribute.Value = ((uint)item.BorderStyle).ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = ((uint)item.HorizontalAlign).ToString();
            node.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"");
            attribute.Value = ((uint)item.VerticalAlign).ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = item.RegisteredCssClass.ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = item.CssClass.ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = item.Wrap.ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = item.Font.Bold.ToString();
            node.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"");
            attribute.Value = item.Font.Italic.ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = item.Font.Name;
            node.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"");
            attribute.Value = item.Font.Overline.ToString();
            node.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"");
            attribute.Value = item.Font.Strikeout.ToString();
            node.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"");
            attribute.Value = item.Font.Underline.ToString();
            node.Attributes.Append(attribute);
            if (!item.Font.Size.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"");
                attribute.Value = item.Font.Size.ToString();
                node.Attributes.Append(attribute);
            }

        }
        public void SaveStyle(Style item, XmlNode node)
        {
            XmlDocument doc = node.OwnerDocument;
            XmlAttribute attribute;
            if (!item.BackColor.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"");
                attribute.Value = ((uint)item.BackColor.ToArgb()).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.BorderColor.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"");
                attribute.Value = ((uint)item.BorderColor.ToArgb()).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.ForeColor.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"");
                attribute.Value = ((uint)item.ForeColor.ToArgb()).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.BorderWidth.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"");
                attribute.Value = item.BorderWidth.Value.ToString();
                node.Attributes.Append(attribute);


                attribute = doc.CreateAttribute(@"");
                attribute.Value = ((uint)item.BorderWidth.Type).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.Height.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"");
                attribute.Value = item.Height.Value.ToString();
                node.Attributes.Append(attribute);

                attribute = doc.CreateAttribute(@"");
                attribute.Value = ((uint)item.Height.Type).ToString();
                node.Attributes.Append(attribute);
            }
            if (!item.Width.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"");
                attribute.Value = item.Width.Value.ToString();
                node.Attributes.Append(attribute);

                attribute = doc.CreateAttribute(@"");
                attribute.Value = ((uint)item.Width.Type).ToString();
                node.Attributes.Append(attribute);
            }

            attribute = doc.CreateAttribute(@"");
            attribute.Value = ((uint)item.BorderStyle).ToString();
            node.Attributes.Append(attribute);



            attribute = doc.CreateAttribute(@"");
            attribute.Value = item.RegisteredCssClass.ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = item.CssClass.ToString();
            node.Attributes.Append(attribute);


            attribute = doc.CreateAttribute(@"");
            attribute.Value = item.Font.Bold.ToString();
            node.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"");
            attribute.Value = item.Font.Italic.ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(@"");
            attribute.Value = item.Font.Name;
            node.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"");
            attribute.Value = item.Font.Overline.ToString();
            node.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"");
            attribute.Value = item.Font.Strikeout.ToString();
            node.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(@"");
            attribute.Value = item.Font.Underline.ToString();
            node.Attributes.Append(attribute);
            if (!item.Font.Size.IsEmpty)
            {
                attribute = doc.CreateAttribute(@"");
                attribute.Value = item.Font.Size.ToString();
                node.Attributes.Append(attribute);
            }

        }

    }
}
