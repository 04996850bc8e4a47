/*
 * Stores report templates as XML files in a "Reports" folder under Kernel.LocalAppDataDir and
 * turns a list of workstations into an XML report shaped by one of those templates. The file
 * helpers create, list, read, overwrite, rename, delete and test template files; each catches its
 * own exceptions, passes them to MessagesStream where it logs, and returns null or false instead
 * of throwing. MakeXmlReportTemplate reads a template, gathers each Item's key, name, width and
 * qrcodedata attributes into index-aligned lists, and dispatches on the Report type attribute to
 * one of four builders. Each builder reports per-workstation state through the progress dialog's
 * OnProgress delegate, can refresh data over WMI first, concatenates XML text in a StringBuilder,
 * adds base64 image elements and parses the text with XmlDocument.LoadXml. UpdateProgress is the
 * WMI update callback that maps update progress into the dialog's range using the two static
 * fractions.
 */
using System;
using System.IO;
using System.Collections;
using System.Management;
using System.Text;
using System.Xml;
using System.Windows.Forms;

using WorkTracer.Data;
using WorkTracer.Windows;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows.WMI;
using WorkTracer.Plugin;

namespace WorkTracer.Reporting
{
    /// <summary>
    /// Holds only static members; its only stored state is the two read-only-in-practice progress
    /// fractions, so every method works from its arguments and the template files on disk.
    /// </summary>
    public class ReportTemplate
    {
        /// <summary>
        /// The type names a template can declare. Dispatch compares the stored type attribute with
        /// these exact strings, while AddReportTemplate stores the result of Tools.Translate for
        /// the same text, so a new template dispatches only when Translate hands that text back
        /// unchanged.
        /// </summary>
        public struct ReportType
        {
            public const string Tables = "Tables View";
            public const string Columns = "Columns View";
            public const string Rows = "Rows View";
            public const string Total = "Total View";
        }

        /// <summary>
        /// Aggregate names for a template item. The builders test the qrcodedata attribute against
        /// the literals "Sum", "Join", "diff" and "Quantity", so a value here takes effect only
        /// where it equals one of those; any other value, including "No", yields an empty aggregate
        /// cell.
        /// </summary>
        public struct Total
        {
            public const string No = "No";
            public const string SumOfValues = "Sum";
            public const string JoinOfValues = "Join";
            /// <summary>
            /// Quantity counts only values that were collected, and the builders collect a value
            /// only when it is a non-empty string.
            /// </summary>
            public const string QuantityOfValues = "Quantity";     //"何らかの値がある場合"
            public const string QuantityOfDifferentValues = "Quantity of diff";
        }

        /// <summary>
        /// Share of the progress bar reached before the WMI update starts; UpdateProgress adds it
        /// as the floor of every refresh step.
        /// </summary>
        private static float tabulatePercent = 0.2F;
        /// <summary>
        /// Share of the progress bar the WMI update spans. With the floor above, update progress v
        /// maps to v * 0.8 + 0.2, so v = 0 gives 0.2, v = 0.5 gives 0.6 and v = 1 gives 1.0.
        /// </summary>
        private static float progressPercent = 0.8F;

        /// <summary>
        /// Lists template names without touching the disk layout: unlike the other helpers it does
        /// not create the Reports folder, and returns null when the folder is absent.
        /// </summary>
        public static string[] GetReportTemplates()
        {
            try
            {
                // Every helper builds the same folder path, so a template name maps to exactly one
                // file, "<name>.xml" in this folder.
                string specialDir = Path.Combine(Kernel.LocalAppDataDir, "Reports");
                if (!Directory.Exists(specialDir))
                {
                    return null;
                }
                // Directory.GetFiles returns an empty array rather than null when no file matches,
                // so a folder with no templates yields an empty array; the order of names is
                // whatever the file system returns.
                string[] files = Directory.GetFiles(specialDir, "*.xml");
                if (files == null)
                {
                    return null;
                }

                // Replaces each full path in place with its bare name, e.g.
                // "...\Reports\Daily.xml" becomes "Daily", which is the form the other helpers
                // take as templateName.
                for (int i = 0; i < files.Length; i++)
                {
                    files[i] = System.IO.Path.GetFileNameWithoutExtension(files[i]);
                }

                return files;
            }
            catch (Exception ex)
            {
                // Any I/O or permission error is logged and reported to the caller as null, the
                // same result as a missing folder.
                MessagesStream.Exception(ex);
                return null;
            }
        }

        /// <summary>
        /// 新規のレポートテンプレートを作成する
        /// </summary>
        public static bool AddReportTemplate(string templateName, string typeStr)
        {
            // Writes a starter template of the chosen type, overwriting any file with the same
            // name. An unrecognised typeStr matches none of the branches, so an empty file is
            // written and the method still returns true. The template name is placed unchanged
            // into both the file name and an XML comment at the top of the file.
            try
            {
                string specialDir = Path.Combine(Kernel.LocalAppDataDir, "Reports");
                if (!Directory.Exists(specialDir))
                {
                    // Created here so the StreamWriter below does not fail on a first run with no
                    // Reports folder.
                    Directory.CreateDirectory(specialDir);
                }
                // Encoding.Unicode writes UTF-16 with a byte order mark, matching the
                // encoding="utf-16" declaration in every starter text below, and the false
                // argument truncates an existing file instead of appending.
                StreamWriter sw = new StreamWriter(Path.Combine(specialDir, templateName + ".xml"), false, Encoding.Unicode);

                // Each starter sets progress, addQRcode and progressQRcode to "False"; addQRcode
                // is the attribute MakeXmlReportTemplate reads to decide whether a Columns report
                // gets its aggregate section.
                if (typeStr == ReportType.Tables)
                {
                    // Tables starter: specificationsSystemColumn is "True" and ten Items are
                    // listed, each with a key and a display name; the builders fall back to the
                    // key when a name is empty.
                    sw.Write("<?xml version=\"1.0\" encoding=\"utf-16\"?><!--" + templateName + "--><Report type=\"" + Tools.Translate("Tables View") + "\" specificationsSystemColumn=\"True\" progress=\"False\" addQRcode=\"False\" progressQRcode=\"False\"><Item key=\"M.ADR\" name=\"" + Tools.Translate("IP Address") + "\" /><Item key=\"M.IP\" name=\"" + Tools.Translate("IP Address") + "\" /><Item key=\"M.M\" name=\"" + Tools.Translate("Mode") + "\" /><Item key=\"M.SM\" name=\"" + Tools.Translate("Sub mode") + "\" /><Item key=\"M.MC\" name=\"" + Tools.Translate("Maker") + "\" /><Item key=\"M.MT\" name=\"" + Tools.Translate("Model") + "\" /><Item key=\"M.NM\" name=\"" + Tools.Translate("Workstation name") + "\" /><Item key=\"M.LT\" name=\"" + Tools.Translate("Last get time") + "\" /><Item key=\"IW.OS\" name=\"OS\" /><Item key=\"IW.Version\" name=\"Version\" /></Report>");
                }

                if (typeStr == ReportType.Columns)
                {
                    // Columns starter holds a single Item, so a new Columns report shows one
                    // column until the template is edited.
                    sw.Write("<?xml version=\"1.0\" encoding=\"utf-16\"?><!--" + templateName + "--><Report type=\"" + Tools.Translate("Columns View") + "\" specificationsSystemColumn=\"False\" progress=\"False\" addQRcode=\"False\" progressQRcode=\"False\"><Item key=\"IW.OS\" name=\"OS\" /></Report>");
                }

                if (typeStr == ReportType.Rows)
                {
                    // Rows starter gives every Item a total attribute; the report builders in this
                    // file read qrcodedata rather than total, so these values do not reach the
                    // Rows output through them.
                    sw.Write("<?xml version=\"1.0\" encoding=\"utf-16\"?><!--" + templateName + "--><Report type=\"" + Tools.Translate("Rows View") + "\" specificationsSystemColumn=\"False\" progress=\"False\" addQRcode=\"False\" progressQRcode=\"False\"><Item key=\"M.LT\" total=\"\" name=\"" + Tools.Translate("Last get time") + "\" /><Item key=\"IW.OS\" total=\"\" name=\"OS\" /><Item key=\"IW.Version\" total=\"Sum\" name=\"Version\" /><Item key=\"M.HD\" total=\"\" name=\"" + Tools.Translate("HDD") + "\" /><Item key=\"M.CO\" total=\"\" name=\"" + Tools.Translate("Company name") + "\" /><Item key=\"M.BO\" total=\"\" name=\"" + Tools.Translate("Business Office") + "\" /><Item key=\"M.CU\" total=\"\" name=\"" + Tools.Translate("Customer") + "\" /><Item key=\"M.M\" total=\"\" name=\"" + Tools.Translate("Mode") + "\" /><Item key=\"M.SM\" total=\"\" name=\"" + Tools.Translate("Sub mode") + "\" /><Item key=\"M.ADR\" total=\"\" name=\"" + Tools.Translate("IP Address") + "\" /></Report>");
                }

                if (typeStr == ReportType.Total)
                {
                    // Total starter leaves specificationsSystemColumn empty and lists one Item
                    // without a qrcodedata attribute.
                    sw.Write("<?xml version=\"1.0\" encoding=\"utf-16\"?><!--" + templateName + "--><Report type=\"" + Tools.Translate("Total View") + "\" specificationsSystemColumn=\"\" progress=\"False\" addQRcode=\"False\" progressQRcode=\"False\"><Item key=\"M.LT\" total=\"\" name=\"" + Tools.Translate("Last get time") + "\" /></Report>");
                }

                // Close flushes the buffered text to disk; only after it does the method report
                // success.
                sw.Close();
                return true;
            }
            catch (Exception ex)
            {
                MessagesStream.Exception(ex);
                return false;
            }
        }
        /// <summary>
        /// レポートテンプレートを削除する
        /// </summary>
        public static bool DeleteReportTemplate(string templateName)
        {
            // Deletes "<name>.xml". File.Delete does not throw when the file is absent, so
            // deleting an unknown template returns true; creating the folder first keeps that true
            // for a missing folder too, since File.Delete throws when the directory does not
            // exist.
            try
            {
                string specialDir = Path.Combine(Kernel.LocalAppDataDir, "Reports");
                if (!Directory.Exists(specialDir))
                {
                    Directory.CreateDirectory(specialDir);
                }

                File.Delete(Path.Combine(specialDir, templateName + ".xml"));
                return true;
            }
            catch (Exception ex)
            {
                MessagesStream.Exception(ex);
                return false;
            }
        }
        /// <summary>
        /// レポートテンプレートをリネームする
        /// </summary>
        public static bool RenameReportTemplate(string oldTemplateName, string newTemplateName)
        {
            // Renames by moving the file inside the same folder. File.Move throws when the source
            // is absent or the target name already exists, so both cases end as a logged exception
            // and false, leaving the old file as it was.
            try
            {
                string specialDir = Path.Combine(Kernel.LocalAppDataDir, "Reports");
                if (!Directory.Exists(specialDir))
                {
                    Directory.CreateDirectory(specialDir);
                }

                File.Move(Path.Combine(specialDir, oldTemplateName + ".xml"), Path.Combine(specialDir, newTemplateName + ".xml"));
                return true;
            }
            catch (Exception ex)
            {
                MessagesStream.Exception(ex);
                return false;
            }
        }
        /// <summary>
        /// レポートテンプレートを取得する
        /// </summary>
        public static string GetReportTemplate(string templateName)
        {
            // Returns the whole template text, or null when the file cannot be opened or read.
            try
            {
                string ret = null;
                // テンプレート格納ディレクトリの作成
                string specialDir = Path.Combine(Kernel.LocalAppDataDir, "Reports");
                if (!Directory.Exists(specialDir))
                {
                    Directory.CreateDirectory(specialDir);
                }

                // File.OpenText detects byte order marks, so the UTF-16 files written by this
                // class are read back as text correctly even though its default is UTF-8.
                StreamReader sr = File.OpenText(Path.Combine(specialDir, templateName + ".xml"));
                ret = sr.ReadToEnd();
                sr.Close();
                return ret;
            }
            catch (Exception ex)
            {
                MessagesStream.Exception(ex);
                return null;
            }
        }

        /// <summary>
        /// レポートテンプレートのタイプを取得する
        /// </summary>
        public static string GetReportTemplateType(string templateName)
        {
            // Returns the Report element's type attribute as stored in the file, or null on any
            // failure. A missing template makes GetReportTemplate log and return null, and LoadXml
            // then throws on the null string, which lands in the silent catch here.
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(GetReportTemplate(templateName));
                XmlNode report = XmlTools.GetXmlNode(doc, "Report");
                string type = XmlTools.GetAttirbuteString(report, "type");
                return type;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// レポートテンプレートを変更する
        /// </summary>
        public static bool SetReportTemplate(string templateName, string template)
        {
            // Replaces the template file with the given text exactly as passed; nothing here
            // parses or checks it, so invalid XML is saved and only fails later when a report is
            // built.
            try
            {
                // テンプレート格納ディレクトリの作成
                string specialDir = Path.Combine(Kernel.LocalAppDataDir, "Reports");
                if (!Directory.Exists(specialDir))
                {
                    Directory.CreateDirectory(specialDir);
                }

                // Same UTF-16 overwrite mode as AddReportTemplate, so files saved here are read
                // back by GetReportTemplate the same way.
                StreamWriter sw = new StreamWriter(Path.Combine(specialDir, templateName + ".xml"), false, Encoding.Unicode);
                sw.Write(template);
                sw.Close();
                return true;
            }
            catch (Exception ex)
            {
                MessagesStream.Exception(ex);
                return false;
            }
        }
        /// <summary>
        /// レポートテンプレートが存在するか
        /// </summary>
        public static bool IsReportTemplateExist(string templateName)
        {
            // True only when "<name>.xml" exists in the Reports folder; an exception while
            // creating the folder is logged and reported as false.
            try
            {
                // テンプレート格納ディレクトリの作成
                string specialDir = Path.Combine(Kernel.LocalAppDataDir, "Reports");
                if (!Directory.Exists(specialDir))
                {
                    Directory.CreateDirectory(specialDir);
                }

                return File.Exists(Path.Combine(specialDir, templateName + ".xml"));
            }
            catch (Exception ex)
            {
                MessagesStream.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// 作業端末リストから作業端末を取得し、XMLレポートを返す
        /// </summary>
        public static XmlDocument MakeXmlReportTemplate(ArrayList al, string templateName, bool updateFromWMI, DlgWorkstationProgress dlgProgress, int connectedCount)
        {
            string tempStr;
            string tempStr2;
            // These four lists are index-aligned: position i in each describes the same template
            // Item, and the builders rely on that, e.g. aggregate bucket j collects values for
            // tagNameList[j] under the rule in qrcodeDataList[j].
            ArrayList tagNameList = new ArrayList();
            ArrayList itemNameList = new ArrayList();
            ArrayList itemWidthList = new ArrayList();
            ArrayList qrcodeDataList = new ArrayList();

            // An empty name returns null before any file access, so no exception is logged for it.
            if (FastString.IsEmpty(templateName))
            {
                return null;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                // When the template cannot be read GetReportTemplate returns null and LoadXml
                // throws, which the catch below turns into a null result.
                doc.LoadXml(GetReportTemplate(templateName));

                if (doc == null)
                {
                    return null;
                }
                XmlNode reportNode = XmlTools.GetXmlNode(doc, "Report");
                string type = XmlTools.GetAttirbuteString(reportNode, "type");
                // addQRcode is honoured only by the Columns view; the Total view always receives
                // the qrcodedata list.
                bool add_qr_code = XmlTools.GetAttirbuteBool(reportNode, "addQRcode");

                // Walks the Report element's direct children in document order, so report columns
                // and rows follow the order of Items in the template.
                for (int i = 0; i < reportNode.ChildNodes.Count; i++)
                {
                    tempStr = XmlTools.GetAttirbuteString(reportNode.ChildNodes[i], "key");
                    tempStr2 = XmlTools.GetAttirbuteString(reportNode.ChildNodes[i], "name");
                    string width = XmlTools.GetAttirbuteString(reportNode.ChildNodes[i], "width");
                    string xml_value = XmlTools.GetAttirbuteString(reportNode.ChildNodes[i], "qrcodedata");
                    // Items without a key are dropped from all four lists at once, which keeps the
                    // lists aligned.
                    if (!FastString.IsEmpty(tempStr))
                    {
                        if (FastString.IsEmpty(tempStr2))
                        {
                            // A missing display name falls back to the key, so every kept item has
                            // a non-empty name.
                            tempStr2 = tempStr;
                        }
                        if (FastString.IsEmpty(width))
                        {
                            width = "";
                        }
                        tagNameList.Add(tempStr);
                        itemNameList.Add(tempStr2);
                        itemWidthList.Add(width);
                        // Added even when null, so qrcodeDataList keeps one entry per kept item.
                        qrcodeDataList.Add(xml_value);
                    }
                }

                // Exact string match on the type attribute; a type that matches none of the four
                // constants falls through to the final null return.
                if (type == ReportType.Tables)
                {
                    return MakeTablesTypeReport(al, templateName, tagNameList,
                        itemNameList, updateFromWMI, dlgProgress, connectedCount);
                }

                else if (type == ReportType.Columns)
                {
                    // Passing null instead of the list turns off both value collection and the
                    // statistics section in the Columns builder.
                    return MakeColumnsTypeReport(al, templateName, tagNameList,
                        itemNameList, itemWidthList, add_qr_code ? qrcodeDataList : null, 
                        updateFromWMI, dlgProgress, connectedCount);
                }

                else if (type == ReportType.Rows)
                {
                    return MakeRowsTypeReport(al, templateName, tagNameList,
                        itemNameList, updateFromWMI, dlgProgress, connectedCount);
                }

                else if (type == ReportType.Total)
                {
                    // The Total builder always gets the list, since its rows consist of
                    // aggregates.
                    return MakeTotalTypeReport(al, templateName, tagNameList,
                        itemNameList, qrcodeDataList,
                        updateFromWMI, dlgProgress, connectedCount);
                }


            }
            catch
            {
            }
            // Reached for an unknown type and for any exception during template parsing, which is
            // swallowed without logging.
            return null;
        }

        /// <summary>
        /// Builds a report with one node per connected workstation, each made by MakeTablesNode.
        /// Returns null when the user asks to stop, when the built text does not parse, or when any
        /// other exception reaches the outer catch.
        /// </summary>
        private static XmlDocument MakeTablesTypeReport(ArrayList al, string templateName, ArrayList tagNameList, ArrayList itemNameList, bool updateFromWMI, DlgWorkstationProgress dlgProgress, int connectedCount)
        {
            XmlDocument doc = new XmlDocument();
            // Set by each progress callback through its out parameter; true means the run should
            // stop, and the builder then returns null instead of a partial document.
            bool required = false;

            try
            {
                StringBuilder xml = new StringBuilder();
                // The root is written without an XML declaration; the leading comment is text only
                // and does not affect parsing.
                xml.Append("<!--XML Data--><Report>");
                // Element names come from Tools.Translate, so the tag names in the output depend
                // on the current translation.
                xml.Append("<" + Tools.Translate("Template Name") + ">" + templateName + "</" + Tools.Translate("Template Name") + ">");
                xml.Append("<" + Tools.Translate("Start Time") + ">" + DateTime.Now.ToString() + "</" + Tools.Translate("Start Time") + ">");
                // コールバック
                WSReportPlugin.ProgressHandle del = dlgProgress.OnProgress;
                if (al != null)
                {
                    // The caller places connected workstations first: entries at index
                    // connectedCount and above are only marked "Missed". With five entries and
                    // connectedCount 3, indices 3 and 4 are marked, and non-IWorkstation entries
                    // are skipped without any callback.
                    for (int i = 0; i < al.Count; i++)
                    {
                        IWorkstation workstation = al[i] as IWorkstation;
                        if (workstation != null)
                        {
                            if (i >= connectedCount)
                            {
                                // エラー
                                if (del != null)
                                {
                                    del(dlgProgress, workstation, ProgressState.Error, 1F, Tools.Translate("Missed"), out required);
                                }
                            }
                            else
                            {
                                if (del != null)
                                {
                                    // Progress 0 marks the start of work on this workstation; a
                                    // stop request at this point abandons the whole report.
                                    del(dlgProgress, workstation, ProgressState.Connect, 0F, Tools.Translate("Connect"), out required);
                                    if (required)
                                    {
                                        return null;
                                    }
                                }
                                // 必要ならWMIアップデート
                                if (updateFromWMI)
                                {
                                    string msg = null;
                                    // On a failed connection the Error state is shown, but the
                                    // workstation still gets a node built from the data it already
                                    // holds.
                                    ManagementScopeEx mScope = WMICommon.ConnectToWMI(dlgProgress, workstation.DnsName, out msg);
                                    if (mScope == null)
                                    {
                                        // エラー
                                        if (del != null)
                                        {
                                            del(dlgProgress, workstation, ProgressState.Error, 1F, (msg == null ? Tools.Translate("Missed") : msg), out required);
                                        }
                                    }
                                    else
                                    {
                                        if (del != null)
                                        {
                                            // Starts the bar at tabulatePercent so the values
                                            // UpdateProgress reports, which begin at the same
                                            // floor, continue smoothly from here.
                                            del(dlgProgress, workstation, ProgressState.Refresh, tabulatePercent, Tools.Translate("Refresh"), out required);
                                            if (required)
                                            {
                                                return null;
                                            }
                                        }
                                        // The context array order, delegate then dialog then
                                        // workstation, must match the indexes UpdateProgress
                                        // reads; Update's boolean result is not checked in this
                                        // view.
                                        workstation.Update(mScope, null, new WMICommon.ProgressHandle(UpdateProgress), new object[] { del, dlgProgress, workstation });
                                    }
                                }
                                try
                                {
                                    // An exception while building one node drops only that
                                    // workstation's node; the run goes on and the workstation is
                                    // still marked Completed.
                                    string workstationNode = MakeTablesNode(workstation, tagNameList, itemNameList, del, connectedCount);
                                    xml.Append(workstationNode);
                                }
                                catch
                                {
                                }

                                if (del != null)
                                {
                                    // Sent for every connected workstation, so one whose WMI
                                    // connection failed receives Error followed by Completed.
                                    del(dlgProgress, workstation, ProgressState.Completed, 1F, Tools.Translate("Completed"), out required);
                                }
                            }
                        }

                    }
                }
                xml.Append("</" + Tools.Translate("Start Time") + ">");
                xml.Append("</Report>");

                try
                {
                    // Parsing the concatenated text is the only check that it is well-formed; any
                    // stray character from a value or a translated tag name fails the whole report
                    // here.
                    doc.LoadXml(xml.ToString());
                }
                catch (Exception ex)
                {
                    // GetTempFileName creates an empty uniquely named file and returns its path;
                    // the unparsable text is written there so the message can show where to
                    // inspect it.
                    string savePath = System.IO.Path.GetTempFileName();
                    try
                    {
                        StreamWriter sw = new StreamWriter(savePath);
                        sw.Write(xml.ToString());
                        sw.Close();
                    }
                    catch { }

                    MessagesStream.MessageError(ex.Message + "\r\nReport xml file saved\r\n" + savePath + "\r\n");
                    if (del != null)
                    {
                        // A null workstation tells the dialog the error belongs to the report as a
                        // whole rather than to one machine.
                        del(dlgProgress, null, ProgressState.Error, 1F, ex.Message, out required);
                    }
                    doc = null;
                }
            }
            catch
            {
                doc = null;
            }
            return doc;
        }

        /// <summary>
        /// Returns the XML text for one workstation: a header with its name, the "I." specification
        /// items, product and patch tables, then base64 image elements. It reads the workstation
        /// only through get_Item and ToString; del and connectedCount are not used in the body.
        /// </summary>
        private static string MakeTablesNode(IWorkstation workstation, ArrayList tagNameList, ArrayList itemNameList, WSReportPlugin.ProgressHandle del, int connectedCount)
        {
            StringBuilder xml = new StringBuilder();

            // The enum value matches at most one branch; any type other than the four listed
            // leaves the translated "Unknown" label.
            string mode = Tools.Translate("Unknown");
            if (workstation.WorkstationType == WorkstationTypeEnum.PC)
            {
                mode = Tools.Translate("PC");
            }
            if (workstation.WorkstationType == WorkstationTypeEnum.Server)
            {
                mode = Tools.Translate("Server");
            }
            if (workstation.WorkstationType == WorkstationTypeEnum.Notebook)
            {
                mode = Tools.Translate("Notebook");
            }
            if (workstation.WorkstationType == WorkstationTypeEnum.PDA)
            {
                mode = Tools.Translate("PDA");
            }

            // The mode label is written inside the opening tag after a space, and the closing tag
            // at the end uses only the Workstation name.
            xml.Append("<" + Tools.Translate("Workstation") + " " + mode + ">");
            xml.Append("<" + Tools.Translate("Name") + ">" + workstation.ToString() + "</" + Tools.Translate("Name") + ">");
            xml.Append("<" + Tools.Translate("Spec") + " " + Tools.Translate("system") + ">");

            // First pass: only keys whose text before the first dot is exactly "I" are written.
            // For example "I.A" is kept while "IW.OS" has head "IW" and is skipped.
            for (int i = 0; i < tagNameList.Count; i++)
            {
                string tagName = tagNameList[i] as string;
                if (FastString.IsEmpty(tagName) == false)
                {
                    try
                    {
                        string[] alltags = tagName.Split('.');
                        // システム以外は今回だけパス
                        string tagHead = alltags[0];
                        if (tagHead != "I")
                        {
                            continue;
                        }

                        string column = itemNameList[i] as string;

                        // Values that are not strings, such as the arrays used for products and
                        // patches, become null below and are written as empty text after the "=".
                        object tagValue = ((IWorkstation)workstation).get_Item(tagName);

                        string singleValue = tagValue as string;
                        if (column != null)
                        {
                            // Name and value are encoded separately before concatenation, so
                            // characters in either cannot break the element they are placed in.
                            column = Report.HtmlEncode(column);
                        }
                        if (singleValue != null)
                        {
                            singleValue = Report.HtmlEncode(singleValue);
                        }
                        // XML ToLower bug対策
                        string tag = "X" + tagName;

                        // An item with an empty name writes nothing; a null name throws here and
                        // is reported with its key by the catch below, without stopping the loop.
                        if (column.Length > 0)
                        {
                            xml.Append("<" + tag + ">" + column + "=" + singleValue + "</" + tag + ">");
                        }
                    }
                    catch (Exception ex)
                    {
                        MessagesStream.Message(ex.Message + "\r\n" + tagName);
                    }
                }
            }
            xml.Append("</" + Tools.Translate("Spec") + ">");
            // SWとパッチのレポートを出力
            string[] patchOrSWs = new string[] { Kernel.ProductsTag, Kernel.PatchesTag };

            // SW、パッチ別
            try
            {
                for (int n = 0; n < patchOrSWs.Length; n++)
                {
                    ArrayList nameList = new ArrayList();
                    ArrayList itemList = new ArrayList();

                    // Collects the template items aimed at the current tag. For a key "T.Y" the
                    // display name goes to nameList and "Y" to itemList; a key without a dot keeps
                    // the whole key as its sub-key.
                    for (int i = 0; i < tagNameList.Count; i++)
                    {
                        string tagName = tagNameList[i] as string;

                        if (FastString.IsEmpty(tagName) == false)
                        {
                            string[] alltags = tagName.Split('.');

                            // システム以外は今回だけパス
                            string tagHead = alltags[0];
                            if (tagHead != patchOrSWs[n])
                            {
                                continue;
                            }

                            // 直下情報
                            string column = itemNameList[i] as string;
                            nameList.Add(column);
                            // 項目配列
                            if (alltags.Length >= 2)
                            {
                                tagName = alltags[1];
                            }
                            itemList.Add(tagName);
                        }
                    }

                    // The workstation must hold a string array under the tag; each entry is one
                    // product or patch record, and Tools.GetValueFromSprList looks up a field of
                    // it by sub-key.
                    string[] tagValues = workstation.get_Item(patchOrSWs[n]) as string[];
                    // The table is written only when the template names at least one field for
                    // this tag and the workstation has the array, so an unused tag adds nothing.
                    if (itemList.Count > 0 && tagValues != null)
                    {
                        // タグ内の各ソフトor各パッチ
                        xml.Append("<" + patchOrSWs[n] + ">");

                        // 項目配列                    
                        xml.Append("<" + Tools.Translate("Items") + ">");
                        // The Items header lists the chosen field names once; each Item after it
                        // then holds one Value per sub-key in the same order, keeping cells
                        // aligned with the header.
                        for (int i = 0; i < nameList.Count; i++)
                        {
                            xml.Append("<" + Tools.Translate("Name") + ">" + nameList[i] + "</" + Tools.Translate("Name") + ">");
                        }
                        xml.Append("</" + Tools.Translate("Items") + ">");

                        // タグ内の各ソフトor各パッチ
                        for (int i = 0; i < tagValues.Length; i++)
                        {
                            // 各ソフト単位
                            xml.Append("<" + Tools.Translate("Item") + ">");

                            for (int j = 0; j < itemList.Count; j++)
                            {
                                string itemValues = Tools.GetValueFromSprList(tagValues[i], itemList[j].ToString());
                                if (itemValues != null)
                                {
                                    itemValues = Report.HtmlEncode(itemValues);
                                }
                                else
                                {
                                    // A field absent from a record still produces an empty Value,
                                    // so every Item has exactly itemList.Count cells.
                                    itemValues = "";
                                }

                                xml.Append("<" + Tools.Translate("Value") + ">" + itemValues + "</" + Tools.Translate("Value") + ">");
                            }
                            xml.Append("</" + Tools.Translate("Item") + "> ");
                        }
                        // タグ内の各ソフトor各パッチ
                        xml.Append("</" + patchOrSWs[n] + ">");
                    }
                }
            }
            catch
            {
            }

            // 画像情報
            string[] binaryTags = new string[] { "P", "C" };
            // Each image is looked up by its one-letter name plus "." and written as base64; when
            // the lookup or conversion throws, or gives null, that element is left out.
            for (int n = 0; n < binaryTags.Length; n++)
            {
                string encLargeImage = null;
                try
                {
                    encLargeImage = System.Convert.ToBase64String(ImageTools.GetImageBytesAsBmp(Tools.LargeImageEx(binaryTags[n] + ".")));

                }
                catch
                {
                }
                if (encLargeImage != null)
                {
                    xml.Append("<" + binaryTags[n] + ">" + encLargeImage + "</" + binaryTags[n] + ">");
                }
            }

            string enc = null;
            try
            {
                // Unlike the images above, these bytes are encoded as they are, without conversion
                // to a bitmap.
                byte[] bytes = Tools.BytesEx("i.");
                if (bytes != null)
                {
                    enc = System.Convert.ToBase64String(bytes);
                }
            }
            catch
            {
            }
            if (enc != null)
            {
                xml.Append("<" + Tools.Translate("Icon") + ">" + enc + "</" + Tools.Translate("Icon") + ">");
            }


            string nodeString2 = null;
            try
            {
                // The image fetched with "M." goes under the translated Mode element; the same
                // bitmap is also written under an "M" element by the builders that include "M" in
                // their image list.
                byte[] bytes = ImageTools.GetImageBytesAsBmp(Tools.LargeImageEx("M."));
                if (bytes != null)
                {
                    nodeString2 = System.Convert.ToBase64String(bytes);
                }
            }
            catch
            {
            }
            if (nodeString2 != null)
            {
                xml.Append("<" + Tools.Translate("Mode") + ">" + nodeString2 + "</" + Tools.Translate("Mode") + ">");
            }

            xml.Append("</" + Tools.Translate("Workstation") + ">");
            return xml.ToString();
        }

        /// <summary>
        /// WMI update callback shared by all four builders. It unpacks the delegate, dialog and
        /// workstation from callContext, rescales the update's own progress into the bar range
        /// above tabulatePercent, and passes the stop request back to Update through required.
        /// </summary>
        private static void UpdateProgress(ManagementScope obj, float value, out bool required, object callContext)
        {
            // Assigned before any return so the out parameter always carries a value; the delegate
            // may replace it with the dialog's own stop request.
            required = Process.IsRequiredExit;
            if (obj == null)
            {
                // A null scope skips the dialog update but still returns the exit flag read above.
                return;
            }

            // コールバック
            WSReportPlugin.ProgressHandle del = ((object[])callContext)[0] as WSReportPlugin.ProgressHandle;
            DlgWorkstationProgress dialog = ((object[])callContext)[1] as DlgWorkstationProgress;
            IWorkstation workstation = ((object[])callContext)[2] as IWorkstation;


            if (del != null)
            {
                // For example value 0.25 becomes 0.25 * 0.8 + 0.2 = 0.4, so the bar never drops
                // below where the builder's Refresh call placed it.
                del(dialog, workstation, ProgressState.Refresh, value * progressPercent + tabulatePercent, Tools.Translate("Refresh"), out required);
            }
        }
        /// <summary>
        /// Builds a table with one header cell per template item and one row per connected
        /// workstation. When qrcodeDataList is given it also collects non-empty values per item and
        /// appends one statistics row of aggregates after the workstation rows.
        /// </summary>
        private static XmlDocument MakeColumnsTypeReport(ArrayList al, string templateName, ArrayList tagNameList, ArrayList itemNameList, ArrayList itemWidthList, ArrayList qrcodeDataList, bool updateFromWMI, DlgWorkstationProgress dlgProgress, int connectedCount)
        {
            XmlDocument doc = new XmlDocument();
            // Read before the try, so a null dialog throws out of this method to the caller
            // instead of producing a null report.
            WSReportPlugin.ProgressHandle del = dlgProgress.OnProgress;
            bool required = false;
            try
            {
                StringBuilder xml = new StringBuilder();
                xml.Append("<!--XML Data--><Report>");
                xml.Append("<" + Tools.Translate("Template Name") + ">" + Report.HtmlEncode(templateName) + "</" + Tools.Translate("Template Name") + ">");
                xml.Append("<" + Tools.Translate("Date") + ">" + Report.HtmlEncode(templateName) + "</" + Tools.Translate("Date") + ">");
                xml.Append("<" + Tools.Translate("Start Time") + ">" + DateTime.Now.ToString() + "</" + Tools.Translate("Start Time") + ">");
                xml.Append("<" + Tools.Translate("body") + ">");
                xml.Append("<" + Tools.Translate("Columns") + ">");
                // Total of the declared widths, where an empty or non-numeric width counts as 100.
                // Widths "200", "" and "300" sum to 600.
                int allWidth = 0;
                for (int i = 0; i < itemWidthList.Count; i++)
                {
                    try
                    {
                        allWidth += int.Parse(itemWidthList[i].ToString());
                    }
                    catch
                    {
                        allWidth += 100;
                    }
                }
                // Each column's pindown value is its width scaled to a total of 85: with allWidth
                // 600, width "200" gives 200 * 85 / 600 = 28 in integer math. An unparsable width
                // falls back to 8500 / allWidth, the same share as a width of 100. An allWidth of
                // 0 makes the division throw outside the inner try, so the outer catch returns
                // null.
                for (int i = 0; i < itemNameList.Count; i++)
                {
                    string widthValue = (8500 / allWidth).ToString();
                    try
                    {
                        int width = (int.Parse(itemWidthList[i].ToString()) * 85) / allWidth;
                        widthValue = width.ToString();
                    }
                    catch
                    {
                    }
                    xml.Append("<" + Tools.Translate("Item") + " pindown=\"" + widthValue + "\">" + Report.HtmlEncode((itemNameList[i] != null ? itemNameList[i].ToString() : "")) + "</" + Tools.Translate("Item") + ">");
                }
                xml.Append("</" + Tools.Translate("Columns") + ">");

                // One bucket per template item; bucket j gathers the raw values of item j from
                // every connected workstation.
                ArrayList[] qrcodeDataValues = null;
                if (qrcodeDataList != null)
                {
                    qrcodeDataValues = new ArrayList[qrcodeDataList.Count];
                    for (int i = 0; i < qrcodeDataValues.Length; i++)
                    {
                        qrcodeDataValues[i] = new ArrayList();
                    }
                }

                if (al != null)
                {
                    // The Rows element and the statistics row are written only when a list was
                    // supplied.
                    xml.Append("<" + Tools.Translate("Rows") + ">");
                    for (int i = 0; i < al.Count; i++)
                    {
                        IWorkstation workstation = al[i] as IWorkstation;
                        if (workstation != null)
                        {
                            // Same split as the Tables view: entries from connectedCount on are
                            // only reported as Missed and get no row.
                            if (i >= connectedCount)
                            {
                                // エラー
                                if (del != null)
                                {
                                    del(dlgProgress, workstation, ProgressState.Error, 1F, Tools.Translate("Missed"), out required);
                                }
                            }
                            else
                            {
                                if (del != null)
                                {
                                    del(dlgProgress, workstation, ProgressState.Connect, 0F, Tools.Translate("Connect"), out required);
                                    if (required)
                                    {
                                        return null;
                                    }
                                }
                                // 必要ならWMIアップデート
                                if (updateFromWMI)
                                {
                                    string msg = null;
                                    ManagementScopeEx mScope = WMICommon.ConnectToWMI(dlgProgress, workstation.DnsName, out msg);
                                    if (mScope == null)
                                    {
                                        // エラー
                                        if (del != null)
                                        {
                                            del(dlgProgress, workstation, ProgressState.Error, 1F, (msg == null ? Tools.Translate("Missed") : msg), out required);
                                        }
                                    }
                                    else
                                    {
                                        if (del != null)
                                        {
                                            // Starts the bar at 0.1; the first UpdateProgress call
                                            // then moves it to at least 0.2.
                                            del(dlgProgress, workstation, ProgressState.Refresh, 0.1F, Tools.Translate("Refresh"), out required);
                                            if (required)
                                            {
                                                return null;
                                            }
                                        }

                                        // Update's return value is not checked here, so a failed
                                        // update still produces a row from the data the
                                        // workstation already holds.
                                        workstation.Update(mScope, null, new WMICommon.ProgressHandle(UpdateProgress), new object[] { del, dlgProgress, workstation });
                                    }
                                }
                                try
                                {
                                    // The workstation's ToString text is used as the row element
                                    // name, so it must form a valid XML name for LoadXml to accept
                                    // the report.
                                    xml.Append("<" + workstation.ToString() + ">");
                                    for (int j = 0; j < tagNameList.Count; j++)
                                    {
                                        string tagName = tagNameList[j].ToString();

                                        string tagValue = "";
                                        try
                                        {
                                            // Values that are not strings, or lookups that throw,
                                            // become empty cells, so every row keeps one Value per
                                            // template item.
                                            tagValue = workstation.get_Item(tagNameList[j].ToString()) as string;
                                        }
                                        catch
                                        {
                                        }
                                        if (tagValue == null)
                                        {
                                            tagValue = "";
                                        }

                                        // Values are collected before the display transformations
                                        // below, so the aggregates work on the raw text, including
                                        // its line breaks.
                                        if (qrcodeDataValues != null && FastString.IsEmpty(tagValue) == false)
                                        {
                                            qrcodeDataValues[j].Add(tagValue);
                                        }
                                        // The replacements run in this order: backslash collapsing
                                        // and line-break conversion first, then encoding, then the
                                        // "-" removal, which therefore acts on the encoded text.
                                        tagValue = tagValue.Replace("\\\\", "\\"); // パス表示対応
                                        tagValue = Tools.CrLfToBreak(tagValue); // Workstationで部分的に対応

                                        tagValue = Report.HtmlEncode(tagValue);
                                        tagValue = tagValue.Replace("\n-", "\n"); // スペースで始まると内部実装で削除される不具合回避

                                        xml.Append("<" + Tools.Translate("Value") + ">" + tagValue + "</" + Tools.Translate("Value") + ">");
                                    }
                                    xml.Append("</" + workstation.ToString() + ">");
                                }
                                catch (Exception ex)
                                {
                                    MessagesStream.Message(ex.Message);
                                }
                                // Sent for each connected workstation, including one whose WMI
                                // connection failed and was marked Error just before.
                                if (del != null)
                                {
                                    del(dlgProgress, workstation, ProgressState.Completed, 1F, Tools.Translate("Completed"), out required);
                                }
                            }
                        }
                    }
                    if (del != null)
                    {
                        // A null workstation with Unknown state marks the end of the
                        // per-workstation phase.
                        del(dlgProgress, null, ProgressState.Unknown, 1F, Tools.Translate("ReportExecuteOK..."), out required);
                    }
                    if (qrcodeDataList != null)
                    {
                        // Characters used to split a value into numeric pieces for Sum.
                        char[] separator = Kernel.QRCodeCharactersSeparator.ToCharArray();
                        // columns every qrcodeData
                        xml.Append("<" + Tools.Translate("Statics Columns") + ">");
                        xml.Append("<" + Tools.Translate("Items") + ">QRCode"+Tools.Translate("StaticsString1")+"</" + Tools.Translate("Items") + ">");
                        // One Value per template item in template order, aligned with the header;
                        // items without an aggregate rule get an empty Value.
                        for (int i = 0; i < qrcodeDataList.Count; i++)
                        {
                            string qrcodeData = "";
                            if (qrcodeDataList[i] != null && FastString.IsEmpty(qrcodeDataList[i].ToString()) == false)
                            {
                                string value = qrcodeDataList[i].ToString();
                                // Sum: each collected value is split on the separator characters
                                // and each piece parsed as an unsigned number; pieces that do not
                                // parse, such as "500GB", add nothing. Values "100" and "250" give
                                // "350". In the default unchecked context a total past
                                // ulong.MaxValue wraps around.
                                if (value == "Sum")
                                {
                                    bool oversize = false;
                                    bool isGB = false;
                                    ulong valueSum = 0;
                                    for (int j = 0; j < qrcodeDataValues[i].Count; j++)
                                    {
                                        if (qrcodeDataValues[i][j] != null)
                                        {
                                            // A unit is recorded only when "PB" or "GB" appears
                                            // after the first character, since a match at index 0
                                            // returns 0; PB wins over GB when both occur.
                                            if (oversize == false && FastString.IndexOfCaseUnsensitive(qrcodeDataValues[i][j].ToString(), "PB") > 0)
                                            {
                                                oversize = true;
                                            }
                                            if (isGB == false && FastString.IndexOfCaseUnsensitive(qrcodeDataValues[i][j].ToString(), "GB") > 0)
                                            {
                                                isGB = true;
                                            }
                                            string[] values = qrcodeDataValues[i][j].ToString().Split(separator);
                                            if (values != null)
                                            {
                                                for (int k = 0; k < values.Length; k++)
                                                {
                                                    try
                                                    {
                                                        valueSum += ulong.Parse(values[k]);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    qrcodeData = valueSum.ToString();
                                    if (oversize)
                                    {
                                        qrcodeData += "PB";
                                    }
                                    else if (isGB)
                                    {
                                        qrcodeData += "GB";
                                    }
                                    // The label element is named by the translated "Sum values of
                                    // " text and holds the translated rule name; the total follows
                                    // it as plain text.
                                    qrcodeData = "<" + Tools.Translate("Sum values of ") + Report.HtmlEncode(Tools.Translate(value) )+"</"+Tools.Translate("Sum values of ")+">"+ qrcodeData;
                                }
                                else if (value == "Join")
                                {
                                    // Join: counts how often each distinct line occurs across all
                                    // workstations. Splitting on CR and LF separately turns
                                    // "a\r\nb" into "a", "", "b"; the empty piece is counted but
                                    // skipped when output is written.
                                    Hashtable table = new Hashtable();
                                    for (int j = 0; j < qrcodeDataValues[i].Count; j++)
                                    {
                                        if (qrcodeDataValues[i][j] != null)
                                        {
                                            string[] values1 = qrcodeDataValues[i][j].ToString().Split(new char[] { '\r', '\n' });
                                            if (values1 != null)
                                            {
                                                for (int k = 0; k < values1.Length; k++)
                                                {
                                                    if (table.Contains(values1[k]))
                                                    {
                                                        table[values1[k]] = ((int)table[values1[k]]) + 1;
                                                    }
                                                    else
                                                    {
                                                        table.Add(values1[k], 1);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Hashtable enumeration order is unspecified, so the order of
                                    // joined lines can differ between runs for the same data.
                                    foreach (object o in table.Keys)
                                    {
                                        if (o == null || o.ToString().Length == 0)
                                        {
                                            continue;
                                        }
                                        if (FastString.IsEmpty(qrcodeData))
                                        {
                                            // Each line reads value plus its count in full-width
                                            // parentheses, e.g. "A（2）", and lines are joined with
                                            // CRLF.
                                            qrcodeData = Report.HtmlEncode(o.ToString()) + "（" + table[o].ToString() + "）";
                                        }
                                        else
                                        {
                                            qrcodeData += "\r\n" + Report.HtmlEncode(o.ToString()) + "（" + table[o].ToString() + "）";
                                        }
                                    }
                                    qrcodeData = "<" + Tools.Translate("Join values of ") + Report.HtmlEncode(Tools.Translate(value)) + "</" + Tools.Translate("Join values of ") + ">" + qrcodeData;
                                }
                                else if (value == "diff")
                                {
                                    Hashtable table = new Hashtable();
                                    for (int j = 0; j < qrcodeDataValues[i].Count; j++)
                                    {
                                        if (qrcodeDataValues[i][j] != null)
                                        {
                                            string[] values1 = qrcodeDataValues[i][j].ToString().Split(new char[] { '\r', '\n' });
                                            if (values1 != null)
                                            {
                                                for (int k = 0; k < values1.Length; k++)
                                                {
                                                    if (table.Contains(values1[k]) == false)
                                                    {
                                                        table.Add(values1[k], null);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    int count = 0;
                                    foreach (object o in table.Keys)
                                    {
                                        if (o == null || o.ToString().Length == 0)
                                        {
                                            continue;
                                        }
                                        count++;
                                    }
                                    qrcodeData = count.ToString();
                                    qrcodeData = "<" + Tools.Translate("Types of ") + Report.HtmlEncode(Tools.Translate(value)) + "</" + Tools.Translate("Types of ") + ">" + qrcodeData;
                                }
                                else if (value == "Quantity")
                                {
                                    qrcodeData = qrcodeDataValues[i].Count.ToString();
                                    qrcodeData = "<" + Tools.Translate("Number of ") + Report.HtmlEncode(Tools.Translate(value)) + "</" + Tools.Translate("Number of ") + ">" + qrcodeData;
                                }
                            }
                            // The aggregate text is placed without further encoding; the Sum and
                            // Quantity values are digits and the Join lines were encoded above.
                            xml.Append("<" + Tools.Translate("Value") + ">" + qrcodeData + "</" + Tools.Translate("Value") + ">");
                        }
                        xml.Append("</" + Tools.Translate("Statics Columns") + ">");
                    }
                    xml.Append("</" + Tools.Translate("Rows") + ">");
                }
                xml.Append("</" + Tools.Translate("body") + ">");

                // Images are written once per report, after the body, with the same
                // skip-on-failure handling as in MakeTablesNode.
                string[] bitmaps = new string[] { "P", "C", "M" };
                for (int n = 0; n < bitmaps.Length; n++)
                {
                    string encLargeImage = null;
                    try
                    {
                        encLargeImage = System.Convert.ToBase64String(ImageTools.GetImageBytesAsBmp(Tools.LargeImageEx(bitmaps[n] + ".")));

                    }
                    catch
                    {
                    }
                    if (encLargeImage != null)
                    {
                        xml.Append("<" + bitmaps[n] + ">" + encLargeImage + "</" + bitmaps[n] + ">");
                    }
                }
                string enc = null;
                try
                {
                    byte[] bytes = Tools.BytesEx("i.");
                    if (bytes != null)
                    {
                        enc = System.Convert.ToBase64String(bytes);
                    }
                }
                catch
                {
                }
                if (enc != null)
                {
                    xml.Append("<" + Tools.Translate("Icon") + ">" + enc + "</" + Tools.Translate("Icon") + ">");
                }

                string modeLarge = null;
                try
                {
                    byte[] bytes = ImageTools.GetImageBytesAsBmp(Tools.LargeImageEx("M."));
                    if (bytes != null)
                    {
                        modeLarge = System.Convert.ToBase64String(bytes);
                    }
                }
                catch
                {
                }
                if (modeLarge != null)
                {
                    xml.Append("<" + Tools.Translate("Mode") + ">" + modeLarge + "</" + Tools.Translate("Mode") + ">");
                }
                xml.Append("</Report>");
                try
                {
                    // On a parse failure this view reports the error through the delegate and
                    // flags the dialog, but does not save the text to a temp file as the other
                    // builders do.
                    doc.LoadXml(xml.ToString());
                }
                catch (Exception ex)
                {
                    if (del != null)
                    {
                        del(dlgProgress, null, ProgressState.Error, 1F, ex.Message, out required);
                        if (dlgProgress != null)
                        {
                            // Flagged only when a delegate exists, since the flag is set inside
                            // the delegate check.
                            dlgProgress.IsCompletedWithError = true;
                        }
                    }

                    doc = null;
                }
            }
            catch (Exception ex)
            {
                // Any other failure, including a division by zero in the width maths, is shown to
                // the user and reported to the dialog, and the report comes back null.
                MessagesStream.MessageError(ex.Message);
                if (del != null)
                {
                    del(dlgProgress, null, ProgressState.Error, 1F, ex.Message, out required);
                    if (dlgProgress != null)
                    {
                        dlgProgress.IsCompletedWithError = true;
                    }
                }
                doc = null;
            }

            return doc;
        }

        /// <summary>
        /// Builds a transposed table: one column per connected workstation and one row per template
        /// item. A first pass refreshes the connected workstations, a second writes the cells, and
        /// final Completed or Missed states are sent only after all rows are built.
        /// </summary>
        private static XmlDocument MakeRowsTypeReport(ArrayList al, string templateName, ArrayList tagNameList, ArrayList itemNameList, bool updateFromWMI, DlgWorkstationProgress dlgProgress, int connectedCount)
        {
            XmlDocument doc = new XmlDocument();
            WSReportPlugin.ProgressHandle del = dlgProgress.OnProgress;
            bool required = false;
            // A null list returns null before any progress call; OnProgress has already been read
            // above, so a null dialog still throws first.
            if (al == null)
            {
                return null;
            }
            try
            {
                StringBuilder xml = new StringBuilder();
                xml.Append("<!--XML Data--><Report>");
                xml.Append("<" + Tools.Translate("Template Name") + ">" + Report.HtmlEncode(templateName) + "</" + Tools.Translate("Template Name") + ">");
                xml.Append("<" + Tools.Translate("Start Time") + ">" + Report.HtmlEncode(DateTime.Now.ToString()) + "</" + Tools.Translate("Start Time") + ">");

                // 必要ならWMIアップデート
                for (int i = 0; i < al.Count && i < connectedCount; i++)
                {
                    IWorkstation workstation = al[i] as IWorkstation;
                    if (workstation != null)
                    {
                        if (del != null)
                        {
                            del(dlgProgress, workstation, ProgressState.Connect, 0F, Tools.Translate("Connect"), out required);
                            if (required)
                            {
                                return null;
                            }
                        }
                        if (updateFromWMI)
                        {
                            string msg = null;
                            ManagementScopeEx mScope = WMICommon.ConnectToWMI(dlgProgress, workstation.DnsName, out msg);
                            if (mScope == null)
                            {
                                // エラー
                                if (del != null)
                                {
                                    del(dlgProgress, workstation, ProgressState.Error, 1F, (msg == null ? Tools.Translate("Missed") : msg), out required);
                                }
                            }
                            else
                            {
                                if (del != null)
                                {
                                    // Starts the refresh at 0.2, the same floor UpdateProgress
                                    // uses, so the bar moves forward continuously.
                                    del(dlgProgress, workstation, ProgressState.Refresh, 0.2F, Tools.Translate("Refresh"), out required);
                                    if (required)
                                    {
                                        return null;
                                    }
                                }
                                try
                                {
                                    // A false result from Update is turned into an exception so
                                    // both kinds of failure take the same path: an Error state
                                    // with the message, after which the data already held is still
                                    // used for the cells.
                                    if (workstation.Update(mScope, null, new WMICommon.ProgressHandle(UpdateProgress), new object[] { del, dlgProgress, workstation }) == false)
                                    {
                                        throw new Exception(Tools.Translate("Unconnected"));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    if (del != null)
                                    {
                                        del(dlgProgress, workstation, ProgressState.Error, 1F, ex.Message, out required);
                                        if (required)
                                        {
                                            return null;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Header cells use each connected entry's ToString text; a null entry gets an
                // empty cell, so the column count is always the smaller of al.Count and
                // connectedCount.
                xml.Append("<" + Tools.Translate("Columns") + ">");
                for (int i = 0; i < al.Count; i++)
                {
                    if (i < connectedCount)
                    {
                        xml.Append("<" + Tools.Translate("Item") + ">" + Report.HtmlEncode((al[i] != null ? al[i].ToString() : "")) + "</" + Tools.Translate("Item") + ">");
                    }
                }
                xml.Append("</" + Tools.Translate("Columns") + ">");

                if (al != null)
                {
                    xml.Append("<" + Tools.Translate("Rows") + ">");
                    // One Row per template item: its first Item cell holds the item name, followed
                    // by one Value per connected entry in header order.
                    for (int j = 0; j < tagNameList.Count; j++)
                    {
                        string tagName = tagNameList[j].ToString();
                        String itemName = itemNameList[j].ToString();

                        try
                        {
                            xml.Append("<" + Tools.Translate("Row") + ">");
                            xml.Append("<" + Tools.Translate("Item") + ">" + Report.HtmlEncode(itemName) + "</" + Tools.Translate("Item") + ">");

                            for (int i = 0; i < al.Count; i++)
                            {
                                if (i < connectedCount)
                                {
                                    IWorkstation workstation = al[i] as IWorkstation;
                                    string tagValue = "";
                                    // Entries that are not workstations still get an empty Value,
                                    // which keeps every row as long as the header.
                                    if (workstation != null)
                                    {
                                        try
                                        {
                                            tagValue = workstation.get_Item(tagName) as string;
                                        }
                                        catch
                                        {
                                        }
                                        if (tagValue == null)
                                        {
                                            tagValue = "";
                                        }
                                    }
                                    // Same display transformations as the Columns view, applied
                                    // per cell.
                                    tagValue = tagValue.Replace("\\\\", "\\"); // パス表示対応
                                    tagValue = Tools.CrLfToBreak(tagValue); // Workstationで部分的に対応

                                    tagValue = Report.HtmlEncode(tagValue);
                                    tagValue = tagValue.Replace("\n-", "\n"); // スペースで始まると内部実装で削除される不具合回避

                                    xml.Append("<" + Tools.Translate("Value") + ">" + tagValue + "</" + Tools.Translate("Value") + ">");
                                }
                            }
                            xml.Append("</" + Tools.Translate("Row") + ">");
                        }
                        catch (Exception ex)
                        {
                            // A failure inside one row is shown and reported to the dialog, and
                            // the loop goes on with the next template item.
                            MessagesStream.MessageError(ex.Message);
                            if (del != null)
                            {
                                del(dlgProgress, null, ProgressState.Error, 1F, ex.Message, out required);
                            }
                        }
                    }
                    xml.Append("</" + Tools.Translate("Rows") + ">");
                }
                // Final states are sent only now, so no workstation shows Completed until every
                // row has been built; entries past connectedCount are marked Missed.
                for (int i = 0; i < al.Count; i++)
                {
                    IWorkstation workstation = al[i] as IWorkstation;
                    if (workstation != null)
                    {
                        if (del != null)
                        {
                            if (i < connectedCount)
                            {
                                del(dlgProgress, workstation, ProgressState.Completed, 1F, Tools.Translate("Completed"), out required);
                            }
                            else
                            {
                                del(dlgProgress, workstation, ProgressState.Error, 1F, Tools.Translate("Missed"), out required);
                            }
                        }
                    }
                }

                // This view writes only the "P" and "M" images in this loop, plus the Icon and
                // Mode elements below.
                string[] bitmaps = new string[] { "P", "M" };
                for (int n = 0; n < bitmaps.Length; n++)
                {
                    string encLargeImage = null;
                    try
                    {
                        encLargeImage = System.Convert.ToBase64String(ImageTools.GetImageBytesAsBmp(Tools.LargeImageEx(bitmaps[n] + ".")));

                    }
                    catch
                    {
                    }
                    if (encLargeImage != null)
                    {
                        xml.Append("<" + bitmaps[n] + ">" + encLargeImage + "</" + bitmaps[n] + ">");
                    }
                }

                string enc = null;
                try
                {
                    byte[] bytes = Tools.BytesEx("i.");
                    if (bytes != null)
                    {
                        enc = System.Convert.ToBase64String(bytes);
                    }
                }
                catch
                {
                }
                if (enc != null)
                {
                    xml.Append("<" + Tools.Translate("Icon") + ">" + enc + "</" + Tools.Translate("Icon") + ">");
                }

                string nodeString2 = null;
                try
                {
                    byte[] bytes = ImageTools.GetImageBytesAsBmp(Tools.LargeImageEx("M."));
                    if (bytes != null)
                    {
                        nodeString2 = System.Convert.ToBase64String(bytes);
                    }
                }
                catch
                {
                }
                if (nodeString2 != null)
                {
                    xml.Append("<" + Tools.Translate("Mode") + ">" + nodeString2 + "</" + Tools.Translate("Mode") + ">");
                }

                xml.Append("</Report>");

                // As in the Tables view, text that fails to parse is saved to a temp file whose
                // path is shown, and the dialog is flagged as completed with error.
                try
                {
                    doc.LoadXml(xml.ToString());
                }
                catch (Exception ex)
                {
                    string savePath = System.IO.Path.GetTempFileName();
                    try
                    {
                        StreamWriter sw = new StreamWriter(savePath);
                        sw.Write(xml.ToString());
                        sw.Close();
                    }
                    catch { }

                    MessagesStream.MessageError(ex.Message + "\r\nReport xml file saved\r\n" + savePath + "\r\n");
                    if (del != null)
                    {
                        del(dlgProgress, null, ProgressState.Error, 1F, ex.Message, out required);
                        if (dlgProgress != null)
                        {
                            dlgProgress.IsCompletedWithError = true;
                        }
                    }
                    doc = null;
                }
            }
            catch (Exception ex)
            {
                MessagesStream.MessageError(ex.Message);
                if (del != null)
                {
                    del(dlgProgress, null, ProgressState.Error, 1F, ex.Message, out required);
                    if (dlgProgress != null)
                    {
                        dlgProgress.IsCompletedWithError = true;
                    }
                }
                doc = null;
            }
            return doc;
        }

        /// <summary>
        /// Builds a summary with one Row per template item that shows only the item's aggregate,
        /// not per-workstation values. All IWorkstation entries in the list are processed, and Join
        /// rows also carry a Detail element listing each distinct value with its count.
        /// </summary>
        private static XmlDocument MakeTotalTypeReport(ArrayList al, string templateName, ArrayList tagNameList, ArrayList itemNameList, ArrayList qrcodeDataList, bool updateFromWMI, DlgWorkstationProgress dlgProgress, int connectedCount)
        {
            XmlDocument doc = new XmlDocument();
            WSReportPlugin.ProgressHandle del = dlgProgress.OnProgress;
            bool required = false;

            try
            {
                StringBuilder xml = new StringBuilder();
                // Stays null when no qrcodedata list is supplied; MakeXmlReportTemplate always
                // supplies one.
                ArrayList[] qrcodeDataValues = null;
                xml.Append("<!--XML Data--><Report>");
                xml.Append("<" + Tools.Translate("Template Name") + ">" + Report.HtmlEncode(templateName) + "</" + Tools.Translate("Template Name") + ">");
                xml.Append("<" + Tools.Translate("Start Time") + ">" + Report.HtmlEncode(DateTime.Now.ToString()) + "</" + Tools.Translate("Start Time") + ">");
                xml.Append("<" + Tools.Translate("Template Name") + ">" + Report.HtmlEncode(templateName) + "</" + Tools.Translate("Template Name") + ">");
                xml.Append("<" + Tools.Translate("Start Time") + ">" + Report.HtmlEncode(DateTime.Now.ToString()) + "</" + Tools.Translate("Start Time") + ">");
                xml.Append("<" + Tools.Translate("body") + ">");

                // In this view the Columns element wraps the aggregate rows that follow.
                xml.Append("<" + Tools.Translate("Columns") + ">");

                if (qrcodeDataList != null)
                {
                    qrcodeDataValues = new ArrayList[qrcodeDataList.Count];
                    for (int i = 0; i < qrcodeDataValues.Length; i++)
                    {
                        qrcodeDataValues[i] = new ArrayList();
                    }
                }

                if (al != null)
                {
                    // connectedCount is not consulted here, so every workstation in the list is
                    // contacted and counted, not only the first connectedCount.
                    for (int i = 0; i < al.Count; i++)
                    {

                        // Starts true and becomes false on a failed connection or update; only
                        // workstations that keep it true receive Completed, so a failed one ends
                        // in the Error state.
                        bool required2 = true;
                        IWorkstation workstation = al[i] as IWorkstation;
                        if (workstation != null)
                        {
                            if (del != null)
                            {
                                del(dlgProgress, workstation, ProgressState.Connect, 0F, Tools.Translate("Connect"), out required);
                                if (required)
                                {
                                    return null;
                                }
                            }
                            // 必要ならWMIアップデート
                            if (updateFromWMI)
                            {
                                // Exceptions thrown by ConnectToWMI itself are swallowed by the
                                // outer catch; required2 then stays true and the workstation is
                                // marked Completed.
                                try
                                {
                                    string msg = null;
                                    ManagementScopeEx mScope = WMICommon.ConnectToWMI(dlgProgress, workstation.DnsName, out msg);
                                    if (mScope == null)
                                    {
                                        required2 = false;
                                        // エラー
                                        if (del != null)
                                        {
                                            del(dlgProgress, workstation, ProgressState.Error, 1F, (msg == null ? Tools.Translate("Missed") : msg), out required);
                                        }
                                    }
                                    else
                                    {
                                        if (del != null)
                                        {
                                            del(dlgProgress, workstation, ProgressState.Refresh, 0.1F, Tools.Translate("Refresh"), out required);
                                            if (required)
                                            {
                                                return null;
                                            }
                                        }

                                        try
                                        {
                                            // A false result is turned into an exception so it
                                            // follows the same Error path as a thrown failure.
                                            if (workstation.Update(mScope, null, new WMICommon.ProgressHandle(UpdateProgress), new object[] { del, dlgProgress, workstation }) == false)
                                            {
                                                throw new Exception(Tools.Translate("Unconnected"));
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            required2 = false;
                                            if (del != null)
                                            {
                                                del(dlgProgress, workstation, ProgressState.Error, 1F, ex.Message, out required);
                                                if (required)
                                                {
                                                    return null;
                                                }
                                            }
                                            // The full exception text is shown through the debug
                                            // message call in addition to the short message sent
                                            // to the dialog.
                                            MessagesStream.ShowMessageDebug((Control)null, ex.ToString(), "Connect Error");
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                            string tagName = "";
                            try
                            {
                                // Values are collected even after a failed refresh, so aggregates
                                // include the data a workstation already held; a failed lookup
                                // skips only that item.
                                for (int j = 0; j < tagNameList.Count; j++)
                                {
                                    try
                                    {
                                        tagName = tagNameList[j].ToString();
                                        // Non-string values become null and, like empty strings,
                                        // are never added to a bucket.
                                        string tagValue = workstation.get_Item(tagName) as string;
                                        if (qrcodeDataValues != null && FastString.IsEmpty(tagValue) == false)
                                        {
                                            qrcodeDataValues[j].Add(tagValue);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            catch
                            {
                            }
                            if (required2 && del != null)
                            {
                                del(dlgProgress, workstation, ProgressState.Completed, 1F, Tools.Translate("Completed"), out required);
                            }
                        }

                    }



                    // Aggregate phase: one Row per template item in template order, each built
                    // from the bucket filled above at the same index.
                    char[] separator = Kernel.QRCodeCharactersSeparator.ToCharArray();
                    for (int i = 0; i < tagNameList.Count; i++)
                    {
                        tagNameList[i].ToString();
                        string column = itemNameList[i].ToString();
                        try
                        {
                            xml.Append("<" + Tools.Translate("Row") + ">");
                            xml.Append("<" + Tools.Translate("Item") + ">" + Report.HtmlEncode(column) + "</" + Tools.Translate("Item") + ">");
                            string qrcodeData = null;
                            ArrayList values = new ArrayList();
                            ArrayList counts = new ArrayList();
                            if (!FastString.IsEmpty(qrcodeDataList[i].ToString()))
                            {
                                string value = qrcodeDataList[i].ToString();
                                // Same Sum rule as the Columns view, but here the final total text
                                // is also encoded before being placed after the label.
                                if (value == "Sum")
                                {
                                    bool oversize = false;
                                    bool isGB = false;
                                    ulong valueSum = 0;
                                    for (int j = 0; j < qrcodeDataValues[i].Count; j++)
                                    {
                                        if (qrcodeDataValues[i][j] != null)
                                        {
                                            if (oversize == false && FastString.IndexOfCaseUnsensitive(qrcodeDataValues[i][j].ToString(), "PB") > 0)
                                            {
                                                oversize = true;
                                            }
                                            if (isGB == false && FastString.IndexOfCaseUnsensitive(qrcodeDataValues[i][j].ToString(), "GB") > 0)
                                            {
                                                isGB = true;
                                            }
                                            string[] arr = qrcodeDataValues[i][j].ToString().Split(separator);
                                            if (arr != null)
                                            {
                                                for (int k = 0; k < arr.Length; k++)
                                                {
                                                    try
                                                    {
                                                        valueSum += ulong.Parse(arr[k]);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    qrcodeData = valueSum.ToString();
                                    if (oversize)
                                    {
                                        qrcodeData += "PB";
                                    }
                                    else if (isGB)
                                    {
                                        qrcodeData += "GB";
                                    }
                                    qrcodeData = "<" + Tools.Translate("Sum values of") + Report.HtmlEncode(Tools.Translate(value)) + "</" + Tools.Translate("Sum values of") + ">" + Report.HtmlEncode(qrcodeData);
                                }
                                else if (value == "Join")
                                {
                                    // Join here keeps the distinct lines and their counts in the
                                    // two lists below instead of inline text, so the Value holds
                                    // only the label and the pairs go into the Detail element.
                                    Hashtable table = new Hashtable();
                                    for (int j = 0; j < qrcodeDataValues[i].Count; j++)
                                    {
                                        if (qrcodeDataValues[i][j] != null)
                                        {
                                            string[] arr = qrcodeDataValues[i][j].ToString().Split(new char[] { '\r', '\n' });
                                            if (arr != null)
                                            {
                                                for (int k = 0; k < arr.Length; k++)
                                                {
                                                    if (table.Contains(arr[k]))
                                                    {
                                                        try
                                                        {
                                                            // Guarded because the cast is the only step here
                                                            // that can throw on an unexpected stored value; a
                                                            // failure leaves that line's count as it was.
                                                            table[arr[k]] = ((int)table[arr[k]]) + 1;
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                    else
                                                    {
                                                        table.Add(arr[k], 1);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    foreach (object o in table.Keys)
                                    {
                                        if (o == null || o.ToString().Length == 0)
                                        {
                                            continue;
                                        }
                                        // values and counts are added together, so index j in both
                                        // refers to the same distinct line.
                                        values.Add(Report.HtmlEncode(o.ToString()));
                                        counts.Add(Report.HtmlEncode(table[o].ToString()));
                                    }
                                    qrcodeData = "<" + Tools.Translate("Join values of") + Report.HtmlEncode(Tools.Translate(value)) + "</" + Tools.Translate("Join values of") + ">";
                                }
                                else if (value == "diff")
                                {
                                    Hashtable table = new Hashtable();
                                    for (int j = 0; j < qrcodeDataValues[i].Count; j++)
                                    {
                                        if (qrcodeDataValues[i][j] != null)
                                        {
                                            string[] arr = qrcodeDataValues[i][j].ToString().Split(new char[] { '\r', '\n' });
                                            if (arr != null)
                                            {
                                                for (int k = 0; k < arr.Length; k++)
                                                {
                                                    if (table.Contains(arr[k]) == false)
                                                    {
                                                        table.Add(arr[k], null);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Counts distinct non-empty lines, the same as the Columns
                                    // view; e.g. "A" and "B\r\nA" give 2.
                                    int count = 0;
                                    foreach (object o in table.Keys)
                                    {
                                        if (o == null || o.ToString().Length == 0)
                                        {
                                            continue;
                                        }
                                        count++;
                                    }
                                    qrcodeData = count.ToString();
                                    qrcodeData = "<" + Tools.Translate("Types of") + Tools.Translate(value) + "</" + Tools.Translate("Types of") + ">" + Report.HtmlEncode(qrcodeData);
                                }
                                else if (value == "Quantity")
                                {
                                    // The number of processed workstations that had a non-empty
                                    // value for this item.
                                    qrcodeData = qrcodeDataValues[i].Count.ToString();
                                    qrcodeData = "<" + Tools.Translate("Number of") + Report.HtmlEncode(Tools.Translate(value)) + "</" + Tools.Translate("Number of") + ">" + Report.HtmlEncode(qrcodeData);
                                }
                            }
                            // Items without an aggregate rule, or whose rule matched nothing, get
                            // an empty Value.
                            if (qrcodeData == null)
                            {
                                qrcodeData = "";
                            }
                            qrcodeData = qrcodeData.Replace("\n-", "\n"); // スペースで始まると内部実装で削除される不具合回避
                            // With no Join pairs each row ends with the Value text, an empty
                            // Detail and an empty Value; with pairs, the Value text is followed by
                            // a Detail holding one Row of alternating Value and Number elements,
                            // one pair per distinct line.
                            if (values.Count == 0)
                            {
                                xml.Append("<" + Tools.Translate("Value") + ">" + qrcodeData + "</" + Tools.Translate("Value") + ">");
                                xml.Append("<" + Tools.Translate("Detail") + "/>");
                                xml.Append("<" + Tools.Translate("Value") + "/>");
                            }
                            else
                            {
                                xml.Append("<" + Tools.Translate("Value") + ">" + qrcodeData + "</" + Tools.Translate("Value") + ">");
                                xml.Append("<" + Tools.Translate("Detail") + ">");
                                xml.Append("<" + Tools.Translate("Row") + ">");
                                for (int j = 0; j < values.Count; j++)
                                {
                                    xml.Append("<" + Tools.Translate("Value") + ">" + (values[j] != null ? values[j].ToString().Replace("<", "&lt;") : "") + "</" + Tools.Translate("Value") + ">");
                                    xml.Append("<" + Tools.Translate("Number") + ">" + (counts[j] != null ? counts[j].ToString().Replace("<", "&lt;") : "") + "</" + Tools.Translate("Number") + ">");
                                }
                                xml.Append("</" + Tools.Translate("Row") + ">");
                                xml.Append("</" + Tools.Translate("Detail") + ">");
                                xml.Append("</" + Tools.Translate("Value") + ">");
                            }
                            xml.Append("</" + Tools.Translate("Row") + ">");
                        }
                        catch (Exception ex)
                        {
                            MessagesStream.Message(ex.Message);
                        }
                    }
                }
                xml.Append("</" + Tools.Translate("Columns") + ">");
                xml.Append("</" + Tools.Translate("body") + ">");
                // Images and icon are written once after the body, as in the other views.
                string[] bitmaps = new string[] { "P", "M", "C" };
                for (int n = 0; n < bitmaps.Length; n++)
                {
                    string encLargeImage = null;
                    try
                    {
                        encLargeImage = System.Convert.ToBase64String(ImageTools.GetImageBytesAsBmp(Tools.LargeImageEx(bitmaps[n] + ".")));

                    }
                    catch
                    {
                    }
                    if (encLargeImage != null)
                    {
                        xml.Append("<" + bitmaps[n] + ">" + encLargeImage + "</" + bitmaps[n] + ">");
                    }
                }
                string enc = null;
                try
                {
                    byte[] bytes = Tools.BytesEx("i.");
                    if (bytes != null)
                    {
                        enc = System.Convert.ToBase64String(bytes);
                    }
                }
                catch
                {
                }
                if (enc != null)
                {
                    xml.Append("<" + Tools.Translate("Icon") + ">" + enc + "</" + Tools.Translate("Icon") + ">");
                }

                string modeLarge = null;
                try
                {
                    byte[] bytes = ImageTools.GetImageBytesAsBmp(Tools.LargeImageEx("M."));
                    if (bytes != null)
                    {
                        modeLarge = System.Convert.ToBase64String(bytes);
                    }
                }
                catch
                {
                }
                if (modeLarge != null)
                {
                    xml.Append("<" + Tools.Translate("Mode") + ">" + modeLarge + "</" + Tools.Translate("Mode") + ">");
                }

                xml.Append("</Report>");

                // Unparsable text is saved to a temp file whose path is shown, and the dialog is
                // flagged as completed with error.
                try
                {
                    doc.LoadXml(xml.ToString());
                }
                catch (Exception ex)
                {
                    string savePath = System.IO.Path.GetTempFileName();
                    try
                    {
                        StreamWriter sw = new StreamWriter(savePath);
                        sw.Write(xml.ToString());
                        sw.Close();
                    }
                    catch { }

                    MessagesStream.MessageError(ex.Message + "\r\nReport xml file saved\r\n" + savePath + "\r\n");
                    if (del != null)
                    {
                        del(dlgProgress, null, ProgressState.Error, 1F, ex.Message, out required);
                        if (dlgProgress != null)
                        {
                            dlgProgress.IsCompletedWithError = true;
                        }
                    }
                    doc = null;
                }
            }
            catch (Exception ex)
            {
                // Any failure not caught closer in ends the whole report as null after informing
                // the user and the dialog.
                MessagesStream.MessageError(ex.Message);
                if (del != null)
                {
                    del(dlgProgress, null, ProgressState.Error, 1F, ex.Message, out required);
                    if (dlgProgress != null)
                    {
                        dlgProgress.IsCompletedWithError = true;
                    }
                }
                doc = null;
            }
            return doc;
        }
    }
}
