using System;

namespace WorkTracer.Reporting
{
    /// <summary>
    /// 員工報表 Menu 的字串: 名稱與圖示的鍵, 與工作站報表 Menu 相同的檔案類型與檔名 (L.R), 報表文件的標籤
    /// </summary>
    public class Const
    {
        public const string EmployeeReportName = "EmployeeReportName";
        public const string EmployeeReportImage = "EmployeeReportImage";
        public const string EmployeeReportDescription = "EmployeeReportDescription";
        public const string CustomReportName = "CustomReportName";
        public const string CustomReportImage = "CustomReportImage";
        /// <summary>The text of a separator line in a menu.</summary>
        public const string MenuSeparator = "-";

        public static string ReportFileFilter { get { return L.R.Get("FmMain_ReportFilesFilter"); } }
        public static string ReportFileNameSeparator { get { return L.R.Get("DlgCustomReportReportTitleDelimiter"); } }
        public static string ReportFileExtension { get { return L.R.Get("DlgCustomReportReportTitleFormat"); } }
        /// <summary>報表文件: &lt;Report&gt;&lt;Title&gt;標題&lt;/Title&gt;&lt;CompileDate&gt;日期&lt;/CompileDate&gt; 各報表 &lt;/Report&gt;; 各報表是 HTML 文件, 以文字 (CDATA) 放入</summary>
        public const string ReportBeginTag = "<Report><Title>";
        public const string ReportTitleEnd = "</Title>";
        public const string ReportElementEnd = "</CompileDate><![CDATA[";
        public const string ReportEndTag = "]]></Report>";
    }
}
