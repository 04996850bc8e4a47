/*
 * Builds an XML report of workstation properties as a single string. MakeReport walks the supplied
 * list and fills a per-workstation template with one Prop key/value element for each populated
 * property, using localized text from Util.FS. A progress callback, when given, is called before
 * and after each workstation and can stop the loop through its out flag. After the loop an
 * ErrorLog element is appended, carrying a Base64 print logo when one can be loaded.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Plugin;
using WorkTracer.Windows.Forms;
using CyraTia.DataBase;

namespace WorkTracerPlugins.Workstation
{
	using Employee = CyraTia.DataBase.Employee;

	public class WorkstationsInfoReport : WSReportPlugin
	{
		// 下面3个方法实现插件的必要功能
		// 1. DisplayName,用于在菜单中显示这个插件的名字
		public override string DisplayName
		{
			get { return Util.FS.Lookup("WorkstationsInfo"); }
		}

		// 2. Image,用于菜单上显示图片
		public override Image Image
		{
			get { return Util.FS.LookupImage("WorkstationsInfo"); }
		}

		// 3. Description,用于在菜单中显示这个插件的说明
		public override string Description
		{
			get { return Util.FS.Lookup("WorkstationCategoryReport"); }
		}

		public override PluginCategory Category
		{
			get
			{
				return PluginCategory.Workstation;
			}
		}

		protected override void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Entries in list that are not IWorkstation are skipped, and isDummyMode, isThread and
		/// owner are not read here.
		/// </summary>
		public override string MakeReport(ArrayList list, bool isDummyMode, bool isThread, ProgressHandle ph, Control owner)
		{
			// Stays false unless the progress callback sets it, so with a null ph the loop runs to
			// the end.
			bool abort = false;
			string text = "";

			ArrayList errorList = new ArrayList();
			for (int i = 0; i < list.Count;i ++ )
			{
				IWorkstation stati = list[i] as IWorkstation;
				if (stati == null)
				{
					continue;
				}

				// If the start notification sets abort, the loop exits before this workstation
				// adds anything to the report.
				if (ph != null)
				{
					ph(this, stati, ProgressState.Start, 0.0f, Util.FS.Lookup("WorkstationBeginReport"), out abort);
				}
				if (abort)
				{
					break;
				}

				Util.FS.Lookup("WorkstationBeginReport");

				// The caption joins the localized title with the escaped ToString of the
				// workstation, and «Value» marks where the collected Prop elements go.
				string satiStr = "<WorkstationInfo>" +
					"<Caption>" + Util.FS.Lookup("WorkstationProperties") + " - " + System.Security.SecurityElement.Escape(stati.ToString()) + "</Caption>" +
					"<KeyCaption>" + Util.FS.Lookup("PropertyName") + "</KeyCaption>" +
					"<ValueCaption>" + Util.FS.Lookup("PropertyValue") + "</ValueCaption>" +
					"<Stations>«Value»</Stations>";

				string satiProp = "";

				// A text property yields a Prop only when it has content; its value goes through
				// SecurityElement.Escape so characters such as < and & stay valid XML, while the
				// localized key is inserted as is.
				if (! FastString.IsEmpty(stati.DnsName))
				{
					satiProp += "<Prop>" +
						"<Key>" + Util.FS.Lookup("DnsNameProperty") + "</Key>" +
						"<Value>" + System.Security.SecurityElement.Escape(stati.DnsName) + "</Value>" +
						"</Prop>";	
				}
				
				if (! FastString.IsEmpty(stati.Description))
				{
					satiProp += "<Prop>" +
						"<Key>" + Util.FS.Lookup("DescriptionProperty") + "</Key>" +
						"<Value>" + System.Security.SecurityElement.Escape(stati.Description) + "</Value>" +
						"</Prop>";	
				}

				if (! FastString.IsEmpty(stati.ProductID))
				{
					satiProp += "<Prop>" +
						"<Key>" + Util.FS.Lookup("ProductIDProperty") + "</Key>" +
						"<Value>" + System.Security.SecurityElement.Escape(stati.ProductID) + "</Value>" +
						"</Prop>";	
				}

				if (! FastString.IsEmpty(stati.ProductKey))
				{
					satiProp += "<Prop>" +
						"<Key>" + Util.FS.Lookup("ProductKeyProperty") + "</Key>" +
						"<Value>" + System.Security.SecurityElement.Escape(stati.ProductKey) + "</Value>" +
						"</Prop>";	
				}

				if (! FastString.IsEmpty(stati.OS))
				{
					satiProp += "<Prop>" +
						"<Key>" + Util.FS.Lookup("OSProperty") + "</Key>" +
						"<Value>" + System.Security.SecurityElement.Escape(stati.OS) + "</Value>" +
						"</Prop>";	
				}

				if(!FastString.IsEmpty(stati.OS_Version))
				{
					satiProp += "<Prop>" +
					"<Key>" + Util.FS.Lookup("OSVersionProperty") + "</Key>" +
					"<Value>" + System.Security.SecurityElement.Escape(stati.OS_Version) + "</Value>" +
					"</Prop>";	//操作系统版本号
				}




				if(! FastString.IsEmpty(stati.Guid))
				{
					satiProp += "<Prop>" +
						"<Key>" + Util.FS.Lookup("GUIDProperty") + "</Key>" +
						"<Value>" +  System.Security.SecurityElement.Escape(stati.Guid)+ "</Value>" +
						"</Prop>";//机器标识
				}
				


				// Owners are looked up only for non-negative IDs, and the row is left out when
				// Employee.Fetch returns null.
				if (stati.OwnerID >= 0)
				{
					Employee owner2 = Employee.Fetch(stati.OwnerID);
					if (owner2 != null)
					{
						satiProp += "<Prop>" +
							"<Key>" + Util.FS.Lookup("OwnerProperty") + "</Key>" +
							"<Value>" + System.Security.SecurityElement.Escape(owner2.ToString()) + "</Value>" +
							"</Prop>";	
					}
				}

				// Only values 0 to 4 other than None are written, and the enum value is the index
				// into typeList, so a type with integer value 2 shows the WS_Type_Desktop text.
				if(stati.WorkstationType != WorkstationTypeEnum.None && (int)stati.WorkstationType>=0 &&(int)stati.WorkstationType<=4)
				{
					string[] typeList = new string[]
                        {
							Util.FS.Lookup("NoSuch"), 
                            Util.FS.Lookup("WS_Type_Server"), 
                            Util.FS.Lookup("WS_Type_Desktop"), 
                            Util.FS.Lookup("WS_Type_Laptop"), 
                            Util.FS.Lookup("WS_Type_HandHeld")
                        };
					satiProp += "<Prop>" +
							"<Key>" + Util.FS.Lookup("WorkstationType") + "</Key>" +
							"<Value>" + typeList[(int)stati.WorkstationType] + "</Value>" +
							"</Prop>";
				}

				// Semicolon-separated addresses are shown comma-separated, so "a;b" becomes "a,b"
				// before escaping.
				if(! FastString.IsEmpty(stati.IP))
				{
					satiProp += "<Prop>" +
						"<Key>" + Util.FS.Lookup("IPAddProperty") + "</Key>" +
						"<Value>" + (stati.IP != null ? System.Security.SecurityElement.Escape(stati.IP.Replace(";",",")) : "") + "</Value>" +
						"</Prop>";	//机器IP地址
				}

				// The Prop list may be empty, leaving the Stations element with no children.
				satiStr = satiStr.Replace("«Value»", satiProp);

				text += satiStr;

				// An abort at the end notification keeps the current workstation but skips the
				// rest.
				if (ph != null)
				{
					ph(this, stati, ProgressState.End, 1.0f, Util.FS.Lookup("WorkstationEndReport"), out abort);
				}
				if (abort)
				{
					break;
				}
			}		

			text += "<ErrorLog>";
			for (int i = 0; i < errorList.Count; i ++)
			{
				if (errorList[i] == null)
				{
					continue;
				}
				text += "<ErrorMessage id=\"" + i.ToString() + "\">" + System.Security.SecurityElement.Escape((string)errorList[i]) + "</ErrorMessage>";
			}	

			// Any failure loading or encoding PrintLogo is swallowed, so the report is still
			// returned without the WebHomeLogo element.
			string webLogo = null;
			try
			{
				byte[] bytes = Util.FS.LookupByte("PrintLogo");
				if (bytes != null)
				{
					webLogo = System.Convert.ToBase64String(bytes);
				}
			}
			catch
			{
			}

			if (webLogo != null)
			{
				text += "<WebHomeLogo>" + webLogo + "</WebHomeLogo>";
			}			
			text += "</ErrorLog>";	

			text += "</WorkstationInfo>";
			return text;
		}
	}
}
