using System;

namespace WorkTracer.Reporting
{
    /// <summary>
    /// 報表欄位的路徑: 各段以 '.' 連接 (ReportTemplate 與 Workstation 按 '.' 拆分欄位鍵); 工作網絡根節點的鍵 (原值不明, 即鍵名本身); 序號前後的標記 (空)
    /// </summary>
    public class Fields
    {
        public const string CoonCatToken = ".";
        public const string PoNetResult = "PoNetResult", PoNetWrite = "PoNetWrite", PoNetMessage = "PoNetMessage", PoNetData = "PoNetData";
        public const string RtfToken = "", TagNetResultStart = "", TagNetResultEnd = "", TagNetDataStart = "", TagNetDataEnd = "";
    }
}
