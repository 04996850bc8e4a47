using System;
using System.Web.UI.WebControls;
using System.Xml;

namespace Torbetra.Web
{
    public partial class NewsSettings : System.ComponentModel.Component  
    {
        public void Load(string str)
        {
            if (str == null || str.Length == 0)
                return;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(str);
                XmlNode i = doc.SelectSingleNode(@"");

                if (i == null)
                    return;

                {
                    if (i.Attributes[@""] != null)
                    {
                        ShowAs = (ListType)uint.Parse(i.Attributes[@""].Value);
                    }
                    if (i.Attributes[@""] != null)
                    {
                        BackImageUrl = i.Attributes[@""].Value;
                    }
                    if (i.Attributes[@""] != null)
                    {
                        PageSize = int.Parse(i.Attributes[@""].Value);
                    }
                    if (i.Attributes[@""] != null)
                    {
                        PagerAlign = (HorizontalAlign)uint.Parse(i.Attributes[@""].Value);
                    }
                    if (i.Attributes[@""] != null)
                    {
                        GridLines = (GridLines)uint.Parse(i.Attributes[@""].Value);
                    }

                    if (i.Attributes[@""] != null && CustomTable != null)
                    {
                        CustomTable.ShowHeader = bool.Parse(i.Attributes[@""].Value);
                    }
                    XmlNode columns = doc.SelectSingleNode(@"");
                    if (columns != null && CustomTable != null)
                    {
                        try
                        {
                            CustomTable.Columns.ID = bool.Parse(columns.Attributes[@""].Value);
                            CustomTable.Columns.Name = bool.Parse(columns.Attributes[@""].Value);
                            CustomTable.Columns.Comment = bool.Parse(columns.Attributes[@""].Value);
                            CustomTable.Columns.Link = bool.Parse(columns.Attributes[@""].Value);
                            CustomTable.Columns.DateTime = bool.Parse(columns.Attributes[@""].Value);
                            CustomTable.ColumnsIndex.ID_Index = int.Parse(columns.Attributes[@""].Value);
                            CustomTable.ColumnsIndex.Name_Index = int.Parse(columns.Attributes[@""].Value);
                            CustomTable.ColumnsIndex.Comment_Index = int.Parse(columns.Attributes[@""].Value);
                            CustomTable.ColumnsIndex.Link_Index = int.Parse(columns.Attributes[@""].Value);
                            CustomTable.ColumnsIndex.DateTime_Index = int.Parse(columns.Attributes[@""].Value);

                        }
                        catch
                        {
                        }
                    }
                    try
                    {

                        XmlNode header = doc.SelectSingleNode(@"");
                        if (header != null && CustomTable != null)
                        {
                            LoadStyle(CustomTable.HeaderStyle, header);
                        }


                        XmlNode rows = doc.SelectSingleNode(@"");
                        if (rows != null)
                        {
                            LoadStyle(RowStyle, rows);
                        }

                        XmlNode styles = doc.SelectSingleNode(@"");
                        if (styles != null)
                        {
                            LoadStyle(Style, styles);
                        }

                    }
                    catch
                    {
                    }
                    XmlNode pagersettings = doc.SelectSingleNode(@"");
                    if (pagersettings != null)
                    {
                        try
                        {

                            PagerSettings.FirstPageImageUrl = pagersettings.Attributes[@""].Value;
                            PagerSettings.FirstPageText = pagersettings.Attributes[@""].Value;
                            PagerSettings.LastPageImageUrl = pagersettings.Attributes[@""].Value;
                            PagerSettings.LastPageText = pagersettings.Attributes[@""].Value;
                            PagerSettings.NextPageImageUrl = pagersettings.Attributes[@""].Value;
                            PagerSettings.NextPageText = pagersettings.Attributes[@""].Value;
                            PagerSettings.PreviousPageImageUrl = pagersettings.Attributes[@""].Value;
                            PagerSettings.PreviousPageText = pagersettings.Attributes[@""].Value;

                            PagerSettings.Mode = (PagerButtons)uint.Parse(pagersettings.Attributes[@""].Value);
                            PagerSettings.PageButtonCount = int.Parse(pagersettings.Attributes[@""].Value);
                            PagerSettings.Position = (PagerPosition)uint.Parse(pagersettings.Attributes[@""].Value);
                            PagerSettings.Visible = bool.Parse(pagersettings.Attributes[@""].Value);

                        }
                        catch
                        {
                        }
                    }
                    XmlNode itemsettings = doc.SelectSingleNode(@"");
                    if (itemsettings != null)
                    {
                        try
                        {

                            ItemSettings.DateAlign = (HorizontalAlign)uint.Parse(itemsettings.Attributes[@""].Value);
                            ItemSettings.ShowDate = bool.Parse(itemsettings.Attributes[@""].Value);
                            ItemSettings.LinkAlign = (HorizontalAlign)uint.Parse(itemsettings.Attributes[@""].Value);
                            ItemSettings.ShowLink = bool.Parse(itemsettings.Attributes[@""].Value);
                            ItemSettings.ShowBody = bool.Parse(itemsettings.Attributes[@""].Value);
                            ItemSettings.ShowComment = bool.Parse(itemsettings.Attributes[@""].Value);
                            ItemSettings.ShowHeader = bool.Parse(itemsettings.Attributes[@""].Value);


                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public void LoadStyle(TableItemStyle item, XmlNode node)
        {
            if (node.Attributes[@""] != null)
                item.BackColor = System.Drawing.Color.FromArgb((int)uint.Parse(node.Attributes[@""].Value));
            if (node.Attributes[@""] != null)
                item.BorderColor = System.Drawing.Color.FromArgb((int)uint.Parse(node.Attributes[@""].Value));
            if (node.Attributes[@""] != null)
                item.ForeColor = System.Drawing.Color.FromArgb((int)uint.Parse(node.Attributes[@""].Value));
            if (node.Attributes[@""] != null)
                item.BorderWidth = new Unit(double.Parse(node.Attributes[@""].Value), (UnitType)uint.Parse(node.Attributes[@""].Value));
            if (node.Attributes[@""] != null)
                item.Height = new Unit(double.Parse(node.Attributes[@""].Value), (UnitType)uint.Parse(node.Attributes[@""].Value));
            if (node.Attributes[@""] != null)
                item.Width = new Unit(double.Parse(node.Attributes[@""].Value), (UnitType)uint.Parse(node.Attributes[@""].Value));

            if (node.Attributes[@""] != null)
                item.BorderStyle = (BorderStyle)uint.Parse(node.Attributes[@""].Value);
            if (node.Attributes[@""] != null)
                item.HorizontalAlign = (HorizontalAlign)uint.Parse(node.Attributes[@""].Value);
            if (node.Attributes[@""] != null)
                item.VerticalAlign = (VerticalAlign)uint.Parse(node.Attributes[@""].Value);
            if (node.Attributes[@""] != null)
                item.CssClass = node.Attributes[@""].Value;
            if (node.Attributes[@""] != null)
                item.Wrap = bool.Parse(node.Attributes[@""].Value);

            if (node.Attributes[@""] != null)
                item.Font.Bold = bool.Parse(node.Attributes[@""].Value);
            if (node.Attributes[@""] != null)
                item.Font.Italic = bool.Parse(node.Attributes[@""].Value);
            if (node.Attributes[@""] != null)
                item.Font.Underline = bool.Parse(node.Attributes[@""].Value);
            if (node.Attributes[@""] != null)
                item.Font.Strikeout = bool.Parse(node.Attributes[@""].Value);
            if (node.Attributes[@""] != null)
                item.Font.Overline = bool.Parse(node.Attributes[@""].Value);
            if (node.Attributes[@""] != null)
                item.Font.Size = new FontUnit(node.Attributes[@""].Value);
            if (node.Attributes[@""] != null)
                item.Font.Name = node.Attributes[@""].Value;

        }
        public void LoadStyle(Style item, XmlNode node)
        {
            if (node.Attributes[@""] != null)
                item.BackColor = System.Drawing.Color.FromArgb((int)uint.Parse(node.Attributes[@""].Value));
            if (node.Attributes[@""] != null)
                item.BorderColor = System.Drawing.Color.FromArgb((int)uint.Parse(node.Attributes[@""].Value));
            if (node.Attributes[@""] != null)
                item.ForeColor = System.Drawing.Color.FromArgb((int)uint.Parse(node.Attributes[@""].Value));
            if (node.Attributes[@""] != null)
                item.BorderWidth = new Unit(double.Parse(node.Attributes[@""].Value), (UnitType)uint.Parse(node.Attributes[@""].Value));
            if (node.Attributes[@""] != null)
                item.Height = new Unit(double.Parse(node.Attributes[@""].Value), (UnitType)uint.Parse(node.Attributes[@""].Value));
            if (node.Attributes[@""] != null)
                item.Width = new Unit(double.Parse(node.Attributes[@""].Value), (UnitType)uint.Parse(node.Attributes[@""].Value));

            if (node.Attributes[@""] != null)
                item.BorderStyle = (BorderStyle)uint.Parse(node.Attributes[@""].Value);
            if (node.Attributes[@""] != null)
                item.CssClass = node.Attributes[@""].Value;
            if (node.Attributes[@""] != null)
                item.Font.Bold = bool.Parse(node.Attributes[@""].Value);
            if (node.Attributes[@""] != null)
                item.Font.Italic = bool.Parse(node.Attributes[@""].Value);
            if (node.Attributes[@""] != null)
                item.Font.Underline = bool.Parse(node.Attributes[@""].Value);
            if (node.Attributes[@""] != null)
                item.Font.Strikeout = bool.Parse(node.Attributes[@""].Value);
            if (node.Attributes[@""] != null)
                item.Font.Overline = bool.Parse(node.Attributes[@""].Value);
            if (node.Attributes[@""] != null)
                item.Font.Size = new FontUnit(node.Attributes[@""].Value);
            if (node.Attributes[@""] != null)
                item.Font.Name = node.Attributes[@""].Value;

        }


        
    }




}
