// STAND-IN for the Word application ("Word.Application") that WorkTracer.Reporting.Office.Word drives by late-bound
// calls. Office is not on this machine and Mono cannot create objects by ProgID, so Word.CreateApplication falls back
// to this type where the ProgID can't be resolved. It serves only the members that Word.cs invokes by name, in Word's
// object chain (application, active window, active pane, its selection and view); it keeps the document's paragraphs, tables and the text typed
// into the page header and footer, and SaveAs writes them to the file as plain text (UTF-8): the header lines, then
// each paragraph as a line and each table row as a line of cells separated by tabs, then the footer lines.
// Fonts, borders, fields and alignment are accepted and not kept.

namespace Office.Word
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    public class Application
    {
        readonly Documents documents = new Documents();

        public object Visible { get; set; }
        public Documents Documents { get { return documents; } }
        public Window ActiveWindow { get { return documents.Active == null ? null : new Window(documents.Active.Selection); } }

        public void Quit(object saveChanges = null, object originalFormat = null, object routeDocument = null)
        {
        }
    }

    public class Documents
    {
        internal Document Active;

        public Document Add(object template = null, object newTemplate = null, object documentType = null, object visible = null)
        {
            Active = new Document();
            return Active;
        }
    }

    public class Document
    {
        internal readonly List<object> Items = new List<object>();
        internal readonly List<string> Header = new List<string>();
        internal readonly List<string> Footer = new List<string>();
        internal readonly Selection Selection;
        readonly Content content;
        readonly Tables tables;

        public Document()
        {
            content = new Content(this);
            tables = new Tables(this);
            Selection = new Selection(this);
            Items.Add(new Paragraph());
        }

        public Content Content { get { return content; } }
        public Tables Tables { get { return tables; } }

        public void SaveAs(object fileName, object fileFormat = null, object lockComments = null, object password = null,
            object addToRecentFiles = null, object writePassword = null, object readOnlyRecommended = null,
            object embedTrueTypeFonts = null, object saveNativePictureFormat = null, object saveFormsData = null,
            object saveAsAoceLetter = null, object encoding = null, object insertLineBreaks = null,
            object allowSubstitutions = null, object lineEnding = null, object addBiDiMarks = null)
        {
            StringBuilder text = new StringBuilder();
            foreach (string line in Header)
                text.AppendLine(line);
            foreach (object item in Items)
            {
                Table table = item as Table;
                if (table == null)
                    text.AppendLine(((Paragraph)item).Text);
                else
                    foreach (string[] row in table.Cells)
                        text.AppendLine(string.Join("\t", row));
            }
            foreach (string line in Footer)
                text.AppendLine(line);
            File.WriteAllText((string)fileName, text.ToString(), Encoding.UTF8);
        }

        public void Close(object saveChanges = null, object originalFormat = null, object routeDocument = null)
        {
        }
    }

    public class Content
    {
        readonly Document document;

        internal Content(Document document)
        {
            this.document = document;
        }

        public Paragraphs Paragraphs { get { return new Paragraphs(document); } }

        public void InsertParagraphAfter(object unused = null)
        {
            document.Items.Add(new Paragraph());
        }
    }

    public class Paragraphs
    {
        readonly Document document;

        internal Paragraphs(Document document)
        {
            this.document = document;
        }

        /// <summary>The document's last paragraph (a table at the end gets a paragraph after it).</summary>
        public Paragraph Last
        {
            get
            {
                Paragraph last = document.Items[document.Items.Count - 1] as Paragraph;
                if (last == null)
                {
                    last = new Paragraph();
                    document.Items.Add(last);
                }
                return last;
            }
        }

        public object Alignment { get; set; }
    }

    public class Paragraph
    {
        readonly Font font = new Font();

        public string Text { get; set; }
        public Font Font { get { return font; } }
    }

    public class Font
    {
        public object Bold { get; set; }
        public object Size { get; set; }
    }

    /// <summary>The selection: its text goes to the page header, the footer or the document, as the view's SeekView says.</summary>
    public class Selection
    {
        const int SeekCurrentPageHeader = 9;
        const int SeekCurrentPageFooter = 10;
        readonly Document document;
        readonly Font font = new Font();
        readonly View view = new View();

        internal Selection(Document document)
        {
            this.document = document;
        }

        internal View View { get { return view; } }
        public Fields Fields { get { return new Fields(); } }
        public object Range { get { return null; } }
        public Font Font { get { return font; } }
        public Borders Borders { get { return new Borders(); } }

        public void TypeText(string text)
        {
            int seekView = view.SeekView == null ? 0 : System.Convert.ToInt32(view.SeekView);
            if (seekView == SeekCurrentPageHeader)
                document.Header.Add(text);
            else if (seekView == SeekCurrentPageFooter)
                document.Footer.Add(text);
            else
                document.Content.Paragraphs.Last.Text += text;
        }

        public void MoveUp(object unit = null, object count = null, object extend = null)
        {
        }

        public void MoveDown(object unit = null, object count = null, object extend = null)
        {
        }
    }

    public class Window
    {
        readonly Pane pane;

        internal Window(Selection selection)
        {
            pane = new Pane(selection);
        }

        public Pane ActivePane { get { return pane; } }
    }

    /// <summary>The window's pane: the document's selection, and the view whose SeekView that selection types into.</summary>
    public class Pane
    {
        readonly Selection selection;

        internal Pane(Selection selection)
        {
            this.selection = selection;
        }

        public Selection Selection { get { return selection; } }
        public View View { get { return selection.View; } }
    }

    public class View
    {
        public object SeekView { get; set; }
    }

    public class Fields
    {
        public object Add(object range, object type = null, object text = null, object preserveFormatting = null)
        {
            return null;
        }
    }

    public class Borders
    {
        public Border Item(object index)
        {
            return new Border();
        }
    }

    public class Border
    {
        public object Visible { get; set; }
    }

    public class Tables
    {
        readonly Document document;

        internal Tables(Document document)
        {
            this.document = document;
        }

        /// <summary>A table of the given size in place of the paragraph.</summary>
        public Table Add(object range, object numRows, object numColumns, object defaultTableBehavior = null, object autoFitBehavior = null)
        {
            Table table = new Table(System.Convert.ToInt32(numRows), System.Convert.ToInt32(numColumns));
            int index = document.Items.IndexOf(range);
            if (index < 0)
                document.Items.Add(table);
            else
                document.Items[index] = table;
            return table;
        }
    }

    public class Table
    {
        internal readonly List<string[]> Cells = new List<string[]>();
        readonly int columns;
        readonly Rows rows;

        internal Table(int rowCount, int columns)
        {
            this.columns = columns;
            rows = new Rows(this);
            for (int i = 0; i < rowCount; i++)
                rows.Add();
        }

        public Rows Rows { get { return rows; } }

        internal string[] NewRow()
        {
            string[] row = new string[columns];
            Cells.Add(row);
            return row;
        }

        /// <summary>The cell at the 1-based row and column.</summary>
        public Cell Cell(object row, object column)
        {
            return new Cell(Cells[System.Convert.ToInt32(row) - 1], System.Convert.ToInt32(column) - 1);
        }
    }

    public class Rows
    {
        readonly Table table;

        internal Rows(Table table)
        {
            this.table = table;
        }

        public Row Add(object beforeRow = null)
        {
            table.NewRow();
            return new Row(table.Cells.Count);
        }
    }

    public class Row
    {
        readonly int index;

        internal Row(int index)
        {
            this.index = index;
        }

        public int Index { get { return index; } }
    }

    public class Cell
    {
        readonly CellRange range;

        internal Cell(string[] row, int column)
        {
            range = new CellRange(row, column);
        }

        public CellRange Range { get { return range; } }
    }

    public class CellRange
    {
        readonly string[] row;
        readonly int column;
        readonly Font font = new Font();

        internal CellRange(string[] row, int column)
        {
            this.row = row;
            this.column = column;
        }

        public string Text
        {
            get { return row[column]; }
            set { row[column] = value; }
        }

        public Font Font { get { return font; } }
    }
}
