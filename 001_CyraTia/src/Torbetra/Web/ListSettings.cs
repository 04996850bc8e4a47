/*
 * Holds the display settings for a list of items and converts them to and from an XML string whose
 * root is SearchNews. The settings cover the view mode, a header flag, optional custom table
 * columns, pager options and per-item options. Most scalar settings live in a lazily created
 * ListDictionary kept by each object and keyed by name, and a missing key means the getter's
 * built-in default, so only values that were actually set are held. Save writes ListSettings, its
 * CustomTableSettings, PagerSettingsEx and CustomItemSettings as attributes, and Load reads them
 * back. Load relies on ShowAs being restored first, because CustomTable is null unless ShowAs is
 * CustomTable. The SaveStyle and LoadStyle pairs copy web-control style properties to and from the
 * attributes of a node the caller supplies.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Specialized;
using System.Web.UI.WebControls;
using System.Xml;
using System.Web.UI;
using System.Drawing;
using System.Drawing.Design;
using System.Web.UI.Design;

namespace Torbetra.Web
{
	/// <summary>
	/// Summary description for ListSettings.
	/// </summary>
	public class ListSettings: Component
	{
		/// <summary>
		/// Save stores ShowAs as the member's integer value (NamePreviewDate 0, Preview 1,
		/// PreviewDate 2, CustomTable 3), and Load casts the parsed number back with no range
		/// check. Reordering or inserting members therefore changes how strings saved earlier are
		/// read, and an out-of-range number loads as an unnamed enum value.
		/// </summary>
		public enum ListType:int
		{
			NamePreviewDate,		
			Preview,					
			PreviewDate,			
			CustomTable
		};
		#region Properties
		//Закрытые настройки
		private IDictionary _fields;
		/// <summary>
		/// Kept even while ShowAs is not CustomTable; the CustomTable getter hides it in that case,
		/// so settings assigned earlier reappear once ShowAs switches to CustomTable.
		/// </summary>
		private CustomTableSettings _customTableSettings;

		/// <summary>
		/// Created on first access as a ListDictionary; every dictionary-backed property of this
		/// class reads and writes through it, and an absent key means the property's default.
		/// </summary>
		[Browsable(false)]
		protected IDictionary Fields
		{
			get {
				if (_fields == null) _fields = new ListDictionary();
				return _fields;
			}
		}
		/// <summary>
		/// Adds the key on first write and replaces the value afterwards, so each name appears
		/// once; storing null keeps the key, but the getters then report it as unset.
		/// </summary>
		protected void SetField(string name,object value)
		{
			if ( Fields.Contains(name)) Fields[name] = value;
			else Fields.Add(name,value);
		}
		/// <summary>
		/// Returns null both for an absent key and for a stored null, and the property getters
		/// treat both alike as "use the default".
		/// </summary>
		protected object GetField(string name)
		{
			if ( Fields.Contains(name)) return Fields[name];
			else return null;
		}
		/// <summary>
		/// Gives public access to the same store, so any name can be read or written, including
		/// names no property uses. A value written here must have the type the matching getter
		/// casts to: for example, this["PageSize"] = "20" makes the PageSize getter throw
		/// InvalidCastException.
		/// </summary>
		[Browsable(false)]
		public object this[string name]
		{
			get {
				return GetField(name);
			}
			set {
				SetField(name,value);
			}
		}


		

		//Открытые настройки

		/// <summary>
		/// Вид отображения списка
		/// </summary>
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All), DisplayName("Отображать как"), DefaultValue(ListType.NamePreviewDate), Category("Вид Отображения")]
		public ListType ShowAs
		{
			// The key carries a ListSettings. prefix, unlike PageSize and PagerAlign, so values
			// stored under any other spelling are not seen here; unset reads as NamePreviewDate.
			get 
			{
				object v = this["ListSettings.ShowAs"];
				if (v == null) return ListType.NamePreviewDate;
				return (ListType)v;
			}
			set {this["ListSettings.ShowAs"] = value;}
		}

		/// <summary>
		/// Отображать название раздела
		/// </summary>
		[DisplayName("Отображать название раздела"), Category("Список"), DefaultValue(true)]
		public bool ShowTypeName
		{
			// Unset reads as true; Save writes it with bool.ToString, giving True or False, which
			// bool.Parse in Load accepts.
			get 
			{
				object v = this["ListSettings.ShowTypeName"];
				if (v == null) return true;
				return (bool)v;
			}
			set {this["ListSettings.ShowTypeName"] = value;}
		}

		[DisplayName("Настройки"), Category("Свои настройки таблицы")]
			public CustomTableSettings CustomTable
		{
			// Returns null unless ShowAs is CustomTable, and otherwise creates the settings object
			// on first use. Save and Load both test this for null, so the custom table section is
			// written or read only in that view mode. For example, with ShowAs = Preview, Save
			// emits no CustomTable element and Load ignores one that is present.
			get
			{
				if (this.ShowAs != ListType.CustomTable) return null;
				if (_customTableSettings == null) _customTableSettings = new CustomTableSettings();
				return _customTableSettings;
			}
			// Stores the value whatever ShowAs is; assigning null makes the next read in
			// CustomTable mode create a fresh object with default settings.
			set
			{
				_customTableSettings = value;
			}
		}


		/// <summary>
		/// Объект настроек элементов навигации таблицы
		/// </summary>
		[DisplayName("Настройки навигатора страниц"), Category("Навигация")]
			public virtual PagerSettingsEx PagerSettings
		{
			// Read-only: the same PagerSettingsEx instance lives as long as this object, and Load
			// changes its properties in place rather than replacing it.
			get 
			{
				return _pagerSettings;
			}
		}
		private PagerSettingsEx _pagerSettings = new PagerSettingsEx();
		
		/// <summary>
		/// Количество элементов на страницу
		/// </summary>
		[DisplayName("Размер страницы"), Category("Навигация"), DefaultValue(20)]
			public virtual int PageSize
		{
			// Unset reads as 20.
			get 
			{		
				object v = this["PageSize"];
				if (v == null) return 20;
				return (int)v;
			}
			set 
			{
				// Values of zero or below become 1, so a page size set through this property is at
				// least 1; Load passes through this setter, so a saved 0 or -5 comes back as 1.
				if (value<=0)value =1;
				this["PageSize"] = value;
			}
		}


		/// <summary>
		/// Unset reads as Center; Save writes it as the enum's integer value on the PagerSettings
		/// element, not on the root.
		/// </summary>
		[DisplayName("Горизонтальное положение"), Category("Навигация"), DefaultValue(HorizontalAlign.Center)]
			public virtual HorizontalAlign PagerAlign
		{
			get 
			{		
				object v = this["PagerAlign"];
				if (v == null) return HorizontalAlign.Center;
				return (HorizontalAlign)v;
			}
			set 
			{
				this["PagerAlign"] = value;
			}
		}

		/// <summary>
		/// A public field rather than a property, so callers can replace the instance; Save reads
		/// it with no null test, so it must hold an object whenever Save runs.
		/// </summary>
		[Browsable(false)]public CustomItemSettings ItemSettings = new CustomItemSettings();

		#endregion

		/// <summary>
		/// Builds a fresh XmlDocument on each call and returns its markup. The result has one
		/// SearchNews root with ShowAs and ShowTypeName attributes, an optional CustomTable child,
		/// then PagerSettings and ItemsSettings children. Enums are written as integers and
		/// booleans as True or False, which matches what Load parses.
		/// </summary>
		public string Save()
		{
			// Parsing this one-element template yields the root element to which every attribute
			// and child below is attached.
			string out_="<SearchNews/>";
			XmlDocument xd1 = new XmlDocument();

			XmlNode s0,s10,s1,s3,s4;

			//Загружаем необходимый шаблон XML
			xd1.LoadXml(out_); 
			// ChildNodes[0] is the root because the template has no XML declaration or leading
			// comment; s10 is just another name for the same node.
			s0 = xd1.ChildNodes[0];
			s10 = s0;

			// The cast through uint makes the attribute hold the number rather than the member
			// name; for example, CustomTable is written as 3.
			s10.Attributes.Append(xd1.CreateAttribute("ShowAs")).Value = ((uint)this.ShowAs).ToString();
			s10.Attributes.Append(xd1.CreateAttribute("ShowTypeName")).Value = this.ShowTypeName.ToString();
			// Calls the CustomTable getter, which returns null unless ShowAs is CustomTable; when
			// it is, the getter may create default settings here as a side effect.
			if (CustomTable!=null)
			{
				s1 = s10.AppendChild(xd1.CreateNode(XmlNodeType.Element,"CustomTable",""));
				// The custom table's ShowHeader goes on the root element, not on the CustomTable
				// child, and Load looks for it on the root.
				s10.Attributes.Append(xd1.CreateAttribute("CustomTable_ShowHeader")).Value = this.CustomTable.ShowHeader.ToString();
				s1.Attributes.Append(xd1.CreateAttribute("ID")).Value = CustomTable.Columns.ID.ToString();
				s1.Attributes.Append(xd1.CreateAttribute("Name")).Value = CustomTable.Columns.Name.ToString();
				s1.Attributes.Append(xd1.CreateAttribute("Comment")).Value = CustomTable.Columns.Comment.ToString();
				s1.Attributes.Append(xd1.CreateAttribute("Link")).Value = CustomTable.Columns.Link.ToString();
				s1.Attributes.Append(xd1.CreateAttribute("DateTime")).Value = CustomTable.Columns.DateTime.ToString();
				s1.Attributes.Append(xd1.CreateAttribute("BackImageUrl")).Value = CustomTable.BackImageUrl;
			}

			// Written in every view mode, with PageSize and PagerAlign from this class placed
			// beside the PagerSettingsEx values.
			s3 = s10.AppendChild(xd1.CreateNode(XmlNodeType.Element,"PagerSettings",""));
			s3.Attributes.Append(xd1.CreateAttribute("PageSize")).Value = this.PageSize.ToString();
			s3.Attributes.Append(xd1.CreateAttribute("PagerAlign")).Value = ((uint)this.PagerAlign).ToString();
			s3.Attributes.Append(xd1.CreateAttribute("FirstPageImageUrl")).Value = PagerSettings.FirstPageImageUrl;
			s3.Attributes.Append(xd1.CreateAttribute("FirstPageText")).Value = PagerSettings.FirstPageText;
			s3.Attributes.Append(xd1.CreateAttribute("LastPageImageUrl")).Value = PagerSettings.LastPageImageUrl;
			s3.Attributes.Append(xd1.CreateAttribute("LastPageText")).Value = PagerSettings.LastPageText;
			s3.Attributes.Append(xd1.CreateAttribute("NextPageImageUrl")).Value = PagerSettings.NextPageImageUrl;
			s3.Attributes.Append(xd1.CreateAttribute("NextPageText")).Value = PagerSettings.NextPageText;
			s3.Attributes.Append(xd1.CreateAttribute("PreviousPageImageUrl")).Value = PagerSettings.PreviousPageImageUrl;
			s3.Attributes.Append(xd1.CreateAttribute("PreviousPageText")).Value = PagerSettings.PreviousPageText;
			// Mode and Position are written as integers; Load casts them back with no check that
			// the number names a member.
			s3.Attributes.Append(xd1.CreateAttribute("Mode")).Value = ((uint)PagerSettings.Mode).ToString();
			s3.Attributes.Append(xd1.CreateAttribute("PageButtonCount")).Value = ((uint)PagerSettings.PageButtonCount).ToString();
			s3.Attributes.Append(xd1.CreateAttribute("Position")).Value = ((uint)PagerSettings.Position).ToString();
			s3.Attributes.Append(xd1.CreateAttribute("Visible")).Value = PagerSettings.Visible.ToString();

			// The element name is ItemsSettings, while the property is ItemSettings; Load searches
			// for this exact element name.
			s4 = s10.AppendChild(xd1.CreateNode(XmlNodeType.Element,"ItemsSettings",""));
			s4.Attributes.Append(xd1.CreateAttribute("DateAlign")).Value = ((uint)ItemSettings.DateAlign).ToString();
			s4.Attributes.Append(xd1.CreateAttribute("ShowDate")).Value = ItemSettings.ShowDate.ToString();
			s4.Attributes.Append(xd1.CreateAttribute("LinkAlign")).Value = ((uint)ItemSettings.LinkAlign).ToString();
			s4.Attributes.Append(xd1.CreateAttribute("ShowLink")).Value = ItemSettings.ShowLink.ToString();
			s4.Attributes.Append(xd1.CreateAttribute("ShowBody")).Value = ItemSettings.ShowBody.ToString();
			s4.Attributes.Append(xd1.CreateAttribute("ShowComment")).Value = ItemSettings.ShowComment.ToString();
			s4.Attributes.Append(xd1.CreateAttribute("ShowHeader")).Value = ItemSettings.ShowHeader.ToString();
			// OuterXml returns the markup without an XML declaration, because none was created.
			return xd1.OuterXml;
		}
		/// Дополнительные методы для сериализации цветов, ширины и тд....
		///Сохранение стиля таблиц
		public void SaveStyle(TableItemStyle item, XmlNode node)
		{
			// The node must belong to a document and have an Attributes collection, as an element
			// does, because its OwnerDocument creates every attribute. Passing an XmlDocument
			// itself fails, since its OwnerDocument is null.
			XmlDocument xd = node.OwnerDocument;
			// Empty colours are skipped, so LoadStyle leaves them untouched. Other colours are
			// written as the unsigned form of the ARGB integer: opaque red, 0xFFFF0000, has ToArgb
			// -65536 and is written as 4294901760.
			if( ! item.BackColor.IsEmpty ) node.Attributes.Append(xd.CreateAttribute("BackColor")).Value = ((uint)(item.BackColor.ToArgb())).ToString();
			if( ! item.BorderColor.IsEmpty ) node.Attributes.Append(xd.CreateAttribute("BorderColor")).Value = ((uint)(item.BorderColor.ToArgb())).ToString();
			if( ! item.ForeColor.IsEmpty ) node.Attributes.Append(xd.CreateAttribute("ForeColor")).Value = ((uint)(item.ForeColor.ToArgb())).ToString();
			// Each Unit is split into its number and a companion _Type attribute holding the
			// UnitType as an integer, and LoadStyle needs both; a 2px border becomes BorderWidth=2
			// plus BorderWidth_Type set to Pixel's number.
			if( ! item.BorderWidth.IsEmpty)
			{
				node.Attributes.Append(xd.CreateAttribute("BorderWidth")).Value = item.BorderWidth.Value.ToString();
				node.Attributes.Append(xd.CreateAttribute("BorderWidth_Type")).Value = ((uint)item.BorderWidth.Type).ToString();
			}
			if( ! item.Height.IsEmpty)
			{
				node.Attributes.Append(xd.CreateAttribute("Height")).Value = item.Height.Value.ToString();
				node.Attributes.Append(xd.CreateAttribute("Height_Type")).Value = ((uint)item.Height.Type).ToString();
			}
			if( ! item.Width.IsEmpty)
			{
				node.Attributes.Append(xd.CreateAttribute("Width")).Value = item.Width.Value.ToString();
				node.Attributes.Append(xd.CreateAttribute("Width_Type")).Value = ((uint)item.Width.Type).ToString();
			}
			// From here on, the values are written unconditionally, defaults included, so the node
			// always carries them.
			node.Attributes.Append(xd.CreateAttribute("BorderStyle")).Value = ((uint)item.BorderStyle).ToString();
			node.Attributes.Append(xd.CreateAttribute("HorizontalAlign")).Value = ((uint)item.HorizontalAlign).ToString();
			node.Attributes.Append(xd.CreateAttribute("VerticalAlign")).Value = ((uint)item.VerticalAlign).ToString();
			node.Attributes.Append(xd.CreateAttribute("RegisteredCssClass")).Value = item.RegisteredCssClass.ToString();
			node.Attributes.Append(xd.CreateAttribute("CssClass")).Value = item.CssClass.ToString();
			node.Attributes.Append(xd.CreateAttribute("Wrap")).Value = item.Wrap.ToString();
			node.Attributes.Append(xd.CreateAttribute("Bold")).Value = item.Font.Bold.ToString();
			node.Attributes.Append(xd.CreateAttribute("Italic")).Value = item.Font.Italic.ToString();
			node.Attributes.Append(xd.CreateAttribute("Name")).Value = item.Font.Name;
			node.Attributes.Append(xd.CreateAttribute("Overline")).Value = item.Font.Overline.ToString();
			node.Attributes.Append(xd.CreateAttribute("Strikeout")).Value = item.Font.Strikeout.ToString();
			node.Attributes.Append(xd.CreateAttribute("Underline")).Value = item.Font.Underline.ToString();
			// The font size is written in its own text form, which the FontUnit string constructor
			// in LoadStyle parses back; an empty size is omitted.
			if( ! item.Font.Size.IsEmpty) node.Attributes.Append(xd.CreateAttribute("Size")).Value = item.Font.Size.ToString();
		}
		///Сохранение стиля таблиц
		public void SaveStyle(Style item, XmlNode node)
		{
			// Same layout as the TableItemStyle overload, without HorizontalAlign, VerticalAlign
			// and Wrap, which the base Style lacks. The overload is chosen by the argument's
			// static type, so a TableItemStyle held in a Style variable gets this shorter form.
			XmlDocument xd = node.OwnerDocument;
			if( ! item.BackColor.IsEmpty ) node.Attributes.Append(xd.CreateAttribute("BackColor")).Value = ((uint)(item.BackColor.ToArgb())).ToString();
			if( ! item.BorderColor.IsEmpty ) node.Attributes.Append(xd.CreateAttribute("BorderColor")).Value = ((uint)(item.BorderColor.ToArgb())).ToString();
			if( ! item.ForeColor.IsEmpty ) node.Attributes.Append(xd.CreateAttribute("ForeColor")).Value = ((uint)(item.ForeColor.ToArgb())).ToString();
			if( ! item.BorderWidth.IsEmpty)
			{
				node.Attributes.Append(xd.CreateAttribute("BorderWidth")).Value = item.BorderWidth.Value.ToString();
				node.Attributes.Append(xd.CreateAttribute("BorderWidth_Type")).Value = ((uint)item.BorderWidth.Type).ToString();
			}
			if( ! item.Height.IsEmpty)
			{
				node.Attributes.Append(xd.CreateAttribute("Height")).Value = item.Height.Value.ToString();
				node.Attributes.Append(xd.CreateAttribute("Height_Type")).Value = ((uint)item.Height.Type).ToString();
			}
			if( ! item.Width.IsEmpty)
			{
				node.Attributes.Append(xd.CreateAttribute("Width")).Value = item.Width.Value.ToString();
				node.Attributes.Append(xd.CreateAttribute("Width_Type")).Value = ((uint)item.Width.Type).ToString();
			}
			node.Attributes.Append(xd.CreateAttribute("BorderStyle")).Value = ((uint)item.BorderStyle).ToString();
			node.Attributes.Append(xd.CreateAttribute("RegisteredCssClass")).Value = item.RegisteredCssClass.ToString();
			node.Attributes.Append(xd.CreateAttribute("CssClass")).Value = item.CssClass.ToString();
			node.Attributes.Append(xd.CreateAttribute("Bold")).Value = item.Font.Bold.ToString();
			node.Attributes.Append(xd.CreateAttribute("Italic")).Value = item.Font.Italic.ToString();
			node.Attributes.Append(xd.CreateAttribute("Name")).Value = item.Font.Name;
			node.Attributes.Append(xd.CreateAttribute("Overline")).Value = item.Font.Overline.ToString();
			node.Attributes.Append(xd.CreateAttribute("Strikeout")).Value = item.Font.Strikeout.ToString();
			node.Attributes.Append(xd.CreateAttribute("Underline")).Value = item.Font.Underline.ToString();
			if( ! item.Font.Size.IsEmpty) node.Attributes.Append(xd.CreateAttribute("Size")).Value = item.Font.Size.ToString();
		}

		///Загрузка настроек
		public void Load(string str)
		{
			// Null or empty input leaves every setting as it is. Anything else is merged over the
			// current values, since only attributes that are present and parse get applied.
			if (str == null || str.Length == 0) return;
			XmlDocument xd = new XmlDocument();
			// The outer catch swallows every exception, including malformed XML and parse failures
			// in the root attributes, so Load never throws; a failure at the root level also skips
			// all later sections.
			try
			{
				xd.LoadXml(str);
				// Only a root named SearchNews is accepted; any other root returns with nothing
				// changed.
				XmlNode mainNode = xd.SelectSingleNode("/SearchNews");
				if (mainNode == null) return;
				// ShowAs must be restored before anything that touches CustomTable, because the
				// CustomTable getter returns null unless ShowAs is CustomTable. For example, a
				// saved ShowAs of 3 makes the following lines see a non-null CustomTable.
				if (mainNode.Attributes["ShowAs"]!=null) ShowAs=(ListType)uint.Parse(mainNode.Attributes["ShowAs"].Value);
				if (mainNode.Attributes["ShowTypeName"]!=null) ShowTypeName = bool.Parse(mainNode.Attributes["ShowTypeName"].Value);
				// Skipped when the view mode is not CustomTable, even if the attribute is present.
				if (mainNode.Attributes["CustomTable_ShowHeader"]!=null && this.CustomTable!=null) 
					this.CustomTable.ShowHeader = bool.Parse(mainNode.Attributes["CustomTable_ShowHeader"].Value);
				// The table, pager and item sections each have their own try/catch. A failure in
				// one section keeps the assignments already made in that section and still lets
				// later sections load.
				XmlNode tableNode = xd.SelectSingleNode("/SearchNews/CustomTable");
				if (tableNode!=null && this.CustomTable != null)
				{
					try
					{
						// ID through DateTime are required. A missing one gives a null attribute
						// and a NullReferenceException, caught below, which leaves the remaining
						// columns and BackImageUrl unchanged.
						CustomTable.Columns.ID = bool.Parse(tableNode.Attributes["ID"].Value);
						CustomTable.Columns.Name = bool.Parse(tableNode.Attributes["Name"].Value);
						CustomTable.Columns.Comment = bool.Parse(tableNode.Attributes["Comment"].Value);
						CustomTable.Columns.Link = bool.Parse(tableNode.Attributes["Link"].Value);
						CustomTable.Columns.DateTime = bool.Parse(tableNode.Attributes["DateTime"].Value);
						// BackImageUrl is the only optional attribute in this section.
						if (tableNode.Attributes["BackImageUrl"]!=null) CustomTable.BackImageUrl = tableNode.Attributes["BackImageUrl"].Value;
					}
					catch
					{
					}
				}
				XmlNode attrNode = xd.SelectSingleNode("/SearchNews/PagerSettings");
				if (attrNode!=null)
				{
					try
					{
						// The image URLs, texts, Mode, PageButtonCount, Position and Visible are
						// required, in this order. If Mode is absent, for example, the eight URL
						// and text values stay applied, but Mode and everything after it, PageSize
						// and PagerAlign included, keep their old values.
						PagerSettings.FirstPageImageUrl= attrNode.Attributes["FirstPageImageUrl"].Value;
						PagerSettings.FirstPageText= attrNode.Attributes["FirstPageText"].Value;
						PagerSettings.LastPageImageUrl= attrNode.Attributes["LastPageImageUrl"].Value;
						PagerSettings.LastPageText= attrNode.Attributes["LastPageText"].Value;
						PagerSettings.NextPageImageUrl= attrNode.Attributes["NextPageImageUrl"].Value;
						PagerSettings.NextPageText= attrNode.Attributes["NextPageText"].Value;
						PagerSettings.PreviousPageImageUrl= attrNode.Attributes["PreviousPageImageUrl"].Value;
						PagerSettings.PreviousPageText= attrNode.Attributes["PreviousPageText"].Value;
						PagerSettings.Mode = (PagerButtons)uint.Parse(attrNode.Attributes["Mode"].Value);
						// Goes through the clamping setter, so a saved 20 loads as 12 and a saved
						// 0 as 1.
						PagerSettings.PageButtonCount = int.Parse(attrNode.Attributes["PageButtonCount"].Value);
						PagerSettings.Position = (PagerPosition)uint.Parse(attrNode.Attributes["Position"].Value);
						PagerSettings.Visible = bool.Parse(attrNode.Attributes["Visible"].Value);
						// PageSize and PagerAlign are optional; PageSize passes through its
						// setter, so a stored value of 0 or below becomes 1.
						if (attrNode.Attributes["PageSize"]!=null)
							PageSize = int.Parse(attrNode.Attributes["PageSize"].Value);
						if (attrNode.Attributes["PagerAlign"]!=null)
							PagerAlign = (HorizontalAlign)uint.Parse(attrNode.Attributes["PagerAlign"].Value);
					}
					catch
					{
					}
				}
				XmlNode itemNode = xd.SelectSingleNode("/SearchNews/ItemsSettings");
				if (itemNode!=null)
				{
					try
					{
						// All seven item attributes are required; the first one that is missing or
						// fails to parse stops the section, and the ones already set stay applied.
						ItemSettings.DateAlign = (HorizontalAlign)uint.Parse(itemNode.Attributes["DateAlign"].Value);
						ItemSettings.ShowDate = bool.Parse(itemNode.Attributes["ShowDate"].Value);
						ItemSettings.LinkAlign = (HorizontalAlign)uint.Parse(itemNode.Attributes["LinkAlign"].Value);
						ItemSettings.ShowLink= bool.Parse(itemNode.Attributes["ShowLink"].Value);
						ItemSettings.ShowBody= bool.Parse(itemNode.Attributes["ShowBody"].Value);
						ItemSettings.ShowComment= bool.Parse(itemNode.Attributes["ShowComment"].Value);
						ItemSettings.ShowHeader= bool.Parse(itemNode.Attributes["ShowHeader"].Value);
					}
					catch
					{
					}
				}
			}
			catch
			{
			}

		}
		//Загрузка стиля
		public void LoadStyle(TableItemStyle item, XmlNode node)
		{
			// Every attribute is optional, but unlike Load nothing is caught here: a value that
			// fails to parse throws to the caller after the earlier properties were already set.
			// Colours are read as uint and cast to int, which in the default unchecked context
			// turns 4294901760 back into -65536 for opaque red.
			if (node.Attributes["BackColor"]!=null) item.BackColor = System.Drawing.Color.FromArgb((int)uint.Parse(node.Attributes["BackColor"].Value));
			if (node.Attributes["BorderColor"]!=null) item.BorderColor = System.Drawing.Color.FromArgb((int)uint.Parse(node.Attributes["BorderColor"].Value));
			if (node.Attributes["ForeColor"]!=null) item.ForeColor = System.Drawing.Color.FromArgb((int)uint.Parse(node.Attributes["ForeColor"].Value));
			// When BorderWidth is present, BorderWidth_Type must be present too, or the null
			// attribute throws NullReferenceException; the same pairing holds for Height and
			// Width.
			if (node.Attributes["BorderWidth"]!=null) item.BorderWidth = new Unit(double.Parse(node.Attributes["BorderWidth"].Value),(UnitType)uint.Parse(node.Attributes["BorderWidth_Type"].Value));
			if (node.Attributes["Height"]!=null) item.Height = new Unit(double.Parse(node.Attributes["Height"].Value),(UnitType)uint.Parse(node.Attributes["Height_Type"].Value));
			if (node.Attributes["Width"]!=null) item.Width = new Unit(double.Parse(node.Attributes["Width"].Value),(UnitType)uint.Parse(node.Attributes["Width_Type"].Value));
			if (node.Attributes["BorderStyle"]!=null) item.BorderStyle = (System.Web.UI.WebControls.BorderStyle)uint.Parse(node.Attributes["BorderStyle"].Value);
			if (node.Attributes["HorizontalAlign"]!=null) item.HorizontalAlign =(HorizontalAlign)uint.Parse(node.Attributes["HorizontalAlign"].Value);
			if (node.Attributes["VerticalAlign"]!=null) item.VerticalAlign = (VerticalAlign)uint.Parse(node.Attributes["VerticalAlign"].Value);
			// CssClass is copied as plain text with no parsing, so any string is accepted.
			if (node.Attributes["CssClass"]!=null) item.CssClass=node.Attributes["CssClass"].Value;
			if (node.Attributes["Wrap"]!=null) item.Wrap = bool.Parse(node.Attributes["Wrap"].Value);
			if (node.Attributes["Bold"]!=null) item.Font.Bold = bool.Parse(node.Attributes["Bold"].Value);
			if (node.Attributes["Italic"]!=null) item.Font.Italic = bool.Parse(node.Attributes["Italic"].Value);
			if (node.Attributes["Underline"]!=null) item.Font.Underline = bool.Parse(node.Attributes["Underline"].Value);
			if (node.Attributes["Strikeout"]!=null) item.Font.Strikeout = bool.Parse(node.Attributes["Strikeout"].Value);
			if (node.Attributes["Overline"]!=null) item.Font.Overline = bool.Parse(node.Attributes["Overline"].Value);
			if (node.Attributes["Size"]!=null) item.Font.Size=new FontUnit(node.Attributes["Size"].Value);
			if (node.Attributes["Name"]!=null) item.Font.Name = node.Attributes["Name"].Value;
		}
		//Загрузка стиля
		public void LoadStyle(Style item, XmlNode node)
		{
			// Mirror of the TableItemStyle overload without HorizontalAlign, VerticalAlign and
			// Wrap, which Style lacks; any such attributes on the node are ignored.
			if (node.Attributes["BackColor"]!=null) item.BackColor = System.Drawing.Color.FromArgb((int)uint.Parse(node.Attributes["BackColor"].Value));
			if (node.Attributes["BorderColor"]!=null) item.BorderColor = System.Drawing.Color.FromArgb((int)uint.Parse(node.Attributes["BorderColor"].Value));
			if (node.Attributes["ForeColor"]!=null) item.ForeColor = System.Drawing.Color.FromArgb((int)uint.Parse(node.Attributes["ForeColor"].Value));
			if (node.Attributes["BorderWidth"]!=null) item.BorderWidth = new Unit(double.Parse(node.Attributes["BorderWidth"].Value),(UnitType)uint.Parse(node.Attributes["BorderWidth_Type"].Value));
			if (node.Attributes["Height"]!=null) item.Height = new Unit(double.Parse(node.Attributes["Height"].Value),(UnitType)uint.Parse(node.Attributes["Height_Type"].Value));
			if (node.Attributes["Width"]!=null) item.Width = new Unit(double.Parse(node.Attributes["Width"].Value),(UnitType)uint.Parse(node.Attributes["Width_Type"].Value));
			if (node.Attributes["BorderStyle"]!=null) item.BorderStyle = (System.Web.UI.WebControls.BorderStyle)uint.Parse(node.Attributes["BorderStyle"].Value);
			if (node.Attributes["CssClass"]!=null) item.CssClass=node.Attributes["CssClass"].Value;
			if (node.Attributes["Bold"]!=null) item.Font.Bold = bool.Parse(node.Attributes["Bold"].Value);
			if (node.Attributes["Italic"]!=null) item.Font.Italic = bool.Parse(node.Attributes["Italic"].Value);
			if (node.Attributes["Underline"]!=null) item.Font.Underline = bool.Parse(node.Attributes["Underline"].Value);
			if (node.Attributes["Strikeout"]!=null) item.Font.Strikeout = bool.Parse(node.Attributes["Strikeout"].Value);
			if (node.Attributes["Overline"]!=null) item.Font.Overline = bool.Parse(node.Attributes["Overline"].Value);
			if (node.Attributes["Size"]!=null) item.Font.Size=new FontUnit(node.Attributes["Size"].Value);
			if (node.Attributes["Name"]!=null) item.Font.Name = node.Attributes["Name"].Value;
		}
		

		/// <summary>
		/// Holds the settings for the CustomTable view in the same lazily created name-keyed store
		/// as ListSettings. ListSettings.Save writes ShowHeader, the column flags and BackImageUrl
		/// from here; it does not write SkinID.
		/// </summary>
		public class CustomTableSettings:Component
		{
			//Закрытые настройки
			private IDictionary _fields;
			/// <summary>
			/// Created on the first read of Columns; assigning null makes the next read create a
			/// fresh Collumns with the default flags.
			/// </summary>
			private Collumns _collumns;

			/// <summary>
			/// Each instance keeps its own store, so keys such as ShowHeader do not clash with the
			/// same names in CustomItemSettings.
			/// </summary>
			[Browsable(false)]
			protected IDictionary Fields
			{
				get 
				{
					if (_fields == null) _fields = new ListDictionary();
					return _fields;
				}
			}
			protected void SetField(string name,object value)
			{
				if ( Fields.Contains(name)) Fields[name] = value;
				else Fields.Add(name,value);
			}
			protected object GetField(string name)
			{
				if ( Fields.Contains(name)) return Fields[name];
				else return null;
			}
			[Browsable(false)]
			public object this[string name]
			{
				get {
					return GetField(name);
				}
				set {
					SetField(name,value);
				}
			}


			/// <summary>
			/// Отображать заголовок
			/// </summary>
			[DisplayName("Отображать заголовок"), Category("Заголовок таблицы"), DefaultValue(true)]
				public bool ShowHeader
			{
				// Unset reads as true.
				get 
				{
					object v = this["ShowHeader"];
					if (v == null) return true;
					return (bool)v;
				}
				set {this["ShowHeader"] = value;}
			}

			[DisplayName("Отображать столбцы"), Category("Столбцы")]
			public Collumns Columns
			{
				get
				{
					if (_collumns == null) _collumns = new Collumns();
					return _collumns;
				}
				set
				{
					_collumns = value;
				}
			}

			[DisplayName("SkinID"), Category("Таблица")]
				public virtual string SkinID
			{
				// Unlike BackImageUrl, an unset SkinID reads as null rather than an empty string.
				get 
				{
					object v = this["SkinID"];
					return (string)v;
				}
				set {this["SkinID"] = value;}
			}

			[Editor(typeof(UrlEditor),typeof(UITypeEditor)), Category("Таблица"), DisplayName("Фоновый рисунок")]
				public string BackImageUrl
			{
				// Unset reads as an empty string, so Save writes an empty BackImageUrl attribute
				// when it was never set.
				get
				{
					object v = this["BackImageUrl"];
					if (v == null) return "";
					return (string)v;
				}
				set {this["BackImageUrl"] = value;}
			}

		}

		//Специально созданный класс навигатора с дополнительными функциями
		/// <summary>
		/// Навигатор по строкам данных таблицы
		/// </summary>
		public class PagerSettingsEx : Component
		{
			/// <summary>
			/// Same lazily created name-keyed store as the other settings classes; every pager
			/// property reads its default when its key is absent or holds null.
			/// </summary>
			private IDictionary _fields;

			protected IDictionary Fields
			{
				get 
				{
					if (_fields == null) _fields = new ListDictionary();
					return _fields;
				}
			}
			protected void SetField(string name,object value)
			{
				if ( Fields.Contains(name)) Fields[name] = value;
				else Fields.Add(name,value);
			}
			protected object GetField(string name)
			{
				if ( Fields.Contains(name)) return Fields[name];
				else return null;
			}
			public object this[string name]
			{
				get {
					return GetField(name);
				}
				set {
					SetField(name,value);
				}
			}


			[DisplayName("Изображение - переход на первую страницу"),DefaultValue((string) null),NotifyParentProperty(true),UrlProperty(), Editor("System.Web.UI.Design.ImageUrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
			public string FirstPageImageUrl {     
				// Unset image URLs read as null, while the text properties fall back to fixed
				// Russian captions.
				get {        
					if (this["FirstPageImageUrl"] == null) return null;
					return (string)this["FirstPageImageUrl"];
				}    
				set {
					this["FirstPageImageUrl"] = value;
				}
			}

			[DisplayName("Текст - переход на первую страницу"),DefaultValue("Начало"),NotifyParentProperty(true)]
			public string FirstPageText {     
				// Assigning null brings back the built-in caption on the next read, because null
				// and absent are treated alike.
				get {        
					if (this["FirstPageText"] == null) return "Начало";
					return (string)this["FirstPageText"];
				}    
				set {
					this["FirstPageText"] = value;
				}
			}

			[DisplayName("Изображение - переход на последную страницу"),DefaultValue(""),NotifyParentProperty(true),UrlProperty(), Editor("System.Web.UI.Design.ImageUrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
				public string LastPageImageUrl {     
				get {        
					if (this["LastPageImageUrl"] == null) return null;
					return (string)this["LastPageImageUrl"];
				}    
				set {
					this["LastPageImageUrl"] = value;
				}
			}

			[DisplayName("Текст - переход на последную страницу"),DefaultValue("Конец"),NotifyParentProperty(true)]
				public string LastPageText {     
				get {        
					if (this["LastPageText"] == null) return "Конец";
					return (string)this["LastPageText"];
				}    
				set {
					this["LastPageText"] = value;
				}
			}

			[DisplayName("Режим отображения"), DefaultValue(PagerButtons.Numeric), NotifyParentProperty(true)]
			public PagerButtons Mode {     
				// Unset reads as NextPreviousFirstLast.
				get {        
					if (this["Mode"] == null) return System.Web.UI.WebControls.PagerButtons.NextPreviousFirstLast;
					return (PagerButtons)this["Mode"];
				}    
				set {
					this["Mode"] = value;
				}
			}

			[DisplayName("Изображение - переход на следующую страницу"),DefaultValue(""),NotifyParentProperty(true),UrlProperty(), Editor("System.Web.UI.Design.ImageUrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
				public string NextPageImageUrl {     
				get {        
					if (this["NextPageImageUrl"] == null) return null;
					return (string)this["NextPageImageUrl"];
				}    
				set {
					this["NextPageImageUrl"] = value;
				}
			}

			[DisplayName("Текст - переход на следующую страницу"),DefaultValue("Далее"),NotifyParentProperty(true)]
				public string NextPageText {     
				get {        
					if (this["NextPageText"] == null) return "Далее";
					return (string)this["NextPageText"];
				}    
				set {
					this["NextPageText"] = value;
				}
			}

			[DisplayName("Количество кнопок перехода на страницы"),DefaultValue(10),NotifyParentProperty(true)]
			public int PageButtonCount {     
				get {        
					if (this["PageButtonCount"] == null) return 10;
					return (int)this["PageButtonCount"];
				}    
				set {
					// Clamped to the range 1 through 12, so 0 becomes 1 and 15 becomes 12; Load
					// uses this setter, so saved values outside that range are pulled in as well.
					if (value < 1) value = 1;
					if (value > 12) value = 12;
					this["PageButtonCount"] = value;
				}
			}

			[DisplayName("Положение навигатора"), NotifyParentProperty(true)]
			public PagerPosition Position {     
				// Unset reads as Top.
				get {        
					if (this["Position"] == null) return PagerPosition.Top;
					return (PagerPosition )this["Position"];
				}    
				set {
					this["Position"] = value;
				}
			}

			[DisplayName("Изображение - переход на предыдущую страницу"),DefaultValue(""),NotifyParentProperty(true),UrlProperty(), Editor("System.Web.UI.Design.ImageUrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
				public string PreviousPageImageUrl {     
				get {        
					if (this["PreviousPageImageUrl"] == null) return null;
					return (string)this["PreviousPageImageUrl"];
				}    
				set {
					this["PreviousPageImageUrl"] = value;
				}
			}

			[DisplayName("Текст - переход на предыдущую страницу"),DefaultValue("Назад"),NotifyParentProperty(true)]
				public string PreviousPageText {     
				get {        
					if (this["PreviousPageText"] == null) return "Назад";
					return (string)this["PreviousPageText"];
				}    
				set {
					this["PreviousPageText"] = value;
				}
			}

			[DisplayName("Отображать навигатор"), DefaultValue(true), NotifyParentProperty(true)]
			public bool Visible {     
				// Unset reads as true.
				get {        
					if (this["Visible"] == null) return true;
					return (bool)this["Visible"];
				}    
				set {
					this["Visible"] = value;
				}
			}
		
			/// <summary>
			/// Returns an empty string in place of Component's own text for the object.
			/// </summary>
			public override string ToString()
			{
				return "";
			}
		}

		//Настройки элементов списка
		public class CustomItemSettings:Component
		{
				/// <summary>
				/// Same lazily created name-keyed store; ShowComment is the only flag in this class
				/// whose unset value is false.
				/// </summary>
				private IDictionary _fields;
				[Browsable(false)]
					protected IDictionary Fields
				{
					get 
					{
						if (_fields == null) _fields = new ListDictionary();
						return _fields;
					}
				}
				protected void SetField(string name,object value)
				{
					if ( Fields.Contains(name)) Fields[name] = value;
					else Fields.Add(name,value);
				}
				protected object GetField(string name)
				{
					if ( Fields.Contains(name)) return Fields[name];
					else return null;
				}
				[Browsable(false)]
					public object this[string name]
				{
					get {
						return GetField(name);
					}
					set {
						SetField(name,value);
					}
				}


				/// <summary>
				/// Отображать заголовок
				/// </summary>
				[DisplayName("Отображать заголовок"), Category("Заголовок"), DefaultValue(true)]
				public bool ShowHeader
				{
					// Unset reads as true; Save writes it to the ItemsSettings element.
					get 
					{
						object v = this["ShowHeader"];
						if (v == null) return true;
						return (bool)v;
					}
					set {this["ShowHeader"] = value;}
				}

				/// <summary>
				/// Отображать комментарий
				/// </summary>
				[DisplayName("Отображать комментарий"), Category("Комментарий"), DefaultValue(false)]
					public bool ShowComment
				{
					get 
					{
						object v = this["ShowComment"];
						if (v == null) return false;
						return (bool)v;
					}
					set {this["ShowComment"] = value;}
				}

				/// <summary>
				/// Отображать Html содержимое
				/// </summary>
				[DisplayName("Отображать Html содержимое"), Category("Содержимое"), DefaultValue(true)]
					public bool ShowBody
				{
					get 
					{
						object v = this["ShowBody"];
						if (v == null) return true;
						return (bool)v;
					}
					set {this["ShowBody"] = value;}
				}

				/// <summary>
				/// Показать дату
				/// </summary>
				[DisplayName("Отображать дату"), Category("Дата"), DefaultValue(true)]
					public bool ShowDate
				{
					get 
					{
						object v = this["ShowDate"];
						if (v == null) return true;
						return (bool)v;
					}
					set {this["ShowDate"] = value;}
				}

				/// <summary>
				/// Выравнивание по горизонтали
				/// </summary>
				[DisplayName("Положение даты"), Category("Дата"), DefaultValue(HorizontalAlign.Right)]
					public virtual HorizontalAlign DateAlign
				{
					// Unset reads as Right, and LinkAlign below uses the same default; Save writes
					// both as the enum's integer value.
					get 
					{
						object v = this["DateAlign"];
						if (v == null) return System.Web.UI.WebControls.HorizontalAlign.Right;
						return (System.Web.UI.WebControls.HorizontalAlign)v;
					}
					set {this["DateAlign"] = value;}
				}

				/// <summary>
				/// Отображать ссылку
				/// </summary>
				[DisplayName("Отображать ссылку"), Category("Ссылка"), DefaultValue(true)]
					public bool ShowLink
				{
					get 
					{
						object v = this["ShowLink"];
						if (v == null) return true;
						return (bool)v;
					}
					set {this["ShowLink"] = value;}
				}


				/// <summary>
				/// Выравнивание по горизонтали
				/// </summary>
				[DisplayName("Положение ссылки"), Category("Ссылка"), DefaultValue(HorizontalAlign.Right)]
					public virtual HorizontalAlign LinkAlign
				{
					get 
					{
						object v = this["LinkAlign"];
						if (v == null) return System.Web.UI.WebControls.HorizontalAlign.Right;
						return (System.Web.UI.WebControls.HorizontalAlign)v;
					}
					set {this["LinkAlign"] = value;}
				}

				/// <summary>
				/// Returns an empty string in place of Component's own text for the object.
				/// </summary>
				public override string ToString()
			{
				return "";
			}
		}
		/// <summary>
		/// Column visibility flags are held in plain fields rather than a store, so there is no
		/// unset state: each flag always has a value, starting from the initializers at the bottom.
		/// </summary>
		public class Collumns: Component
		{
			public override string ToString()
			{
				return "";
			}
			[DisplayName("ID"), Category("Видимые столбцы"), DefaultValue(true), Description("Чувствительность для мышки")]
				public bool ID{     
				get {        
					return _id;
				}    
				set {
					_id = value;
				}
			}
			[DisplayName("Название"), Category("Видимые столбцы"), DefaultValue(true)]
				public bool Name{     
				get {        
					return _name;
				}    
				set {
					_name = value;
				}
			}
			[DisplayName("Анонс"), Category("Видимые столбцы"), DefaultValue(false)]
				public bool Comment{     
				get {        
					return _comment;
				}    
				set {
					_comment = value;
				}
			}
			[DisplayName("Ссылка на источник"), Category("Видимые столбцы"), DefaultValue(false)]
				public bool Link{     
				get {        
					return _link;
				}    
				set {
					_link = value;
				}
			}
			[DisplayName("Дата"), Category("Видимые столбцы"), DefaultValue(true)]
				public bool DateTime{     
				get {        
					return _dateTime;
				}    
				set {
					_dateTime = value;
				}
			}

			/// <summary>
			/// Initial visibility: ID, Name, Comment and DateTime are shown, and Link is hidden.
			/// </summary>
			bool _id=true,_name=true,_comment=true,_dateTime=true ,_link=false;
		}
	}
}
