/*
 * Holds the display settings for an HTML table of records and converts them to an XML string and
 * back. The settings cover header visibility, page size and pager, grid lines, table, header and
 * row styles, which columns show and in what order, and per-item options. Simple values live in a
 * string-keyed dictionary that is created on first use, and each property getter falls back to a
 * fixed default when its key is absent. Styles, pager settings and column objects are held as
 * separate objects that are changed in place. Save writes one Table element with child Collomns,
 * Header, Row, Style, Pager and Item elements, and Load reads the same names back, each section in
 * its own try block so one bad section does not stop the others.
 */
namespace Torbetra.Web
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Xml;
    using System.Collections;
    using System.Drawing.Design;
    using System.Web.UI.Design;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// Deriving from Component lets instances be sited in a container such as a designer, which is
    /// where the Category and DisplayName attributes on the properties below take effect.
    /// </summary>
    public class HtmlSettings : System.ComponentModel.Component
    {
        /// <summary>
        /// Nothing to set up here: objects are created by field initializers, and the dictionary
        /// and column objects are created the first time they are read.
        /// </summary>
        public HtmlSettings()
        {
        }
        
        #region Fileds
        
        /// <summary>
        /// Backing store for Fields; it stays null until the first read or write of any
        /// dictionary-backed property.
        /// </summary>
        IDictionary fields;
        [Browsable(false)]
        protected IDictionary Fields
        {
            get 
            {
                if (fields == null)
                {
                    fields = new System.Collections.Specialized.ListDictionary();
                }
                return fields;
            }
        }
        /// <summary>
        /// Checks for the key first because ListDictionary.Add throws ArgumentException on a
        /// duplicate key; an existing entry is overwritten instead.
        /// </summary>
        protected void SetField(string name, object value)
        {
            if (Fields.Contains(name)) Fields[name] = value;
            else Fields.Add(name, value);
        }
        /// <summary>
        /// Returns null both for a missing key and for a key stored with a null value, and the
        /// property getters treat the two cases alike by returning their default.
        /// </summary>
        protected object GetField(string name)
        {
            if (Fields.Contains(name))  return Fields[name];
            return null;
        }
        
        /// <summary>
        /// Public access by any key bypasses the typed setters, so PageSize clamping does not apply
        /// here. A value of the wrong type, such as the string "5" stored under "PageSize", makes
        /// the matching property getter throw InvalidCastException.
        /// </summary>
        [Browsable(false)]
        public object this[string name]
        {
            get { return GetField(name); }
            set { SetField(name, value); }
        }

        /// <summary>
        /// Returns true until a value is stored, so a new instance shows the header.
        /// </summary>
        [DefaultValue(true)]
        [Category("Заголовок таблицы")]
        [DisplayName("Отображать заголовок")]
        public bool ShowHeader
        {
            get 
            {
                object tmp;
                if ((tmp = this["ShowHeader"]) == null) return true;
                return (bool) tmp;
            }
            set { this["ShowHeader"] = value; }
        }
        /// <summary>
        /// Created with the instance and exposed without a setter, so callers and LoadStyle change
        /// this object in place rather than replacing it.
        /// </summary>
        Style TableStyle = new Style();
        [Category("Таблица")]
        [DisplayName("Стиль таблицы")]
         public System.Web.UI.WebControls.Style Style
        {
            get
            {
                return TableStyle;
            }
        }
        
        /// <summary>
        /// Row style object, changed in place by LoadStyle; SaveStyle writes only its non-empty
        /// colors and sizes.
        /// </summary>
        TableItemStyle TabelItemStyle = new TableItemStyle();
        [Category("Записи")]
        [DisplayName("Стиль строк")]
        public TableItemStyle RowStyle
        {
            get
            {
                return TabelItemStyle;
            }
        }
        /// <summary>
        /// Header style object, read and written through the TableItemStyle overloads of SaveStyle
        /// and LoadStyle.
        /// </summary>
        TableItemStyle HeaderItemStyle = new TableItemStyle();
        [Category("Заголовок таблицы")]
        [DefaultValue("")]
        [DisplayName("Стиль заголовка")]
        public TableItemStyle HeaderStyle
        {
            get
            {
                return HeaderItemStyle;
            }
        }
        /// <summary>
        /// Pager options are kept in a PagerSettingsEx, whose setters forward each value to a
        /// wrapped PagerSettings.
        /// </summary>
        PagerSettingsEx PagerItemStyle = new PagerSettingsEx();
        [Category("Навигация")]
        [DisplayName("Настройки навигатора страниц")]
        public virtual PagerSettingsEx PagerSettings
        {
            get
            {
                return PagerItemStyle;
            }
        }
        
        /// <summary>
        /// Returns 20 until a value is stored.
        /// </summary>
        [DefaultValue(20)]
        [Category("Навигация")]
        [DisplayName("Размер страницы")]
        public virtual int PageSize 
        {
            get 
            {
                object tmp;
                if ((tmp = this["PageSize"]) == null)
                    return 20;
                return (int) tmp;
            }
            set 
            {
                // Any value of zero or less is stored as 1. For example, setting -5 or loading
                // PageSize="0" leaves PageSize at 1.
                if (value <=0) value = 1;
                this["PageSize"] = value;
            }
        }
        
        /// <summary>
        /// Returns HorizontalAlign.Center until a value is stored; Save writes it as the number of
        /// that enum member.
        /// </summary>
        [DefaultValue(HorizontalAlign.Center)]
        [Category("Навигация")]
        [DisplayName("Горизонтальное положение")]
        public virtual HorizontalAlign PagerAlign 
        {
            get 
            { 
                object tmp;
                if ((tmp = this["PagerAlign"]) == null)
                    return HorizontalAlign.Center;
                return (HorizontalAlign) tmp;
			}
            set { this["PagerAlign"] = value; }
        }
        
        /// <summary>
        /// The numbering matches System.Web.UI.WebControls.HorizontalAlign member for member, from
        /// NotSet as 0 to Justify as 4.
        /// </summary>
        public enum HorizontalAlign1
        {
            NotSet = 0,
            Left = 1,
            Center = 2,
            Right = 3,
            Justify = 4
        }

        /// <summary>
        /// Created on first read. Assigning null through the setter makes the next read create a
        /// new object with all four columns visible.
        /// </summary>
        Collumns SelectedCollumns;
        [Category("Столбцы")]
        [DisplayName("Отображать столбцы")]
        public  Collumns Columns
        {
            get
            {
                if (SelectedCollumns == null)
                {
                    SelectedCollumns = new Collumns();
                }
                return SelectedCollumns;
            }
            set 
            {
                SelectedCollumns = value;
            }
        }

        /// <summary>
        /// Created on first read with positions 1 to 4. RefreshProperties.All makes a property grid
        /// re-read every property after this one changes.
        /// </summary>
        CollumnsIndex SelectedCollumnsIndex;
        [Category("Столбцы")]
        [DisplayName("Порядок столбцов")]
        [RefreshProperties(RefreshProperties.All)]
        public CollumnsIndex ColumnsIndex
        {
            get
            {
                if (SelectedCollumnsIndex == null)
                {
                    SelectedCollumnsIndex = new CollumnsIndex();
                }
                return SelectedCollumnsIndex;
            }
            set 
            {
                SelectedCollumnsIndex = value;
            }
        }


        /// <summary>
        /// Returns an empty string rather than null until a value is stored, so Save always writes
        /// a string attribute. UrlEditor gives a URL picker in the designer.
        /// </summary>
        [Category("Таблица")]
        [DisplayName("Фоновый рисунок")]
        [Editor(typeof(UrlEditor),typeof(UITypeEditor))]
        public string BackImageUrl
        {
            get 
            {
                object tmp;
                tmp = this["BackImageUrl"];
                if (tmp == null) return "";
                return (string) tmp;
                
            }
            set { this["BackImageUrl"] = value; }
        }
        
        /// <summary>
        /// Returns GridLines.Both until a value is stored; Save writes that as "3".
        /// </summary>
        [Category("Таблица")]
        [DisplayName("Отображать сетку")]
        public virtual GridLines GridLines
        {
            get 
            {
                object tmp;
                if ((tmp = this["GridLines"]) == null) 
                    return GridLines.Both;
                return (GridLines) tmp;
            }
            set { this["GridLines"] = value; }
        }
        /// <summary>
        /// Has no fallback: the getter returns null until a value is stored, because casting null
        /// to string succeeds. This value is not part of the XML that Save produces.
        /// </summary>
        [Category("Таблица")]
        [DisplayName("SkinID")]
        public virtual string SkinID
        {
            get 
            {
                object tmp;
                tmp = this["SkinID"];
                return (string) tmp;
            }
            set { this["SkinID"] = value; }
        }
        #endregion

        #region Set/Get
        /// <summary>
        /// Builds a new XML document on each call and reads every value through its property
        /// getter, so defaults are written even when never set. A new instance writes, for example,
        /// ShowHeader="True" and PageSize="20".
        /// </summary>
        public string Save()
        {
            XmlDocument RSDoc = new XmlDocument();
            // Creates the HtmlSettings root; ChildNodes[0] below depends on this root being the
            // only child of the document.
            RSDoc.LoadXml("<HtmlSettings></HtmlSettings>");
            // One scratch variable holds each attribute name just before the attribute is created
            // and appended.
            string str;
            // Every element is created with an empty namespace URI, so Load can find them with
            // plain XPath names such as "//Table".
            XmlNode TableNode = RSDoc.ChildNodes[0].AppendChild(RSDoc.CreateNode(XmlNodeType.Element, "Table", ""));
            {
                // bool.ToString gives "True" or "False", and bool.Parse in Load accepts either one
                // regardless of case.
                str = "ShowHeader"; TableNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = ShowHeader.ToString();
                str = "BackImageUrl"; TableNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = BackImageUrl;
                str = "PageSize"; TableNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = PageSize.ToString();
                // Enums are stored as unsigned numbers rather than names. For example,
                // HorizontalAlign.Center becomes "2", and Load casts the parsed number back to the
                // enum.
                str = "PagerAlign"; TableNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = ((uint) PagerAlign).ToString();
                str = "GridLines"; TableNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = ((uint) GridLines).ToString();
            }
            // The element name Collomns must match the "//Collomns" query in Load, or the column
            // settings will not be read back.
            XmlNode InfoNode = TableNode.AppendChild(RSDoc.CreateNode(XmlNodeType.Element, "Collomns", ""));
            {
                // Column visibility flags and column positions go into the same element as eight
                // attributes, and Load needs all eight of them.
                str = "ID"; InfoNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = Columns.ID.ToString();
                str = "Name"; InfoNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = Columns.Name.ToString();
                str = "Comment"; InfoNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = Columns.Comment.ToString();
                str = "DateTime"; InfoNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = Columns.DateTime.ToString();
                str = "ID_Index"; InfoNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = ColumnsIndex.ID_Index.ToString();
                str = "Name_Index"; InfoNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = ColumnsIndex.Name_Index.ToString();
                str = "Comment_Index"; InfoNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = ColumnsIndex.Comment_Index.ToString();
                str = "DateTime_Index"; InfoNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = ColumnsIndex.DateTime_Index.ToString();
            }
            // HeaderStyle and RowStyle have the static type TableItemStyle, so the TableItemStyle
            // overload runs and also writes the alignment and Wrap attributes.
            XmlNode HeaderStyleNode = TableNode.AppendChild(RSDoc.CreateNode(XmlNodeType.Element, "Header", ""));
            this.SaveStyle(HeaderStyle, HeaderStyleNode);
            XmlNode RowStyleNode = TableNode.AppendChild(RSDoc.CreateNode(XmlNodeType.Element, "Row", ""));
            this.SaveStyle(RowStyle, RowStyleNode);
            // this.Style is typed as Style, so the Style overload runs and writes no alignment or
            // Wrap attributes.
            XmlNode StyleNode = TableNode.AppendChild(RSDoc.CreateNode(XmlNodeType.Element, "Style", ""));
            this.SaveStyle(this.Style, StyleNode);
            // Every pager attribute is always written, because Load reads all twelve of them and
            // skips the rest of the pager section when one is missing.
            XmlNode PageNode = TableNode.AppendChild(RSDoc.CreateNode(XmlNodeType.Element, "Pager", ""));
            {
                str = "FirstPageImageUrl"; PageNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = PagerSettings.FirstPageImageUrl;
                str = "FirstPageText"; PageNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = PagerSettings.FirstPageText;
                str = "LastPageImageUrl"; PageNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = PagerSettings.LastPageImageUrl;
                str = "LastPageText"; PageNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = PagerSettings.LastPageText;
                str = "NextPageImageUrl"; PageNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = PagerSettings.NextPageImageUrl;
                str = "NextPageText"; PageNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = PagerSettings.NextPageText;
                str = "PreviousPageImageUrl"; PageNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = PagerSettings.PreviousPageImageUrl;
                str = "PreviousPageText"; PageNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = PagerSettings.PreviousPageText;
                str =  "Mode"; PageNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = ((uint) PagerSettings.Mode).ToString();
                // PageButtonCount is already held between 1 and 12 by its setter, so the cast to
                // uint gives the same digits as the int.
                str = "PageButtonCount"; PageNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = ((uint) PagerSettings.PageButtonCount).ToString();
                str = "Position"; PageNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = ((uint) PagerSettings.Position).ToString();
                str = "Visible"; PageNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = PagerSettings.Visible.ToString();
            }
            // Item options come from the ItemSettings field, whose getters supply defaults for
            // anything that was never set.
            XmlNode ItemSettingsNode = TableNode.AppendChild(RSDoc.CreateNode(XmlNodeType.Element, "Item", ""));
            {
                str = "DateAlign"; ItemSettingsNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = ((uint)ItemSettings.DateAlign).ToString();
                str = "ShowDate"; ItemSettingsNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = ItemSettings.ShowDate.ToString();
                str = "LinkAlign"; ItemSettingsNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = ((uint)ItemSettings.LinkAlign).ToString();
                str = "ShowLink"; ItemSettingsNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value =  ItemSettings.ShowLink.ToString();
                str = "ShowBody"; ItemSettingsNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = ItemSettings.ShowBody.ToString();
                str = "ShowComment"; ItemSettingsNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = ItemSettings.ShowComment.ToString();
                str = "ShowHeader"; ItemSettingsNode.Attributes.Append(RSDoc.CreateAttribute(str)).Value = ItemSettings.ShowHeader.ToString();
            }
            // OuterXml returns the whole document as one string with no XML declaration, because
            // none was supplied to LoadXml.
            return RSDoc.OuterXml;
        }
        /// <summary>
        /// Writes colors and sizes only when they are set, so that on Load an unset value is left
        /// untouched instead of being overwritten by an empty one. Enum, class, wrap and font flag
        /// attributes are always written.
        /// </summary>
        public void SaveStyle(TableItemStyle item, XmlNode node)
        {
            XmlDocument doc = node.OwnerDocument;
            string str;
            if (!item.BackColor.IsEmpty)
            {
                // The color is written as the unsigned form of its ARGB value. Opaque red,
                // 0xFFFF0000, is -65536 as an int and is stored as "4294901760". LoadStyle parses
                // it as a uint and casts it back to -65536.
                str = "BackColor"; node.Attributes.Append(doc.CreateAttribute(str)).Value = ((uint)item.BackColor.ToArgb()).ToString();
            }
            if (!item.BorderColor.IsEmpty)
            {
                str = "BorderColor"; node.Attributes.Append(doc.CreateAttribute(str)).Value = ((uint)item.BorderColor.ToArgb()).ToString();
            }
            if (!item.ForeColor.IsEmpty)
            {
                str = "ForeColor"; node.Attributes.Append(doc.CreateAttribute(str)).Value = ((uint) item.ForeColor.ToArgb()).ToString();
            }
            if (!item.BorderWidth.IsEmpty)
            {
                // A Unit is split into its number and its UnitType. A 2-pixel border gives
                // BorderWidth="2" and BWType="1", and LoadStyle needs both attributes.
                str = "BorderWidth"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.BorderWidth.Value.ToString();
                str = "BWType"; node.Attributes.Append(doc.CreateAttribute(str)).Value = ((uint)item.BorderWidth.Type).ToString();
            }
            if (!item.Height.IsEmpty)
            {
                str = "Height"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.Height.Value.ToString();
                str = "HType"; node.Attributes.Append(doc.CreateAttribute(str)).Value = ((uint)item.Height.Type).ToString();
            }
            if (!item.Width.IsEmpty)
            {
                str = "Width"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.Width.Value.ToString();
                str = "WType"; node.Attributes.Append(doc.CreateAttribute(str)).Value = ((uint)item.Width.Type).ToString();
            }
            // Written even when NotSet, as "0", so that loading the result resets the border style
            // on the target object.
            str = "BorderStyle"; node.Attributes.Append(doc.CreateAttribute(str)).Value = ((uint)item.BorderStyle).ToString();
            str = "HorizontalAlign"; node.Attributes.Append(doc.CreateAttribute(str)).Value = ((uint)item.HorizontalAlign).ToString();
            str = "VerticalAlign"; node.Attributes.Append(doc.CreateAttribute(str)).Value =  ((uint)item.VerticalAlign).ToString();
            // Written for every style, even when the class name is empty.
            str = "RegisteredCssClass"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.RegisteredCssClass.ToString();
            str = "CssClass"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.CssClass.ToString();
            str = "Wrap"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.Wrap.ToString();
            str = "Font.Bold"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.Font.Bold.ToString();
            str = "Font.Italic"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.Font.Italic.ToString();
            str = "Font.Name"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.Font.Name;
            str = "Font.Overline"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.Font.Overline.ToString();
            str = "Font.Strikeout"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.Font.Strikeout.ToString();
            str = "Font.Underline"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.Font.Underline.ToString();
            // FontUnit.ToString gives text such as "12pt", which LoadStyle passes back to the
            // FontUnit string constructor.
            if (!item.Font.Size.IsEmpty)
            {
                str = "Font.Size"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.Font.Size.ToString();
            }
        }
        /// <summary>
        /// Same layout as the TableItemStyle overload but without HorizontalAlign, VerticalAlign
        /// and Wrap, because the base Style class has none of these.
        /// </summary>
        public void SaveStyle(Style item, XmlNode node)
        {
            XmlDocument doc = node.OwnerDocument;
            string str;
            if (!item.BackColor.IsEmpty)
            {
                str = "BackColor"; node.Attributes.Append(doc.CreateAttribute(str)).Value = ((uint) item.BackColor.ToArgb()).ToString();
            }
            if (!item.BorderColor.IsEmpty)
            {
                str = "BorderColor"; node.Attributes.Append(doc.CreateAttribute(str)).Value = ((uint) item.BorderColor.ToArgb()).ToString();
            }
            if (!item.ForeColor.IsEmpty)
            {
                str = "ForeColor"; node.Attributes.Append(doc.CreateAttribute(str)).Value = ((uint) item.ForeColor.ToArgb()).ToString();
            }
            if (!item.BorderWidth.IsEmpty)
            {
                str = "BorderWidth"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.BorderWidth.Value.ToString();
                str = "BWType"; node.Attributes.Append(doc.CreateAttribute(str)).Value = ((uint) item.BorderWidth.Type).ToString();
            }
            if (!item.Height.IsEmpty)
            {
                str = "Height"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.Height.Value.ToString();
                str = "HType"; node.Attributes.Append(doc.CreateAttribute(str)).Value = ((uint) item.Height.Type).ToString();
            }
            if (!item.Width.IsEmpty)
            {
                str = "Width"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.Width.Value.ToString();
                str = "WType"; node.Attributes.Append(doc.CreateAttribute(str)).Value = ((uint) item.Width.Type).ToString();
            }
            str = "BorderStyle"; node.Attributes.Append(doc.CreateAttribute(str)).Value = ((uint) item.BorderStyle).ToString();
            str = "RegisteredCssClass"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.RegisteredCssClass.ToString();
            str = "CssClass"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.CssClass.ToString();
            str = "Font.Bold"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.Font.Bold.ToString();
            str = "Font.Italic"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.Font.Italic.ToString();
            str = "Font.Name"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.Font.Name;
            str = "Font.Overline"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.Font.Overline.ToString();
            str = "Font.Strikeout"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.Font.Strikeout.ToString();
            str = "Font.Underline"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.Font.Underline.ToString();
            if (!item.Font.Size.IsEmpty)
            {
                str = "Font.Size"; node.Attributes.Append(doc.CreateAttribute(str)).Value = item.Font.Size.ToString();
            }
        }
        /// <summary>
        /// Merges the XML into the current state instead of resetting it first: only values present
        /// and parseable overwrite the properties, and everything else keeps its current value.
        /// </summary>
        public void Load(string str)
        {

            // A null or empty string returns at once and leaves every setting unchanged.
            if (str == null || str.Length == 0) return;
            XmlDocument RSDoc = new XmlDocument();
            // With no resolver, external resources named in the markup, such as a DTD, are not
            // fetched while the string is parsed.
            RSDoc.XmlResolver = null;
            // The outer catch swallows malformed XML from LoadXml and any error outside the inner
            // blocks, so Load never throws to its caller.
            try
            {
                RSDoc.LoadXml(str);
                // The "//" query takes the first Table element found anywhere in the document, not
                // only directly under the root.
                XmlNode TableNode = RSDoc.SelectSingleNode("//Table");
                // Without a Table element, nothing is loaded, even if Pager or Item elements are
                // present elsewhere.
                if (TableNode == null) return ;
                #region Table
                // Each attribute in this block is optional, but a parse error ends the block. With
                // PageSize="abc", ShowHeader and BackImageUrl are applied, while PageSize,
                // PagerAlign and GridLines keep their current values.
                try 
                {
                    if (TableNode.Attributes["ShowHeader"] != null) ShowHeader = bool.Parse(TableNode.Attributes["ShowHeader"].Value);
                    if (TableNode.Attributes["BackImageUrl"] != null) this.BackImageUrl = TableNode.Attributes["BackImageUrl"].Value;
                    // Goes through the PageSize setter, so a stored value of zero or less becomes
                    // 1.
                    if (TableNode.Attributes["PageSize"] != null) this.PageSize = int.Parse(TableNode.Attributes["PageSize"].Value);
                    // Any unsigned number parses here; casting an integer to an enum in C# keeps
                    // it even when it names no member.
                    if (TableNode.Attributes["PagerAlign"] != null) this.PagerAlign = (HorizontalAlign) uint.Parse(TableNode.Attributes["PagerAlign"].Value);
                    if (TableNode.Attributes["GridLines"] != null) this.GridLines = (GridLines) uint.Parse(TableNode.Attributes["GridLines"].Value);
                } catch {};
                #endregion
                #region Collumns
                // The other sections are found from the document root, not under TableNode.
                XmlNode InfoNode = RSDoc.SelectSingleNode("//Collomns");
                if (InfoNode != null)
                {
                    try 
                    {
                        // All eight attributes are required. A missing one makes Attributes[...]
                        // null, and the NullReferenceException is caught, so the values assigned
                        // before it stay and the ones after it are skipped.
                        Columns.ID = bool.Parse(InfoNode.Attributes["ID"].Value);
                        Columns.Name = bool.Parse(InfoNode.Attributes["Name"].Value);
                        Columns.Comment = bool.Parse(InfoNode.Attributes["Comment"].Value);
                        Columns.DateTime = bool.Parse(InfoNode.Attributes["DateTime"].Value);
                        ColumnsIndex.ID_Index = int.Parse(InfoNode.Attributes["ID_Index"].Value);
                        ColumnsIndex.Name_Index = int.Parse(InfoNode.Attributes["Name_Index"].Value);
                        ColumnsIndex.Comment_Index = int.Parse(InfoNode.Attributes["Comment_Index"].Value);
                        ColumnsIndex.DateTime_Index = int.Parse(InfoNode.Attributes["DateTime_Index"].Value);
                    }
                    catch {};
                }
                #endregion Collomns
                #region Style
                // The three style elements share one try block, so an exception while loading
                // Header also skips Row and Style.
                try 
                {
                    XmlNode HeaderStyleNode = RSDoc.SelectSingleNode("//Header");
                    if (HeaderStyleNode != null)
                        this.LoadStyle(this.HeaderStyle, HeaderStyleNode);
                    XmlNode RowStyleNode = RSDoc.SelectSingleNode("//Row");
                    if (RowStyleNode != null)
                        this.LoadStyle(this.RowStyle, RowStyleNode);
                    XmlNode StyleNode = RSDoc.SelectSingleNode("//Style");
                    if (StyleNode != null)
                        this.LoadStyle(this.Style, StyleNode);
                } 
                catch {};
                #endregion Style
                #region PagerSettings
                // As with the columns, every pager attribute must be present; the first missing or
                // unparseable one ends the section, and earlier values stay applied.
                XmlNode ParentNode = RSDoc.SelectSingleNode("//Pager");
                if (ParentNode != null)
                {
                    try
                    {
                        PagerSettings.FirstPageImageUrl = ParentNode.Attributes["FirstPageImageUrl"].Value;
                        PagerSettings.FirstPageText = ParentNode.Attributes["FirstPageText"].Value;
                        PagerSettings.LastPageImageUrl = ParentNode.Attributes["LastPageImageUrl"].Value;
                        PagerSettings.LastPageText = ParentNode.Attributes["LastPageText"].Value;
                        PagerSettings.NextPageImageUrl = ParentNode.Attributes["NextPageImageUrl"].Value;
                        PagerSettings.NextPageText = ParentNode.Attributes["NextPageText"].Value;
                        PagerSettings.PreviousPageImageUrl = ParentNode.Attributes["PreviousPageImageUrl"].Value;
                        PagerSettings.PreviousPageText = ParentNode.Attributes["PreviousPageText"].Value;
                        PagerSettings.Mode = (PagerButtons) uint.Parse(ParentNode.Attributes["Mode"].Value);
                        // The PagerSettingsEx setter clamps this to the range 1 to 12, so a stored
                        // "20" loads as 12.
                        PagerSettings.PageButtonCount = int.Parse(ParentNode.Attributes["PageButtonCount"].Value);
                        PagerSettings.Position = (PagerPosition) uint.Parse(ParentNode.Attributes["Position"].Value);
                        PagerSettings.Visible = bool.Parse(ParentNode.Attributes["Visible"].Value);
                    } catch { };
                }
                #endregion PagerSettings
                #region ItemSettings
                // Item settings work the same way: all seven attributes are required, and
                // assignments stop at the first failure.
                XmlNode ItemSettingsNode = RSDoc.SelectSingleNode("//Item");
                if (ItemSettingsNode != null)
                {
                    try
                    {
                        ItemSettings.DateAlign = (HorizontalAlign) uint.Parse(ItemSettingsNode.Attributes["DateAlign"].Value);
                        ItemSettings.ShowDate = bool.Parse(ItemSettingsNode.Attributes["ShowDate"].Value);
                        ItemSettings.LinkAlign = (HorizontalAlign) uint.Parse(ItemSettingsNode.Attributes["LinkAlign"].Value);
                        ItemSettings.ShowLink = bool.Parse(ItemSettingsNode.Attributes["ShowLink"].Value);
                        ItemSettings.ShowBody = bool.Parse(ItemSettingsNode.Attributes["ShowBody"].Value);
                        ItemSettings.ShowComment = bool.Parse(ItemSettingsNode.Attributes["ShowComment"].Value);
                        ItemSettings.ShowHeader = bool.Parse(ItemSettingsNode.Attributes["ShowHeader"].Value);
                    } catch { };
                }
                #endregion ItemSettings
            }
            catch { }
            }
        /// <summary>
        /// Each attribute is optional and is applied only when present. Any parse failure throws to
        /// the caller; in Load that is the shared Style try block.
        /// </summary>
        public void LoadStyle(TableItemStyle item, XmlNode node)
        {
            if (node.Attributes["BackColor"] != null) 
            {
                // Parses as uint and casts unchecked to int, which turns the stored unsigned form
                // back into the signed ARGB value, as in 4294901760 becoming -65536 for opaque
                // red.
                item.BackColor = Color.FromArgb((int) uint.Parse(node.Attributes["BackColor"].Value));
            }
            if (node.Attributes["BorderColor"] != null) 
            {
                item.BorderColor =  Color.FromArgb((int) uint.Parse(node.Attributes["BorderColor"].Value));
            }
            if (node.Attributes["ForeColor"] != null)  
            {
                item.ForeColor =  Color.FromArgb((int) uint.Parse(node.Attributes["ForeColor"].Value));
            }
            if (node.Attributes["BorderWidth"] != null)  
            {
                // When BorderWidth is present, BWType must be too, or uint.Parse receives null and
                // throws. Height with HType and Width with WType follow the same rule.
                item.BorderWidth = new Unit(double.Parse(node.Attributes["BorderWidth"].Value), (UnitType) uint.Parse(node.Attributes["BWType"].Value));
            }
            if (node.Attributes["Height"] != null)  
            {
                item.Height = new Unit(double.Parse(node.Attributes["Height"].Value), (UnitType) uint.Parse(node.Attributes["HType"].Value));
            }
            if (node.Attributes["Width"] != null)    
            {
                item.Width = new Unit(double.Parse(node.Attributes["Width"].Value), (UnitType) uint.Parse(node.Attributes["WType"].Value));
            }
            if (node.Attributes["BorderStyle"] != null)  
            {
                // The number written by SaveStyle is cast back to the BorderStyle enum; "0"
                // restores NotSet.
                item.BorderStyle = (BorderStyle)  uint.Parse(node.Attributes["BorderStyle"].Value);
            }
            if (node.Attributes["HorizontalAlign"] != null) 
            {
                item.HorizontalAlign = (HorizontalAlign) uint.Parse(node.Attributes["HorizontalAlign"].Value);
            }
            if (node.Attributes["VerticalAlign"] != null) 
            {
                item.VerticalAlign = (VerticalAlign) uint.Parse(node.Attributes["VerticalAlign"].Value);
            }
            if (node.Attributes["CssClass"] != null)  
            {
                item.CssClass = node.Attributes["CssClass"].Value;
            }
            if (node.Attributes["Wrap"] != null)  
            {
                item.Wrap  = bool.Parse(node.Attributes["Wrap"].Value);
            }
            if (node.Attributes["Font.Bold"] != null)
            {
                item.Font.Bold = bool.Parse(node.Attributes["Font.Bold"].Value);
            }
            if (node.Attributes["Font.Italic"] != null)
            {
                item.Font.Italic = bool.Parse(node.Attributes["Font.Italic"].Value);
			}
            if (node.Attributes["Font.Underline"] != null)
            {
                item.Font.Underline = bool.Parse(node.Attributes["Font.Underline"].Value);
            }
            if (node.Attributes["Font.Strikeout"] != null)
            {
				item.Font.Strikeout = bool.Parse(node.Attributes["Font.Strikeout"].Value);
            }
            if (node.Attributes["Font.Overline"] != null)
            {
                item.Font.Overline = bool.Parse(node.Attributes["Font.Overline"].Value);
            }
            // FontUnit parses text such as "12pt" or "Large"; text it cannot parse throws and ends
            // loading of this style.
            if (node.Attributes["Font.Size"] != null)
            {
                item.Font.Size = new FontUnit(node.Attributes["Font.Size"].Value);
            }
            if (node.Attributes["Font.Name"] != null)
            {
                item.Font.Name = node.Attributes["Font.Name"].Value;
            }
        }
        /// <summary>
        /// Same steps as the TableItemStyle overload without HorizontalAlign, VerticalAlign and
        /// Wrap. Any such attributes in the node are ignored because Style has no matching
        /// properties.
        /// </summary>
        public void LoadStyle(Style item, XmlNode node)
        {
            if (node.Attributes["BackColor"] != null) 
            {
                item.BackColor = Color.FromArgb((int) uint.Parse(node.Attributes["BackColor"].Value));
            }
            if (node.Attributes["BorderColor"] != null) 
            {
                item.BorderColor =  Color.FromArgb((int) uint.Parse(node.Attributes["BorderColor"].Value));
            }
            if (node.Attributes["ForeColor"] != null)  
            {
                item.ForeColor =  Color.FromArgb((int) uint.Parse(node.Attributes["ForeColor"].Value));
            }
            if (node.Attributes["BorderWidth"] != null)  
            {
                item.BorderWidth = new Unit(double.Parse(node.Attributes["BorderWidth"].Value), (UnitType) uint.Parse(node.Attributes["BWType"].Value));
            }
            if (node.Attributes["Height"] != null)  
            {
                item.Height = new Unit(double.Parse(node.Attributes["Height"].Value), (UnitType) uint.Parse(node.Attributes["HType"].Value));
            }
            if (node.Attributes["Width"] != null)    
            {
                item.Width = new Unit(double.Parse(node.Attributes["Width"].Value), (UnitType) uint.Parse(node.Attributes["WType"].Value));
            }
            if (node.Attributes["BorderStyle"] != null)  
            {
                item.BorderStyle = (BorderStyle)  uint.Parse(node.Attributes["BorderStyle"].Value);
            }
            if (node.Attributes["CssClass"] != null)  
            {
                item.CssClass = node.Attributes["CssClass"].Value;
            }
            if (node.Attributes["Font.Bold"] != null)
            {
                item.Font.Bold = bool.Parse(node.Attributes["Font.Bold"].Value);
            }
            if (node.Attributes["Font.Italic"] != null)
            {
                item.Font.Italic = bool.Parse(node.Attributes["Font.Italic"].Value);
            }
            if (node.Attributes["Font.Underline"] != null)
            {
                item.Font.Underline = bool.Parse(node.Attributes["Font.Underline"].Value);
            }
            if (node.Attributes["Font.Strikeout"] != null)
            {
                item.Font.Strikeout = bool.Parse(node.Attributes["Font.Strikeout"].Value);
            }
            if (node.Attributes["Font.Overline"] != null)
            {
                item.Font.Overline = bool.Parse(node.Attributes["Font.Overline"].Value);
            }
            if (node.Attributes["Font.Size"] != null)
            {
                item.Font.Size = new FontUnit(node.Attributes["Font.Size"].Value);
            }
            if (node.Attributes["Font.Name"] != null)
            {
                item.Font.Name = node.Attributes["Font.Name"].Value;
            }
        }
        #endregion
        #region Columns_Class
        /// <summary>
        /// Four visibility flags, one for each column, all true in a new object; Save and Load move
        /// them as the ID, Name, Comment and DateTime attributes.
        /// </summary>
        public class Collumns : System.ComponentModel.Component 
        {
            /// <summary>
            /// Returning empty text keeps a property grid's value cell blank for this expandable
            /// object instead of showing the type name.
            /// </summary>
            public override string ToString() { return ""; }
            /// <summary>
            /// Backing fields start as true, and that is what a new object reports.
            /// </summary>
            bool show_id  = true;
            bool show_name = true;
            bool show_comment = true;
            bool show_dt = true;
            [DefaultValue(true)]
            [Description("Cтолбец ID")]
            [Category("Видимые столбцы")]
            [DisplayName("ID")]
            public bool ID 
            {
                get { return show_id; }
                set { show_id = value; }
            }
            [DefaultValue(true)]
            [Category("Видимые столбцы")]
            [DisplayName("Название")]
            public bool Name 
            {
                get { return show_name; }
                set { show_name = value; }
            }
            [DefaultValue(false)]
            [Category("Видимые столбцы")]
            [DisplayName("Анонс")]
            public bool Comment 
            {
                get { return show_comment; }
                set { show_comment = value; }
            }
            [DefaultValue(true)]
            [Category("Видимые столбцы")]
            [DisplayName("Дата")]
            public bool DateTime 
            {
                get { return show_dt; }
                set { show_dt = value; }
            }
        }
        /// <summary>
        /// Holds a position number for each of the four columns, which Save and Load move as the
        /// *_Index attributes.
        /// </summary>
        public class CollumnsIndex: System.ComponentModel.Component 
        {
            /// <summary>
            /// Empty text keeps the property grid cell blank, as in the other nested classes.
            /// </summary>
            public override string ToString() { return ""; }
            /// <summary>
            /// Slot 0 is ID, 1 is Name, 2 is Comment and 3 is DateTime; a new object holds
            /// positions 1, 2, 3 and 4 in that order.
            /// </summary>
            int[] _index = {1,2,3,4};
            int total = 4;
            /// <summary>
            /// Only the four properties below call this, with n from 0 to 3. The stored position is
            /// not checked, so duplicate or negative positions are accepted as given.
            /// </summary>
            private void SetIndex(int n, int ind)
            {
                _index[n] = ind;
            }
            [DefaultValue(1)]
            [RefreshProperties(RefreshProperties.All)]
            [Description("Индек столбца ID")]
            [DisplayName("ID")]
            public int ID_Index 
            {
                get { return _index[0]; }
                set { SetIndex(0, value); }
            }
            [DefaultValue(2)]
            [RefreshProperties(RefreshProperties.All)]
            [DisplayName("Название")]
            public int Name_Index 
            {
                get { return _index[1]; }
                set { SetIndex(1, value); }
            }
            [DefaultValue(3)]
            [RefreshProperties(RefreshProperties.All)]
            [DisplayName("Анонс")]
            public int Comment_Index 
            {
                get { return _index[2]; }
                set { SetIndex(2, value); }
            }
            [DefaultValue(3)]
            [RefreshProperties(RefreshProperties.All)]
            [DisplayName("Дата")]
            public int DateTime_Index 
            {
                get { return _index[3]; }
                set { SetIndex(3, value); }
            }
        }
        #endregion
        #region PagerSettingsEx
        /// <summary>
        /// Exposes a wrapped PagerSettings through its own properties, each forwarding to the
        /// wrapped object. Save reads these properties and Load writes them by name.
        /// </summary>
        public class PagerSettingsEx : System.ComponentModel.Component
        {
            /// <summary>
            /// Created with the object, so a new PagerSettingsEx reports whatever defaults
            /// PagerSettings itself starts with.
            /// </summary>
            PagerSettings PagerItemStyle = new PagerSettings();

            /// <summary>
            /// The editor is named by an assembly-qualified string, so System.Design is loaded only
            /// when a designer asks for the editor. NotifyParentProperty makes the grid refresh the
            /// parent PagerSettings entry when this value changes.
            /// </summary>
            [DefaultValue("")]
            [DisplayName("Изображение - переход на первую страницу")]
            [NotifyParentProperty(true)]
            [UrlProperty]
            [Editor("System.Web.UI.Design.ImageUrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
            public string FirstPageImageUrl
            {
                get
                {
                    return PagerItemStyle.FirstPageImageUrl;
                }
                set
                {
                    PagerItemStyle.FirstPageImageUrl = value;
                }
            }

            [DefaultValue("Начало")]
            [DisplayName("Текст - переход на первую страницу")]
            [NotifyParentProperty(true)]
            public string FirstPageText
            {
                get
                {
                    return PagerItemStyle.FirstPageText;
                }
                set
                {
                    PagerItemStyle.FirstPageText = value;
                }
            }

            [DefaultValue("")]
            [UrlProperty]
            [DisplayName("Изображение - переход на последную страницу")]
            [NotifyParentProperty(true)]
            [Editor("System.Web.UI.Design.ImageUrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
            public string LastPageImageUrl
            {
                get
                {
                    return PagerItemStyle.LastPageImageUrl;
                }
                set
                {
                    PagerItemStyle.LastPageImageUrl = value;
                }
            }

            [DefaultValue("Конец")]
            [DisplayName("Текст - переход на последную страницу")]
            [NotifyParentProperty(true)]
            public string LastPageText
            {
                get
                {
                    return PagerItemStyle.LastPageText;
                }
                set
                {
                    PagerItemStyle.LastPageText = value;
                }
            }

            [DefaultValue(1)]
            [DisplayName("Режим отображения")]
            [NotifyParentProperty(true)]
            public PagerButtons Mode
            {
                get
                {
                    return PagerItemStyle.Mode;
                }
                set
                {
                    PagerItemStyle.Mode = value;
                }
            }

            [DefaultValue("")]
            [UrlProperty]
            [DisplayName("Изображение - переход на следующую страницу")]
            [NotifyParentProperty(true)]
            [Editor("System.Web.UI.Design.ImageUrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
            public string NextPageImageUrl
            {
                get
                {
                    return PagerItemStyle.NextPageImageUrl;
                }
                set
                {
                    PagerItemStyle.NextPageImageUrl = value;
                }
            }

            [DefaultValue("Далее")]
            [NotifyParentProperty(true)]
            [DisplayName("Текст - переход на следующую страницу")]
            public string NextPageText
            {
                get
                {
                    return PagerItemStyle.NextPageText;
                }
                set
                {
                    PagerItemStyle.NextPageText = value;
                }
            }

            [DefaultValue(10)]
            [NotifyParentProperty(true)]
            [DisplayName("Количество кнопок перехода на страницы")]
            public int PageButtonCount
            {
                // The wrapped PagerSettings receives only values between 1 and 12.
                get
                {
                    return PagerItemStyle.PageButtonCount;
                }
                set
                {
                    // Values are clamped rather than rejected: 0 or -3 becomes 1 and 20 becomes
                    // 12.
                    if (value < 1)
                        value = 1;
                    if (value > 12)
                        value = 12;
                    PagerItemStyle.PageButtonCount = value;
                }
            }

            [DisplayName("Положение навигатора")]
            [NotifyParentProperty(true)]
            public PagerPosition Position
            {
                get
                {
                    return PagerItemStyle.Position;
                }
                set
                {
                    PagerItemStyle.Position = value;
                }
            }

            [UrlProperty]
            [DefaultValue("")]
            [DisplayName("Изображение - переход на предыдущую страницу")]
            [NotifyParentProperty(true)]
            [Editor("System.Web.UI.Design.ImageUrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
            public string PreviousPageImageUrl
            {
                get
                {
                    return PagerItemStyle.PreviousPageImageUrl;
                }
                set
                {
                    PagerItemStyle.PreviousPageImageUrl = value;
                }
            }

            [DefaultValue("Назад")]
            [DisplayName("Текст - переход на предыдущую страницу")]
            [NotifyParentProperty(true)]
            public string PreviousPageText
            {
                get
                {
                    return PagerItemStyle.PreviousPageText;
                }
                set
                {
                    PagerItemStyle.PreviousPageText = value;
                }
            }

            [DefaultValue(true)]
            [NotifyParentProperty(true)]
            [DisplayName("Отображать навигатор")]
            public bool Visible
            {
                get
                {
                    return PagerItemStyle.Visible;
                }
                set
                {
                    PagerItemStyle.Visible = value;
                }
            }
           
            /// <summary>
            /// Empty text keeps the property grid cell blank.
            /// </summary>
            public override string ToString()
            {
                return "";
            }
        }
        #endregion
        #region ItemSettings
        /// <summary>
        /// Created with the instance and public as a field, so Save and Load use whichever object
        /// it holds when they run. Browsable(false) hides it from a property grid.
        /// </summary>
        [Browsable(false)]
        public HtmlItemSettings ItemSettings = new HtmlItemSettings();
        /// <summary>
        /// Per-item options kept in a dictionary of their own, in the same pattern as the outer
        /// class. The keys are separate from the outer dictionary, so the outer ShowHeader and this
        /// ShowHeader never share storage.
        /// </summary>
        public class HtmlItemSettings: System.ComponentModel.Component
        {
            #region Fields
            /// <summary>
            /// Null until the first item option is read or written.
            /// </summary>
            IDictionary fields;
            [Browsable(false)]
            protected IDictionary Fields
            {
                get
                {
                    if (fields == null)
                    {
                        fields = new System.Collections.Specialized.ListDictionary();
                    }
                    return fields;
                }
            }
            /// <summary>
            /// Replaces an existing entry or adds a new one, which keeps ListDictionary.Add from
            /// throwing on a duplicate key.
            /// </summary>
            protected void SetField(string name, object value)
            {
                if (Fields.Contains(name)) Fields[name] = value;
                else Fields.Add(name, value);
            }
            /// <summary>
            /// A missing key and a stored null both return null, which each getter replaces with
            /// its default.
            /// </summary>
            protected object GetField(string name)
            {
                if (Fields.Contains(name)) return Fields[name];
                return null;
            }
            /// <summary>
            /// Accepts any key and skips type checks, so the getters below throw if a value of
            /// another type is stored under one of their keys.
            /// </summary>
            [Browsable(false)]
            public object this[string name]
            {
                get { return GetField(name); }
                set { SetField(name, value); }
            }

            [Category("Заголовок")]
            [DefaultValue(false)]
            [DisplayName("Отображать заголовок")]
            public bool ShowHeader
            {
                get
                {
                    object tmp;
                    if ((tmp = this["ItemHeader"]) == null) return false;
                    return (bool)tmp;
                }
                set { this["ItemHeader"] = value; }
            }
            #endregion
            [Category("Комментарий")]
            [DefaultValue(false)]
            [DisplayName("Отображать комментарий")]
            public bool ShowComment
            {
                get
                {
                    object tmp;
                    if ((tmp = this["ItemComment"]) == null) return false;
                    return (bool)tmp;
                }
                set { this["ItemComment"] = value; }
            }
            [DefaultValue(true)]
            [Category("Содержимое")]
            [DisplayName("Отображать Html содержимое")]
            public bool ShowBody
            {
                get
                {
                    object tmp;
                    if ((tmp = this["ItemBody"]) == null) return true;
                    return (bool)tmp;
                }
                set { this["ItemBody"] = value; }
            }
            #region Дата
            [Category("Дата")]
            [DisplayName("Отображать дату")]
            [DefaultValue(true)]
            public bool ShowDate
            {
                get
                {
                    object tmp;
                    if ((tmp = this["ShowDate"]) == null) return false;
                    return (bool)tmp;
                }
                set { this["ShowDate"] = value; }
            }
            
            [Category("Дата")]
            [DefaultValue(HorizontalAlign.Right)]
            [DisplayName("Положение даты")]
            public virtual HorizontalAlign DateAlign
            {
                get
                {
                    object tmp;
                    if ((tmp = this["DateAlign"]) == null)
                        return HorizontalAlign.Right;
                    return (HorizontalAlign)tmp;
                }
                set { this["DateAlign"] = value; }
            }
            #endregion
            #region Ссылка
            [Category("Ссылка")]
            [DefaultValue(true)]
            [DisplayName("Отображать ссылку")]
            public bool ShowLink
            {
                get
                {
                    object tmp;
                    if ((tmp = this["ShowLink"]) == null) return true;
                    return (bool)tmp;
                }
                set { this["ShowLink"] = value; }
            }

            [Category("Ссылка")]
            [DefaultValue(HorizontalAlign.Right)]
            [DisplayName("Положение ссылки")]
            public virtual HorizontalAlign LinkAlign
            {
                get
                {
                    object tmp;
                    if ((tmp = this["LinkAlign"]) == null)
                        return HorizontalAlign.Right;
                    return (HorizontalAlign)tmp;
                }
                set { this["LinkAlign"] = value; }
            }
            #endregion
            /// <summary>
            /// Empty text keeps the property grid cell blank for this nested object.
            /// </summary>
            public override string ToString()
            {
                return "";
            }
        }
        #endregion
    }
}
