/*
 * Drives an Excel application through late-bound COM calls made with reflection, with no typed
 * interop classes. A caller first gets the wrapper from CreateApplication and then calls
 * CreateWorkbook, which keeps the new workbook and its first worksheet. Cell writes straight to
 * that sheet, while Range and Offset choose the current range that the border, font, alignment,
 * width, format and value members act on. SaveAs, Close and Quit end the session, and the
 * finalizer calls Quit if the caller did not. Failures are recorded in LastError and passed to
 * Info, then reported as false, as -1, or not at all for setters.
 */
using System;
using System.Reflection;

namespace WorkTracer.Reporting.Office
{
    public class Excel
    {
        /// <summary>
        /// The enum values are boxed and passed unchanged as COM property arguments, so each number
        /// must be the one Excel expects for that property.
        /// </summary>
        public enum XlLineStyle
        {
            xlContinuous        = 1,
            xlDash              = -4115,
            xlDashDot           = 4,
            xlDashDotDot        = 5,
            xlDot               = -4118,
            xlDouble            = -4119,
            xlLineStyleNone     = -4142,
            xlSlantDashDot      = 13,
        }

        public enum XlBorderWeight
        {
            xlHairline      = 1,
            xlMedium        = -4138,
            xlThick         = 4,
            xlThin          = 2,
        }

        public enum XlBordersIndex
        {
            xlDiagonalDown      = 5,
            xlDiagonalUp        = 6,
            xlEdgeBottom        = 9,
            xlEdgeLeft          = 7,
            xlEdgeRight         = 10,
            xlEdgeTop           = 8,
            xlInsideHorizontal  = 12,
            xlInsideVertical    = 11,
        }

        public enum XlVAlign
        {
            xlVAlignBottom                = -4107,
            xlVAlignCenter                = -4108,
            xlVAlignDistributed           = -4117,
            xlVAlignJustify               = -4130,
            xlVAlignTop                   = -4160
        }

        public enum XlHAlign
        {
            xlHAlignCenter                = -4108,
            xlHAlignCenterAcrossSelection = 7,
            xlHAlignDistributed           = -4117,
            xlHAlignFill                  = 5,
            xlHAlignGeneral               = 1,
            xlHAlignJustify               = -4130,
            xlHAlignLeft                  = -4131,
            xlHAlignRight                 = -4152,
        }

        /// <summary>
        /// SaveAs passes only xlWorkbookNormal from this list.
        /// </summary>
        public enum XlFileFormat
        {
            xlAddIn                 = 18,
            xlCSV                   = 6,
            xlCSVMac                = 22,
            xlCSVMSDOS              = 24,
            xlCSVWindows            = 23,
            xlCurrentPlatformText   = -4158,
            xlDBF2                  = 7,
            xlDBF3                  = 8,
            xlDBF4                  = 11,
            xlDIF                   = 9,
            xlExcel2                = 16,
            xlExcel2FarEast         = 27,
            xlExcel3                = 29,
            xlExcel4                = 33,
            xlExcel4Workbook        = 35,
            xlExcel5                = 39,
            xlExcel7                = 39,
            xlExcel9795             = 43,
            xlHtml                  = 44,
            xlIntlAddIn             = 26,
            xlIntlMacro             = 25,
            xlSYLK                  = 2,
            xlTemplate              = 17,
            xlTextMac               = 19,
            xlTextMSDOS             = 21,
            xlTextPrinter           = 36,
            xlTextWindows           = 20,
            xlUnicodeText           = 42,
            xlWebArchive            = 45,
            xlWJ2WD1                = 14,
            xlWJ3                   = 40,
            xlWJ3FJ3                = 41,
            xlWK1                   = 5,
            xlWK1ALL                = 31,
            xlWK1FMT                = 30,
            xlWK3                   = 15,
            xlWK3FM3                = 32,
            xlWK4                   = 38,
            xlWKS                   = 4,
            xlWorkbookNormal        = -4143,
            xlWorks2FarEast         = 28,
            xlWQ1                   = 34,
            xlXMLSpreadsheet        = 46
        }

        public enum XlSaveAsAccessMode
        {
            xlExclusive         = 3,
            xlNoChange          = 1,
            xlShared            = 2
        }

        #region Private Variables

        /// <summary>
        /// The Excel application object. It is null before CreateApplication and after Quit, and
        /// Quit and SaveAs test it for null.
        /// </summary>
        private object m_objApp     = null;
        private object m_objBooks   = null;
        /// <summary>
        /// The workbook added by CreateWorkbook. Close sets it back to null, so SaveAs then returns
        /// false.
        /// </summary>
        private object m_objBook    = null;
        private object m_objSheets  = null;

        /// <summary>
        /// Holds the first worksheet (Worksheets.Item(1)), not a single cell. Cell and Range
        /// resolve their address strings against it.
        /// </summary>
        private object m_objCell    = null;
        /// <summary>
        /// The current range that Borders, Font, alignment, width, format, Value2 and Row read.
        /// Range replaces it, and Offset replaces it with a shifted copy.
        /// </summary>
        private object m_objRange   = null;

        /// <summary>
        /// Overwritten by every failure, including those inside the private helpers, and never
        /// cleared on success. Read it right after a call returns false.
        /// </summary>
        private string m_strLastError;

        #endregion

        /// <summary>
        /// Private, so the only way to get an instance is CreateApplication, which guarantees an
        /// application object exists.
        /// </summary>
        private Excel() { }

        // destructor
        ~Excel()
        {
            // If Quit already ran, it suppressed finalization, so this only runs for instances
            // that were never quit. Quit returns false at once when m_objApp is null.
            Quit();
        }

        public string LastError
        {
            get { return m_strLastError; }
            set { m_strLastError = value; }
        }

        private void Info(Exception e)
        {
            MessagesStream.Exception(e);
        }

        /// <summary>
        /// Start new instance of Excel 
        /// </summary>
        /// <returns></returns>
        public static Excel CreateApplication()
        {
            // The wrapper is built before the COM object exists. If creation throws, the exception
            // leaves the method and the half-built instance is never returned.
            Excel wb = new Excel();
            try
            {
                Type objClassType;
                // GetTypeFromProgID returns null when the ProgID is not registered, and a
                // NotImplementedException is treated the same way. Either case falls through to
                // the name lookup below, which passes throwOnError true, so an unresolved name
                // throws instead of returning null.
                try { objClassType = Type.GetTypeFromProgID("Excel.Application"); }
                catch (NotImplementedException) { objClassType = null; }
                // where the ProgID can't be resolved (no Office, or no COM as under Mono): the stand-in of that name (stubs/Office)
                if (objClassType == null)
                    objClassType = Type.GetType("Office.Excel.Application", true);
                // Creating the instance from the resolved type starts the application.
                wb.m_objApp         = Activator.CreateInstance(objClassType);
                // Starts hidden. CreateWorkbook makes it visible only after the workbook and sheet
                // are set up.
                wb.SetProperty(wb.m_objApp, "Visible", false);
            }
            catch(Exception ex)
            {
                throw ex;
            }
            return wb;
        }

        /// <summary>
        /// Create new Workbook in running Excel
        /// </summary>
        public bool CreateWorkbook()
        {
            try
            {
                // GetProperty and InvokeMethod return null on failure instead of throwing, so a
                // failed lookup here can pass null down the chain rather than reaching the catch.
                m_objBooks   = GetProperty(m_objApp, "Workbooks");
                // A null argument array calls Add with no arguments, which creates a workbook with
                // the default sheets.
                m_objBook    = InvokeMethod(m_objBooks, "Add", (Object[]) null);
            }
            catch(Exception e)
            {
                m_strLastError = e.Message;
                Info(e);
                return false;
            }
            // Runs outside the try, so a failure here is only recorded by the helper, and the
            // method still returns true.
            m_objSheets  = GetProperty(m_objBook, "Worksheets");
            // Item(1) selects the first worksheet. Cell and Range rely on this field being set
            // before they are called.
            if(m_objSheets!=null)
                m_objCell    = GetProperty(m_objSheets, "Item", 1);
            // open it in
            if(m_objApp!=null)
                SetProperty(m_objApp, "Visible", true);
            return true;
        }

        /// <summary>
        /// Write-only. On failure it records the error without signalling the caller.
        /// </summary>
        public bool Visible
        {
            set
            {
                try
                {
                    SetProperty(m_objApp, "Visible", value);
                }
                catch(Exception e)
                {
                    m_strLastError = e.Message;
                    Info(e);
                }
            }
        }

        /// <summary>
        ///  Set cell 1-10, a-z, value
        /// </summary>
        public bool Cell(int iRow, char chColumn, object objValue)
        {
            try
            {
                // Builds an A1-style address from the column letter and the row. For example, row
                // 3 and 'B' give "B3". One char means only single-letter columns can be reached,
                // and Missing.Value fills the optional second Range argument.
                object objCell   = GetProperty(m_objCell, "Range", (Object) chColumn.ToString()+iRow.ToString(), (Object) System.Reflection.Missing.Value);
                SetProperty(objCell, "Value", objValue);
            }
            catch(Exception e)
            {
                m_strLastError = e.Message;
                Info(e);
                return false;
            }
            return true;
        }

        /// <summary>
        ///  Set range of cells
        /// </summary>
        public bool Range(string cell1, string cell2)
        {
            try
            {
                // A null address becomes Missing.Value, so Range("A2", null) selects the single
                // cell A2, while Range("A1", "C3") selects the rectangle between the two corners.
                m_objRange = GetProperty(m_objCell, "Range", (cell1 != null ? (Object) cell1 : System.Reflection.Missing.Value), (cell2 != null ? (Object) cell2 : System.Reflection.Missing.Value));
            }
            catch(Exception e)
            {
                m_strLastError = e.Message;
                Info(e);
                return false;  
            }            
            return true;
        }

        /// <summary>
        /// Offset range +rows and +columns
        /// </summary>
        /// <returns></returns>
        public bool Offset(int rows, int columns)
        {
            try
            {
                // Replaces the current range with one shifted by the given rows and columns. For
                // example, A1 with Offset(2, 1) becomes B3. Negative values shift up or left.
                m_objRange = GetProperty(m_objRange, "Offset", (Object) rows, (Object) columns);
            }
            catch(Exception e)
            {
                m_strLastError = e.Message;
                Info(e);
                return false;
            }            
            return true;
        }

        /// <summary>
        /// Set line style for border
        /// </summary>
        public bool Borders_LineStyle(XlBordersIndex which, XlLineStyle xlLineStyle)
        {
            // LineStyle and Weight both go through the generic Borders method, with the enum value
            // passed as is.
            return Borders(which, "LineStyle", xlLineStyle);
        }

        /// <summary>
        /// Set line width for border
        /// </summary>
        public bool Borders_Weight(XlBordersIndex which, XlBorderWeight xlBorderWeight)
        {
            return Borders(which, "Weight", xlBorderWeight);
        }

        /// <summary>
        ///  Set border of range
        /// </summary>
        public bool Borders(XlBordersIndex which, string strProperty, object objValue)
        {
            try
            {
                // Borders is an indexed property, so the enum picks which edge or inside line of
                // the current range gets the property.
                object objBorders = GetProperty(m_objRange, "Borders", which);
                SetProperty(objBorders, strProperty, objValue);
            }
            catch(Exception e)
            {
                m_strLastError = e.Message;
                Info(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Set value of range
        /// </summary>
        public string Value2
        {
            set
            {
                try
                {
                    // Value2 writes the raw cell value without currency or date conversion, and a
                    // single string fills every cell of the current range.
                    SetProperty(m_objRange, "Value2", (Object) value);
                }
                catch(Exception e)
                {
                    m_strLastError = e.Message;
                    Info(e);
                }
            }
        }

        /// <summary>
        /// Set bold
        /// </summary>
        public bool FontBold
        {
            // The bool result of Font is discarded, so a failure only shows up in LastError.
            set
            {
                Font("Bold", (Object) value);
            }
        }

        /// <summary>
        /// Set size
        /// </summary>
        public int FontSize
        {
            set
            {
                Font("Size", (Object) value);
            }
        }

        /// <summary>
        /// Set property font
        /// </summary>
        public bool Font(string strProperty, object objValue)
        {
            try
            {
                // Fetches the Font object of the current range each time, so the setting applies
                // to whatever range is current at the call.
                object objFont = GetProperty(m_objRange, "Font");
                SetProperty(objFont, strProperty, objValue);
            }
            catch(Exception e)
            {
                m_strLastError = e.Message;
                Info(e);
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Set vertical align
        /// </summary>
        public XlVAlign VerticalAlignment
        {
            set
            {
                try
                {
                    // The enum is boxed and sent as its numeric value.
                    SetProperty(m_objRange, "VerticalAlignment", value);
                }
                catch(Exception e)
                {
                    m_strLastError = e.Message;
                    Info(e);
                }
            }
        }

        /// <summary>
        /// Set horizontal align
        /// </summary>
        public XlHAlign HorizontalAlignment
        {
            set
            {
                try
                {
                    SetProperty(m_objRange, "HorizontalAlignment", value);
                }
                catch(Exception e)
                {
                    m_strLastError = e.Message;
                    Info(e);
                }
            }
        }

        /// <summary>
        /// Set column width
        /// </summary>
        public float ColumnWidth
        {
            set
            {
                try
                {
                    // The width applies to every column the current range touches.
                    SetProperty(m_objRange, "ColumnWidth", (Object) value);
                }
                catch(Exception e)
                {
                    m_strLastError = e.Message;
                    Info(e);
                }
            }
        }

        /// <summary>
        /// Get current row or -1 for error
        /// </summary>
        public int Row
        {
            get
            {
                try
                {
                    // Row is the first row of the current range.
                    object objRow = GetProperty(m_objRange, "Row");
                    // If GetProperty failed it returns null, and unboxing null to int throws. The
                    // catch below turns that into -1.
                    return (int)objRow;
                }
                catch(Exception e)
                {
                    m_strLastError = e.Message;
                    Info(e);
                    return -1;
                }
            }
        }

        /// <summary>
        /// Set number format
        /// </summary>
        public string NumberFormat
        {
            set
            {
                try
                {
                    // The string is an Excel number format code, applied to every cell of the
                    // current range.
                    SetProperty(m_objRange, "NumberFormat", (Object) value);
                }
                catch(Exception e)
                {
                    m_strLastError = e.Message;
                    Info(e);
                }
            }
        }

        /// <summary>
        /// Wrap Text
        /// </summary>
        public bool WrapText
        {
            set
            {
                try
                {
                    SetProperty(m_objRange, "WrapText", (Object) value);
                }
                catch(Exception e)
                {
                    m_strLastError = e.Message;
                    Info(e);
                }
            }
        }
        
        /// <summary>
        ///  Сохранение рабочей книги
        /// </summary>
        public bool SaveAs(string fileName)
        {
            // These preconditions return false without touching LastError, so LastError may still
            // hold an older message.
            if(m_objBook == null || m_objApp == null || fileName == null || fileName.Length == 0)
                return false;
            try
            {
                // SaveAs takes twelve positional arguments. The file name is first, the format is
                // second and the access mode is seventh, and Type.Missing leaves the other
                // optional parameters at Excel's defaults.
                m_objBook.GetType().InvokeMember("SaveAs",
                    BindingFlags.InvokeMethod, 
                    null, 
                    m_objBook,
                    new Object[] 
                    {
                         fileName,
                         XlFileFormat.xlWorkbookNormal,
                         Type.Missing,
                         Type.Missing,
                         Type.Missing,
                         Type.Missing,
                         XlSaveAsAccessMode.xlShared,
                         Type.Missing,
                         Type.Missing,
                         Type.Missing,
                         Type.Missing,
                         Type.Missing
                     }
                );
            }
            catch(Exception e)
            {
                m_strLastError = e.Message;
                Info(e);
                return false;
            }
            return true;
        }

        /// <summary>
        ///  Закрытие рабочей книги
        /// </summary>
        public bool Close()
        {
            // Returns false when no workbook is open, including after a previous Close.
            if(m_objBook == null)
                return false;
        
            // close this Workbook and do not save changes
            try
            {
                // The three arguments are SaveChanges, Filename and RouteWorkbook. The false value
                // closes without saving, so SaveAs must come first to keep the data.
                m_objBook.GetType().InvokeMember(
                    "Close",    BindingFlags.InvokeMethod, 
                    null, 
                    m_objBook,
                    new Object[] { false, null, null }
                );

                // The reference is dropped on both success and failure, so a failed Close cannot
                // be retried on the same workbook.
                m_objBook = null;
            }
            catch(Exception e)
            {
                m_objBook = null;
                m_strLastError = e.Message;
                Info(e);
                return false;
            }
            return true; 
        }

        /// <summary>
        ///  выход из Excel - закрытие приложения
        /// </summary>
        public bool Quit()
        {
            // A second Quit returns false here, since the first one clears m_objApp.
            if(m_objApp == null)
                return false;
            // Placed before the COM call so the finalizer stays off even if Quit throws.
            GC.SuppressFinalize(this);
            try
            {
                m_objApp.GetType().InvokeMember(
                    "Quit",    BindingFlags.InvokeMethod, 
                    null, 
                    m_objApp,
                    null
                );

                // Cleared in both branches, which keeps the finalizer path and later calls from
                // using a dead application.
                m_objApp = null;
            }
            catch(Exception e)
            {
                m_objApp = null;
                m_strLastError = e.Message;
                Info(e);
                return false;
            }
            return true;
        }

        #region Property Helpers

        /// <summary>
        /// SetProperty value helper
        /// </summary>
        private void SetProperty(object thisObject, string property, object objValue)
        {
            try
            {
                // BindingFlags.SetProperty with a one-element array assigns objValue to the named
                // COM property.
                thisObject.GetType().InvokeMember(property,
                    BindingFlags.SetProperty, null, thisObject, 
                    new Object[] { objValue });
            }
            catch(Exception e)
            {
                m_strLastError = e.Message;
                Info(e);
                // Unlike the getters, this rethrows after recording, so each public caller's catch
                // receives the failure and logs it again.
                throw;
            }
        }       
 
        /// <summary>
        /// Reads an indexed or parameterized property, such as Item(1) or Borders(which). On any
        /// failure, including a null target, it records the error and returns null.
        /// </summary>
        private object GetProperty(object thisObject, string property, object objValue)
        {
            try
            {
                object res = thisObject.GetType().InvokeMember(property,
                                BindingFlags.GetProperty, null, thisObject, 
                                new Object[] { objValue });
                return res;
            }
            catch(Exception e)
            {
                m_strLastError = e.Message;
                Info(e);
                return null;
            }
        }

        /// <summary>
        /// The two-argument form is used for Range(cell1, cell2) and Offset(rows, columns). It
        /// returns null on failure, like the other getters.
        /// </summary>
        private object GetProperty(object thisObject, string property, object objValue1, object objValue2)
        {
            try
            {
                object res = thisObject.GetType().InvokeMember(property,
                                BindingFlags.GetProperty, null, thisObject, 
                                new Object[] { objValue1, objValue2 });
                return res;
            }
            catch(Exception e)
            {
                m_strLastError = e.Message;
                Info(e);
                return null;
            }
        }

        /// <summary>
        /// Reads a plain property with no arguments. A null target makes GetType throw inside the
        /// try, so the result is null, not an exception.
        /// </summary>
        private object GetProperty(object thisObject, string property)
        {
            try
            {
                object Result = thisObject.GetType().InvokeMember(
                    property,
                    BindingFlags.GetProperty, null, thisObject, null);
                return Result;
            }
            catch(Exception e)
            {
                m_strLastError = e.Message;
                Info(e);
                return null;
            }
        }

        /// <summary>
        /// Invokes a COM method with an argument array, where null means no arguments. Errors are
        /// swallowed and return null, so callers must check the result or LastError.
        /// </summary>
        private object InvokeMethod(object thisObject, string property, Object[] objArgs)
        {
            try
            {
                object Result = thisObject.GetType().InvokeMember(property,
                    BindingFlags.InvokeMethod, null, thisObject, objArgs);
                return Result;
            }
            catch(Exception e)
            {
                m_strLastError = e.Message;
                Info(e);
                return null;
            }
        }

        /// <summary>
        /// Convenience overload for a method taking a single argument, with the same
        /// null-on-failure contract.
        /// </summary>
        private object InvokeMethod(object thisObject, string property, object objValue)
        {
            try
            {
                object Result = thisObject.GetType().InvokeMember(property,
                    BindingFlags.InvokeMethod, null, thisObject, 
                    new Object[] { objValue });
                return Result;
            }
            catch(Exception e)
            {
                m_strLastError = e.Message;
                Info(e);
                return null;
            }
        }


        #endregion
    }
}
