/*
 * Builds an HTML report about the given employees for the plugin host. MakeReport walks the list
 * and, for each Employee, builds one table whose rows are added only for fields that hold a value.
 * Photo bytes are collected during the loop and written afterwards as hidden Base64 DIVs. Each
 * photo image and its DIV share the same numeric suffix. The caller's progress callback is told
 * when each employee starts and ends, and can stop the loop through its cancel flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using WorkTracer;
using WorkTracer.Data;
using WorkTracer.Windows;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows.WMI;
using WorkTracer.Plugin;
using CyraTia.DataBase;

namespace WorkTracerPlugins.Employee
{
	/// <summary>
	/// Report plugin whose output is a single HTML string from MakeReport. The other overrides give
	/// its name, picture, description and category.
	/// </summary>
	public class EmployeesInfoReport : EmpReportPlugin
	{		
		public override string DisplayName
		{
			get { return T._("Список сотрудников"); }
		}

		public override Image Image
		{
			get { return T.GetImageFromCurrentAssembly("Employees.gif"); }
		}

		public override string Description
		{
			get { return T._("Формирование отчета со всей информацией о выбранных сотрудниках (должность, персональный компьютер и т.д.)"); }
		}

		public override PluginCategory Category
		{
			get
			{
				return PluginCategory.Reportings;
			}
		}

		protected override void Dispose(bool disposing)
		{

		}

		/// <summary>
		/// HTML-encodes employee data so markup characters in names or descriptions show as text.
		/// The labels and fixed state texts below are inserted without it.
		/// </summary>
		private static string Encode(string text)
		{
			return System.Net.WebUtility.HtmlEncode(text);
		}

		/// <summary>
		/// Items that are not Employee instances are skipped with no progress call. A cancel from
		/// either progress call stops the loop, but the closing tags and photo DIVs are still
		/// appended, so partial output stays usable.
		/// </summary>
		public override string MakeReport(ArrayList emps, bool mode_Hierarchic, bool dataMethod, ProgressHandle progress, Control gui)
		{
			bool cancel = false;
			string report = "";
			// Photo byte arrays in report order; an image's position here is the N in its
			// photoN.gif reference.
			ArrayList photos = new ArrayList();
			for (int i = 0; i < emps.Count; i++)
			{
				CyraTia.DataBase.Employee emp = emps[i] as CyraTia.DataBase.Employee;
				if (emp != null)
				{
					if (progress != null)
					{
						progress(this, emp, ProgressState.Started, 0.0f, T._("Формирование информации о сотруднике"), out cancel);
					}
					if (cancel) break;
					T._(",");

					// "(*)" marks where the employee's detail rows go; it is replaced once they
					// are all built.
					string item_format = "<TABLE WIDTH=\"100%\" BORDERCOLOR=\"black\" CELLSPACING=0 CELLPADDING=0><TR><TD WIDTH=\"1\" VALIGN=\"top\"><IMG SRC=\"images/right.gif\"></TD><TD COLSPAN=\"3\"><B> * " + T._("Сотрудник") + ":</B> " + Encode(emp.ToString()) + " [" + T._("Сведения") + "]</TD></TR>(*)<TR><TD COLSPAN=\"4\"><I>" + T._("Конец сведений") + "</I></TD></TR></TABLE>";
					string info = "";
					if (!FastString.IsEmpty(emp.FirstName))
					{
						info += "<TR><TD WIDTH=\"1\" VALIGN=\"top\"><IMG SRC=\"images/right.gif\"></TD><TD> - <B>"+T._("Имя") + ":</B></TD><TD> " + Encode(emp.FirstName) + "</TD></TR>";
					}
					if (!FastString.IsEmpty(emp.LastName))
					{
						info += "<TR><TD WIDTH=\"1\" VALIGN=\"top\"><IMG SRC=\"images/right.gif\"></TD><TD> - <B>" + T._("Фамилия") + ":</B></TD><TD> " + Encode(emp.LastName) + "</TD></TR>";
					}
					if (!FastString.IsEmpty(emp.MiddleName))
					{
						info += "<TR><TD WIDTH=\"1\" VALIGN=\"top\"><IMG SRC=\"images/right.gif\"></TD><TD> - <B>" + T._("Отчество") + ":</B></TD><TD> " + Encode(emp.MiddleName) + "</TD></TR>";
					}
					if (emp.Gender != GenderEnum.Unknown)
					{
						info += "<TR><TD WIDTH=\"1\" VALIGN=\"top\"><IMG SRC=\"images/right.gif\"></TD><TD> - <B>" + T._("Пол") + ":</B></TD><TD> " + (emp.Gender == GenderEnum.Male ? T._("Мужской") : T._("Женский")) + "</TD></TR>";
					}
					if (!FastString.IsEmpty(emp.Description))
					{
						info += "<TR><TD WIDTH=\"1\" VALIGN=\"top\"><IMG SRC=\"images/right.gif\"></TD><TD> - <B>" + T._("Описание") + ":</B></TD><TD> " + Encode(emp.Description) + "</TD></TR>";
					}
					if (!FastString.IsEmpty(emp.Company))
					{
						info += "<TR><TD WIDTH=\"1\" VALIGN=\"top\"><IMG SRC=\"images/right.gif\"></TD><TD> - <B>" + T._("Предприятие") + ":</B></TD><TD> " + Encode(emp.Company) + "</TD></TR>";
					}
					if (!FastString.IsEmpty(emp.Department))
					{
						info += "<TR><TD WIDTH=\"1\" VALIGN=\"top\"><IMG SRC=\"images/right.gif\"></TD><TD> - <B>" + T._("Подразделение") + ":</B></TD><TD> " + Encode(emp.Department) + "</TD></TR>";
					}
					if (!FastString.IsEmpty(emp.Office))
					{
						info += "<TR><TD WIDTH=\"1\" VALIGN=\"top\"><IMG SRC=\"images/right.gif\"></TD><TD> - <B>" + T._("Отдел") + ":</B></TD><TD> " + Encode(emp.Office) + "</TD></TR>";
					}
					if (!FastString.IsEmpty(emp.Post))
					{
						info += "<TR><TD WIDTH=\"1\" VALIGN=\"top\"><IMG SRC=\"images/right.gif\"></TD><TD> - <B>" + T._("Должность") + ":</B></TD><TD> " + Encode(emp.Post) + "</TD></TR>";
					}

					// Only states 0 to 4 are shown, and each is used as an index into the five
					// labels below. For example, state 2 selects the third label, and Unknown or
					// any out-of-range value adds no row.
					if (emp.EmployeeState != EmployeeStateEnum.Unknown && (int)emp.EmployeeState >= 0 && (int)emp.EmployeeState <= 4)
					{
						string[] s = new string[] { T._("Состояние заблокировано"), T._("Уволен"), T._("В отпуске"), T._("Вернулся из отпуска"), T._("Работает") };
						info += "<TR><TD WIDTH=\"1\" VALIGN=\"top\"><IMG SRC=\"images/right.gif\"></TD><TD> - <B>" + T._("Состояние") + ":</B></TD><TD> " + s[(int)emp.EmployeeState] + "</TD></TR>";
					}

					// Null account entries are skipped, and the rest are joined with ", ". A
					// non-null array still adds a row even when every entry is null.
					if (emp.Accounts != null)
					{
						string v = null;
						for(int j = 0; j < emp.Accounts.Length; j++)
						{
							if (emp.Accounts[j] != null)
							{
								if (v == null)
								{
									v = emp.Accounts[j];
								}
								else
								{
									v += ", " + emp.Accounts[j];
								}
							}
						}
						info += "<TR><TD WIDTH=\"1\" VALIGN=\"top\"><IMG SRC=\"images/right.gif\"></TD><TD> - <B>" + T._("WT аккаунты") + ":</B></TD><TD> " + Encode(v) + "</TD></TR>";
					}

					// Each non-empty string in the array is one group of '|'-separated settings.
					// Its account and password states are merged across groups.
					string[] temps = (string[])emp.GetTempSettings(AD.t1);
					if (temps != null && temps.Length > 0)
					{
						string adUserAccountState = null;
						string adUserPasswordState = null;
						for (int j = 0; j < temps.Length; j++)
						{
							string group = temps[j];
							if (!FastString.IsEmpty(group))
							{
								string nameOfGroup = Tools.GetValueFromSprList(group, AD.a13, '|');
								string adUserAccountStateCurrent = null;
								// The password state comes from the first of three keys that gives
								// a non-empty value.
								string adUserPasswordStateCurrent = Tools.GetValueFromSprList(group, AD.a4, '|');
								if (FastString.IsEmpty(adUserPasswordStateCurrent))
								{
									adUserPasswordStateCurrent = Tools.GetValueFromSprList(group, AD.a9, '|');
								}
								if (FastString.IsEmpty(adUserPasswordStateCurrent))
								{
									adUserPasswordStateCurrent = Tools.GetValueFromSprList(group, AD.a12, '|');
								}
								// The flag text is read from AutoDetection.s25, or from AD.a2 if
								// that is empty.
								string sfl = Tools.GetValueFromSprList(group, AutoDetection.s25, '|');
								if (FastString.IsEmpty(sfl))
								{
									sfl = Tools.GetValueFromSprList(group, AD.a2, '|');
								}
								UInt32 flg = 0;
								if (!FastString.IsEmpty(sfl))
								{
									try
									{
										// If the text does not parse, the empty catch leaves this
										// group with no account state. A flag equal to 512 also
										// gives no account-state text.
										flg = UInt32.Parse(sfl);
										if (flg != 512u)
										{
											adUserAccountStateCurrent = LDAPDomain.DecodeUserFlags(flg);
										}
									}
									catch { }
								}
								if (!FastString.IsEmpty(adUserAccountStateCurrent))
								{
									if (adUserAccountState == null)
									{
										// A group-name prefix is added only when the array has
										// more than one entry, even if some entries are empty. For
										// example, groups G1 and G2 give "G1: x | G2: y", while a
										// single group gives just "x".
										adUserAccountState = (temps.Length > 1 ? nameOfGroup + ": " : "") + adUserAccountStateCurrent;
									}
									else
									{
										adUserAccountState += " | " + (temps.Length > 1 ? nameOfGroup + ": " : "") + adUserAccountStateCurrent;
									}
								}
								if (!FastString.IsEmpty(adUserPasswordStateCurrent))
								{
									if (adUserPasswordState == null)
									{
										adUserPasswordState = (temps.Length > 1 ? nameOfGroup + ": " : "") + adUserPasswordStateCurrent;
									}
									else
									{
										adUserPasswordState += " | " + (temps.Length > 1 ? nameOfGroup + ": " : "") + adUserPasswordStateCurrent;
									}
								}
							}
						}
						if (!FastString.IsEmpty(adUserAccountState))
						{
							info += "<TR><TD WIDTH=\"1\" VALIGN=\"top\"><IMG SRC=\"images/right.gif\"></TD><TD> - <B>" + T._("Состояние учетной записи") + ":</B></TD><TD> " + Encode(adUserAccountState) + "</TD></TR>";
						}
						if (!FastString.IsEmpty(adUserPasswordState))
						{
							info += "<TR><TD WIDTH=\"1\" VALIGN=\"top\"><IMG SRC=\"images/right.gif\"></TD><TD> - <B>" + T._("Состояние пароля") + ":</B></TD><TD> " + Encode(adUserPasswordState) + "</TD></TR>";
						}
					}

					if (!FastString.IsEmpty(emp.Mail))
					{
						// The address is shown with every "@" replaced by "*".
						info += "<TR><TD WIDTH=\"1\" VALIGN=\"top\"><IMG SRC=\"images/right.gif\"></TD><TD> - <B>" + T._("Электронная почта") + ":</B></TD><TD> " + (emp.Mail == null ? "" : Encode(emp.Mail.Replace("@","*")))  + "</TD></TR>";
					}

					// Every ICQ entry is joined with ", ", and a row is added only if the result
					// is non-empty. An empty array therefore adds nothing.
					if (emp.ICQ != null)
					{
						string s = null;
						for(int j = 0; j < emp.ICQ.Length; j++)
						{
							if (s == null)
							{
								s = emp.ICQ[j].ToString();
							}
							else
							{
								s += ", " + emp.ICQ[j].ToString();
							}
						}
						if (!FastString.IsEmpty(s))
						{
							info += "<TR><TD WIDTH=\"1\" VALIGN=\"top\"><IMG SRC=\"images/right.gif\"></TD><TD> - <B>ICQ:</B></TD><TD> " + Encode(s) + "</TD></TR>";
						}
					}
					if (emp.Photo != null)
					{
						// The image takes index photos.Count before the Add, so the first photo is
						// photo0.gif, the next photo1.gif, and so on.
						info += "<TR><TD WIDTH=\"1\" VALIGN=\"top\"><IMG SRC=\"images/right.gif\"></TD><TD> - <B>" + T._("Фото") + ":</B></TD><TD><IMG SRC=\"photo" + photos.Count + ".gif\"></TD></TR>";
						photos.Add(emp.Photo);
					}
					item_format = item_format.Replace("(*)", info);
					report += item_format;
					if (progress != null)
					{
						progress(this, emp, ProgressState.Ended, 1.0f, T._("Информация о сотруднике успешно сформирована"), out cancel);
					}
					if (cancel) break;
				}
			}
			report += "</BODY>";
			// Each DIV ID matches the photoN.gif name written earlier, so the page can find an
			// employee's photo by index. A photo missing from this list would leave its image
			// without data.
			for (int i = 0; i < photos.Count; i++)
			{
				if (photos[i] != null)
				{
					report += "<DIV ID=\"photo" + i + "\" STYLE=\"display:none\">" + System.Convert.ToBase64String((byte[])photos[i]) + "</DIV>";
				}
			}
			// The icon is optional. A failed or null resource read is ignored, and the report is
			// produced without the icon's DIV.
			string iconBase64 = null;
			try
			{
				byte[] icon = T.GetResource("EmployeesAll.gif");
				if (icon != null)
				{
					iconBase64 = System.Convert.ToBase64String(icon);
				}
			}
			catch { }
			if (iconBase64 != null)
			{
				// The icon takes the next free index after the photos. With three photos (photo0
				// to photo2), it becomes photo3.
				report += "<DIV ID=\"photo" + photos.Count + "\" STYLE=\"display:none\">" + iconBase64 + "</DIV>";
			}
			report += "</HTML>";
			return report;
		}

	}
}
