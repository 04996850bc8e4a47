/*
 * Drives a Word application through late-bound reflection calls, with no interop types referenced.
 * CreateApplication starts a hidden instance. CreateDocument adds a blank document and caches its
 * content, paragraphs, tables, active pane, view, selection, fields and selection range in fields
 * that later members read. Text and formatting then go through one of three targets: the
 * selection, the last paragraph cached by ToLastParagraph, or the table created by AddTable and
 * its rows. Public members record failures in LastError and report them, then return false or
 * swallow the error; the private reflection helpers record, report and rethrow instead. Close and
 * Quit end the session without saving, and the finalizer calls Quit if it was never called.
 */
namespace WorkTracer.Reporting.Office;

using System;
using System.Reflection;

/// <summary>
/// MS Word processing.
/// </summary>
public class Word
{
    /// <summary>
    /// Specifies how Word resizes tables.
    /// </summary>
    public enum WdAutoFitBehavior
    {
        /// <summary>
        /// These members take the implicit values 0, 1 and 2. AddTable passes the chosen one
        /// unchanged as its last, auto-fit argument to Tables.Add.
        /// </summary>
        wdAutoFitFixed,
        wdAutoFitContent,
        wdAutoFitWindow
    }

    /// <summary>
    /// Specifies which border to modify.
    /// </summary>
    public enum WdBorderType
    {
        /// <summary>
        /// SelectionBorders passes the chosen value as the key of the selection's Borders.Item
        /// call, so each value must be the number Word uses for that border.
        /// </summary>
        wdBorderBottom = -3,
        wdBorderDiagonalDown = -7,
        wdBorderDiagonalUp = -8,
        wdBorderHorizontal = -5,
        wdBorderLeft = -2,
        wdBorderRight = -4,
        wdBorderTop = -1,
        wdBorderVertical = -6
    }

    /// <summary>
    /// Specifies the format for tables created with Microsoft Word 9.
    /// </summary>
    public enum WdDefaultTableBehavior
    {
        /// <summary>
        /// These members take the implicit values 0 and 1. The two-argument AddTable overload uses
        /// wdWord8TableBehavior.
        /// </summary>
        wdWord8TableBehavior,
        wdWord9TableBehavior
    }

    /// <summary>
    /// Specifies the field type for a field.
    /// </summary>
    public enum WdFieldType
    {
        /// <summary>
        /// The values travel over COM as plain integers, so their order here has no effect. The
        /// parameterless SelectionFieldsAdd uses wdFieldData.
        /// </summary>
        wdFieldAddin = 81,
        wdFieldAddressBlock = 93,
        wdFieldAdvance = 84,
        wdFieldAsk = 38,
        wdFieldAuthor = 17,
        wdFieldAutoNum = 54,
        wdFieldAutoNumLegal = 53,
        wdFieldAutoNumOutline = 52,
        wdFieldAutoText = 79,
        wdFieldAutoTextList = 89,
        wdFieldBarCode = 63,
        wdFieldBidiOutline = 92,
        wdFieldComments = 19,
        wdFieldCompare = 80,
        wdFieldCreateDate = 21,
        wdFieldData = 40,
        wdFieldDatabase = 78,
        wdFieldDate = 31,
        wdFieldDDE = 45,
        wdFieldDDEAuto = 46,
        wdFieldDocProperty = 85,
        wdFieldDocVariable = 64,
        wdFieldEditTime = 25,
        wdFieldEmbed = 58,
        wdFieldEmpty = -1,
        wdFieldExpression = 34,
        wdFieldFileName = 29,
        wdFieldFileSize = 69,
        wdFieldFillIn = 39,
        wdFieldFootnoteRef = 5,
        wdFieldFormCheckBox = 71,
        wdFieldFormDropDown = 83,
        wdFieldFormTextInput = 70,
        wdFieldFormula = 49,
        wdFieldGlossary = 47,
        wdFieldGoToButton = 50,
        wdFieldGreetingLine = 94,
        wdFieldHTMLActiveX = 91,
        wdFieldHyperlink = 88,
        wdFieldIf = 7,
        wdFieldImport = 55,
        wdFieldInclude = 36,
        wdFieldIncludePicture = 67,
        wdFieldIncludeText = 68,
        wdFieldIndex = 8,
        wdFieldIndexEntry = 4,
        wdFieldInfo = 14,
        wdFieldKeyWord = 18,
        wdFieldLastSavedBy = 20,
        wdFieldLink = 56,
        wdFieldListNum = 90,
        wdFieldMacroButton = 51,
        wdFieldMergeField = 59,
        wdFieldMergeRec = 44,
        wdFieldMergeSeq = 75,
        wdFieldNext = 41,
        wdFieldNextIf = 42,
        wdFieldNoteRef = 72,
        wdFieldNumChars = 28,
        wdFieldNumPages = 26,
        wdFieldNumWords = 27,
        wdFieldOCX = 87,
        wdFieldPage = 33,
        wdFieldPageRef = 37,
        wdFieldPrint = 48,
        wdFieldPrintDate = 23,
        wdFieldPrivate = 77,
        wdFieldQuote = 35,
        wdFieldRef = 3,
        wdFieldRefDoc = 11,
        wdFieldRevisionNum = 24,
        wdFieldSaveDate = 22,
        wdFieldSection = 65,
        wdFieldSectionPages = 66,
        wdFieldSequence = 12,
        wdFieldSet = 6,
        wdFieldShape = 95,
        wdFieldSkipIf = 43,
        wdFieldStyleRef = 10,
        wdFieldSubject = 16,
        wdFieldSubscriber = 82,
        wdFieldSymbol = 57,
        wdFieldTemplate = 30,
        wdFieldTime = 32,
        wdFieldTitle = 15,
        wdFieldTOA = 73,
        wdFieldTOAEntry = 74,
        wdFieldTOC = 13,
        wdFieldTOCEntry = 9,
        wdFieldUserAddress = 62,
        wdFieldUserInitials = 61,
        wdFieldUserName = 60
    }

    /// <summary>
    /// Specifies the default document type.
    /// </summary>
    public enum WdNewDocumentType
    {
        /// <summary>
        /// CreateDocument passes wdNewBlankDocument as the document-type argument of Documents.Add.
        /// </summary>
        wdNewBlankDocument,
        wdNewWebPage,
        wdNewEmailMessage,
        wdNewFrameset
    }

    /// <summary>
    /// Provides the format of the document when it's opened.
    /// </summary>
    public enum WdOriginalFormat
    {
        /// <summary>
        /// Close and Quit both pass wdWordDocument as their original-format argument.
        /// </summary>
        wdWordDocument,
        wdOriginalDocumentFormat,
        wdPromptUser
    }

    /// <summary>
    /// Specifies paragraph alignment setting for paragraphs.
    /// </summary>
    public enum WdParagraphAlignment
    {
        /// <summary>
        /// The ParagraphAlignment setter writes one of these values to the Alignment of the cached
        /// Paragraphs collection.
        /// </summary>
        wdAlignParagraphCenter = 1,
        wdAlignParagraphDistribute = 4,
        wdAlignParagraphJustify = 3,
        wdAlignParagraphJustifyHi = 7,
        wdAlignParagraphJustifyLow = 8,
        wdAlignParagraphJustifyMed = 5,
        wdAlignParagraphLeft = 0,
        wdAlignParagraphRight = 2,
        wdAlignParagraphThaiJustify = 9
    }

    /// <summary>
    /// Specifies the format to use when saving a document.
    /// </summary>
    public enum WdSaveFormat
    {
        /// <summary>
        /// wdFormatDocument has the implicit value 0, and SaveAs always passes it whatever
        /// extension the file name has.
        /// </summary>
        wdFormatDocument,
        wdFormatDOSText = 4,
        wdFormatDOSTextLineBreaks = 5,
        wdFormatEncodedText = 7,
        wdFormatFilteredHTML = 10,
        wdFormatHTML = 8,
        wdFormatRTF = 6,
        wdFormatTemplate = 1,
        wdFormatText = 2,
        wdFormatTextLineBreaks = 3,
        wdFormatUnicodeText = 7,
        wdFormatWebArchive = 9
    }

    /// <summary>
    /// Specifies the action for Word to take when closing a document.
    /// </summary>
    public enum WdSaveOptions
    {
        /// <summary>
        /// wdDoNotSaveChanges has the implicit value 0. Close and Quit both pass it, so anything
        /// not written by SaveAs beforehand is discarded.
        /// </summary>
        wdDoNotSaveChanges,
        wdPromptToSaveChanges = -2,
        wdSaveChanges = -1
    }

    /// <summary>
    /// Specifies the type of document item to look for.
    /// </summary>
    public enum WdSeekView
    {
        /// <summary>
        /// ViewSeekView writes one of these values to the active pane's View.SeekView, which
        /// switches the editing target between the body, headers, footers and notes.
        /// </summary>
        wdSeekMainDocument = 0,
        wdSeekPrimaryHeader = 1,
        wdSeekFirstPageHeader = 2,
        wdSeekEvenPagesHeader = 3,
        wdSeekPrimaryFooter = 4,
        wdSeekFirstPageFooter = 5,
        wdSeekEvenPagesFooter = 6,
        wdSeekFootnotes = 7,
        wdSeekEndnotes = 8,
        wdSeekCurrentPageHeader = 9,
        wdSeekCurrentPageFooter = 10
    }

    /// <summary>
    /// Specifies units of measurement in a document.
    /// </summary>
    public enum WdUnits
    {
        /// <summary>
        /// MoveUp and MoveDown pass one of these values as their unit argument; their short
        /// overloads use wdLine.
        /// </summary>
        wdCell = 12,
        wdCharacter = 1,
        wdCharacterFormatting = 13,
        wdColumn = 9,
        wdItem = 16,
        wdLine = 5,
        wdParagraph = 4,
        wdParagraphFormatting = 14,
        wdRow = 10,
        wdScreen = 7,
        wdSection = 8,
        wdSentence = 3,
        wdStory = 6,
        wdTable = 15,
        wdWindow = 11,
        wdWord = 2
    }

    /// <summary>
    /// Late-bound Word objects shared by all members. CreateDocument fills most of them.
    /// ToLastParagraph refreshes paragraphs and lastParagraph, AddTable sets table and rows, and
    /// AddRow sets lastRow. Only document and application are ever set back to null, by Close and
    /// Quit.
    /// </summary>
    object? application, document, documents, tables, table, rows, lastRow, activeWindow, activePane, view, selection, fields, selectionRange, content, paragraphs, lastParagraph;
    /// <summary>
    /// Set in every catch block and never reset on success. A message can therefore outlive the
    /// failure it describes, so check a member's bool result before reading it.
    /// </summary>
    string? lastError;

    /// <summary>
    /// Gets the message of the last error.
    /// </summary>
    public string? LastError
    {
        get => lastError;
        set => lastError = value;
    }

    /// <summary>
    /// Private, so instances come only from CreateApplication. That method returns an instance only
    /// after application has been created and hidden.
    /// </summary>
    Word() { }
    /// <summary>
    /// Lets an abandoned instance still close its Word process. Once Quit passes its null check it
    /// suppresses finalization, so an explicit Quit keeps this from running a second time.
    /// </summary>
    ~Word() => Quit();

    /// <summary>
    /// Every catch block in the class sets LastError and then routes the exception through here.
    /// </summary>
    void ReportException(Exception exception) => MessagesStream.Exception(exception);

    /// <summary>
    /// Creates a new instance of the Microsoft Word application.
    /// </summary>
    public static Word CreateApplication()
    {
        var word = new Word();
        try
        {
            Type? type;
            // An unregistered ProgID gives a null result, and a runtime without ProgID support
            // throws NotImplementedException; either way type stays null. Type.GetType is then
            // called with throwOnError true, so if that name cannot be loaded either, the
            // exception leaves CreateApplication.
            try { type = Type.GetTypeFromProgID("Word.Application"); }
            catch (NotImplementedException) { type = null; }
            // where the ProgID can't be resolved (no Office, or no COM as under Mono): the stand-in of that name (stubs/Office)
            word.application = Activator.CreateInstance(type ?? Type.GetType("Office.Word.Application", true)!);
            // The instance starts hidden; the Visible setter can show it later. SetProperty
            // rethrows, so a failure here also leaves CreateApplication without returning an
            // instance.
            word.SetProperty(word.application!, "Visible", false);
        }
        catch (Exception ex) { throw ex; }
        return word;
    }

    /// <summary>
    /// Creates a new document.
    /// </summary>
    public bool CreateDocument()
    {
        try
        {
            // Documents is read afresh on each call, so calling CreateDocument again adds another
            // document to the same application.
            this.documents = this.GetProperty(this.application!, "Documents");
            // The argument order is template, new-template flag, document type and visibility.
            // Missing lets Word choose its default template, and newTemplate false makes the
            // result a document rather than a template.
            object template = System.Type.Missing,
            newTemplate = false,
            documentType = Word.WdNewDocumentType.wdNewBlankDocument,
            visible = true;
            // The window, pane and selection below are read from Application.ActiveWindow, not
            // from this document. They refer to whichever window is active right after Add
            // returns.
            this.document = this.InvokeMethod(this.documents!, "Add", new object[]{
                template,
                newTemplate,
                documentType,
                visible});
        }
        catch (Exception ex)
        {
            // Only failures in reading Documents or in Add end here and give false. The lookups
            // below run outside the try.
            this.LastError = ex.Message;
            this.ReportException(ex);
            return false;
        }
        // An exception in any lookup from here on escapes CreateDocument instead of producing
        // false. The null checks only skip a step whose source object came back null.
        if (this.document != null)
        {
            this.content = this.GetProperty(this.document, "Content");
        }
        // content is the whole-document range. AddParagraph appends to it, ToLastParagraph
        // re-reads its paragraphs, and it is the guard object for AddTable.
        if (this.content != null)
        {
            this.paragraphs = this.GetProperty(this.content, "Paragraphs");
        }
        if (this.application != null)
        {
            this.activeWindow = this.GetProperty(this.application, "ActiveWindow");
        }
        if (this.document != null)
        {
            // AddTable calls Add on this collection.
            this.tables = this.GetProperty(this.document, "Tables");
        }
        if (this.activeWindow != null)
        {
            this.activePane = this.GetProperty(this.activeWindow, "ActivePane");
        }
        if (this.activePane != null)
        {
            // Every Selection* member, MoveUp and MoveDown act on this pane's selection.
            this.selection = this.GetProperty(this.activePane, "Selection");
        }
        if (this.activePane != null)
        {
            // ViewSeekView writes through this view; before CreateDocument it is null.
            this.view = this.GetProperty(this.activePane, "View");
        }
        if (this.activePane != null)
        {
            this.selection = this.GetProperty(this.activePane, "Selection");
        }
        if (this.selection != null)
        {
            // fields and selectionRange are captured once, here, at the insertion point of the new
            // blank document. SelectionFieldsAdd later passes this cached range rather than
            // re-reading Selection.Range.
            this.fields = this.GetProperty(this.selection, "Fields");
        }
        if (this.selection != null)
        {
            this.selectionRange = this.GetProperty(this.selection, "Range");
        }
        // Returns true even when some lookups yielded null; members that need a missing object
        // fail later with their own false or a logged error.
        return true;
    }

    /// <summary>
    /// Sets a value indicating whether this Microsoft Word Application is visible.
    /// </summary>
    public bool Visible
    {
        // Write-only. A failure is only recorded and reported, so a caller can detect it only
        // through LastError.
        set
        {
            try
            {
                this.SetProperty(this.application!, "Visible", (object)value);
            }
            catch (Exception ex)
            {
                this.LastError = ex.Message;
                this.ReportException(ex);
            }
        }
    }

    /// <summary>
    /// Before CreateDocument, view is null. The resulting exception is caught in SetProperty,
    /// rethrown and caught here, where it is only recorded.
    /// </summary>
    public WdSeekView ViewSeekView
    {
        set
        {
            try
            {
                this.SetProperty(this.view!, "SeekView", (object)value);
            }
            catch (Exception ex)
            {
                this.LastError = ex.Message;
                this.ReportException(ex);
            }
        }
    }

    /// <summary>
    /// Adds a block of fields to the selection.
    /// </summary>
    public bool SelectionFieldsAdd() => this.SelectionFieldsAdd(WdFieldType.wdFieldData);

    /// <summary>
    /// Adds a block of fields to the selection.
    /// </summary>
    /// <param name="fieldType">Field type.</param>
    public bool SelectionFieldsAdd(WdFieldType fieldType)
    {
        // Returns false without touching LastError when CreateDocument has not cached the
        // selection's fields.
        if (this.fields == null || this.application == null) return false;
        try
        {
            // Missing fills the last two optional arguments, so Word applies its defaults for
            // field text and formatting.
            object missingValue = System.Reflection.Missing.Value;
            // The call runs on the cached fields collection and targets the range cached by
            // CreateDocument, with fieldType as the second argument.
            this.fields.GetType().InvokeMember(
            "Add",
            System.Reflection.BindingFlags.InvokeMethod,
            (System.Reflection.Binder?)null,
            this.fields,
            new object[]{
                this.selectionRange!,
                fieldType,
                missingValue,
                missingValue});
        }
        catch (Exception ex)
        {
            this.LastError = ex.Message;
            this.ReportException(ex);
            return false;
        }
        return true;
    }

    /// <summary>
    /// The bool returned by SelectionFont is discarded, so failures here show only in LastError.
    /// </summary>
    public bool SelectionFontBold
    {
        set => this.SelectionFont("Bold", value);
    }

    /// <summary>
    /// The int is boxed and forwarded as the Font.Size value. For example, 12 sets the selection's
    /// font size to 12.
    /// </summary>
    public int SelectionFontSize
    {
        set => this.SelectionFont("Size", value);
    }

    /// <summary>
    /// Font is read from the selection on every call, so it follows wherever the selection has
    /// moved. The property name is passed through verbatim, and a name Font lacks fails at run time
    /// and yields false.
    /// </summary>
    public bool SelectionFont(string property, object value)
    {
        try
        {
            var font = this.GetProperty(this.selection!, "Font");
            this.SetProperty(font, property, value);
        }
        catch (Exception ex)
        {
            this.LastError = ex.Message;
            this.ReportException(ex);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Inserts the string at the current selection through Selection.TypeText. Failures are
    /// recorded and not thrown.
    /// </summary>
    public string SelectionTypeText
    {
        set
        {
            try
            {
                this.selection!.GetType().InvokeMember(
                "TypeText",
                System.Reflection.BindingFlags.InvokeMethod,
                (System.Reflection.Binder?)null,
                this.selection,
                new object[]{
                    value});
            }
            catch (Exception ex)
            {
                this.LastError = ex.Message;
                this.ReportException(ex);
            }
        }
    }

    /// <summary>
    /// Shortcut that sets the Visible property of one border of the selection.
    /// </summary>
    public bool SelectionBordersVisible(WdBorderType borderType, bool value) => this.SelectionBorders(borderType, "Visible", value);

    /// <summary>
    /// Borders.Item is called with the enum value as its key, and the named property is then set on
    /// the border object it returns.
    /// </summary>
    public bool SelectionBorders(WdBorderType borderType, string property, object value)
    {
        try
        {
            var borders = this.GetProperty(this.selection!, "Borders");
            var border = borders.GetType().InvokeMember(
            "Item",
            System.Reflection.BindingFlags.InvokeMethod,
            (System.Reflection.Binder?)null,
            borders,
            new object[] {
                borderType});
            this.SetProperty(border!, property, value);
        }
        catch (Exception ex)
        {
            this.LastError = ex.Message;
            this.ReportException(ex);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Moves by lines, so MoveUp(2) moves the selection up two lines.
    /// </summary>
    public bool MoveUp(int count) => this.MoveUp(count, WdUnits.wdLine);

    /// <summary>
    /// The arguments are unit, count and Missing for the extend flag, so Word uses its default for
    /// that flag.
    /// </summary>
    public bool MoveUp(int count, WdUnits unit)
    {
        try
        {
            this.selection!.GetType().InvokeMember(
            "MoveUp",
            System.Reflection.BindingFlags.InvokeMethod,
            (System.Reflection.Binder?)null,
            this.selection, new object[] {
                unit,
                count,
                System.Type.Missing});
        }
        catch (Exception ex)
        {
            this.LastError = ex.Message;
            this.ReportException(ex);
            return false;
        }
        return true;
    }

    public bool MoveDown(int count) => this.MoveDown(count, WdUnits.wdLine);

    /// <summary>
    /// Mirrors MoveUp with Selection.MoveDown and the same three-argument order.
    /// </summary>
    public bool MoveDown(int count, WdUnits unit)
    {
        try
        {
            this.selection!.GetType().InvokeMember(
            "MoveDown",
            System.Reflection.BindingFlags.InvokeMethod,
            (System.Reflection.Binder?)null,
            this.selection, new object[] {
                unit,
                count,
                System.Type.Missing});
        }
        catch (Exception ex)
        {
            this.LastError = ex.Message;
            this.ReportException(ex);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Call this after AddParagraph and before any ParagraphRange* member or AddTable. All of them
    /// use lastParagraph, which only this method sets.
    /// </summary>
    public bool ToLastParagraph()
    {
        if (this.content == null) return false;
        try
        {
            if (this.content != null)
            {
                // Paragraphs is re-read because AddParagraph changes the document's paragraphs.
                this.paragraphs = this.GetProperty(this.content, "Paragraphs");
            }
            if (this.paragraphs != null)
            {
                // Last gives the final paragraph of the freshly read collection. The
                // ParagraphRange* members and AddTable then act on it.
                this.lastParagraph = this.GetProperty(this.paragraphs, "Last");
            }
        }
        catch (Exception ex)
        {
            this.LastError = ex.Message;
            this.ReportException(ex);
            return false;
        }
        return true;
    }

    /// <summary>
    /// InsertParagraphAfter is called on the whole-document range, so the new paragraph mark goes
    /// at the end of the document. lastParagraph is not updated here.
    /// </summary>
    public bool AddParagraph()
    {
        if (this.content == null) return false;
        try
        {
            this.content.GetType().InvokeMember(
            "InsertParagraphAfter",
            System.Reflection.BindingFlags.InvokeMethod,
            (System.Reflection.Binder?)null,
            this.content, new object[] { System.Type.Missing });
        }
        catch (Exception ex)
        {
            this.LastError = ex.Message;
            this.ReportException(ex);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Applies Bold to the font of the cached last paragraph. The result of ParagraphRangeFont is
    /// discarded.
    /// </summary>
    public bool ParagraphRangeFontBold
    {
        set => this.ParagraphRangeFont("Bold", value);
    }

    public int ParagraphRangeFontSize
    {
        set => this.ParagraphRangeFont("Size", value);
    }

    /// <summary>
    /// Before ToLastParagraph has run, lastParagraph is null. The exception is caught, recorded and
    /// the method returns false.
    /// </summary>
    public bool ParagraphRangeFont(string property, object value)
    {
        try
        {
            var font = this.GetProperty(this.lastParagraph!, "Font");
            this.SetProperty(font, property, value);
        }
        catch (Exception ex)
        {
            this.LastError = ex.Message;
            this.ReportException(ex);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Writes the value to the Text property of the cached last paragraph; failures are only
    /// recorded.
    /// </summary>
    public string ParagraphRangeText
    {
        set
        {
            try
            {
                this.SetProperty(this.lastParagraph!, "Text", value);
            }
            catch (Exception ex)
            {
                this.LastError = ex.Message;
                this.ReportException(ex);
            }
        }
    }

    /// <summary>
    /// Sets Alignment on the cached Paragraphs collection rather than on one paragraph. It covers
    /// the paragraphs that collection held when CreateDocument or ToLastParagraph last read it.
    /// </summary>
    public WdParagraphAlignment ParagraphAlignment
    {
        set
        {
            try
            {
                this.SetProperty(this.paragraphs!, "Alignment", (object)value);
            }
            catch (Exception ex)
            {
                this.LastError = ex.Message;
                this.ReportException(ex);
            }
        }
    }

    /// <summary>
    /// Adds a table at the last paragraph of the document.
    /// </summary>
    /// <param name="numRows">Number of rows.</param>
    /// <param name="numColumns">Number of columns.</param>
    public bool AddTable(int numRows, int numColumns) => this.AddTable(numRows, numColumns, WdDefaultTableBehavior.wdWord8TableBehavior, WdAutoFitBehavior.wdAutoFitFixed);

    /// <summary>
    /// Adds a table at the last paragraph of the document.
    /// </summary>
    /// <param name="numRows">Number of rows.</param>
    /// <param name="numColumns">Number of columns.</param>
    /// <param name="tableBehavior">Default table behavior</param>
    /// <param name="autoFitBehavior">The behavior of the table when it's resized.</param>
    public bool AddTable(int numRows, int numColumns, WdDefaultTableBehavior tableBehavior, WdAutoFitBehavior autoFitBehavior)
    {
        // The guard checks only content. tables and lastParagraph must also have been set, by
        // CreateDocument and ToLastParagraph.
        if (this.content == null) return false;
        try
        {
            // The argument order for Tables.Add is range, rows, columns, default behavior and
            // auto-fit behavior. The range is the cached last paragraph, so the table is placed
            // there.
            this.table = this.tables!.GetType().InvokeMember(
            "Add",
            System.Reflection.BindingFlags.InvokeMethod,
            (System.Reflection.Binder?)null,
            this.tables, new object[] {
                this.lastParagraph!,
                numRows,
                numColumns,
                tableBehavior,
                autoFitBehavior});
            // table and rows replace any earlier table's objects. From here on the cell and row
            // members address only the newest table.
            if (this.table != null)
            {
                this.rows = this.GetProperty(this.table, "Rows");
            }
        }
        catch (Exception ex)
        {
            this.LastError = ex.Message;
            this.ReportException(ex);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Adds a row to the end of the table.
    /// </summary>
    public bool AddRow()
    {
        // Returns false until AddTable has cached a table's rows.
        if (this.rows == null) return false;
        try
        {
            // Missing for the before-row argument appends the row at the end. The returned row is
            // kept so RowIndex can report its position.
            this.lastRow = this.rows.GetType().InvokeMember(
            "Add",
            System.Reflection.BindingFlags.InvokeMethod,
            (System.Reflection.Binder?)null,
            this.rows, new object[] { System.Type.Missing });
        }
        catch (Exception ex)
        {
            this.LastError = ex.Message;
            this.ReportException(ex);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Gets the index of the last table row.
    /// </summary>
    public int RowIndex
    {
        get
        {
            // Returns -1 both before any AddRow and on failure. Compare against -1 before using
            // the value as a row number.
            if (this.lastRow == null) return -1;
            try
            {
                // Word row indexes start at 1. For example, a 2-row table followed by one AddRow
                // gives Index 3, which can be passed as row to TableCellText.
                var index = this.GetProperty(this.lastRow, "Index");
                // The cast expects a boxed int; any other type throws InvalidCastException, which
                // is caught here and gives -1.
                return (int)index;
            }
            catch (Exception ex)
            {
                this.LastError = ex.Message;
                this.ReportException(ex);
                return -1;
            }
        }
    }

    /// <summary>
    /// Sets whether the font of a table cell is bold.
    /// </summary>
    /// <param name="row">Row index.</param>
    /// <param name="column">Column index.</param>
    /// <param name="value">Value</param>
    public bool TableCellFontBold(int row, int column, bool value) => TableCellFont(row, column, "Bold", value);

    /// <summary>
    /// Sets the font size of a table cell.
    /// </summary>
    /// <param name="row">Row index.</param>
    /// <param name="column">Column index.</param>
    /// <param name="value">Value</param>
    public bool TableCellFontSize(int row, int column, int value) => TableCellFont(row, column, "Size", value);

    /// <summary>
    /// Sets a font property of a table cell.
    /// </summary>
    /// <param name="row">Row index.</param>
    /// <param name="column">Column index.</param>
    /// <param name="property">Property</param>
    /// <param name="value">Value</param>
    public bool TableCellFont(int row, int column, string property, object value)
    {
        try
        {
            // Cell takes 1-based row and column numbers. A position outside the newest table
            // throws, and the method returns false.
            var cell = this.table!.GetType().InvokeMember(
            "Cell",
            System.Reflection.BindingFlags.InvokeMethod,
            (System.Reflection.Binder?)null,
            this.table, new object[] {
                row,
                column});
            // The font is reached through the cell's Range, so the property applies to all the
            // cell's text.
            var range = this.GetProperty(cell!, "Range");
            var font = this.GetProperty(range!, "Font");
            this.SetProperty(font!, property, value);
        }
        catch (Exception ex)
        {
            this.LastError = ex.Message;
            this.ReportException(ex);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sets the text of a table cell.
    /// </summary>
    /// <param name="row">Row index.</param>
    /// <param name="column">Column index.</param>
    /// <param name="value">Value</param>
    public bool TableCellText(int row, int column, string value)
    {
        try
        {
            // Same Cell lookup as TableCellFont, with the same 1-based indexes and the same
            // failure path.
            var cell = this.table!.GetType().InvokeMember(
            "Cell",
            System.Reflection.BindingFlags.InvokeMethod,
            (System.Reflection.Binder?)null,
            this.table, new object[] {
                row,
                column});
            var range = this.GetProperty(cell!, "Range");
            // Setting Range.Text replaces the whole content of the cell with the value.
            this.SetProperty(range!, "Text", value);
            return true;
        }
        catch (Exception ex)
        {
            this.LastError = ex.Message;
            this.ReportException(ex);
            return false;
        }
    }

    public bool SaveAs(string fileName)
    {
        // A null or empty name, or a missing document or application, gives false without setting
        // LastError.
        if (this.document == null || this.application == null || fileName == null || fileName.Length == 0)
            return false;
        try
        {
            object missingValue = System.Reflection.Missing.Value;
            // Sixteen positional arguments for Document.SaveAs: the file name, the format, then
            // eight explicit booleans and strings, then six Missing values so Word applies its
            // defaults.
            object
            o0 = fileName,
            o1 = Word.WdSaveFormat.wdFormatDocument,
            o2 = false,
            o3 = "",
            o4 = false,
            o5 = "",
            o6 = false,
            o7 = false,
            o8 = false,
            o9 = false,
            oA = missingValue,
            oB = missingValue,
            oC = missingValue,
            oD = missingValue,
            oE = missingValue,
            oF = missingValue;
            // The file is written in the Word document format whatever extension fileName has. The
            // document stays open afterwards.
            this.document.GetType().InvokeMember(
            "SaveAs",
            System.Reflection.BindingFlags.InvokeMethod,
            (System.Reflection.Binder?)null,
            this.document,
            new object[]{
                o0,
                o1,
                o2,
                o3,
                o4,
                o5,
                o6,
                o7,
                o8,
                o9,
                oA,
                oB,
                oC,
                oD,
                oE,
                oF});
        }
        catch (Exception ex)
        {
            this.LastError = ex.Message;
            this.ReportException(ex);
            return false;
        }
        return true;
    }

    public bool Close()
    {
        // Returns false once the document has been closed or was never created.
        if (this.document == null) return false;
        try
        {
            object missingValue = System.Reflection.Missing.Value;
            object
            o0 = Word.WdSaveOptions.wdDoNotSaveChanges,
            o1 = Word.WdOriginalFormat.wdWordDocument,
            o2 = missingValue;
            // wdDoNotSaveChanges closes without a prompt and drops unsaved edits, so call SaveAs
            // first to keep them.
            this.document.GetType().InvokeMember(
            "Close",
            System.Reflection.BindingFlags.InvokeMethod,
            (System.Reflection.Binder?)null,
            this.document,
            new object[]{
                o0,
                o1,
                o2});
            // Only document is cleared. The other cached objects keep their references until
            // CreateDocument replaces them, and SaveAs and Close now return false.
            this.document = null;
        }
        catch (Exception ex)
        {
            // Cleared on failure too, so a failed Close is not retried by a later call.
            this.document = null;
            this.LastError = ex.Message;
            this.ReportException(ex);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Closes the instance of the Word Application.
    /// </summary>
    public bool Quit()
    {
        // After a first Quit, application is null, so later calls, including the one from the
        // finalizer, return false at once.
        if (this.application == null) return false;
        // Finalization is suppressed before the COM call. The finalizer therefore does not run
        // Quit again, even if this attempt fails.
        System.GC.SuppressFinalize(this);
        try
        {
            object missingValue = System.Reflection.Missing.Value;
            object
            o0 = Word.WdSaveOptions.wdDoNotSaveChanges,
            o1 = Word.WdOriginalFormat.wdWordDocument,
            o2 = missingValue;
            // The arguments to Application.Quit are save option, original format and Missing.
            // wdDoNotSaveChanges discards any documents still open.
            this.application.GetType().InvokeMember(
            "Quit",
            System.Reflection.BindingFlags.InvokeMethod,
            (System.Reflection.Binder?)null,
            this.application,
            new object[]
            {
                o0,
                o1,
                o2});
            // Nulled on both success and failure, so the instance cannot be used to reach Word
            // again.
            this.application = null;
        }
        catch (Exception ex)
        {
            this.application = null;
            this.LastError = ex.Message;
            this.ReportException(ex);
            return false;
        }
        return true;
    }

    /// <summary>
    /// The value is wrapped as the single argument of a property set. After recording and
    /// reporting, the exception is rethrown, so a public caller's catch block records and reports
    /// the same failure again.
    /// </summary>
    void SetProperty(object target, string name, object value)
    {
        try
        {
            object[] args = new object[] { value };
            target.GetType().InvokeMember(
            name,
            System.Reflection.BindingFlags.SetProperty,
            (System.Reflection.Binder?)null,
            target, args);
        }
        catch (Exception ex)
        {
            this.LastError = ex.Message;
            this.ReportException(ex);
            throw ex;
        }
    }

    /// <summary>
    /// Passes index as the single argument of a parameterised property get, such as an indexed
    /// collection item.
    /// </summary>
    object GetProperty(object target, string name, object index)
    {
        try
        {
            object[] args = new object[] { index };
            return target.GetType().InvokeMember(
            name,
            System.Reflection.BindingFlags.GetProperty,
            (System.Reflection.Binder?)null,
            target,
            args)!;
        }
        catch (Exception ex)
        {
            this.LastError = ex.Message;
            this.ReportException(ex);
            throw ex;
        }
    }

    /// <summary>
    /// Same as the one-index overload, with two arguments for properties indexed by a pair.
    /// </summary>
    object GetProperty(object target, string name, object firstIndex, object secondIndex)
    {
        try
        {
            object[] args = new object[] { firstIndex, secondIndex };
            return target.GetType().InvokeMember(
            name,
            System.Reflection.BindingFlags.GetProperty,
            (System.Reflection.Binder?)null,
            target,
            args)!;
        }
        catch (Exception ex)
        {
            this.LastError = ex.Message;
            this.ReportException(ex);
            throw ex;
        }
    }

    /// <summary>
    /// A property that yields null is returned as null despite the non-nullable return type, which
    /// is why CreateDocument tests each result.
    /// </summary>
    object GetProperty(object target, string name)
    {
        try
        {
            return target.GetType().InvokeMember(
            name,
            System.Reflection.BindingFlags.GetProperty,
            (System.Reflection.Binder?)null,
            target,
            (object[]?)null)!;
        }
        catch (Exception ex)
        {
            this.LastError = ex.Message;
            this.ReportException(ex);
            throw ex;
        }
    }

    /// <summary>
    /// The arguments array is passed through as is, so its order must match the COM method's
    /// parameter order. CreateDocument uses this overload for Documents.Add.
    /// </summary>
    object InvokeMethod(object target, string name, object[] arguments)
    {
        try
        {
            return target.GetType().InvokeMember(
            name,
            System.Reflection.BindingFlags.InvokeMethod,
            (System.Reflection.Binder?)null,
            target, arguments)!;
        }
        catch (Exception ex)
        {
            this.LastError = ex.Message;
            this.ReportException(ex);
            throw ex;
        }
    }

    /// <summary>
    /// Wraps one argument in an array and then behaves like the array overload.
    /// </summary>
    object InvokeMethod(object target, string name, object argument)
    {
        try
        {
            object[] args = new object[] { argument };
            return target.GetType().InvokeMember(
            name,
            System.Reflection.BindingFlags.InvokeMethod,
            (System.Reflection.Binder?)null,
            target, args)!;
        }
        catch (Exception ex)
        {
            this.LastError = ex.Message;
            this.ReportException(ex);
            throw ex;
        }
    }
}
