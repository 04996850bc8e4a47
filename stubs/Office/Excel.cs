// STAND-IN for the Excel application ("Excel.Application") that WorkTracer.Reporting.Office.Excel drives by
// late-bound calls. Office is not on this machine and Mono cannot create objects by ProgID, so Excel.CreateApplication
// falls back to this type where the ProgID can't be resolved. It serves only the members that Excel.cs invokes by
// name (the parameterized properties Item, Range, Offset and Borders as indexers of those names); it keeps the values
// written into the first worksheet's cells, and SaveAs writes the sheet to the file as plain text (UTF-8): a line per
// row, the cells separated by tabs. Fonts, borders, alignment, widths and number formats are accepted and not kept.

namespace Office.Excel
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;

    public class Application
    {
        readonly Workbooks workbooks = new Workbooks();

        public object Visible { get; set; }
        public Workbooks Workbooks { get { return workbooks; } }

        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        public Workbook Add()
        {
            return new Workbook();
        }
    }

    public class Workbook
    {
        readonly Worksheets worksheets = new Worksheets();

        public Worksheets Worksheets { get { return worksheets; } }

        public void SaveAs(object fileName, object fileFormat = null, object password = null, object writeResPassword = null,
            object readOnlyRecommended = null, object createBackup = null, object accessMode = null,
            object conflictResolution = null, object addToMru = null, object textCodepage = null,
            object textVisualLayout = null, object local = null)
        {
            worksheets[1].Save((string)fileName);
        }

        public void Close(object saveChanges = null, object fileName = null, object routeWorkbook = null)
        {
        }
    }

    public class Worksheets
    {
        readonly Worksheet first = new Worksheet();

        /// <summary>The worksheet by its 1-based index: a new workbook has one.</summary>
        public Worksheet this[object index]
        {
            get { return first; }
        }
    }

    public class Worksheet
    {
        readonly SortedDictionary<int, SortedDictionary<int, string>> rows = new SortedDictionary<int, SortedDictionary<int, string>>();

        /// <summary>The cell named by an address such as "A3" (the second corner is not used).</summary>
        [IndexerName("Range")]
        public Range this[object cell1, object cell2 = null]
        {
            get
            {
                string address = ((string)cell1).ToUpperInvariant();
                int column = 0, i = 0;
                for (; i < address.Length && char.IsLetter(address[i]); i++)
                    column = column * 26 + address[i] - 'A' + 1;
                return new Range(this, int.Parse(address.Substring(i)), column);
            }
        }

        internal void Set(int row, int column, object value)
        {
            if (!rows.ContainsKey(row))
                rows[row] = new SortedDictionary<int, string>();
            rows[row][column] = System.Convert.ToString(value);
        }

        internal void Save(string fileName)
        {
            StringBuilder text = new StringBuilder();
            int lastRow = 0;
            foreach (KeyValuePair<int, SortedDictionary<int, string>> row in rows)
            {
                for (; lastRow < row.Key - 1; lastRow++)
                    text.AppendLine();
                lastRow = row.Key;
                string[] cells = new string[row.Value.Keys.Max()];
                foreach (KeyValuePair<int, string> cell in row.Value)
                    cells[cell.Key - 1] = cell.Value;
                text.AppendLine(string.Join("\t", cells));
            }
            File.WriteAllText(fileName, text.ToString(), Encoding.UTF8);
        }
    }

    /// <summary>The borders of a range, by their index (a class of its own: a type's indexers share one name).</summary>
    public class RangeBorders
    {
        [IndexerName("Borders")]
        public Border this[object index]
        {
            get { return new Border(); }
        }
    }

    public class Range : RangeBorders
    {
        readonly Worksheet sheet;
        readonly int row, column;
        readonly Font font = new Font();

        internal Range(Worksheet sheet, int row, int column)
        {
            this.sheet = sheet;
            this.row = row;
            this.column = column;
        }

        /// <summary>The cell the given rows and columns away.</summary>
        [IndexerName("Offset")]
        public Range this[object rows, object columns]
        {
            get { return new Range(sheet, row + System.Convert.ToInt32(rows), column + System.Convert.ToInt32(columns)); }
        }

        public int Row { get { return row; } }
        public object Value2 { set { sheet.Set(row, column, value); } }
        public Font Font { get { return font; } }
        public object VerticalAlignment { get; set; }
        public object HorizontalAlignment { get; set; }
        public object ColumnWidth { get; set; }
        public object NumberFormat { get; set; }
        public object WrapText { get; set; }
    }

    public class Font
    {
        public object Bold { get; set; }
        public object Size { get; set; }
    }

    public class Border
    {
        public object LineStyle { get; set; }
        public object Weight { get; set; }
    }
}
