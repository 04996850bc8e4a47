/*
 * Builds a report document from a list view's columns, cells and images, then writes it out in
 * several ways: as XML, as HTML or MHTML through XSL stylesheets embedded in the assembly, or as a
 * Word or Excel file through the Word and Excel wrapper classes. MakeXmlReportFromListView
 * produces the XmlDocument that every Save method takes. The Word and Excel exports look up its
 * parts by id or ps-section value through FindSubNode1 and GetNodeValue. Each save method returns
 * false for a null document or a failure and reports errors through MessagesStream. The Excel
 * export switches the thread culture to ru-RU and restores it when it ends.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Xsl;
using System.Reflection;
using WorkTracer;
using WorkTracer.Windows.Forms;
using WorkTracer.Reporting.Office;

namespace WorkTracer.Reporting
{
	public partial class Report
	{
		/// <summary>
		/// Builds the report as one XML string and parses it only at the end, so the result is
		/// either a whole document or null. It returns null for a missing list or one with no
		/// columns, when building throws, or when the string does not parse; the last two cases
		/// also show a message. The div ids and ps-section values written here are the names the
		/// save methods look up later.
		/// </summary>
		public static XmlDocument MakeXmlReportFromListView(WorkTracer.Windows.Forms.ListView lv, string title, ImageFormat imageFormat)
		{
			if(lv == null || lv.Columns.Count == 0)
				return null;
			XmlDocument document = new XmlDocument();
			try
			{
				// The timestamp uses the current culture's default format. The two nested content
				// divs matter to the exports, which find the outer one by its id and walk its
				// single child.
				string sXmlReport = "<html><head><title xmlns=\"http://www.w3.org/1999/xhtml\">" + Report.HtmlEncode(title) + "</title></head><body xmlns=\"http://www.w3.org/1999/xhtml\"><div id=\"ps/content/перечень_работ\"><div id=\"ps/content/перечень_работ.содержание\"><div>" + DateTime.Now.ToString() + "</div>";
				string sTable = "<h1>" + Report.HtmlEncode(title) + "</h1><table cellspacing=\"0\"><tr style=\"table-header-group\" ps-section=\"ps/header\">";
				for(int c = 0; c < lv.Columns.Count; c++)
				{
					// Each header cell's ps-grid-column is its share of the total width in whole
					// percent, and the integer division truncates: a column 75 wide out of 200
					// gives 37. A total width of zero throws, and the outer handler then returns
					// null.
					sTable += "<th ps-grid-column=\"" + (lv.Columns[c].Width  * 100 / lv.Columns.Width).ToString() + "\">";
					sTable +=  Report.HtmlEncode(lv.Columns[c].Text);
					sTable += "</th>";
				}
				sTable += "</tr>";
				string sReportLines = "";
				for(int i = 0; i < lv.Items.Count; i++)
				{
					sReportLines += "<tr>";
					for(int j = 0; j < lv.Columns.Count; j++)
					{
						string value = null;
						string image = null;
						// A missing cell still writes an empty td, so every row keeps one cell per
						// column.
						if(lv.Items[i,j] != null)
						{
							value = Report.HtmlEncode(lv.Items[i,j].Text);
							// The link "res:I" plus the image index is the same file name given to
							// that image's resource below; index 2 gives "res:I2".
							if(lv.Items[i,j].ImageIndex >= 0)
								image = "res:I"  + lv.Items[i,j].ImageIndex;
						}
						sReportLines +="<td>" + (image != null ? "<img ps-link=\"" + image + "\"/><br/>" : "") + (value != null ? value : "") + "</td>";
					}
					sReportLines += "</tr>";
				}
				sTable += sReportLines;
				sTable += "</table>";
				sXmlReport += sTable;
				sXmlReport = sXmlReport + "</div></div><div ps-section=\"ps/footer\">" + Tools.ReadString("PS.Footer.xml") + "</div>";
				sXmlReport += "<div ps-section=\"ps/resources/icons\">";
				// Each list image becomes a base64 ps-resource. It is scaled by Tools.ScaleImage
				// to its own width and height and encoded in imageFormat when one is given,
				// otherwise in its RawFormat. The type attribute is that format's ToString text.
				for(int i = 0; i < lv.Images.Count; i++)
				{
					string fileName = "res:I" + i;
					string ftype = "gif";
					string imageData = null;
					// Any failure leaves imageData null, so that image's resource is left out
					// while cells may still link to its name.
					try
					{
						MemoryStream stream = new MemoryStream();
                        Image thumb = Tools.ScaleImage(lv.Images[i].Width, lv.Images[i].Height, lv.Images[i]);
                        if (imageFormat != null)
                            thumb.Save(stream, imageFormat);
                        else
                            thumb.Save(stream, lv.Images[i].RawFormat);
                        
						if (imageFormat != null)
							ftype = imageFormat.ToString();
						else
							ftype = lv.Images[i].RawFormat.ToString();
						byte[] buffer = new byte[stream.Length];
						stream.Seek(0, SeekOrigin.Begin);
						stream.Read(buffer, 0, (int)(stream.Length));
						stream.Close();
						if(buffer != null)
							imageData = Convert.ToBase64String(buffer);
					}
					catch{}
					if(imageData != null)
						sXmlReport += "<ps-resource file=\"" + fileName + "\" type=\"" +  ftype +  "\"><![CDATA[" + imageData + "]]></ps-resource>";
				}
				// The script is read through Tools.ReadBytes under "PS.Scripts.LineSorter.js" and
				// written as a resource named "PS". If reading throws or gives null, the resource
				// is left out.
				string script = "PS";
				string stype = "text/javascript";
				string sData = null;
				try
				{
					byte[] scriptData = Tools.ReadBytes(script + ".Scripts.LineSorter.js");
					if(scriptData != null)
						sData = Convert.ToBase64String(scriptData);
				}
				catch{}
				if(sData != null)
					sXmlReport += "<ps-resource file=\"" + script + "\" type=\"" +  stype +  "\"><![CDATA[" + sData + "]]></ps-resource>";
				// The report icon points at the first image's resource name whether or not that
				// resource was written.
				sXmlReport += "<ps-icon file=\"res:I0\"/>";
				sXmlReport += "</div></body></html>";
				// A parse failure shows only a debug message and returns null, while exceptions
				// thrown during building reach the outer handler.
				try
				{
					document.LoadXml(sXmlReport);
				}
				catch(Exception exc)
				{
					MessagesStream.ShowMessageDebug(null,exc.ToString(),"Load Xml");
					document = null;
				}
				return document;
			}
			catch(Exception e)
			{
				MessagesStream.ShowMessageException(null, e.ToString(), "Load Xml");
				return null;
			}
		}
		/// <summary>
		/// Replaces the first character of three character sequences in the serialized text and
		/// reloads the result into the same object, so the caller's document changes too. LoadXml
		/// runs outside the try, so a parse error there reaches the caller; only a failed save
		/// returns false.
		/// </summary>
		public static bool SaveReportAsXmlFile(XmlDocument document, string sFileName)
		{
			if(document == null)
				return false;
			string s = document.OuterXml;
			s = s.Replace("\xED07\xED08\xED06", "\x5555\xED08\xED06");
			s = s.Replace("\xED07\xED08\xED03", "\x5555\xED08\xED03");
			s = s.Replace("\xED07\xED08\xED01", "\x5555\xED08\xED01");
			document.LoadXml(s);
			try
			{
				document.Save(sFileName);
				return true;
			}
			catch(Exception exc)
			{
				MessagesStream.ShowMessageDebug(null,exc.ToString(),"Save Word Document");
				return false;
			}
		}
		/// <summary>
		/// Applies the same rewrite and reload, then runs the embedded
		/// "WorkTracer.Reporting.XmlReport2Html.xsl" stylesheet and writes the output to sFileName.
		/// Any load, transform or write exception gives false.
		/// </summary>
		public static bool SaveReportAsHtmlFile(XmlDocument document, string sFileName)
		{
			if(document == null)
				return false;
			string s = document.OuterXml;
			s = s.Replace("\xED07\xED08\xED06", "\x5555\xED08\xED06");
			s = s.Replace("\xED07\xED08\xED03", "\x5555\xED08\xED03");
			s = s.Replace("\xED07\xED08\xED01", "\x5555\xED08\xED01");
			document.LoadXml(s);
			try
			{
				XslTransform oTransform = new XslTransform();
				System.IO.Stream xslStream = typeof(Report).Assembly.GetManifestResourceStream("WorkTracer.Reporting.XmlReport2Html.xsl");
				XmlTextReader xmlStylesheet = new XmlTextReader(xslStream);
				oTransform.Load(xmlStylesheet);
				StreamWriter resultFile = new StreamWriter(sFileName);
				oTransform.Transform(document, null, resultFile, null);
				resultFile.Close();
				return true;
			}
			catch(Exception exc)
			{
				MessagesStream.ShowMessageDebug(null,exc.ToString(),"Save Html Document");
				return false;
			}
		}
		/// <summary>
		/// Works like the HTML export but uses the XmlReport2MHtml.xsl stylesheet, and its messages
		/// carry the same "Save Html Document" title.
		/// </summary>
		public static bool SaveReportAsMHtmlFile(XmlDocument document, string sFileName)
		{
			if(document == null)
				return false;
			string s = document.OuterXml;
			s = s.Replace("\xED07\xED08\xED06", "\x5555\xED08\xED06");
			s = s.Replace("\xED07\xED08\xED03", "\x5555\xED08\xED03");
			s = s.Replace("\xED07\xED08\xED01", "\x5555\xED08\xED01");
			document.LoadXml(s);
			try
			{
				XslTransform oTransform = new XslTransform();
				System.IO.Stream xslStream = typeof(Report).Assembly.GetManifestResourceStream("WorkTracer.Reporting.XmlReport2MHtml.xsl");
				XmlTextReader xmlStylesheet = new XmlTextReader(xslStream);
				oTransform.Load(xmlStylesheet);
				StreamWriter resultFile = new StreamWriter(sFileName);
				oTransform.Transform(document, null, resultFile, null);
				resultFile.Close();
				return true;
			}
			catch(Exception exc)
			{
				MessagesStream.ShowMessageDebug(null,exc.ToString(),"Save Html Document");
				return false;
			}
		}
		/// <summary>
		/// Wraps the Word export, so any exception that escapes it gives false.
		/// </summary>
		public static bool SaveReportAsDocFile(XmlDocument document, string sFileName)
		{
			try
			{
				return SaveReportAsDocFileWord(document, sFileName);
			}
			catch{}
			return false;
		}
		/// <summary>
		/// Runs Word hidden and builds a new document in order: page header, page footer, then a
		/// heading and a table for each child of the content part, then SaveAs. It returns false
		/// for a null document or for an exception before saving, for example a null divNode when
		/// no content part is found.
		/// </summary>
		static private bool SaveReportAsDocFileWord(XmlDocument document, string sFileName)
		{
			if(document == null)
				return false;
			try
			{
				// The outer div with id "ps/content/перечень_работ" is the first element whose
				// name begins this path, so it is returned, and its child is the inner content div
				// that the loop below walks.
				XmlNode divNode = FindSubNode1(document, "ps/content/перечень_работ/перечень_работ.содержание");
				Word word = null;
				int iColumnsCount = 0;
				string fileName = sFileName.ToString();
				try
				{
					word = Word.CreateApplication();
					word.Visible = false;
					word.CreateDocument();
					// These look up attributes on the header row and footer div. In a document
					// from MakeXmlReportFromListView those elements carry no such attributes, so
					// the values are null, and null concatenates as empty text.
					string foot1right = Report.GetNodeValue(document, "ps/header/customer.header", "hr/mheader1");
					string foot1left = Report.GetNodeValue(document, "ps/header/customer.header", "hr/mheader2");
					string foot2right = Report.GetNodeValue(document, "ps/footer/customer.footer", "hr/mfooter1");
					string foot2left = Report.GetNodeValue(document, "ps/footer/customer.footer", "hr/mfooter2");
					// The header text is typed while the header view is selected and the footer
					// text while the footer view is, and the view goes back to the main document
					// before any content is added.
					word.ViewSeekView = Word.WdSeekView.wdSeekCurrentPageHeader;
					word.SelectionFieldsAdd(Word.WdFieldType.wdFieldData);
					word.SelectionFontSize = 12;
					word.SelectionTypeText = foot1right + "\x2039\xED06" + foot1left;
					word.SelectionBordersVisible(Word.WdBorderType.wdBorderBottom, true);
					word.ViewSeekView = Word.WdSeekView.wdSeekCurrentPageFooter;
					word.MoveDown(1);
					word.SelectionFontSize = 12;
					word.SelectionFieldsAdd(Word.WdFieldType.wdFieldData);
					word.SelectionTypeText = foot2right + "\x2039\xED06" + foot2left;
					word.SelectionBordersVisible(Word.WdBorderType.wdBorderTop, true);
					word.ViewSeekView = Word.WdSeekView.wdSeekMainDocument;
					word.MoveUp(1);
					// In a generated report the content div has one child, so one heading and one
					// table are written.
					foreach(XmlNode child in divNode.ChildNodes)
					{
						//Report header
						string reportHeader = Report.GetNodeValue(child, "h1");
						// GetNodeValue gives null when the block has no direct h1 child, and then
						// no heading paragraph is added.
						if(reportHeader != null)
						{
							word.ToLastParagraph();
							word.ParagraphRangeText = reportHeader;
							word.ParagraphRangeFontSize = 16;
							word.ParagraphRangeFontBold = true;
							word.ParagraphAlignment = Word.WdParagraphAlignment.wdAlignParagraphCenter;
							word.AddParagraph();
						}
						word.AddParagraph();
						//Table
						word.ToLastParagraph();
						word.ParagraphRangeFontSize = 12;
						word.ParagraphRangeFontBold = false;
						word.ParagraphAlignment = Word.WdParagraphAlignment.wdAlignParagraphLeft;
						// "table/tr" yields the first row, which is the header row. Its cell count
						// sets the column limit for this table's records, and a block without a
						// table keeps the previous count.
						XmlNode table = FindSubNode1(child, "table/tr");
						if(table != null)
						{
							iColumnsCount = table.ChildNodes.Count;
							word.AddTable(1, iColumnsCount);
							for(int i = 0; i < iColumnsCount; i++)
							{
								string str = table.ChildNodes[i].InnerText;
								// Header texts go through two substitutions and HtmlDecode before
								// they are written. Record cells below get the same treatment plus
								// the <#IMG removal.
								str = str.Replace("\x555C\xED03", " ");
								str = str.Replace("&#x5C5C;","\x5c");
								str = HtmlDecode(str);
								word.TableCellText(1, i + 1, str);
								word.TableCellFontBold(1, i + 1, true);
							}
						}
						XmlNode records = FindSubNode1(child, "table");
						if(records != null)
						{
							// the table's first row is its header (above), the rows after it are the records
							for(int i = 1; i < records.ChildNodes.Count; i++)
							{
								// Starting at index 1 skips the header row, so a header plus three
								// records gives three AddRow calls. Each new row is then filled at
								// RowIndex, and cells beyond iColumnsCount or beyond the record's
								// own count are skipped.
								word.AddRow();
								XmlNode record = records.ChildNodes[i];
								for(int j = 0; j < iColumnsCount && j < record.ChildNodes.Count; j++)
								{
									string str = record.ChildNodes[j].InnerText;
									str = str.Replace("\x555C\xED03", " ");
									str = str.Replace("&#x5C5C;", "\x5c");
									//Images in table cells shall be ignored.
									if(str.IndexOf("<#IMG") >= 0)
									{
										// Removes text from "<#IMG" up to, but not including, the
										// closing sequence: a start of 3 and an end of 12 removes
										// nine characters. If the closing sequence is absent, end
										// is -1 and the text is kept. Only the first occurrence is
										// removed.
										int start = str.IndexOf("<#IMG");
										int end = str.IndexOf("\xED03\xED06",start);
										if(end > 0)
											str = str.Remove(start, end - start);
									}
									str = HtmlDecode(str);
									int row = word.RowIndex;
									word.TableCellText(row, j + 1, str);
									word.TableCellFontBold(row, j + 1, false);
								}
							}
							word.AddParagraph();
							word.AddParagraph();
						}
					}
					// A failed save is reported, but the method still returns true.
					try
					{
						word.SaveAs(fileName);
					}
					catch(Exception exc)
					{
						MessagesStream.Exception(exc);
					}
					return true;
				}
				finally
				{
					// Close and Quit each sit in their own try, so Quit still runs when Close
					// throws, and GC.Collect runs on every path.
					try
					{
						if (word != null)
							word.Close();
					}
					catch{}
					try
					{
						if (word != null)
							word.Quit();
					}
					catch{}
					System.GC.Collect();
				}
			}
			catch(Exception e)
			{
				MessagesStream.ShowMessageException(null, e.ToString(), "Save Word Document");
				return false;
			}
		}
		public static bool SaveReportAsExcelFile(XmlDocument document, string sFileName)
		{
			try
			{
				return SaveReportAsExcelFileExcel(document, sFileName);
			}
			catch{}
			return false;
		}
		/// <summary>
		/// Values and formats are written at the wrapper's current cell, which Range sets and
		/// Offset moves. The layout is: header texts in row 1, a blank row, then a heading and a
		/// bordered table per block, and footer texts below the last table.
		/// </summary>
		static private bool SaveReportAsExcelFileExcel(XmlDocument document, string sFileName)
		{
			if(document == null)
				return false;
			// The culture is captured before switching to ru-RU so that finally can restore it on
			// every path, failures included.
			CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
			try
			{
				XmlNode divNode = FindSubNode1(document, "ps/content/перечень_работ/перечень_работ.содержание");
				
				string fileName = sFileName.ToString();
				
				Excel excel = null;
				int iColumnsCount = 0;
				try
				{
					CultureInfo cI = new CultureInfo("ru-RU");
					Thread.CurrentThread.CurrentCulture = cI;
					excel = Excel.CreateApplication();
					excel.Visible = false;
					excel.CreateWorkbook();
					string foot1right = Report.GetNodeValue(document, "ps/header/customer.header", "hr/mheader1");
					string foot1left = Report.GetNodeValue(document, "ps/header/customer.header", "hr/mheader2");
					string foot2right = Report.GetNodeValue(document, "ps/footer/customer.footer", "hr/mfooter1");
					string foot2left = Report.GetNodeValue(document, "ps/footer/customer.footer", "hr/mfooter2");
					// foot1right goes into A1, left-aligned, and foot1left into B1, right-aligned,
					// both with a thin bottom border. Content starts at A3, which leaves row 2
					// empty.
					excel.Range("A1", null);
					excel.Borders(Excel.XlBordersIndex.xlEdgeBottom, "LineStyle", Excel.XlLineStyle.xlContinuous);
					excel.Borders(Excel.XlBordersIndex.xlEdgeBottom, "Weight", Excel.XlBorderWeight.xlThin);
					excel.Value2 = foot1right;
					excel.FontBold = false;
					excel.FontSize = 10;
					excel.VerticalAlignment = Excel.XlVAlign.xlVAlignBottom;
					excel.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
					excel.Offset(0, 1);
					excel.Borders(Excel.XlBordersIndex.xlEdgeBottom, "LineStyle", Excel.XlLineStyle.xlContinuous);
					excel.Borders(Excel.XlBordersIndex.xlEdgeBottom, "Weight", Excel.XlBorderWeight.xlThin);
					excel.Value2 = foot1left;
					excel.FontBold = false;
					excel.FontSize = 10;
					excel.VerticalAlignment = Excel.XlVAlign.xlVAlignBottom;
					excel.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
					int row = 1;
					excel.Range("A3", null);

					foreach(XmlNode child in divNode.ChildNodes)
					{
						//Report header
						string reportHeader = Report.GetNodeValue(child, "h1");
						// Two sequences are replaced by spaces. Offset(2, 0) then leaves a blank
						// row below the heading.
						if(reportHeader != null)
						{
							reportHeader = reportHeader.Replace("\xED07\xED06", " ");
							reportHeader = reportHeader.Replace("\xED07\xED03", " ");
							excel.Value2 = reportHeader;
							excel.FontBold = true;
							excel.FontSize = 16;
							excel.Offset(2, 0);
						}
						//Table
						XmlNode table = FindSubNode1(child, "table/tr");

						if(table != null)
						{
							iColumnsCount = table.ChildNodes.Count;
							// Each header cell gets width 32, thin borders on all four edges and
							// bold 10-point text, then the cursor moves right. Offset(1,
							// -iColumnsCount) returns to the first column of the next row: three
							// columns starting at A5 end at D5 and come back to A6.
							for(int i = 0; i < iColumnsCount; i++)
							{
								string str = table.ChildNodes[i].InnerText;
								str = str.Replace("\x555C\xED03", " ");
								str = str.Replace("&#x5C5C;","\x5c");
								str = Report.HtmlDecode(str);
                                excel.ColumnWidth = 32;
								excel.Borders(Excel.XlBordersIndex.xlEdgeBottom, "LineStyle", Excel.XlLineStyle.xlContinuous);
								excel.Borders(Excel.XlBordersIndex.xlEdgeTop, "LineStyle", Excel.XlLineStyle.xlContinuous);
								excel.Borders(Excel.XlBordersIndex.xlEdgeRight, "LineStyle", Excel.XlLineStyle.xlContinuous);
								excel.Borders(Excel.XlBordersIndex.xlEdgeLeft, "LineStyle", Excel.XlLineStyle.xlContinuous);
								excel.Borders(Excel.XlBordersIndex.xlEdgeBottom, "Weight", Excel.XlBorderWeight.xlThin);
								excel.Borders(Excel.XlBordersIndex.xlEdgeTop, "Weight", Excel.XlBorderWeight.xlThin);
								excel.Borders(Excel.XlBordersIndex.xlEdgeRight, "Weight", Excel.XlBorderWeight.xlThin);
								excel.Borders(Excel.XlBordersIndex.xlEdgeLeft, "Weight", Excel.XlBorderWeight.xlThin);
								excel.Value2 = str;
								excel.FontBold = true;
								excel.FontSize = 10;
								excel.Offset(0, 1);
							}
							excel.Offset(1, - iColumnsCount);
							row = excel.Row;
						}
						XmlNode records = FindSubNode1(child, "table");
						if(records != null)
						{
							// the table's first row is its header (above), the rows after it are the records
							for(int i = 1; i < records.ChildNodes.Count; i++)
							{
								row++;
								int column = 0;
								XmlNode record = records.ChildNodes[i];
								column = 0;
								// Each record writes at most iColumnsCount cells. Offset(1,
								// -column) moves back by the number of cells actually written, so
								// a short record still returns to the first column: two cells from
								// A7 end at C7 and come back to A8.
								for(;column < iColumnsCount && column < record.ChildNodes.Count; column++)
								{
									string str = record.ChildNodes[column].InnerText;
									str = str.Replace("\x555C\xED03", " ");
									str = str.Replace("&#x5C5C;","\x5c");
									//Images in table cells shall be ignored.
									if(str.IndexOf("<#IMG") >= 0)
									{
										int start = str.IndexOf("<#IMG");
										int end = str.IndexOf("\xED03\xED06",start);
										if(end > 0)
											str = str.Remove(start, end - start);
									}
									str = Report.HtmlDecode(str);
									str = str.Replace("\xED07\xED08\xED06", "\x5c");
									str = str.Replace("\xED07\xED08\xED03", "\x5c");
									excel.FontBold = false;
									excel.FontSize = 10;
									excel.WrapText = true;
									excel.VerticalAlignment = Excel.XlVAlign.xlVAlignTop;
									excel.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
									// "@" is Excel's text number format, so values stay as text
									// and are not turned into numbers or dates.
									excel.NumberFormat = "@";
									excel.Value2 = str;
									excel.Borders(Excel.XlBordersIndex.xlEdgeBottom, "LineStyle", Excel.XlLineStyle.xlContinuous);
									excel.Borders(Excel.XlBordersIndex.xlEdgeTop, "LineStyle", Excel.XlLineStyle.xlContinuous);
									excel.Borders(Excel.XlBordersIndex.xlEdgeRight, "LineStyle", Excel.XlLineStyle.xlContinuous);
									excel.Borders(Excel.XlBordersIndex.xlEdgeLeft, "LineStyle", Excel.XlLineStyle.xlContinuous);
									excel.Borders(Excel.XlBordersIndex.xlEdgeBottom, "Weight", Excel.XlBorderWeight.xlThin);
									excel.Borders(Excel.XlBordersIndex.xlEdgeTop, "Weight", Excel.XlBorderWeight.xlThin);
									excel.Borders(Excel.XlBordersIndex.xlEdgeRight, "Weight", Excel.XlBorderWeight.xlThin);
									excel.Borders(Excel.XlBordersIndex.xlEdgeLeft, "Weight", Excel.XlBorderWeight.xlThin);
									excel.Offset(0, 1);
								}
								excel.Offset(1, - column);
							}
							// Moving two rows down after each table leaves one blank row before
							// the next block.
							excel.Offset(2, 0);
						}
					}

					// The footer goes two rows below the last content: foot2right left-aligned
					// with a top border, and foot2left right-aligned in the next cell.
					excel.Offset(2, 0);
					excel.Borders(Excel.XlBordersIndex.xlEdgeTop, "LineStyle", Excel.XlLineStyle.xlContinuous);
					excel.Borders(Excel.XlBordersIndex.xlEdgeTop, "Weight", Excel.XlBorderWeight.xlThin);
					excel.Value2 = foot2right;
					excel.FontBold = false;
					excel.FontSize = 10;
					excel.VerticalAlignment = Excel.XlVAlign.xlVAlignTop;
					excel.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
					excel.Offset(0, 1);
					excel.Borders(Excel.XlBordersIndex.xlEdgeTop, "LineStyle", Excel.XlLineStyle.xlContinuous);
					excel.Borders(Excel.XlBordersIndex.xlEdgeTop, "Weight", Excel.XlBorderWeight.xlThin);
					excel.Value2 = foot2left;
					excel.FontBold = false;
					excel.FontSize = 10;
					excel.VerticalAlignment = Excel.XlVAlign.xlVAlignTop;
					excel.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
					// As in the Word export, a failed save is shown as an error but the method
					// still returns true.
					try
					{
						excel.SaveAs(fileName);
					}
					catch(Exception exc)
					{
						MessagesStream.ShowMessageError(null,exc.Message);
					}
					return true;
				}
				finally
				{
					// Close and Quit run independently, and the culture is restored and GC.Collect
					// runs on every path.
					try
					{
						if (excel != null)
							excel.Close();
					}
					catch{}
					try
					{
						if (excel != null)
							excel.Quit();
					}
					catch{}
					Thread.CurrentThread.CurrentCulture = currentCulture;
					System.GC.Collect();
				}
			}
			catch(Exception e)
			{
				MessagesStream.ShowMessageException(null, e.ToString(), "Save Excel Document");
				return false;
			}
		}
		/// <summary>
		/// Searches all elements in document order and returns the first match, so an outer part
		/// whose name begins the path wins over a deeper one. An element's id takes precedence over
		/// its ps-section. For example, "ps/header/customer.header" matches the header row, whose
		/// ps-section is "ps/header", because the path starts with "ps/header/".
		/// </summary>
		static private XmlNode FindSubNode1(XmlDocument node, string path)
		{
			if(node == null || path == null)
				return null;
			// a report names its parts by their id or ps-section ("ps/content/перечень_работ", "ps/footer"): the node is
			// the part whose name begins the path
			foreach(XmlElement element in node.GetElementsByTagName("*"))
			{
				string name = element.HasAttribute("id") ? element.GetAttribute("id") : element.GetAttribute("ps-section");
				if(name.Length > 0 && (path == name || path.StartsWith(name + "/")))
					return element;
			}
			return null;
		}
		/// <summary>
		/// Walks the path one segment at a time, split on '/' or '\', and each time steps into the
		/// first child whose Name equals the segment; it returns null as soon as one is missing.
		/// Empty segments are skipped, so "table//tr" acts like "table/tr". A null node gives null,
		/// and a null or empty path gives the node itself. Name includes any prefix, so a prefixed
		/// element needs a prefixed segment.
		/// </summary>
		static private XmlNode FindSubNode1(XmlNode node, string path)
		{
			if(node == null)
				return node;
			if(path == null || path.Length == 0)
				return node;
			char[] delimiters2 = new char[] {'\\','/'};
			string[] path2 = path.Split(delimiters2);
			foreach(string s in path2)
			{
				if(s.Length > 0)
				{
					bool found = false;
					for(int i = 0; i < node.ChildNodes.Count; i++)
					{
						if(node.ChildNodes[i].Name == s)
						{
							found = true;
							node = node.ChildNodes[i];
							break;
						}
					}
					if(!found)
					{
						return null;
					}
				}
			}
			return node;
		}
		/// <summary>
		/// Returns the matched part's InnerText, which joins the text of all its descendants, or
		/// null when nothing matches.
		/// </summary>
		static private string GetNodeValue(XmlDocument document,string path)
		{
			XmlNode o = FindSubNode1(document,path);
			if(o == null)
				return null;
			return o.InnerText;
		}
		/// <summary>
		/// Returns the InnerText of the node reached by the relative child path from the given
		/// node, or null when a step is missing.
		/// </summary>
		static private string GetNodeValue(XmlNode document,string path)
		{
			XmlNode o = FindSubNode1(document,path);
			if(o == null)
				return null;
			return o.InnerText;
		}
		/// <summary>
		/// Returns the value of attribute attr on the matched part. It gives null when any argument
		/// is null, no part matches or the attribute is absent.
		/// </summary>
		static private string GetNodeValue(XmlDocument document,string path,string attr)
		{
			if(document == null || path == null || attr == null)
				return null;
			XmlNode o = FindSubNode1(document,path);
			if(o == null)
				return null;
			if(o.Attributes[attr] != null && o.Attributes[attr].Value != null)
				return o.Attributes[attr].Value;
			return null;
		}
	}
}
