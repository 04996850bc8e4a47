/*
 * Reads a string produced by Save back into the settings object. Load parses the XML, finds each
 * element by name anywhere in the document, assigns the parsed values through the public
 * properties and passes style elements to one of the two LoadStyle overloads. Every failure is
 * swallowed, so bad input leaves the object partly updated instead of throwing, and values
 * assigned before the failing step stay in place. ShowAs is read before anything that touches
 * CustomTable, because CustomTable is null unless ShowAs is ListType.CustomTable.
 */
using System;
using System.Web.UI.WebControls;
using System.Xml;

namespace Torbetra.Web
{
    public partial class NewsSettings : System.ComponentModel.Component  
    {
        /// <summary>
        /// Null or empty input changes nothing. Absent attributes or elements keep their current
        /// values, and Load never resets a property to its default.
        /// </summary>
        public void Load(string str)
        {
            if (str == null || str.Length == 0)
                return;
            XmlDocument doc = new XmlDocument();
            // With no resolver set, a DTD or external entity reference in the input is not fetched
            // while parsing.
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(str);
                // //Table matches the first Table element at any depth. Without one, the method
                // returns with nothing changed.
                XmlNode i = doc.SelectSingleNode(@"//Table");

                if (i == null)
                    return;

                {
                    // ShowAs must be applied first, because the CustomTable checks below go
                    // through the CustomTable getter, which returns non-null only once ShowAs is
                    // CustomTable. The parsed number is cast to ListType without any range check.
                    if (i.Attributes[@"ShowAs"] != null)
                    {
                        ShowAs = (ListType)uint.Parse(i.Attributes[@"ShowAs"].Value);
                    }
                    if (i.Attributes[@"BackImageUrl"] != null)
                    {
                        BackImageUrl = i.Attributes[@"BackImageUrl"].Value;
                    }
                    if (i.Attributes[@"PageSize"] != null)
                    {
                        // This read and the other Table attributes are not wrapped in their own
                        // try, so a parse failure here jumps to the outer catch and skips every
                        // later section. The PageSize setter turns a stored 0 or below into 1.
                        PageSize = int.Parse(i.Attributes[@"PageSize"].Value);
                    }
                    if (i.Attributes[@"PagerAlign"] != null)
                    {
                        PagerAlign = (HorizontalAlign)uint.Parse(i.Attributes[@"PagerAlign"].Value);
                    }
                    if (i.Attributes[@"GridLines"] != null)
                    {
                        GridLines = (GridLines)uint.Parse(i.Attributes[@"GridLines"].Value);
                    }

                    if (i.Attributes[@"CustomTable_ShowHeader"] != null && CustomTable != null)
                    {
                        CustomTable.ShowHeader = bool.Parse(i.Attributes[@"CustomTable_ShowHeader"].Value);
                    }
                    // Collomns is searched for across the whole document, not under Table. Its
                    // values are used only in custom-table mode and are ignored in other modes
                    // even if present.
                    XmlNode columns = doc.SelectSingleNode(@"//Collomns");
                    if (columns != null && CustomTable != null)
                    {
                        // One try covers all ten attributes. The first absent or unparsable
                        // attribute throws, which leaves the values after it unchanged and keeps
                        // those already set. CollumnsIndex ignores out-of-range positions, so a
                        // stored DateTime_Index of 9 leaves the previous position.
                        try
                        {
                            CustomTable.Columns.ID = bool.Parse(columns.Attributes[@"ID"].Value);
                            CustomTable.Columns.Name = bool.Parse(columns.Attributes[@"Name"].Value);
                            CustomTable.Columns.Comment = bool.Parse(columns.Attributes[@"Comment"].Value);
                            CustomTable.Columns.Link = bool.Parse(columns.Attributes[@"Link"].Value);
                            CustomTable.Columns.DateTime = bool.Parse(columns.Attributes[@"DateTime"].Value);
                            CustomTable.ColumnsIndex.ID_Index = int.Parse(columns.Attributes[@"ID_Index"].Value);
                            CustomTable.ColumnsIndex.Name_Index = int.Parse(columns.Attributes[@"Name_Index"].Value);
                            CustomTable.ColumnsIndex.Comment_Index = int.Parse(columns.Attributes[@"Comment_Index"].Value);
                            CustomTable.ColumnsIndex.Link_Index = int.Parse(columns.Attributes[@"Link_Index"].Value);
                            CustomTable.ColumnsIndex.DateTime_Index = int.Parse(columns.Attributes[@"DateTime_Index"].Value);

                        }
                        catch
                        {
                        }
                    }
                    // Header, row and table styles share one try, so an error in the header style
                    // also skips the row and table styles.
                    try
                    {

                        XmlNode header = doc.SelectSingleNode(@"//Header");
                        if (header != null && CustomTable != null)
                        {
                            // HeaderStyle is a TableItemStyle, so the TableItemStyle overload runs
                            // and alignment and wrap are restored.
                            LoadStyle(CustomTable.HeaderStyle, header);
                        }


                        XmlNode rows = doc.SelectSingleNode(@"//Row");
                        if (rows != null)
                        {
                            LoadStyle(RowStyle, rows);
                        }

                        XmlNode styles = doc.SelectSingleNode(@"//Style");
                        if (styles != null)
                        {
                            // Style is the base Style type, so the narrower overload runs.
                            LoadStyle(Style, styles);
                        }

                    }
                    catch
                    {
                    }
                    XmlNode pagersettings = doc.SelectSingleNode(@"//Pager");
                    if (pagersettings != null)
                    {
                        // An absent pager attribute makes .Value throw a NullReferenceException,
                        // which ends this block; strings assigned before it stay set.
                        try
                        {

                            PagerSettings.FirstPageImageUrl = pagersettings.Attributes[@"FirstPageImageUrl"].Value;
                            PagerSettings.FirstPageText = pagersettings.Attributes[@"FirstPageText"].Value;
                            PagerSettings.LastPageImageUrl = pagersettings.Attributes[@"LastPageImageUrl"].Value;
                            PagerSettings.LastPageText = pagersettings.Attributes[@"LastPageText"].Value;
                            PagerSettings.NextPageImageUrl = pagersettings.Attributes[@"NextPageImageUrl"].Value;
                            PagerSettings.NextPageText = pagersettings.Attributes[@"NextPageText"].Value;
                            PagerSettings.PreviousPageImageUrl = pagersettings.Attributes[@"PreviousPageImageUrl"].Value;
                            PagerSettings.PreviousPageText = pagersettings.Attributes[@"PreviousPageText"].Value;

                            PagerSettings.Mode = (PagerButtons)uint.Parse(pagersettings.Attributes[@"Mode"].Value);
                            // The PageButtonCount setter clamps the parsed number into 1 to 12, so
                            // a stored 20 becomes 12.
                            PagerSettings.PageButtonCount = int.Parse(pagersettings.Attributes[@"PageButtonCount"].Value);
                            PagerSettings.Position = (PagerPosition)uint.Parse(pagersettings.Attributes[@"Position"].Value);
                            PagerSettings.Visible = bool.Parse(pagersettings.Attributes[@"Visible"].Value);

                        }
                        catch
                        {
                        }
                    }
                    XmlNode itemsettings = doc.SelectSingleNode(@"//Item");
                    if (itemsettings != null)
                    {
                        // This block works like the pager block: the first absent or invalid item
                        // attribute ends it.
                        try
                        {

                            ItemSettings.DateAlign = (HorizontalAlign)uint.Parse(itemsettings.Attributes[@"DateAlign"].Value);
                            ItemSettings.ShowDate = bool.Parse(itemsettings.Attributes[@"ShowDate"].Value);
                            ItemSettings.LinkAlign = (HorizontalAlign)uint.Parse(itemsettings.Attributes[@"LinkAlign"].Value);
                            ItemSettings.ShowLink = bool.Parse(itemsettings.Attributes[@"ShowLink"].Value);
                            ItemSettings.ShowBody = bool.Parse(itemsettings.Attributes[@"ShowBody"].Value);
                            ItemSettings.ShowComment = bool.Parse(itemsettings.Attributes[@"ShowComment"].Value);
                            ItemSettings.ShowHeader = bool.Parse(itemsettings.Attributes[@"ShowHeader"].Value);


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

        /// <summary>
        /// Applies the attributes written by SaveStyle to an existing style and changes only the
        /// properties whose attributes are present. Exceptions are not caught here but in Load's
        /// try blocks, and properties set before the failing attribute stay changed.
        /// </summary>
        public void LoadStyle(TableItemStyle item, XmlNode node)
        {
            if (node.Attributes[@"BackColor"] != null)
                item.BackColor = System.Drawing.Color.FromArgb((int)uint.Parse(node.Attributes[@"BackColor"].Value));
            if (node.Attributes[@"BorderColor"] != null)
                item.BorderColor = System.Drawing.Color.FromArgb((int)uint.Parse(node.Attributes[@"BorderColor"].Value));
            if (node.Attributes[@"ForeColor"] != null)
                item.ForeColor = System.Drawing.Color.FromArgb((int)uint.Parse(node.Attributes[@"ForeColor"].Value));
            if (node.Attributes[@"BorderWidth"] != null)
                item.BorderWidth = new Unit(double.Parse(node.Attributes[@"BorderWidth"].Value), (UnitType)uint.Parse(node.Attributes[@"BWType"].Value));
            if (node.Attributes[@"Height"] != null)
                item.Height = new Unit(double.Parse(node.Attributes[@"Height"].Value), (UnitType)uint.Parse(node.Attributes[@"HType"].Value));
            if (node.Attributes[@"Width"] != null)
                item.Width = new Unit(double.Parse(node.Attributes[@"Width"].Value), (UnitType)uint.Parse(node.Attributes[@"WType"].Value));

            if (node.Attributes[@"BorderStyle"] != null)
                item.BorderStyle = (BorderStyle)uint.Parse(node.Attributes[@"BorderStyle"].Value);
            if (node.Attributes[@"HorizontalAlign"] != null)
                item.HorizontalAlign = (HorizontalAlign)uint.Parse(node.Attributes[@"HorizontalAlign"].Value);
            if (node.Attributes[@"VerticalAlign"] != null)
                item.VerticalAlign = (VerticalAlign)uint.Parse(node.Attributes[@"VerticalAlign"].Value);
            if (node.Attributes[@"CssClass"] != null)
                item.CssClass = node.Attributes[@"CssClass"].Value;
            if (node.Attributes[@"Wrap"] != null)
                item.Wrap = bool.Parse(node.Attributes[@"Wrap"].Value);

            if (node.Attributes[@"Font.Bold"] != null)
                item.Font.Bold = bool.Parse(node.Attributes[@"Font.Bold"].Value);
            if (node.Attributes[@"Font.Italic"] != null)
                item.Font.Italic = bool.Parse(node.Attributes[@"Font.Italic"].Value);
            if (node.Attributes[@"Font.Underline"] != null)
                item.Font.Underline = bool.Parse(node.Attributes[@"Font.Underline"].Value);
            if (node.Attributes[@"Font.Strikeout"] != null)
                item.Font.Strikeout = bool.Parse(node.Attributes[@"Font.Strikeout"].Value);
            if (node.Attributes[@"Font.Overline"] != null)
                item.Font.Overline = bool.Parse(node.Attributes[@"Font.Overline"].Value);
            // The FontUnit(string) constructor parses the text SaveStyle wrote, such as 12pt or a
            // named size.
            if (node.Attributes[@"Font.Size"] != null)
                item.Font.Size = new FontUnit(node.Attributes[@"Font.Size"].Value);
            if (node.Attributes[@"Font.Name"] != null)
                item.Font.Name = node.Attributes[@"Font.Name"].Value;

        }
        /// <summary>
        /// Counterpart of the TableItemStyle overload for the base Style type. It skips
        /// HorizontalAlign, VerticalAlign and Wrap, which Style lacks, so any such attributes on
        /// the node are ignored.
        /// </summary>
        public void LoadStyle(Style item, XmlNode node)
        {
            if (node.Attributes[@"BackColor"] != null)
                item.BackColor = System.Drawing.Color.FromArgb((int)uint.Parse(node.Attributes[@"BackColor"].Value));
            if (node.Attributes[@"BorderColor"] != null)
                item.BorderColor = System.Drawing.Color.FromArgb((int)uint.Parse(node.Attributes[@"BorderColor"].Value));
            if (node.Attributes[@"ForeColor"] != null)
                item.ForeColor = System.Drawing.Color.FromArgb((int)uint.Parse(node.Attributes[@"ForeColor"].Value));
            if (node.Attributes[@"BorderWidth"] != null)
                item.BorderWidth = new Unit(double.Parse(node.Attributes[@"BorderWidth"].Value), (UnitType)uint.Parse(node.Attributes[@"BWType"].Value));
            if (node.Attributes[@"Height"] != null)
                item.Height = new Unit(double.Parse(node.Attributes[@"Height"].Value), (UnitType)uint.Parse(node.Attributes[@"HType"].Value));
            if (node.Attributes[@"Width"] != null)
                item.Width = new Unit(double.Parse(node.Attributes[@"Width"].Value), (UnitType)uint.Parse(node.Attributes[@"WType"].Value));

            if (node.Attributes[@"BorderStyle"] != null)
                item.BorderStyle = (BorderStyle)uint.Parse(node.Attributes[@"BorderStyle"].Value);
            if (node.Attributes[@"CssClass"] != null)
                item.CssClass = node.Attributes[@"CssClass"].Value;
            if (node.Attributes[@"Font.Bold"] != null)
                item.Font.Bold = bool.Parse(node.Attributes[@"Font.Bold"].Value);
            if (node.Attributes[@"Font.Italic"] != null)
                item.Font.Italic = bool.Parse(node.Attributes[@"Font.Italic"].Value);
            if (node.Attributes[@"Font.Underline"] != null)
                item.Font.Underline = bool.Parse(node.Attributes[@"Font.Underline"].Value);
            if (node.Attributes[@"Font.Strikeout"] != null)
                item.Font.Strikeout = bool.Parse(node.Attributes[@"Font.Strikeout"].Value);
            if (node.Attributes[@"Font.Overline"] != null)
                item.Font.Overline = bool.Parse(node.Attributes[@"Font.Overline"].Value);
            if (node.Attributes[@"Font.Size"] != null)
                item.Font.Size = new FontUnit(node.Attributes[@"Font.Size"].Value);
            if (node.Attributes[@"Font.Name"] != null)
                item.Font.Name = node.Attributes[@"Font.Name"].Value;

        }


        
    }




}
