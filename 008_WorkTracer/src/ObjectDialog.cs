using WorkTracer.Data;

namespace WorkTracer
{
	/// <summary>
	/// Names of the objects the dialogs and reports show.
	/// </summary>
	public class ObjectDialog
	{
		/// <summary>The text key of the workstation's kind, as the hardware report names the kinds.</summary>
		public static string GetTypeResourceKey(IWorkstation workstation)
		{
			switch (workstation.WorkstationType)
			{
				case WorkstationTypeEnum.Computer:
					return "Common_Name_Computer";
				case WorkstationTypeEnum.WebBrowser:
					return "Common_Name_WebBrowser";
				case WorkstationTypeEnum.Terminal:
					return "Common_Name_Terminal";
				case WorkstationTypeEnum.ThinClient:
					return "Common_Name_ThinClient";
				default:
					return "Common_Name_Workstation";
			}
		}
	}
}
